/*
 * Pages through the server's "SearchAds" results for one SP_PublishAds query into LstProducts,
 * PageSize rows per request. Both constructors end in the filter constructor, which stores the
 * query and starts the first fetch; the text constructor then overwrites the title and the search
 * box. rowTo, TotalAdsCount and _IsLoading are the shared paging state: LoadNew advances them and
 * Restart rewinds them. The search and refresh commands both go through Restart, the search one
 * after changing the query's text.
 */
using Newtonsoft.Json;
using DORVAREN.Interface;
using DORVAREN.Models.Modules;
using DORVAREN.Services;
using DORVAREN.ViewModels.Modules.VM_UserProducts;
using DORVAREN.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DORVAREN.ViewModels.Modules.VM_Lookup
{
    /// <summary>
    /// Backs LookUp: the server's ads for a text, a category and a currency, or for a filter made
    /// on the filter page, a page at a time.
    /// </summary>
    public class LookupViewModel : INotifyPropertyChanged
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
        LookUp _Page;
        INavigation _navigation;
        ILUIRequest _Request = new LORRIMEXRequest();
        SP_PublishAds _Query;
        bool _IsLoading;
        /// <summary>
        /// rowTo counts the rows received so far and is the offset of the next request;
        /// TotalAdsCount is -1 until a reply sets it, so the first LoadNew never matches it.
        /// </summary>
        int rowTo, TotalAdsCount = -1;
        #endregion

        #region Constructors
        public LookupViewModel(LookUp Page, INavigation navigation, string search, bool SearchOnly, AdsCategories category, Currency currency)
            : this(Page, navigation, new SP_PublishAds()
            {
                SearchText = search,
                FK_Category = category != null ? category.Id : 0,
                CurrencyCode = currency?.Code
            })
        {
            ShowstkSearch = SearchOnly;
            TxtSearch = search;
            // Replaces the "Filters" title set by the chained constructor with the category name
            // if any, else the search text.
            Search = category != null ? category.CategoryName : search;
        }

        public LookupViewModel(LookUp Page, INavigation navigation, SP_PublishAds filter)
        {
            _Page = Page;
            _navigation = navigation;
            _Query = filter;
            Search = "Filters";
            LstProducts = new ObservableCollection<SP_PublishAds>();
            LoadNew(null, null, null);
        }
        #endregion

        #region Properties
        SP_PublishAds _SelectedMonkey;
        string _TxtSearch, _Search;
        bool _ShowstkSearch, _IsRefreshing, _Loader;
        double _CollHei;

        public ObservableCollection<SP_PublishAds> LstProducts { get; }
        public string TxtSearch { get { return _TxtSearch; } set { _TxtSearch = value; OnPropertyChanged("TxtSearch"); } }
        public string Search { get { return _Search; } set { _Search = value; OnPropertyChanged("Search"); } }
        public bool ShowstkSearch { get { return _ShowstkSearch; } set { _ShowstkSearch = value; OnPropertyChanged("ShowstkSearch"); } }
        public bool IsRefreshing { get { return _IsRefreshing; } set { _IsRefreshing = value; OnPropertyChanged("IsRefreshing"); } }
        public bool Loader { get { return _Loader; } set { _Loader = value; OnPropertyChanged("Loader"); } }
        public double CollHei { get { return _CollHei; } set { _CollHei = value; OnPropertyChanged("CollHei"); } }

        public SP_PublishAds SelectedMonkey
        {
            get { return _SelectedMonkey; }
            set
            {
                // The list's two-way binding writes the same pick back: it opens the ad once.
                if (value == _SelectedMonkey)
                    return;
                _SelectedMonkey = value;
                OnPropertyChanged("SelectedMonkey");
                // A null pick clears the selection without opening a page.
                if (value != null)
                    _navigation.PushAsync(new ProDetails(value));
            }
        }
        #endregion

        #region Commands
        public ICommand IC_GoSearchGo => new Command(() =>
        {
            // Only the text changes; the category and currency given at construction stay in the
            // query.
            _Query.SearchText = TxtSearch;
            Search = TxtSearch;
            Restart();
        });
        public ICommand RefreshCommand => new Command(() =>
        {
            Restart();
            // LoadNew returns at its first await, so the pull-to-refresh spinner stops at once
            // while Loader covers the fetch.
            IsRefreshing = false;
        });
        #endregion

        #region Methods
        private void Restart()
        {
            LstProducts.Clear();
            rowTo = 0;
            // Putting TotalAdsCount back to -1 is what lets the next LoadNew pass its guard again
            // after the end was reached.
            TotalAdsCount = -1;
            _Page.PrevScroll = 0;
            LoadNew(null, null, null);
        }

        /// <summary>
        /// Fetches the next rows of the current query, whichever list end asked for them; stops
        /// once every match is listed. The arguments are the page's own copy of the query.
        /// </summary>
        public async void LoadNew(string search, AdsCategories category, Currency currency)
        {
            // Blocks a second request while one is in flight, and stops at the end: with 23
            // matches, replies of 10, 10 and 3 bring rowTo to 23, and later calls return here.
            if (_IsLoading || rowTo == TotalAdsCount)
                return;
            _IsLoading = true;
            Loader = true;
            try
            {
                _Query.RowFrom = rowTo;
                // A window of PageSize rows starting at rowTo: at rowTo 20 the request asks for
                // rows 20 to 30.
                _Query.RowTo = rowTo + PageSize;
                var response = await _Request.MakePost<SP_PublishAds>("SearchAds", _Query);
                // A failed status leaves rowTo and TotalAdsCount as they were, so the next call
                // asks for the same window again.
                if (response.IsSuccessStatusCode)
                {
                    var ads = JsonConvert.DeserializeObject<List<SP_PublishAds>>(await response.Content.ReadAsStringAsync());
                    foreach (var ad in ads)
                    {
                        LstProducts.Add(UserProductsViewModel.ForList(ad));
                    }
                    rowTo += ads.Count;
                    // An empty page fixes the total at rowTo, which ends paging even if the
                    // server's count was larger; otherwise the count comes from the first ad of
                    // the reply.
                    TotalAdsCount = ads.Count == 0 ? rowTo : ads[0].TotalAdsCount;
                    // Two columns of 290-unit cells: 5 items make 3 rows, so CollHei is 870.
                    CollHei = Math.Ceiling(LstProducts.Count / 2.0) * 290;
                }
            }
            catch (Exception)
            {
            }
            // Reached after success, a failed status or a swallowed exception alike, so the loader
            // always goes off and the guard always reopens.
            Loader = false;
            _IsLoading = false;
        }
        #endregion
    }
}
