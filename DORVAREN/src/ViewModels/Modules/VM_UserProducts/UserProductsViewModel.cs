/*
 * Fills the explore page's two bound lists from the server: the categories once, and the newest
 * ads a page of ten at a time, appended to LstProducts as each response arrives. The constructor
 * starts both loads without awaiting them, so the page shows before any data is in. SelectCommand
 * calls LoadNew again for each further page, and rowTo, TotalAdsCount and _IsLoading decide
 * whether a call fetches anything. Picking an ad or a category, and the other commands, push pages
 * on the navigation given to the constructor.
 */
using Newtonsoft.Json;
using DORVAREN.AppRes;
using DORVAREN.Interface;
using DORVAREN.Models.Modules;
using DORVAREN.Services;
using DORVAREN.Temp;
using DORVAREN.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DORVAREN.ViewModels.Modules.VM_UserProducts
{
    /// <summary>
    /// Backs Explore: the categories and the newest ads, a page at a time.
    /// </summary>
    public class UserProductsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Page Member
        const int PageSize = 10;
        INavigation _navigation;
        ILUIRequest _Request = new LORRIMEXRequest();
        bool _IsLoading;
        /// <summary>
        /// How many ads are listed so far; it is also where the next request starts.
        /// </summary>
        public int rowTo;
        /// <summary>
        /// -1 means the total is not known yet: rowTo starts at 0, so the first LoadNew is never
        /// stopped by the total check.
        /// </summary>
        public int TotalAdsCount = -1;
        #endregion

        public UserProductsViewModel(Products Page, INavigation navigation)
        {
            _navigation = navigation;
            TempData.GlobalNavigation = navigation;
            MyDataSourceCateg = new ObservableCollection<AdsCategories>();
            LstProducts = new ObservableCollection<SP_PublishAds>();
            // Both calls are async void and catch their own errors, so a failed load leaves its
            // list empty and raises nothing here.
            GetCategories();
            LoadNew();
        }

        #region Properties
        SP_PublishAds _SelectedMonkey;
        AdsCategories _SelectedCategory;
        string _TxtSearch = "";
        bool _Loader;

        public ObservableCollection<AdsCategories> MyDataSourceCateg { get; }
        public ObservableCollection<SP_PublishAds> LstProducts { get; }
        public string TxtSearch { get { return _TxtSearch; } set { _TxtSearch = value; OnPropertyChanged("TxtSearch"); } }
        public bool Loader { get { return _Loader; } set { _Loader = value; OnPropertyChanged("Loader"); } }

        public SP_PublishAds SelectedMonkey
        {
            get { return _SelectedMonkey; }
            set
            {
                _SelectedMonkey = value;
                OnPropertyChanged("SelectedMonkey");
                // Unlike SelectedCategory there is no equality check here; ViewSliderDetails
                // itself stops a second push while details are on top.
                if (value != null)
                    ViewSliderDetails(value);
            }
        }

        public AdsCategories SelectedCategory
        {
            get { return _SelectedCategory; }
            set
            {
                // The list's two-way binding writes the same pick back: it opens the search once.
                if (value == _SelectedCategory)
                    return;
                _SelectedCategory = value;
                OnPropertyChanged("SelectedCategory");
                if (value != null)
                    _navigation.PushAsync(new LookUp(null, false, value, UserCurrency()));
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command getter builds a new Command on every read; LoadNew's guards make repeated
        /// calls return at once while a load runs or when all ads are listed.
        /// </summary>
        public ICommand SelectCommand => new Command(LoadNew);
        public ICommand IC_Menu => new Command(() => MessagingCenter.Send(this, "UpdateUI", "Menu"));
        public ICommand IC_Search => new Command(() => _navigation.PushAsync(new LookUp(TxtSearch, true, null, UserCurrency())));
        public ICommand IC_Filter => new Command(() => _navigation.PushAsync(new Categories(MyDataSourceCateg, UserCurrency())));
        public ICommand ShowPostView => new Command(OpenPostView);
        public ICommand MyBackPressCommand => new Command(() => TempData.lorrimexCam = null);
        #endregion

        #region Methods
        /// <summary>
        /// Opens the ad's details, once: a second call while they show does nothing.
        /// </summary>
        public async void ViewSliderDetails(SP_PublishAds ad)
        {
            // Only the top of the stack is checked, so details open further down the stack do not
            // stop a new push.
            if (_navigation.NavigationStack.LastOrDefault() is ProDetails)
                return;
            await _navigation.PushAsync(new ProDetails(ad));
        }

        /// <summary>
        /// Fetches the next rows of the newest ads; stops once all of them are listed.
        /// </summary>
        public async void LoadNew()
        {
            // Example: the first call asks from 0 to 10; the server sends 10 ads with a total of
            // 23, so rowTo becomes 10 and TotalAdsCount 23. The next two calls bring rowTo to 20,
            // then 23, which equals the total, so later calls return here.
            if (_IsLoading || rowTo == TotalAdsCount)
                return;
            _IsLoading = true;
            Loader = true;
            try
            {
                var response = await _Request.MakePost<SP_PublishAds>("GetAds", new SP_PublishAds() { RowFrom = rowTo, RowTo = rowTo + PageSize });
                if (response.IsSuccessStatusCode)
                {
                    var ads = JsonConvert.DeserializeObject<List<SP_PublishAds>>(await response.Content.ReadAsStringAsync());
                    foreach (var ad in ads)
                    {
                        LstProducts.Add(ForList(ad));
                    }
                    // rowTo advances by the ads actually received, not by PageSize, so a short
                    // page does not skip rows.
                    rowTo += ads.Count;
                    // An empty page sets the total to rowTo, which stops further loads even when
                    // the server's count was higher; a failed request or an exception leaves both
                    // values as they were, so the next call asks for the same rows again.
                    TotalAdsCount = ads.Count == 0 ? rowTo : ads[0].TotalAdsCount;
                }
            }
            catch (Exception)
            {
            }
            // These resets sit outside the try, so they also run after an exception and a failed
            // load never blocks later ones.
            Loader = false;
            _IsLoading = false;
        }

        /// <summary>
        /// An ad as the lists show it: the thumbnail's address and the price with its currency.
        /// </summary>
        public static SP_PublishAds ForList(SP_PublishAds ad)
        {
            // The ad is changed in place and the same object is returned, so an ad passed through
            // twice would get the address prefix twice.
            ad.AdsThumbnailSrc = TempData.ApiContent + ad.AdsThumbnailSrc;
            // Example: code "USD" with price 12.5 gives "USD 12.5", 12 gives "USD 12", 3.456 gives
            // "USD 3.46"; the decimal separator follows the current culture.
            ad.Viewprice = ad.CurrencyCode + " " + ad.Price.ToString("0.##");
            return ad;
        }

        /// <summary>
        /// The signed-in user's country with its currency.
        /// </summary>
        public static Currency UserCurrency()
        {
            // Null when no entry's country name matches AppTemp.Country.
            return TempData.BindLocData().FirstOrDefault(s => s.CountryName == AppTemp.Country);
        }

        private async void GetCategories()
        {
            try
            {
                // Categories are requested only once, from the constructor; a failure leaves the
                // list empty with no retry.
                var response = await _Request.MakePost<object>("GetCategories", new { });
                if (response.IsSuccessStatusCode)
                {
                    foreach (var category in JsonConvert.DeserializeObject<List<AdsCategories>>(await response.Content.ReadAsStringAsync()))
                    {
                        MyDataSourceCateg.Add(category);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private async void OpenPostView()
        {
            // Both static values are set before AddPost is constructed, so that page can read them
            // as it is built.
            TempData.IsPostView = true;
            TempData.navigation = _navigation;
            await _navigation.PushAsync(new AddPost());
        }
        #endregion
    }
}
