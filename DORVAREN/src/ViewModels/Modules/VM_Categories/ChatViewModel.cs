/*
 * Drives a chat page in one of two modes, chosen by the conversation's IsChatMassterView flag: a
 * master view that keeps only navigation, and a one-to-one view bound to Messages. In the
 * one-to-one view the constructor loads stored ChatMaster rows for the partner and marks them
 * read. It also subscribes to DataStorage.DataChanged, so OnDataChanged appends incoming payloads.
 * SendMsg shows the text at once, stores it, records the partner in ChatUser on first contact and
 * hands the serialized IncommingObject to the platform IChat service, using the notification token
 * fetched by Init. GoBack removes the subscription and resets TempData.ChatCurrentUser.
 */
using Newtonsoft.Json;
using DORVAREN.Data;
using DORVAREN.DependencyService;
using DORVAREN.Interface;
using DORVAREN.LorrimexRepository;
using DORVAREN.Models.Modules;
using DORVAREN.Services;
using DORVAREN.Temp;
using DORVAREN.Views;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DORVAREN.ViewModels.Modules.VM_Categories
{
    public class ChatViewModel : INotifyPropertyChanged
    {
        #region Page Members

        Chat _Page;
        INavigation _Navigation;

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Messages is the bound list for the open conversation. The constructor, SendMsg and
        /// AddMessage add to it, and LstScroll keeps its last item in view.
        /// </summary>
        public ObservableCollection<ChatMessage> Messages { get; } = new ObservableCollection<ChatMessage>();
        public ObservableCollection<ChatMessage> LstUserChat { get; } = new ObservableCollection<ChatMessage>();

        #endregion

        #region Commands

        /// <summary>
        /// Every command getter below returns a new Command on each read, because the private
        /// backing fields declared at the end of the class stay null.
        /// </summary>
        public ICommand IC_CloseCategoryPopup
        {
            get
            {
                return _IC_CloseCategoryPopup ?? new Command(CloseCategoriesPop);
            }
        }
        public ICommand IC_SendMsg
        {
            get
            {
                return _IC_SendMsg ?? new Command(SendMsg);
            }
        }
        public ICommand OpenMenu
        {
            get
            {
                return _OpenMenu ?? new Command<object>(ToggleMenu);
            }
        }
        public ICommand ClearChat
        {
            get
            {
                return _ClearChat ?? new Command<object>(ClearChatAll);
            }
        }
        public ICommand DeleteChat
        {
            get
            {
                return _DeleteChat ?? new Command<object>(DeleteChatAll);

            }
        }
        public ICommand IC_Back
        {
            get
            {
                return _IC_Back ?? new Command(GoBack);
            }
        }

        #endregion
        #region Props
        ChatTrans _contact = new ChatTrans();
        ILUIRequest _Request = new LORRIMEXRequest();
        /// <summary>
        /// Static, so every ChatViewModel shares one LorrimexDatabase instance for the ChatMaster,
        /// ChatUser and UserProfile tables.
        /// </summary>
        static ILorrimexRepository db = new LorrimexDatabase();
        /// <summary>
        /// In the one-to-one view this holds the conversation, and SendMsg reads the sender and
        /// receiver ids and names from it. In the master view it stays a blank object.
        /// </summary>
        SP_PublishAds MasterObj = new SP_PublishAds();

        #endregion
        #region Constructor

        ChatMessage _UserChatSelect;
        String ChatFor = "";

        public ChatViewModel(Chat Page, INavigation navigation, SP_PublishAds conversation)
        {
            try

            {
                // Init is async void and not awaited. The token request runs while the constructor
                // continues, so a message sent before it completes carries _contact's unset token.
                Init(conversation);
                ChatFor = conversation.ToUserName;
                // Init already set this to conversation.FK_User before its first await, so this
                // later assignment is the one that remains: the partner's ToUserId.
                TempData.ChatCurrentUser = conversation.ToUserId;
                if (conversation.IsChatMassterView == false)
                {
                    IsChatUserView = "True";
                    // Starts from whatever payload DataStorage last held; the handler subscribed
                    // below updates it for later payloads.
                    ReceivedData = DataStorage.CurrentData;
                    // Incoming message payloads reach this page through this event, until GoBack.
                    DataStorage.DataChanged += OnDataChanged;

                    MasterObj = conversation;
                    var profiles = db.SelectAll<UserProfile>();
                    // With no stored profile, IAMUserId keeps whatever value conversation carried.
                    if (profiles != null && profiles.Length != 0)
                    {
                        MasterObj.IAMUserId = profiles[0].FK_UserId;
                    }

                    _Page = Page;
                    _Navigation = navigation;
                    SellerName = conversation.ToUserName;

                    // A null or empty thumbnail leaves SellerPhoto null. Otherwise the raw bytes
                    // are also kept in FK_User_Thumbnail for the ChatUser row that SendMsg may
                    // create.
                    if (conversation.UserThumbnail != null && conversation.UserThumbnail.Length != 0)
                    {
                        try
                        {
                            FK_User_Thumbnail = conversation.UserThumbnail;
                            var photo = conversation.UserThumbnail;
                            // The stream factory builds a fresh MemoryStream over the same bytes
                            // on each call, so the image can be loaded more than once.
                            SellerPhoto = ImageSource.FromStream(() => new System.IO.MemoryStream(photo));
                        }
                        catch (Exception ex) { }
                    }


                    // SendMsg also stores outgoing rows with From set to the partner's id, so this
                    // query brings back both sides of the conversation, told apart by IsInComming.
                    // Each row is written back as read, one at a time.
                    foreach (var Obj in db.SelectAll<ChatMaster>().Where(s => s.From == conversation.ToUserId).ToList())
                    {
                        Messages.Add(new ChatMessage { Text = Obj.ChatMessage, Timestamp = Obj.Timestamp, IsIncoming = Obj.IsInComming });
                        Obj.IsRead = true;
                        db.Update<ChatMaster>(Obj);

                    }
                    LstScroll();
                }
                else
                {
                    // In the master view only navigation is kept. Page and the seller fields stay
                    // unset and no DataChanged subscription is made, so GoBack's unsubscribe does
                    // nothing here.
                    IsChatMasterView = "True";
                    _Navigation = navigation;
                }
            }
            catch (Exception ex) { }
        }

        #endregion
        #region Properties


        /// <summary>
        /// Setting a different non-null item opens that chat. Choosing the same item again, or
        /// null, does nothing. No change notice is raised from this setter.
        /// </summary>
        public ChatMessage UserChatSelect
        {
            get
            {
                return _UserChatSelect;
            }
            set
            {
                if (_UserChatSelect != value)
                {
                    _UserChatSelect = value;

                    if (_UserChatSelect != null)
                    {
                        ViewChat(UserChatSelect);
                    }
                }
            }
        }

        /// <summary>
        /// The user id, caption, photo and both sides of the conversation are handed to the new page.
        /// </summary>
        private async void ViewChat(ChatMessage selected)
        {
            SP_PublishAds obj = new SP_PublishAds();
            obj.FK_User = selected.UserId;
            obj.UserName = selected.FromCaption;
            obj.UserThumbnail = selected.FromAPhoto;
            obj.ToUserId = selected.ToUserId;
            obj.ToUserName = selected.ToUserName;
            obj.FromUserId = selected.FromUserId;
            obj.FromUserName = selected.FromUserName;
            await _Navigation.PushAsync(new Chat(obj));

        }
        public bool Loader
        {

            get
            {
                return _Loader;
            }
            set
            {
                _Loader = value;
                // An empty name signals that all properties changed, so every binding on the page
                // reads its value again.
                OnPropertyChanged("");
            }
        }
        public ImageSource SellerPhoto
        {
            get
            {
                return _SellerPhoto;
            }
            set
            {
                _SellerPhoto = value;
                OnPropertyChanged("SellerPhoto");
            }
        }
        public string SellerName
        {
            get
            {
                return _SellerName;
            }
            set
            {
                _SellerName = value;
                OnPropertyChanged("SellerName");
            }
        }
        public string TxtMsg
        {
            get
            {
                return _TxtMsg;
            }
            set
            {
                _TxtMsg = value;
                OnPropertyChanged("TxtMsg");
            }
        }
        public string ReceivedData
        {
            get
            {
                return _ReceivedData;
            }
            set
            {
                _ReceivedData = value;
                OnPropertyChanged("ReceivedData");
            }
        }
        public string IsChatUserView
        {
            get
            {
                return _IsChatUserView;
            }
            set
            {
                _IsChatUserView = value;
                OnPropertyChanged("IsChatUserView");
            }
        }
        public string IsChatMasterView
        {
            get
            {
                return _IsChatMasterView;
            }
            set
            {
                _IsChatMasterView = value;
                OnPropertyChanged("IsChatMasterView");
            }
        }
        public string Menu
        {
            get
            {
                return _Menu;
            }
            set
            {
                _Menu = value;
                OnPropertyChanged("Menu");
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// The timestamp is the time the message arrives here, not one carried in the payload. A
        /// payload with no Chat throws on the first line, and the catch drops it without adding
        /// anything.
        /// </summary>
        public void AddMessage(IncommingObject chat, bool IsIncomming)
        {
            try
            {
                Messages.Add(new ChatMessage { Text = chat.Chat.ChatMessage, Timestamp = DateTime.Now, IsIncoming = IsIncomming });
                LstScroll();
            }
            catch (Exception ex) { }
        }


        private void CloseCategoriesPop()
        {

        }

        /// <summary>
        /// Thumbnail bytes from the conversation, copied into a new ChatUser row by SendMsg; null
        /// when the conversation had none.
        /// </summary>
        byte[] FK_User_Thumbnail;
        private void SendMsg()
        {
            try
            {
                // Null, empty or blank text stops here, with nothing shown, stored or sent.
                if (string.IsNullOrWhiteSpace(TxtMsg))
                    return;
                   

                // The message appears in the list before it is stored or sent. If a later step
                // throws, the catch swallows it and the message stays on screen.
                Messages.Add(new ChatMessage
                {
                    Text = TxtMsg.Trim(),
                    Timestamp = DateTime.Now,
                    IsIncoming = false,
                    FromUserName = MasterObj.FromUserName,
                    FromUserId = MasterObj.FromUserId,
                    ToUserId = MasterObj.ToUserId,
                    ToUserName = MasterObj.ToUserName
                });

                // From is the local user's id, taken from UserProfile in the constructor, while To
                // and ToUserId both carry the partner's id.
                var outgoing = new IncommingObject()
                {
                    Module = "chat",
                    Chat = new ChatTrans
                    {
                        ChatMessage = TxtMsg.Trim(),
                        From = MasterObj.IAMUserId,
                        To = MasterObj.ToUserId,
                        IsRead = false,
                        IsInComming = false,
                        FromUser = MasterObj.UserName,
                        NotifToken = _contact.NotifToken,
                        FromUserId = MasterObj.FromUserId,
                        ToUserId = MasterObj.ToUserId,
                        ToUserName = MasterObj.ToUserName,
                        FromUserName = MasterObj.FromUserName
                    }
                };

                // Safe to clear only now, because outgoing already holds the trimmed text.
                TxtMsg = "";

                // The row is stored with From and ToUserId set to the partner and ChatFor equal to
                // To. These are the values that the constructor's From filter and the clear
                // methods' ToUserId filter match on.
                db.Insert<ChatMaster>(new ChatMaster()
                {
                    ChatMessage = outgoing.Chat.ChatMessage,
                    From = outgoing.Chat.ToUserId,
                    To = outgoing.Chat.To,
                    ChatFor = outgoing.Chat.To,
                    Timestamp = DateTime.Now,
                    IsInComming = false,
                    FromUserName = outgoing.Chat.FromUserName,
                    FromUserId = outgoing.Chat.FromUserId,
                    ToUserId = outgoing.Chat.ToUserId,
                    ToUserName = outgoing.Chat.ToUserName
                });

                // A ChatUser row is added only the first time this partner is messaged. Later
                // sends find that row and leave its caption and photo as first stored.
                if (db.SelectAll<ChatUser>().Where(s => s.FK_User == outgoing.Chat.ToUserId).ToList().Count() == 0)
                {
                    db.Insert<ChatUser>(new ChatUser()
                    {
                        FK_User = outgoing.Chat.ToUserId,
                        FromCaption = SellerName,
                        FromPhoto = FK_User_Thumbnail,
                        FromUserName = MasterObj.FromUserName,
                        FromUserId = MasterObj.FromUserId,
                        ToUserId = MasterObj.ToUserId,
                        ToUserName = MasterObj.ToUserName
                    });
                }

                // The whole IncommingObject, including Module "chat" and the notification token,
                // goes out as one JSON string.
                var SendingData = JsonConvert.SerializeObject(outgoing);

                // The IChat implementation registered with Xamarin.Forms DependencyService for the
                // running platform does the actual sending.
                Xamarin.Forms.DependencyService.Get<IChat>().ServiceMessage(SendingData);

                                LstScroll();

            }
            catch (Exception ex) { }
        }

        private void LstScroll()
        {
            try
            {
                // The scroll is queued to the main thread, so this try guards only the queuing;
                // the scroll itself runs later, outside it.
                Device.BeginInvokeOnMainThread(() =>
                {

                    // With one message there is nothing to scroll, so at least two are needed. The
                    // list is reached through the static Chat.MessageListView, not through _Page.
                    if (Messages.Count > 1)
                        Chat.MessageListView.ScrollTo(Messages[Messages.Count - 1], ScrollToPosition.End, false);

                });
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Runs when DataStorage raises DataChanged. It reads the shared CurrentData rather than
        /// the event args and adds every payload as an incoming message in the open chat.
        /// </summary>
        private void OnDataChanged(object sender, EventArgs e)
        {
            ReceivedData = DataStorage.CurrentData;

            IncommingObject incoming = JsonConvert.DeserializeObject<IncommingObject>(ReceivedData);
            AddMessage(incoming, true);

        }

        String _ReceivedData;

        /// <summary>
        /// Menu is a string flag: any value other than "True", including null, switches it to
        /// "True".
        /// </summary>
        private void ToggleMenu(object obj)
        {
            if (Menu == "True")
            {
                Menu = "False";
            }
            else
            {
                Menu = "True";
            }
        }

        /// <summary>
        /// Removes only this partner's ChatMaster rows, matched on ToUserId; the ChatUser entry
        /// stays. DeleteChatAll below repeats the same steps.
        /// </summary>
        private void ClearChatAll(object obj)
        {
            Messages.Clear();
            foreach (var Obj in db.SelectAll<ChatMaster>().Where(s => s.ToUserId == MasterObj.ToUserId).ToList())
            {
                db.Delete<ChatMaster>(Obj);
            }
            Menu = "False";
        }

        private void DeleteChatAll(object obj)
        {
            Messages.Clear();

            foreach (var Obj in db.SelectAll<ChatMaster>().Where(s => s.ToUserId == MasterObj.ToUserId).ToList())
            {
                db.Delete<ChatMaster>(Obj);
            }
            Menu = "False";
        }

        /// <summary>
        /// The assignment to TempData.ChatCurrentUser runs synchronously, before control returns to
        /// the constructor. Only the token request is still running after the first await.
        /// </summary>
        private async void Init(SP_PublishAds conversation)
        {
            ChatTrans request = new ChatTrans();
            request.To = conversation.ToUserId;
            TempData.ChatCurrentUser = conversation.FK_User;
            await GetContactInfo(request);
        }

        /// <summary>
        /// Posts _contact, not request, with only To copied across. On a non-success status or an
        /// exception the previous NotifToken is kept.
        /// </summary>
        public async Task GetContactInfo(ChatTrans request)
        {
            try
            {
                // Only To is changed on the reused _contact, so any NotifToken kept from an
                // earlier call on this instance is posted along with it.
                _contact.To = request.To;

                var response = await _Request.MakePost<ChatTrans>("GetNotiTokens", _contact);
                if (response.IsSuccessStatusCode)
                {
                    var contact = JsonConvert.DeserializeObject<ChatTrans>(await response.Content.ReadAsStringAsync());
                    _contact.NotifToken = contact.NotifToken;

                }
            }
            catch (Exception ex) { }
        }

        private async void GoBack()
        {
            try
            {
                // Flags and the current chat user are reset and the page stops taking incoming
                // payloads before leaving, so the master view shows again and incoming messages
                // are no longer tied to this partner.
                IsChatMasterView = "True";
                IsChatUserView = "False";
                TempData.ChatCurrentUser = null;
                DataStorage.DataChanged -= OnDataChanged;
                await _Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                // PopModalAsync is tried when PopAsync throws. If it throws too, the exception
                // leaves this async void method uncaught.
                await _Navigation.PopModalAsync();
            }

        }

        private ICommand _IC_CloseCategoryPopup;
        private ICommand _IC_SendMsg;
        private ICommand _OpenMenu;
        private ICommand _ClearChat;
        private ICommand _DeleteChat;
        private ICommand _IC_Back;
        public bool _Loader;
        public ImageSource _SellerPhoto;
        public string _SellerName = "";
        public string _TxtMsg = "";
        /// <summary>
        /// The view flags are the strings "True" and "False", not bools. The constructor sets one
        /// of the pair to "True", and GoBack sets both back to the master view.
        /// </summary>
        public string _IsChatUserView = "False";
        public string _IsChatMasterView = "False";
        public string _Menu = "False";
        #endregion

    }
}
