/*
 * Lets the user pick a profile photo, preview it, and save it both locally and to a server before
 * leaving the page. The picked bytes are kept in TempData.ProfileImageArray, which the
 * parameterless constructor, OnAppearing and the picker handler all read to fill companyImage and
 * reveal btnNext. The page also stores companyImage and btnNext in TempData so other code can
 * reach them. Next writes the bytes into the first stored UserProfile, posts them to
 * "UpdateProfilePhoto", then leaves the page the same way Skip does: with _Action empty it
 * replaces the app's main page, otherwise it pops back.
 */
using DORVAREN.AppRes;
using DORVAREN.Interface;
using DORVAREN.LorrimexRepository;
using DORVAREN.Models;
using DORVAREN.Models.Modules;
using DORVAREN.Services;
using DORVAREN.Temp;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileImage : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Empty in the first-time flow; the Reset constructor sets it, and any non-empty value
        /// makes Next and Skip pop back instead of replacing the main page.
        /// </summary>
        string _Action = "";
        ILUIRequest _Request = new LORRIMEXRequest();
        public ProfileImage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            TempData._ProfileImage = companyImage;
            TempData.btnNext = btnNext;
            if (TempData.ProfileImageArray != null)
            {
                if (TempData.ProfileImageArray.Length > 0)
                {
                    // The lambda makes a new stream each time, so every load reads the whole photo.
                    byte[] bytes = TempData.ProfileImageArray;
                    companyImage.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
                    btnNext.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Previews UserDisplayProfileImageArray rather than ProfileImageArray; OnAppearing runs
        /// afterwards and replaces that preview if ProfileImageArray holds bytes.
        /// </summary>
        public ProfileImage(string Reset)
        {
            InitializeComponent();
            _Action = Reset;
            NavigationPage.SetHasNavigationBar(this, false);
            TempData._ProfileImage = companyImage;
            TempData.btnNext = btnNext;
            if (TempData.UserDisplayProfileImageArray != null)
            {
                if (TempData.UserDisplayProfileImageArray.Length > 0)
                {
                    byte[] bytes = TempData.UserDisplayProfileImageArray;
                    companyImage.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
                    btnNext.IsVisible = true;
                }
            }
            TempData.CheckSet = true;
            TempData._ProfileImage = companyImage;
        }

        private async void Button_Clickedlui(object sender, EventArgs e)
        {
            TempData.IsUserPrefrences = true;
            // A null result means the picker was dismissed, and the current photo stays as it is.
            var photo = await MediaPicker.PickPhotoAsync();
            if (photo == null)
            {
                return;
            }
            // The whole file is read into memory here; Next later saves and uploads these same
            // bytes.
            TempData.ProfileImageArray = File.ReadAllBytes(photo.FullPath);
            if (TempData.ProfileImageArray != null)
            {
                if (TempData.ProfileImageArray.Length > 0)
                {
                    byte[] bytes = TempData.ProfileImageArray;
                    companyImage.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
                    btnNext.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Runs every time the page is shown, so a photo picked earlier appears again when the user
        /// comes back to this page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            TempData._ProfileImage = companyImage;
            TempData.btnNext = btnNext;
            if (TempData.ProfileImageArray != null)
            {
                if (TempData.ProfileImageArray.Length > 0)
                {
                    byte[] bytes = TempData.ProfileImageArray;
                    companyImage.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
                    btnNext.IsVisible = true;
                }
            }
        }

        private async void Next(object sender, EventArgs e)
        {
            try
            {
                // If no photo was picked, this handler does nothing.
                if (TempData.ProfileImageArray != null)
                {
                    TempData.HasPost = false;
                    ILorrimexRepository db = new LorrimexDatabase();
                    // Only the first stored profile is updated locally.
                    UserProfile profile = db.SelectAll<UserProfile>().FirstOrDefault();
                    profile.ProfilePhoto = TempData.ProfileImageArray;
                    db.Update(profile);
                    // The upload carries only the user id and the photo, not the rest of the
                    // stored profile.
                    UserProfile upload = new UserProfile();
                    upload.FK_UserId = AppTemp.UserId;
                    upload.ProfilePhoto = profile.ProfilePhoto;
                    var result = await _Request.MakePost<UserProfile>("UpdateProfilePhoto", upload);
                    if (result.IsSuccessStatusCode)
                    {
                        // The parsed response is not kept, and a failed status does not stop the
                        // navigation below.
                        JsonConvert.DeserializeObject<UserProfile>(await result.Content.ReadAsStringAsync());
                    }
                    if (_Action == "")
                    {
                        Application.Current.MainPage = new NavigationPage(new MainPageFLAY());
                    }
                    else
                    {
                        await Navigation.PopAsync();
                    }
                    // The bytes are captured in a local before the array is cleared, so the drawer
                    // image's stream lambda still reads the photo afterwards.
                    byte[] bytes = TempData.ProfileImageArray;
                    TempData._ProfileImageDrawer.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
                    // Once this is cleared, OnAppearing no longer shows the photo, and a second
                    // run of Next skips the save.
                    TempData.ProfileImageArray = null;
                    btnNext.IsEnabled = false;
                }
            }
            catch (Exception)
            {
            }
        }
        private async void Skip(object sender, EventArgs e)
        {
            if (_Action == "")
            {
                Application.Current.MainPage = new NavigationPage(new MainPageFLAY());
            }
            else
            {
                await Navigation.PopAsync();
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The flag is set here as well as in the picker handler, so it is true even if the
            // user leaves without picking a photo.
            TempData.IsUserPrefrences = true;
        }
    }
}
