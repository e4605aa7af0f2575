using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using DORVAREN.Data;
using DORVAREN.DependencyService;
using DORVAREN.Interface;
using DORVAREN.LorrimexRepository;
using DORVAREN.Models.Modules;
using DORVAREN.Temp;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DORVAREN.Droid
{
    /// <summary>
    /// The chat service: it stays in the foreground, connected to the chat hub, sends the user's
    /// messages and hands on those addressed to the user.
    /// </summary>
    [Service(Name = "com.dorvaren.YourForegroundService")]
    public class YourForegroundService : Service
    {
        public static YourForegroundService Instance;
        const int SERVICE_NOTIFICATION_ID = 10012;
        const string CHANNEL_ID = "YourForegroundServiceChannel";
        ILorrimexRepository db = new LorrimexDatabase();
        HubConnection hubConnection;
        IHubProxy chatHubProxy;
        Task _Connecting;

        public override void OnCreate()
        {
            base.OnCreate();
            Instance = this;
            // Started at boot the app's activity has not run yet: the hub's handler needs Forms.
            if (!Forms.IsInitialized)
                Forms.Init(this, null);
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationManager manager = (NotificationManager)GetSystemService(NotificationService);
                manager.CreateNotificationChannel(new NotificationChannel(CHANNEL_ID, "Your Foreground Service Channel", NotificationImportance.Default));
            }
            StartForeground(SERVICE_NOTIFICATION_ID, new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetContentTitle("DORVAREN")
                .SetContentText("Chat is connected")
                .SetSmallIcon(Resource.Drawable.favicon_pop2)
                .Build());
            if (_Connecting == null)
            {
                _Connecting = ConnectToHubAsync();
            }
            return StartCommandResult.Sticky;
        }

        async Task ConnectToHubAsync()
        {
            hubConnection = new HubConnection(Environment.GetEnvironmentVariable("DORVAREN_HUB") ?? "http://192.168.0.108/signalr");
            chatHubProxy = hubConnection.CreateHubProxy("ChatHub");
            chatHubProxy.On<string, string>("broadcastMessage", (user, message) => Device.BeginInvokeOnMainThread(() => Receive(message)));
            await hubConnection.Start();
        }

        /// <summary>
        /// Sends a chat (JSON) to the hub in the user's name, once the hub is connected.
        /// </summary>
        public async void ServiceMessage(string parameter)
        {
            try
            {
                await _Connecting;
                UserProfile me = db.SelectAll<UserProfile>().FirstOrDefault();
                await chatHubProxy.Invoke("SendMessage", me?.FK_UserId, parameter);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A chat addressed to this phone's user is stored (the data broadcast), shown in its open
        /// conversation or else as a notification, and the conversation list is told. Anything
        /// else is ignored.
        /// </summary>
        void Receive(string message)
        {
            IncommingObject chat;
            try
            {
                chat = JsonConvert.DeserializeObject<IncommingObject>(message);
            }
            catch (Exception)
            {
                return;
            }
            UserProfile me = db.SelectAll<UserProfile>().FirstOrDefault();
            if (chat?.Chat == null || me == null || chat.Chat.To != me.FK_UserId)
                return;

            Intent intent = new Intent("MY_CUSTOM_ACTION_Data");
            intent.PutExtra("data", message);
            SendBroadcast(intent);
            if (TempData.ChatCurrentUser == chat.Chat.FromUserId)
            {
                DataStorage.CurrentData = message;
            }
            else
            {
                Xamarin.Forms.DependencyService.Get<INotificationService>().ShowNotification(message, this);
            }
            MessagingCenter.Send<object, IncommingObject>(this, "ChatMaster", chat);
        }

        public override void OnDestroy()
        {
            hubConnection?.Stop();
            Instance = null;
            base.OnDestroy();
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }
    }
}
