using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVAREN.Services;
using DORVAREN.Views;
using DORVAREN.LorrimexRepository;
using DORVAREN.DependencyService;
using DORVAREN.Interface;
using System.Threading.Tasks;
using DORVAREN.Models.Modules;
using DORVAREN.AppRes;
using DORVAREN.Temp;

namespace DORVAREN
{
    public partial class App : Application
    {
        /// <summary>
        /// Set in Init from the platform token service. If that call throws, it stays empty, and an
        /// empty token stops the upload in Init.
        /// </summary>
        string token = "";
        ILorrimexRepository db = new LorrimexDatabase();
        public INavigation _Navigation { get; set; }
        /// <summary>
        /// Set only by InitLorrimexDB, and only when at least one stored UserProfile exists. Init
        /// reads it to choose the first page.
        /// </summary>
        bool _UserRegistered;
        ILUIRequest _Request = new LORRIMEXRequest();
        string _UserId = "";
        string _Username = "";
        /// <summary>
        /// Init catches its own exceptions. If setup fails before a page is assigned, MainPage
        /// stays unset.
        /// </summary>
        public App()
        {

            InitializeComponent();
            try
            {
                Init();
            }
            catch (Exception)
            {

            }
        }

        protected override async void OnStart()
        {
            
        }

        protected override void OnSleep()
        {
            
        }

        protected override void OnResume()
        {
            try
            {
                // The AdPost check below can only run after some page has stored its INavigation
                // in TempData.
                _Navigation = TempData.navigation;

                bool isAdPostFound = false;
                if (_Navigation != null)
                {
                    // ToList scans a separate list of the modal stack. The first modal titled
                    // "AdPost" ends the search.
                    foreach (var modal in _Navigation.ModalStack.ToList())
                    {
                        if (modal.Title == "AdPost")
                        {
                            isAdPostFound = true;
                            break;
                        }
                    }

                    if (isAdPostFound)
                    {
                        // RenderPhoto is called on TempData.PostPage. If PostPage is null, the
                        // call throws and the catch swallows it.
                        TempData.PostPage.RenderPhoto();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Creates and upgrades the local database, then copies the first stored profile into these
        /// fields and AppTemp. Any further rows are ignored.
        /// </summary>
        public void InitLorrimexDB()
        {
            try
            {
                db.CreateDB();
                db.UpdatesAddons();

                var Profiles = db.SelectAll<UserProfile>();
                if (Profiles != null && Profiles.Length > 0)
                {
                    _UserRegistered = true;
                    _UserId = Profiles[0].FK_UserId;
                    _Username = Profiles[0].FirstName;

                    AppTemp.FirstName = Profiles[0].FirstName;
                    AppTemp.UserId = _UserId;
                    AppTemp.User = _Username;
                    AppTemp.LastName = Profiles[0].LastName;
                    AppTemp.Email = Profiles[0].Username;
                    AppTemp.Password = Profiles[0].Password;
                    AppTemp.Country = Profiles[0].Country;
                    TempData.UserDisplayProfileImageArray = Profiles[0].ProfilePhoto;
                }
            }
            catch (Exception)
            {

            }
        }

        private void Init()
        {
            try
            {
                try
                {
                    // From and To are swapped, so the local user, who received the message,
                    // becomes the sender of the chat. For example, a message from A to B opens a
                    // chat with FromUserId B and ToUserId A.
                    MessagingCenter.Subscribe<object, IncommingObject>(this, "OpenChatFromNotification", (sender, chat) =>
                    {
                        SP_PublishAds obj = new SP_PublishAds();
                        obj.FK_User = chat.Chat.ToUserId;
                        obj.UserName = chat.Chat.ToUserName;
                        obj.ToUserId = chat.Chat.FromUserId;
                        obj.ToUserName = chat.Chat.FromUserName;

                        obj.FromUserId = chat.Chat.ToUserId;
                        obj.FromUserName = chat.Chat.ToUserName;

                        // PushAsync needs a NavigationPage. Of the pages set below, only the
                        // logged-in branch wraps one.
                        MainPage.Navigation.PushAsync(new Chat(obj));
                    });
                }
                catch (Exception)
                {

                }

                try
                {
                    token = Xamarin.Forms.DependencyService.Get<ITokenService>().GetFirebaseToken();
                    TempData.MasterNotificationToken = token;
                }
                catch (Exception)
                {

                }


                // Must run before the profile read and the _UserRegistered test, since it creates
                // the database and sets that flag.
                InitLorrimexDB();
                // The service start goes to the thread pool and is not awaited.
                Task.Run(() => DoBackgroundWork());

                UserProfile profile = db.SelectAll<UserProfile>().FirstOrDefault();

                try
                {
                    // The token is sent only when one was read and it differs from the stored one.
                    // UpdateToken is not awaited, so the screen is chosen before the post finishes.
                    if (profile != null && token != "" && profile.NotifToken != token)
                    {
                        profile.NotifToken = token;
                        UpdateToken(profile);
                    }
                }
                catch (Exception)
                {

                }

                // _UserRegistered is true only if a profile row existed, so profile is not null in
                // this branch.
                if (_UserRegistered)
                {
                    // A profile flagged IsLogout goes to the account screen.
                    // Application.Current.MainPage is the same property as MainPage for the
                    // running App.
                    if (profile.IsLogout)
                    {
                        Application.Current.MainPage = new UserAccount();
                    }
                    else
                    {
                        MainPage = new NavigationPage(new MainPageFLAY());
                    }

                }
                else
                {
                    MainPage = new UserAccount();
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Contains no await, so it runs to completion inside Task.Run. Exceptions from starting
        /// the service are swallowed.
        /// </summary>
        async Task DoBackgroundWork()
        {
            try
            {
                Xamarin.Forms.DependencyService.Get<IMyService>().StartMyService();
            }
            catch (Exception)
            {

            }


        }

        /// <summary>
        /// Async void, so Init cannot await this or see it fail. Any exception, including a failed
        /// post, is swallowed.
        /// </summary>
        async void UpdateToken(UserProfile profile)
        {
            try
            {
                SP_PublishAds obj = new SP_PublishAds();
                obj.NotifToken = profile.NotifToken;
                obj.FK_User = profile.FK_UserId;

                var result = await _Request.MakePost<SP_PublishAds>("UpdateNotifToken", obj);
                // The local row changes only on a success status. Otherwise the stored token stays
                // old, the next start sees it differ again and resends it.
                if (result.IsSuccessStatusCode)
                {
                    // Writes the new token onto a freshly read row instead of saving the profile
                    // object that was passed in.
                    var stored = db.SelectAll<UserProfile>().FirstOrDefault();
                    stored.NotifToken = profile.NotifToken;
                    db.Update(stored);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
