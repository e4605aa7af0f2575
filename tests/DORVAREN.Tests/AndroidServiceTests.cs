using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using DORVAREN.DependencyService;
using DORVAREN.Droid;
using DORVAREN.Models.Modules;
using DORVAREN.Temp;
using DORVAREN.ViewModels.Modules.VM_Categories;
using DORVAREN.Views;
using Firebase.Messaging;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using Xunit;

namespace DORVAREN.Tests
{
    /// <summary>
    /// What Android runs by itself: push messages, the push token, start at boot, the periodic
    /// worker, the job service and the notification service.
    /// </summary>
    public class AndroidServiceTests
    {
        /// <summary>
        /// Builds the JSON of a chat push as an IncommingObject with Module chat. The from value
        /// serves as both sender ids, the sender's display name defaults to Yan Other, and the
        /// recipient fields come from the profile, with the name joined from first and last name.
        /// For example, ChatJson("77", me, "Hello?") is Hello? sent by user 77, named Yan Other, to
        /// me.
        /// </summary>
        static string ChatJson(string from, UserProfile to, string text, string name = "Yan Other")
        {
            return JsonConvert.SerializeObject(new IncommingObject
            {
                Module = "chat",
                Chat = new ChatTrans { ChatMessage = text, From = from, To = to.FK_UserId, FromUser = name, FromUserId = from, FromUserName = name, ToUserId = to.FK_UserId, ToUserName = to.FirstName + " " + to.LastName }
            });
        }

        [Fact]
        public async Task PushMessageIsStoredNotifiedAndItsTapOpensTheConversation()
        {
            Phone phone = Phone.New().Launch();
            UserProfile me = await phone.Register("Xia");
            int before = DeviceStandIn.NotificationLog.Count;

            DeviceStandIn.DeliverPush(new RemoteMessage("Yan", ChatJson("77", me, "Still free?")));
            DeviceStandIn.DeliverPush(new RemoteMessage("Yan", ChatJson("77", me, "Hello?")));
            // A push with no title, body or chat JSON, only a data pair. The counts below require
            // that it stores and posts nothing and does not stop the push after it.
            DeviceStandIn.DeliverPush(new RemoteMessage(null, null, new System.Collections.Generic.Dictionary<string, string> { ["k"] = "v" }));
            DeviceStandIn.DeliverPush(new RemoteMessage("Bruno", ChatJson("78", me, "Mine too?", "Bruno Buyer")));

            // Two messages from sender 77 must share one contact row, and all three chat texts
            // must be kept as unread incoming messages in arrival order.
            Assert.Single(phone.Db.SelectAll<ChatUser>(), u => u.FK_User == "77");
            Assert.Equal(new[] { "Still free?", "Hello?", "Mine too?" }, phone.Db.SelectAll<ChatMaster>().Where(m => m.IsInComming && !m.IsRead).Select(m => m.ChatMessage));
            var posted = DeviceStandIn.NotificationLog.Skip(before).ToList();
            // Four pushes give three notifications: one per chat push and none for the data-only
            // one. Index 1 is the second message from 77, titled with the sender's name.
            Assert.Equal(3, posted.Count);
            Assert.Equal("Yan Other", posted[1].Notification.Title);
            Assert.Equal("Hello?", posted[1].Notification.Text);

            // Tapping the third notification, the one from 78, must open the chat with that
            // sender. So each notification must carry its own sender's id and name, not those of
            // an earlier one.
            DeviceStandIn.TapNotification(posted[2].Id);
            var chat = (ChatViewModel)phone.ShownAs<Chat>().BindingContext;
            Assert.Equal("Bruno Buyer", chat.SellerName);
            Assert.Equal("78", TempData.ChatCurrentUser);
        }

