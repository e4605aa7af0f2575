/*
 * Builds the chat contact list shown on the chat list page from the local database, one row per
 * stored ChatUser with its latest message and unread count. The constructor subscribes to the
 * "ChatMaster" message so each incoming notification rebuilds the list, then runs GetContacts
 * before BindPhoto, because BindPhoto only works from the user ids GetContacts collects. BindPhoto
 * fetches profile photos once per app run, saves them to the ChatUser rows and rebuilds the list.
 * Setting searchLst filters the rebuilt list, and selecting a row opens that conversation in a
 * Chat page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using DORVAREN.Data;
using DORVAREN.Interface;
using DORVAREN.LorrimexRepository;
using DORVAREN.Models.Modules;
using DORVAREN.Services;
using DORVAREN.Temp;
using DORVAREN.Views;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Linq;
using System.Net.Http;

namespace DORVAREN.ViewModels.Modules.VM_MasterChat
{
    public class MasterChatListViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null) return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #region Variable
        /// <summary>
        /// _conversation is a single shared object: every ViewChat call overwrites its fields and
        /// passes that same instance to the new Chat page.
        /// </summary>
        private ILUIRequest _Request = new LORRIMEXRequest();
        private SP_PublishAds _conversation = new SP_PublishAds();
        private List<string> _ContactList;
        private MasterChatList _Page;
        private INavigation _Navigation;
        private ObservableCollection<ChatMessage> _LstUserChat;
        private ChatMessage _UserChatSelect;
        public string _searchLst = "";
        private static ILorrimexRepository db = new LorrimexRepository.LorrimexDatabase();
        #endregion Variable
        public MasterChatListViewModel(MasterChatList Page, INavigation navigation, SP_PublishAds conversation)
        {
            try
            {

                // Any "ChatMaster" message, whatever its payload, triggers a full reload from the
                // database.
                MessagingCenter.Subscribe<object, IncommingObject>(this, "ChatMaster", (sender, args) =>
                {
                    GetContacts();
                });
                _ContactList = new List<string>();
                LstUserChat = new ObservableCollection<ChatMessage>();
                _Page = Page;
                _Navigation = navigation;
                GetContacts();
                // TempData.IsPhotoBind is only set after a successful photo download pass, so a
                // failed pass is tried again the next time this view model is built.
                if (!TempData.IsPhotoBind)
                {
                    BindPhoto();
                }
            }
            catch (Exception ex)
            {
            }
        }

        public ObservableCollection<ChatMessage> LstUserChat
        {
            set { _LstUserChat = value; OnPropertyChanged("LstUserChat"); }
            get { return _LstUserChat; }
        }
        public ChatMessage UserChatSelect
        {
            set
            {
                // Tapping opens the chat and then clears the backing field without raising
                // PropertyChanged, so tapping the same row again still counts as a change and
                // opens it again.
                if (_UserChatSelect != value)
                {
                    _UserChatSelect = value;
                    if (_UserChatSelect != null)
                    {
                        ViewChat(UserChatSelect);
                        _UserChatSelect = null;
                    }
                }
            }
            get
            {
                return _UserChatSelect;
            }
        }

        async void ViewChat(ChatMessage selected)
        {
            _conversation.FK_User = selected.UserId;
            _conversation.UserName = selected.FromCaption;
            _conversation.UserThumbnail = selected.FromAPhoto;
            _conversation.ToUserId = selected.ToUserId;
            _conversation.ToUserName = selected.ToUserName;
            _conversation.FromUserId = selected.FromUserId;
            _conversation.FromUserName = selected.FromUserName;
            await _Navigation.PushAsync(new Chat(_conversation));
        }

        public bool _Loader;
        public bool Loader
        {
            get
            {
                return _Loader;
            }

            set
            {
                _Loader = value;
                // An empty property name tells bindings that every property may have changed, not
                // just Loader.
                OnPropertyChanged("");
            }
        }
        public string searchLst
        {
            get
            {
                return _searchLst;
            }
            set
            {
                _searchLst = value;
                // The filter runs before the change notification, so the list is already replaced
                // when the search box binding refreshes.
                SearchContact();
                OnPropertyChanged("searchLst");
            }
        }
        #region

        /// <summary>
        /// Has no awaits, so it runs to completion before returning, which lets the constructor
        /// rely on _ContactList being filled before BindPhoto reads it.
        /// </summary>
        private async void GetContacts()
        {
            LstUserChat.Clear();
            foreach (var item in db.SelectAll<ChatUser>().ToList())
            {
                try
                {
                    // _ContactList only grows and skips duplicates, so repeated reloads never add
                    // the same user twice.
                    if (!_ContactList.Contains(item.FK_User)) _ContactList.Add(item.FK_User);
                    int UnreadMessageCount = db.SelectAll<ChatMaster>().Where(s => s.From == item.ToUserId).Where(s => !s.IsRead && s.IsInComming == true).Count();
                    // The last matching ChatMaster row supplies the preview; a contact with no
                    // matching row throws on lastChat and the catch leaves that contact out of the
                    // list.
                    var lastChat = db.SelectAll<ChatMaster>().Where(s => s.From == item.ToUserId).LastOrDefault();
                    // For example, 1 unread gives "1 New Message", 3 gives "3 New Messages" and 0
                    // gives an empty string.
                    var pendingMsg = (UnreadMessageCount == 1) ? UnreadMessageCount.ToString() + " New Message" : (UnreadMessageCount > 1) ? UnreadMessageCount.ToString() + " New Messages" : "";
                    var hasNewMessage = UnreadMessageCount > 0;
                    LstUserChat.Add(new ChatMessage()
                    {
                        Id = lastChat.Id,
                        FromAPhoto = item.FromPhoto,
                        FromCaption = lastChat.FromUserName,
                        lastMessage = lastChat.ChatMessage,
                        lastMessageOn = lastChat.Timestamp.ToString("hh:mm tt", CultureInfo.InvariantCulture),
                        UserId = lastChat.FromUserId,
                        ToUserName = item.ToUserName,
                        ToUserId = item.ToUserId,
                        FromUserId = item.FromUserId,
                        FromUserName = item.FromUserName,
                        PendingSeen = pendingMsg,
                        HasNewMessage = hasNewMessage,
                        ChatBorder = hasNewMessage ? "Red" : "White"
                    });
                }
                catch (Exception ex)
                {

                }
            }
            // Rows are sorted by the last message Id, highest first, and the collection is
            // replaced rather than reordered so the setter notifies the view.
            LstUserChat = new ObservableCollection<ChatMessage>(LstUserChat.OrderByDescending(s => s.Id).ToList());
        }

        private async void BindPhoto()
        {
            if (_ContactList != null && _ContactList.Count > 0)
            {
                try
                {
                    Loader = true;
                    SP_PublishAds obj = new SP_PublishAds();
                    obj.UserList = _ContactList;
                    // One request sends the whole list of contact user ids and returns a list of
                    // profile records.
                    var response = await _Request.MakePost<SP_PublishAds>("GetProfilePhotos", obj);
                    if (response.IsSuccessStatusCode)
                    {
                        List<SP_PublishAds> photos = JsonConvert.DeserializeObject<List<SP_PublishAds>>(await response.Content.ReadAsStringAsync());
                        foreach (SP_PublishAds item in photos)
                        {
                            // Users with a null or empty thumbnail path keep whatever photo is
                            // already stored.
                            if (item.UserThumbnailSrc != null && item.UserThumbnailSrc != "")
                            {
                                var SrcLocation = TempData.ApiUserProfileContent + item.UserThumbnailSrc;
                                // If any download fails, EnsureSuccessStatusCode throws into the
                                // outer catch, the remaining photos are skipped and IsPhotoBind
                                // stays false.
                                var bytesSrc = await DownloadImageAsByteArray(SrcLocation);
                                var contact = db.SelectAll<ChatUser>().Where(s => s.FK_User == item.FK_User).FirstOrDefault();
                                contact.FromPhoto = bytesSrc;
                                db.Update<ChatUser>(contact);
                            }
                        }
                        GetContacts();
                        TempData.IsPhotoBind = true;
                    }
                }
                catch (Exception)
                {
                }
                // Runs after the catch as well, so the loader is hidden whether the pass succeeds
                // or fails.
                Loader = false;
            }
        }
        private async void SearchContact()
        {
            if (searchLst != "")
            {
                // GetContacts first replaces LstUserChat with the full sorted list, then that list
                // is narrowed to case-insensitive substring matches on ToUserName; "an" matches
                // "Dan".
                GetContacts();
                LstUserChat = new ObservableCollection<ChatMessage>(LstUserChat.Where(s => s.ToUserName.ToLower().Contains(searchLst.ToLower())).ToList());
            }
            else
            {
                LstUserChat.Clear();
                // An empty search restores the full unfiltered list.
                GetContacts();
            }
        }
        public async System.Threading.Tasks.Task<byte[]> DownloadImageAsByteArray(string imageUrl)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(imageUrl);
                response.EnsureSuccessStatusCode();

                return await response.Content.ReadAsByteArrayAsync();
            }
        }
        #endregion
    }
}
