/*
 * Drives the app's chat end to end between two users. The app under test runs through Phone and
 * registers one user. OtherPhone joins the same SignalR hub as a second user, sends chat messages
 * and records every JSON broadcast it hears. Each test first calls WriteToSeller so that a
 * conversation exists. It then sends replies from OtherPhone and checks what reaches the phone's
 * database, its notifications, the conversation list and the open chat page. Hub traffic arrives
 * asynchronously, so every check waits through Phone.Until before asserting.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using DORVAREN.Models.Modules;
using DORVAREN.Temp;
using DORVAREN.ViewModels.Modules.VM_Categories;
using DORVAREN.ViewModels.Modules.VM_MasterChat;
using DORVAREN.ViewModels.Modules.VM_UserProductDetails;
using DORVAREN.Views;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using Xunit;

namespace DORVAREN.Tests
{
    /// <summary>
    /// Chat between this phone's app and another phone, which the test plays with a hub client.
    /// </summary>
    public class ChatTests
    {
        /// <summary>
        /// The other phone: its user and its connection to the chat hub.
        /// </summary>
        sealed class OtherPhone
        {
            public UserProfile User;
            public IHubProxy Hub;
            /// <summary>
            /// The hub callback fills this queue while the test reads it, so it has to be a
            /// concurrent queue. Each entry keeps the sender id that the hub passed, together with
            /// the parsed message.
            /// </summary>
            public readonly ConcurrentQueue<(string User, IncommingObject Message)> Received = new ConcurrentQueue<(string, IncommingObject)>();

            /// <summary>
            /// The user is created on the server before the connection opens. The broadcastMessage
            /// handler is registered before connection.Start, because the SignalR client subscribes
            /// to a hub's events when it starts.
            /// </summary>
            public static async Task<OtherPhone> Start(string name)
            {
                var phone = new OtherPhone { User = await Server.User(name) };
                var connection = new HubConnection(Server.Root);
                phone.Hub = connection.CreateHubProxy("ChatHub");
                phone.Hub.On<string, string>("broadcastMessage", (user, message) =>
                {
                    // Only text that starts with '{' is parsed. Any other broadcast is dropped
                    // here and never reaches deserialization.
                    if (message.StartsWith("{"))
                        phone.Received.Enqueue((user, JsonConvert.DeserializeObject<IncommingObject>(message)));
                });
                await connection.Start();
                return phone;
            }

            /// <summary>
            /// Builds the chat object with Chat, serializes it, and sends it as this user.
            /// </summary>
            public Task Send(UserProfile to, string text)
            {
                return Send(JsonConvert.SerializeObject(Chat(to, text)));
            }

            /// <summary>
            /// Invokes SendMessage with the sender's id and the raw text, so a caller can also send
            /// text that is not a chat object.
            /// </summary>
            public Task Send(string json) => Hub.Invoke("SendMessage", User.FK_UserId, json);

            /// <summary>
            /// Sets both the From/To ids and the FromUserId/ToUserId ids. Display names are first
            /// name, a space, then last name. For example, FirstName "Sam" with LastName "Other"
            /// gives "Sam Other".
            /// </summary>
            public IncommingObject Chat(UserProfile to, string text)
            {
                string name = User.FirstName + " " + User.LastName;
                return new IncommingObject
                {
                    Module = "chat",
                    Chat = new ChatTrans
                    {
                        ChatMessage = text, From = User.FK_UserId, To = to.FK_UserId, FromUser = name,
                        FromUserId = User.FK_UserId, FromUserName = name, ToUserId = to.FK_UserId, ToUserName = to.FirstName + " " + to.LastName
                    }
                };
            }
        }

        /// <summary>
        /// This phone's user opens the other's ad and writes to the seller, who gets it.
        /// </summary>
        static async Task<ChatViewModel> WriteToSeller(Phone phone, UserProfile me, OtherPhone other, string text)
        {
            // The ad belongs to the other user, so the chat that opens from its details page is
            // addressed to that user.
            SP_PublishAds ad = await Server.Ad(other.User, "Guitar");
            await phone.Navigation.PushAsync(new ProDetails(ad));
            // The details view model loads the ad asynchronously. The chat command is only used
            // once both the seller's name is set and the loader is off.
            var details = (UsrProDetailViewModel)phone.Shown.BindingContext;
            await Phone.Until(() => details.AdsUser != null && !details.Loader, "the ad");
            details.IC_ChatTapCommand.Execute(null);
            var chat = (ChatViewModel)phone.ShownAs<Chat>().BindingContext;
            chat.TxtMsg = text;
            chat.IC_SendMsg.Execute(null);
            // Returns only after the hub has delivered the text to the other phone, so callers
            // start with a conversation already set up.
            await Phone.Until(() => other.Received.Any(r => r.Message.Chat.ChatMessage == text), "the seller to get it");
            return chat;
        }

        [Fact]
        public async Task TwoPhonesExchangeMessagesBothWays()
        {
            // The assertions expect Register to give the new user the surname Tester, while users
            // made by Server.User get the surname Other.
            Phone phone = Phone.New().Launch();
            UserProfile me = await phone.Register("Rae");
            OtherPhone other = await OtherPhone.Start("Sam");

            ChatViewModel chat = await WriteToSeller(phone, me, other, "Is it still for sale?");
            // Single also proves the message went out exactly once. The sender id that the hub
            // reports must be this phone's user.
            var sent = other.Received.Single(r => r.Message.Chat.ChatMessage == "Is it still for sale?");
            Assert.Equal(me.FK_UserId, sent.User);
            Assert.Equal(other.User.FK_UserId, sent.Message.Chat.To);
            Assert.Equal("Rae Tester", sent.Message.Chat.FromUserName);
            // Keeps the first chat view model so the test can later show that a closed chat page
            // no longer takes in new bubbles.
            ChatViewModel left = chat;
            // Leaves the chat and returns to the root tabs, so the next message arrives while no
            // conversation is open.
            chat.IC_Back.Execute(null);
            await phone.Navigation.PopToRootAsync();

            await other.Send(me, "Yes it is");
            // With no chat open, an incoming message must be stored as incoming and must raise a
            // notification. The notification's title is the sender's full name and its text is the
            // message.
            await Phone.Until(() => phone.Db.SelectAll<ChatMaster>().Any(m => m.IsInComming), "the answer stored");
            await Phone.Until(() => DeviceStandIn.Notifications.Any(n => n.Notification.Title == "Sam Other" && n.Notification.Text == "Yes it is"), "the notification");
            var list = (MasterChatListViewModel)phone.Tab<MasterChatList>().BindingContext;
            // The list fills asynchronously. It must hold one conversation whose last message is
            // the reply, with a pending count of one.
            await Phone.Until(() => list.LstUserChat.Count == 1 && list.LstUserChat[0].lastMessage == "Yes it is", "the conversation listed");
            Assert.Equal("1 New Message", list.LstUserChat[0].PendingSeen);
            Assert.Equal("Sam Other", list.LstUserChat[0].ToUserName);
            // There is one ChatUser row per partner, even though messages went both ways.
            Assert.Single(phone.Db.SelectAll<ChatUser>());
            // searchLst filters the list by partner name, ignoring case. "Rae" is this user's own
            // name and matches nothing. "sam" matches "Sam Other". An empty filter shows
            // everything again.
            list.searchLst = "Rae";
            Assert.Empty(list.LstUserChat);
            list.searchLst = "sam";
            Assert.Single(list.LstUserChat);
            list.searchLst = "";
            Assert.Single(list.LstUserChat);

            // Selecting a conversation opens Chat with both directions in the order they were
            // sent. It also marks every incoming message as read.
            list.UserChatSelect = list.LstUserChat[0];
            chat = (ChatViewModel)phone.ShownAs<Chat>().BindingContext;
            Assert.Equal(new[] { "Is it still for sale?", "Yes it is" }, chat.Messages.Select(m => m.Text));
            Assert.All(phone.Db.SelectAll<ChatMaster>(), m => Assert.True(m.IsRead || !m.IsInComming));

            // With the conversation open, a new message must appear as an incoming bubble at index
            // 2, not only be stored.
            await other.Send(me, "Come by at six");
            await Phone.Until(() => chat.Messages.Count == 3, "the bubble in the open conversation");
            Assert.True(chat.Messages[2].IsIncoming);
            Assert.Equal("Come by at six", chat.Messages[2].Text);
            // The page that was left earlier still holds only its first message.
            Assert.Single(left.Messages);

            chat.TxtMsg = "See you then";
            chat.IC_SendMsg.Execute(null);
            await Phone.Until(() => other.Received.Any(r => r.Message.Chat.ChatMessage == "See you then"), "the answer to get back");
            // FromUser carries this user's full name, just as FromUserName did for the first
            // message.
            Assert.Equal("Rae Tester", other.Received.Single(r => r.Message.Chat.ChatMessage == "See you then").Message.Chat.FromUser);

            // The chat page's own conversation list opens the conversation with its partner.
            var chats = new Chat();
            // A new Chat page is opened without an ad. Selecting a list entry through its own view
            // model switches it to that partner, with all four messages, and records the partner
            // in TempData.ChatCurrentUser.
            await phone.Navigation.PushAsync(chats);
            ((ChatViewModel)chats.BindingContext).UserChatSelect = list.LstUserChat[0];
            chat = (ChatViewModel)phone.ShownAs<Chat>().BindingContext;
            Assert.Equal("Sam Other", chat.SellerName);
            Assert.Equal(4, chat.Messages.Count);
            Assert.Equal(other.User.FK_UserId, TempData.ChatCurrentUser);
        }

        [Fact]
        public async Task OnlyChatsAddressedToThisUserAreKept()
        {
            Phone phone = Phone.New().Launch();
            UserProfile me = await phone.Register("Tia");
            OtherPhone other = await OtherPhone.Start("Uma");
            await WriteToSeller(phone, me, other, "Hello");

            // Three sends, in this order: a chat addressed to the other user itself, a text that
            // is not a chat object, and a chat for this user. Only the last one may be stored as
            // incoming.
            await other.Send(other.User, "For somebody else");
            await other.Send("cdscsdcscscsdcd");
            await other.Send(me, "For you");
            await Phone.Until(() => phone.Db.SelectAll<ChatMaster>().Any(m => m.IsInComming), "the chat for this user");
            // A short pause gives any wrongly accepted message time to be stored before the Single
            // check runs.
            await Task.Delay(200);

            Assert.Equal("For you", phone.Db.SelectAll<ChatMaster>().Single(m => m.IsInComming).ChatMessage);
        }

        [Fact]
        public async Task ConversationListTakesContactPhotosFromTheServer()
        {
            Phone phone = Phone.New().Launch();
            UserProfile me = await phone.Register("Yul");
            OtherPhone other = await OtherPhone.Start("Zoe");
            await WriteToSeller(phone, me, other, "Hi");
            // The contact has no photo before the server's profile photo is set.
            Assert.Null(phone.Db.SelectAll<ChatUser>().Single().FromPhoto);
            // The photo path comes from the DORVAREN_PHOTO environment variable. ReadAllBytes
            // throws if the variable is unset.
            byte[] photo = System.IO.File.ReadAllBytes(System.Environment.GetEnvironmentVariable("DORVAREN_PHOTO"));
            await Server.Post<UserProfile>("UpdateProfilePhoto", new UserProfile { FK_UserId = other.User.FK_UserId, ProfilePhoto = photo });

            // Launching again runs the app's start-up once more. The wait below relies on that
            // start-up fetching contact photos and then setting TempData.IsPhotoBind.
            DeviceStandIn.Reset();
            phone.Launch();

            await Phone.Until(() => TempData.IsPhotoBind, "the contact's photo and the list read again");
            Assert.Equal(photo, phone.Db.SelectAll<ChatUser>().Single().FromPhoto);
            var list = (MasterChatListViewModel)phone.Tab<MasterChatList>().BindingContext;
            // Once the flag is set, the list has been read again: the loader is off and the
            // server's photo bytes are on the list entry.
            Assert.False(list.Loader);
            Assert.Equal(photo, Assert.Single(list.LstUserChat).FromAPhoto);
        }

        [Fact]
        public async Task ClearChatEmptiesTheConversation()
        {
            Phone phone = Phone.New().Launch();
            UserProfile me = await phone.Register("Vic");
            OtherPhone other = await OtherPhone.Start("Wes");
            ChatViewModel chat = await WriteToSeller(phone, me, other, "First");
            await other.Send(me, "Second");
            await Phone.Until(() => chat.Messages.Count == 2, "the answer");

            // Menu is the string "True" or "False", not a bool. Clearing the chat also sets it
            // back to "False".
            chat.OpenMenu.Execute(null);
            Assert.Equal("True", chat.Menu);
            chat.ClearChat.Execute(null);

            Assert.Empty(chat.Messages);
            Assert.Equal("False", chat.Menu);
            // Clearing also deletes the stored messages. A fresh Chat page opened for the same
            // partner through an ad therefore starts empty.
            Assert.Empty(phone.Db.SelectAll<ChatMaster>());
            Assert.Empty(((ChatViewModel)new Chat(new SP_PublishAds { ToUserId = other.User.FK_UserId }).BindingContext).Messages);
        }
    }
}