        [Fact]
        public async Task TheIssuedTokenReachesTheProfileAndTheServer()
        {
            // A token issued before the app's first start finds no tables: the service waits to try again.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Server.Folder());
            // OnNewToken runs on its own task and must return within 5 seconds even though this
            // folder has no tables yet. WhenAny gives back the early task only if it finished
            // first.
            Task early = Task.Run(() => new MyFirebaseMessagingService().OnNewToken("early-token"));
            Assert.Same(early, await Task.WhenAny(early, Task.Delay(5000)));
            UserProfile user = await Server.User("Zed");
            // The server holds an old token for this user, and signing in must copy that server
            // value into the profile rather than the device's token.
            await Server.Post("UpdateNotifToken", new SP_PublishAds { FK_User = user.FK_UserId, NotifToken = "old-token" });
            Phone phone = Phone.New().Launch();
            string token = DeviceStandIn.IssueToken();
            Assert.Equal(token, Xamarin.Forms.DependencyService.Get<DORVAREN.Interface.ITokenService>().GetFirebaseToken());
            var form = (DORVAREN.ViewModels.Modules.VM_UserAccount.UserAccountViewModel)phone.ShownAs<UserAccount>().BindingContext;
            form.LoginEmail = user.Username;
            form.Password = "secret";
            form.IC_LoginUser.Execute(null);
            await Phone.Until(() => phone.Shown is Products, "the main page");
            Assert.Equal("old-token", phone.Profile.NotifToken);

            string api = Environment.GetEnvironmentVariable("DORVAREN_API");
            // Points the app's API at another local port, so the start's call cannot reach the
            // test server. The profile must then still hold the old token. The address is restored
            // right after, so later starts reach the server again.
            Environment.SetEnvironmentVariable("DORVAREN_API", "http://127.0.0.1:9/");
            DeviceStandIn.Reset();
            phone.Launch();
            await Task.Delay(500);
            Environment.SetEnvironmentVariable("DORVAREN_API", api);
            Assert.Equal("old-token", phone.Profile.NotifToken);

            // A start with the server reachable must send the device token, and both the profile
            // and the server must end up holding it.
            DeviceStandIn.Reset();
            phone.Launch();
            await Phone.Until(() => phone.Profile.NotifToken == token, "the start to send the token");
            Assert.Equal(token, (await Server.Post<ChatTrans>("GetNotiTokens", new ChatTrans { To = user.FK_UserId })).NotifToken);

            // Deleting the stored token file makes the next IssueToken give a different token.
            // OnNewToken must then store it and send it on without a restart.
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "firebase-messaging-token"));
            string renewed = DeviceStandIn.IssueToken();
            Assert.NotEqual(token, renewed);
            await Phone.Until(() => phone.Profile.NotifToken == renewed, "OnNewToken to keep the token");
            await Phone.Until(async () => (await Server.Post<ChatTrans>("GetNotiTokens", new ChatTrans { To = user.FK_UserId })).NotifToken == renewed, "the server to get it");
        }

        [Fact]
        public void BootStartsTheChatServiceOnce()
        {
            // No launch here: the boot broadcast alone must start the service.
            Phone.New();

            DeviceStandIn.SendBootCompleted();
            // A second boot broadcast must not start a second service. Exactly one
            // YourForegroundService runs, with a foreground notification of id 10012.
            DeviceStandIn.SendBootCompleted();

            Assert.IsType<YourForegroundService>(Assert.Single(DeviceStandIn.RunningServices));
            Assert.Contains(DeviceStandIn.Notifications, n => n.IsForeground && n.Id == 10012);
        }

        [Fact]
        public async Task AChatAfterBootIsStoredAndNotifiedBeforeTheAppIsOpened()
        {
            Phone phone = Phone.New().Launch();
            UserProfile me = await phone.Register("Bea");
            UserProfile other = await Server.User("Cal");
            var connection = new HubConnection(Server.Root);
            IHubProxy hub = connection.CreateHubProxy("ChatHub");
            var heard = new TaskCompletionSource<bool>();
            hub.On<string, string>("broadcastMessage", (user, message) => heard.TrySetResult(true));
            await connection.Start();
            // The phone restarts: the app's process, and Forms.Init with it, is gone.
            DeviceStandIn.Reset();
            // Reflection clears IsInitialized and PlatformServices is set to null. The service
            // must then start without the Forms setup a running app would leave behind.
            typeof(Xamarin.Forms.Forms).GetProperty("IsInitialized").SetValue(null, false);
            Xamarin.Forms.Device.PlatformServices = null;

            DeviceStandIn.SendBootCompleted();
            ((YourForegroundService)Assert.Single(DeviceStandIn.RunningServices)).ServiceMessage(ChatJson(me.FK_UserId, other, "Back online"));
            Assert.Same(heard.Task, await Task.WhenAny(heard.Task, Task.Delay(15000)));
            // The user opens the app once the service has handed the chat on (one UI thread on a phone).
            var told = new TaskCompletionSource<bool>();
            Xamarin.Forms.MessagingCenter.Subscribe<object, IncommingObject>(this, "ChatMaster", (sender, chat) => told.TrySetResult(true));
            // The outside client sends a chat to this user through the hub. The service must
            // receive it, post a notification and pass it on through MessagingCenter under
            // ChatMaster, all before the app is launched.
            await hub.Invoke("SendMessage", other.FK_UserId, ChatJson(other.FK_UserId, me, "Still there?", "Cal Other"));

            Assert.Same(told.Task, await Task.WhenAny(told.Task, Task.Delay(15000)));
            Assert.Contains(DeviceStandIn.Notifications, n => n.Notification.Title == "Cal Other" && n.Notification.Text == "Still there?");
            phone.Launch();
            await Phone.Until(() => TempData.IsPhotoBind, "the contact photos, read on a thread of their own here");
            // Appearing is sent by hand because nothing displays the tab. The chat received while
            // the app was closed must count as one new message for a single contact.
            phone.Tab<MasterChatList>().SendAppearing();
            var list = (DORVAREN.ViewModels.Modules.VM_MasterChat.MasterChatListViewModel)phone.Tab<MasterChatList>().BindingContext;
            Assert.Equal("1 New Message", Assert.Single(list.LstUserChat).PendingSeen);
            connection.Stop();
        }

        [Fact]
        public async Task PeriodicWorkerSendsThroughTheHub()
        {
            Phone.New();
            var connection = new HubConnection(Server.Root);
            IHubProxy hub = connection.CreateHubProxy("ChatHub");
            var heard = new TaskCompletionSource<string>();
            int sent = 0;
            hub.On<string, string>("broadcastMessage", (user, message) => { System.Threading.Interlocked.Increment(ref sent); heard.TrySetResult(user); });
            await connection.Start();

            // RunWorker returns the worker's result, Success, while its sends continue in the
            // background and reach the outside client.
            Assert.Equal("Success", DeviceStandIn.RunWorker<MyPeriodicWorker>().ToString());

            Assert.Same(heard.Task, await Task.WhenAny(heard.Task, Task.Delay(15000)));
            // A later run finds the connection up and sends through it as well: two sends every 3 s.
            int before = sent;
            Assert.Equal("Success", DeviceStandIn.RunWorker<MyPeriodicWorker>().ToString());
            await Phone.Until(() => sent - before >= 4, "both runs to send twice", 8500);
            connection.Stop();
        }

        [Fact]
        public void JobServiceGoesForegroundOnItsOwnChannel()
        {
            Phone.New();

            // Queueing work for the job service must leave exactly one notification in the log,
            // with id 10014, on a channel it registers.
            DeviceStandIn.EnqueueWork(typeof(MyJobIntentService), new Intent());

            var shown = Assert.Single(DeviceStandIn.NotificationLog);
            Assert.Equal(10014, shown.Id);
            Assert.Equal("Foreground Service", shown.Notification.Title);
            Assert.Equal("Running...", shown.Notification.Text);
            Assert.Contains(DeviceStandIn.Channels, c => c.Id == "cecwec10014");
        }

        [Fact]
        public async Task NotificationServicePostsTheChat()
        {
            Phone phone = Phone.New().Launch();
            UserProfile me = await phone.Register("Ari");
            int before = DeviceStandIn.Notifications.Count;

            // The notification service is resolved through DependencyService and called directly
            // with the chat JSON and the Android context, with no push or hub involved. Exactly
            // one new notification must follow, titled with the sender's name and showing the
            // text.
            Xamarin.Forms.DependencyService.Get<INotificationService>().ShowNotification(ChatJson("88", me, "Ping"), Application.Context);

            var posted = DeviceStandIn.Notifications.Skip(before).Single().Notification;
            Assert.Equal("Yan Other", posted.Title);
            Assert.Equal("Ping", posted.Text);
        }
    }
}
