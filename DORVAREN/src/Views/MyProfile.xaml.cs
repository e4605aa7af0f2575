/*
 * Shows the stored user's profile. The page binds to its own properties. Each time it appears, it
 * may first open a post-composition page, then fills the listing count, names, username and
 * contact number from the first stored UserProfile, and shows a profile image cached in TempData.
 * TempData also holds the flags and the app-wide navigation that decide whether the composition
 * page opens.
 */
using System;
using System.IO;
using System.Linq;
using DORVAREN.Temp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVAREN.Models.Modules;
using Newtonsoft.Json;
using DORVAREN.Interface;
using DORVAREN.LorrimexRepository;
using Xamarin.Essentials;
using System.Runtime.CompilerServices;

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfile : ContentPage
    {
        /// <summary>
        /// Each read below takes the first UserProfile row, so at most one stored profile is ever
        /// shown.
        /// </summary>
        ILorrimexRepository db = new LorrimexDatabase();
        #region MyPosts
        private string _ListingCount = "";
        /// <summary>
        /// Null and empty both read as "", so bound labels never receive null.
        /// </summary>
        public string ListingCount
        {
            get
            {
                if (!string.IsNullOrEmpty(_ListingCount))
                {
                    return _ListingCount;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                _ListingCount = value;
                // An empty property name tells bindings to treat every property as changed, so any
                // single setter refreshes all bound values.
                OnPropertyChanged("");
            }
        }
        #endregion
        #region UserProfile
        private string _Fname = "";
        private string _Lname = "";
        private string _Eml = "";
        private string _Cnt = "";

        public string Fname
        {
            get
            {
                if (!string.IsNullOrEmpty(_Fname))
                {
                    return _Fname;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                _Fname = value;
                OnPropertyChanged("");
            }
        }
        public string Lname
        {
            get
            {
                if (!string.IsNullOrEmpty(_Lname))
                {
                    return _Lname;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                _Lname = value;
                OnPropertyChanged("");
            }
        }
        public string Eml
        {
            get
            {
                if (!string.IsNullOrEmpty(_Eml))
                {
                    return _Eml;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                _Eml = value;
                OnPropertyChanged("");
            }
        }
        public string Cnt
        {
            get
            {
                if (!string.IsNullOrEmpty(_Cnt))
                {
                    return _Cnt;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                _Cnt = value;
                OnPropertyChanged("");
            }
        }
        #endregion
        /// <summary>
        /// Opens the composition page only when a post is pending and no post view is active.
        /// </summary>
        async void CheckForPost()
        {
            if (!TempData.IsPostView && TempData.HasPost)
            {
                INavigation nav = TempData.GlobalNavigation;
                if (nav.NavigationStack.Count > 0 && nav.NavigationStack.Last() != null)
                {
                    // Removing a page shifts later pages down one index, so i is decremented to
                    // re-check the same slot; this leaves exactly one fresh AddPost on top.
                    for (int i = 0; i < nav.NavigationStack.Count; i++)
                    {
                        if (nav.NavigationStack[i] != null)
                        {
                            if (nav.NavigationStack[i].GetType() == typeof(AddPost))
                            {
                                TempData.GlobalNavigation.RemovePage(nav.NavigationStack[i]);
                                i--;
                            }
                        }
                    }
                    await Navigation.PushAsync(new AddPost());
                }
                else
                {
                    await Navigation.PushAsync(new AddPost());
                }
            }
        }
        public MyProfile()
        {
            InitializeComponent();
            // The page is its own binding source, so the XAML binds directly to Fname, Lname, Eml,
            // Cnt and ListingCount.
            this.BindingContext = this;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();            
            // None of these calls is awaited, so profile rendering goes on while a navigation push
            // may still be in progress.
            CheckForPost();
            Render_ProfileImage();
            RenderInfo();
        }
        string ViewName = "MyProfile";
        protected async void Render_ProfileImage()
        {
            try
            {
                // With no stored profile, reading MyListingsCount throws, and the empty catch then
                // skips the image as well.
                UserProfile user = db.SelectAll<UserProfile>().FirstOrDefault();                
                ListingCount = user.MyListingsCount.ToString();

                if (TempData.UserDisplayProfileImageArray != null) // Existing Array
                {
                    if (TempData.UserDisplayProfileImageArray.Length > 0)
                    {
                        var photo = TempData.UserDisplayProfileImageArray;
                        // The lambda builds a new stream over the captured bytes on every read, so
                        // the image source can be loaded more than once; an empty or null array
                        // leaves the previous image in place.
                        ImgUser.Source = ImageSource.FromStream(() => new MemoryStream(photo));
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        void RenderInfo()
        {
            UserProfile user = db.SelectAll<UserProfile>().FirstOrDefault();
            // Without a profile, the fields keep their earlier values.
            if (user == null)
                return;
            Fname = user.FirstName;
            Lname = user.LastName;
            Eml = user.Username;
            // Only null becomes "N/A"; an empty number stays empty and displays as "".
            Cnt = user.ContactNo != null ? user.ContactNo : "N/A";
        }
    }
}
