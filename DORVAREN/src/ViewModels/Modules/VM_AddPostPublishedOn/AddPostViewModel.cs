/*
 * Drives the ad form. The short constructor preselects the signed-in user's country and starts
 * loading categories. The longer one also loads an existing ad, which turns Publish into an update
 * and enables Delete. Photos are read from TempData.lorrimexCam. The page is registered as
 * TempData.PostPage, so the gallery picker can ask it to render. On success, Publish and Delete
 * adjust the stored listing count, clear all staged TempData and pop the page.
 */
using Newtonsoft.Json;
using DORVAREN.Interface;
using DORVAREN.LorrimexRepository;
using DORVAREN.Models.Modules;
using DORVAREN.Services;
using DORVAREN.Temp;
using DORVAREN.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DORVAREN.ViewModels.Modules.VM_AddPostPublishedOn
{
    /// <summary>
    /// Backs AddPost: a new ad with the staged photos, or an existing ad to change or delete.
    /// </summary>
    public class AddPostViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Page Member
        AddPost _Page;
        INavigation _navigation;
        ILUIRequest _Request = new LORRIMEXRequest();
        ILorrimexRepository db = new LorrimexDatabase();
        /// <summary>
        /// Null for a new ad. When set, it picks the "UpdateAd" endpoint, drops the photo
        /// requirement, skips the count increase and supplies the Id for Delete.
        /// </summary>
        SP_PublishAds _Ad;
        #endregion

        #region Constructors
        public AddPostViewModel(AddPost Page, INavigation navigation)
        {
            _Page = Page;
            _navigation = navigation;
            // FileBrowse calls GetRender on this after a gallery pick.
            TempData.PostPage = Page;
            Countries = TempData.BindLocData();
            // Matched by country name. With no match, SelectedCurrency and Location stay null.
            SelectedCurrency = Countries.FirstOrDefault(s => s.CountryName == AppRes.AppTemp.Country);
            Location = SelectedCurrency?.CountryName;
            // LoadCategories is async void and not awaited, so the constructor returns before the
            // list arrives.
            LoadCategories();
        }

        /// <summary>
        /// The chained constructor runs first, so LoadCategories and LoadAd run at the same time.
        /// Both set SelectedCategory from _Ad.FK_Category, so whichever finishes last still selects
        /// the ad's category.
        /// </summary>
        public AddPostViewModel(AddPost Page, INavigation navigation, SP_PublishAds obj) : this(Page, navigation)
        {
            _Ad = obj;
            LoadAd();
        }
        #endregion

        #region Properties
        string _AdsTitle, _AdsDescription, _Price, _Location;
        List<CarouselData> _CategoryList = new List<CarouselData>();
        CarouselData _SelectedCategory;
        Currency _SelectedCurrency;
        bool _Chooser, _popup, _Loader;

        public string AdsTitle { get { return _AdsTitle; } set { _AdsTitle = value; OnPropertyChanged("AdsTitle"); } }
        public string AdsDescription { get { return _AdsDescription; } set { _AdsDescription = value; OnPropertyChanged("AdsDescription"); } }
        public string Price { get { return _Price; } set { _Price = value; OnPropertyChanged("Price"); } }
        public string Location { get { return _Location; } set { _Location = value; OnPropertyChanged("Location"); } }
        public List<CarouselData> CategoryList { get { return _CategoryList; } set { _CategoryList = value; OnPropertyChanged("CategoryList"); } }
        public CarouselData SelectedCategory { get { return _SelectedCategory; } set { _SelectedCategory = value; OnPropertyChanged("SelectedCategory"); } }
        public List<Currency> Countries { get; }
        public Currency SelectedCurrency { get { return _SelectedCurrency; } set { _SelectedCurrency = value; OnPropertyChanged("SelectedCurrency"); } }
        public bool Chooser { get { return _Chooser; } set { _Chooser = value; OnPropertyChanged("Chooser"); } }
        public bool popup { get { return _popup; } set { _popup = value; OnPropertyChanged("popup"); } }
        public bool Loader { get { return _Loader; } set { _Loader = value; OnPropertyChanged("Loader"); } }
        #endregion

        #region Commands
        public ICommand IC_Publish => new Command(Publish);
        public ICommand IC_Delete => new Command(Delete);
        /// <summary>
        /// Chained assignment: popup is set to false first, then Chooser, and each raises
        /// PropertyChanged.
        /// </summary>
        public ICommand IC_ClosePopup => new Command(() => Chooser = popup = false);
        #endregion

        #region Methods
        /// <summary>
        /// Lists the server's categories and picks the edited ad's one, if any.
        /// </summary>
        private async void LoadCategories()
        {
            // Any failure, including bad JSON, leaves the category list empty without a message.
            try
            {
                var response = await _Request.MakePost<object>("GetCategories", new { });
                if (response.IsSuccessStatusCode)
                {
                    CategoryList = JsonConvert.DeserializeObject<List<AdsCategories>>(await response.Content.ReadAsStringAsync())
                        .Select(s => new CarouselData() { Id = s.Id, Name = s.CategoryName }).ToList();
                    // The lambda reads _Ad only after the await, so in edit mode it already sees
                    // the ad.
                    SelectedCategory = CategoryList.FirstOrDefault(s => s.Id == _Ad?.FK_Category);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills the form and the photo slots from the ad as the server holds it.
        /// </summary>
        private async void LoadAd()
        {
            Loader = true;
            try
            {
                // Only the Id is sent. The reply replaces _Ad whole, so Publish later uses the
                // server's AdMasterType.
                var response = await _Request.MakePost<SP_PublishAds>("GetAdDetails", new SP_PublishAds() { Id = _Ad.Id });
                if (response.IsSuccessStatusCode)
                {
                    _Ad = JsonConvert.DeserializeObject<SP_PublishAds>(await response.Content.ReadAsStringAsync());
                    AdsTitle = _Ad.AdsTitle;
                    AdsDescription = _Ad.AdsDescription;
                    // "0.##" drops trailing zeros: 12.0 becomes "12", 12.5 becomes "12.5" and
                    // 3.456 becomes "3.46". Publish parses it back with the same current culture.
                    Price = _Ad.Price.ToString("0.##");
                    Location = _Ad.Location;
                    // The country whose currency code and name both match wins. Otherwise the
                    // first country with that code is used, for example the first EUR country when
                    // the ad's location is not listed.
                    SelectedCurrency = Countries.FirstOrDefault(s => s.Code == _Ad.CurrencyCode && s.CountryName == Location) ?? Countries.FirstOrDefault(s => s.Code == _Ad.CurrencyCode);
                    SelectedCategory = CategoryList.FirstOrDefault(s => s.Id == _Ad.FK_Category);
                    // Server-held images are passed as URLs only, each wrapped in an
                    // SP_PublishAds. A null list gives no slots.
                    _Page.UpdatePostPopulateAdList((_Ad.AdsImagesSrc ?? new List<string>()).Select(s => new SP_PublishAds() { AdsThumbnailSrc = s }).ToList());
                }
            }
            catch (Exception)
            {
            }
            // Placed after the catch, so the loader also clears on failure.
            Loader = false;
        }

        /// <summary>
        /// Sends the ad with the staged photos: a new ad needs a title and a photo, a changed one a
        /// title. Done, the staged photos are cleared and the form closes.
        /// </summary>
        private async void Publish()
        {
            // Only slots with a full-size image count. Empty slots are skipped.
            List<CamModel> photos = (TempData.lorrimexCam ?? new List<CamModel>()).Where(s => s.CamArr != null).ToList();
            // A new ad with a title and no photos gets the alert. An edited ad with a title and no
            // new photos goes on.
            if (string.IsNullOrWhiteSpace(AdsTitle) || (_Ad == null && photos.Count == 0))
            {
                await _Page.DisplayAlert("DORVAREN!", "Please add a title and at least one photo.", "OK");
                return;
            }
            // An empty or unparseable price becomes 0 without an alert.
            double.TryParse(Price, out double price);
            // A new ad sends Id 0 and AdMasterType "Sale". FK_Category is 0 when none is chosen. A
            // missing thumbnail falls back to the full image, so both image lists have the same
            // length and order.
            SP_PublishAds ad = new SP_PublishAds()
            {
                Id = _Ad != null ? _Ad.Id : 0,
                FK_User = AppRes.AppTemp.UserId,
                AdsTitle = AdsTitle.Trim(),
                AdsDescription = AdsDescription,
                Price = price,
                CurrencyCode = SelectedCurrency?.Code,
                FK_Category = SelectedCategory != null ? SelectedCategory.Id : 0,
                Location = Location,
                AdMasterType = _Ad != null ? _Ad.AdMasterType : "Sale",
                AdsImages = photos.Select(s => s.CamArr).ToList(),
                AdsImagesThumb = photos.Select(s => s.CamArrThumb ?? s.CamArr).ToList()
            };
            Loader = true;
            try
            {
                var response = await _Request.MakePost<SP_PublishAds>(_Ad == null ? "PublishAd" : "UpdateAd", ad);
                // The server's reply body becomes the alert text, and the form stays open with its
                // staged photos.
                if (!response.IsSuccessStatusCode)
                {
                    await _Page.DisplayAlert("DORVAREN!", await response.Content.ReadAsStringAsync(), "OK");
                    return;
                }
                if (_Ad == null)
                {
                    CountListing(1);
                }
                // Clearing happens before the pop, so the next form opens empty.
                ClearStaged();
                await _navigation.PopAsync();
            }
            catch (Exception)
            {
                // Any exception in the try, including one from PopAsync, shows this same message.
                await _Page.DisplayAlert("DORVAREN!", "The server could not be reached.", "OK");
            }
            finally
            {
                // Runs on every path, including the early return above.
                Loader = false;
            }
        }

        private async void Delete()
        {
            if (!await _Page.DisplayAlert("DORVAREN!", "Do you really want to delete this ad?", "Yes", "No"))
                return;
            // Reads _Ad, which only the editing constructor sets.
            var response = await _Request.MakePost<SP_PublishAds>("DeleteAd", new SP_PublishAds() { Id = _Ad.Id, FK_User = _Ad.FK_User });
            if (response.IsSuccessStatusCode)
            {
                CountListing(-1);
                ClearStaged();
                await _navigation.PopAsync();
            }
        }

        /// <summary>
        /// Keeps the user's listing count on the local profile.
        /// </summary>
        private void CountListing(int change)
        {
            UserProfile profile = db.SelectAll<UserProfile>().FirstOrDefault();
            if (profile != null)
            {
                // The count is floored at zero: a count of 0 with change -1 stays 0.
                profile.MyListingsCount = Math.Max(0, profile.MyListingsCount + change);
                db.Update(profile);
            }
        }

        /// <summary>
        /// Resets the staging that FileBrowse and the camera fill, so both image arrays, the photo
        /// list and the flags start empty.
        /// </summary>
        private static void ClearStaged()
        {
            TempData.HasPost = false;
            TempData.lorrimexCam = null;
            TempData.ProfileImageArray = null;
            TempData.ProfileImageArrayThumb = null;
            TempData.CamCount = 0;
            TempData.IsPostView = false;
        }
        #endregion
    }
}
