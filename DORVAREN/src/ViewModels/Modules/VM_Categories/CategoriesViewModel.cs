/*
 * Collects a filter from the page's bindings and turns it into an SP_PublishAds query for a new
 * LookUp page. The constructor takes the category list, the country list and the user's currency,
 * then runs ClearAll, which the clear command also runs, so a fresh page and a cleared page start
 * from the same state. The three sale-type commands share one toggle that keeps _AdMasterType and
 * the three highlight colours in step. ApplyFilters reads the sub-category slot, the picked and
 * ticked categories, the country and the prices as they stand when it runs.
 */
using DORVAREN.Models.Modules;
using DORVAREN.Temp;
using DORVAREN.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DORVAREN.ViewModels.Modules.VM_Categories
{
    /// <summary>
    /// Backs the filter page: a category, a country's currency, a price range and a sale type,
    /// applied as a search.
    /// </summary>
    public class CategoriesViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Page Member
        INavigation _navigation;
        /// <summary>
        /// Kept so ClearAll can put the country picker back on the country whose CountryName
        /// matches this currency.
        /// </summary>
        Currency _currency;
        string _AdMasterType;
        /// <summary>
        /// Highlight colours for the sale-type buttons: exactly one is Marked when a type is
        /// chosen, none when no type is chosen.
        /// </summary>
        static readonly Color Marked = Color.Red, Unmarked = Color.Transparent;
        /// <summary>
        /// The page's category list writes the picked category into the flagged slot.
        /// </summary>
        public List<AdsSubCategories> _subCategoriesList = new List<AdsSubCategories>() { new AdsSubCategories() { IsCategorySelected = true } };
        #endregion

        public CategoriesViewModel(Categories Page, INavigation navigation, ObservableCollection<AdsCategories> categories, Currency currency)
        {
            _navigation = navigation;
            _currency = currency;
            MyDataSourceCateg = categories;
            Countries = TempData.BindLocData();
            ClearAll();
        }

        #region Properties
        AdsCategories _SelectedMonkey;
        Currency _SelectedCountry;
        double _DistValAct;
        string _priceMin, _priceMax;
        Color _IsBidSelected, _IsSaleSelected, _IsOfferSelected;
        bool _popupa, _Chooser, _findLoader;

        public ObservableCollection<AdsCategories> MyDataSourceCateg { get; }
        public List<Currency> Countries { get; }
        public AdsCategories SelectedMonkey { get { return _SelectedMonkey; } set { _SelectedMonkey = value; OnPropertyChanged("SelectedMonkey"); } }
        public Currency SelectedCountry { get { return _SelectedCountry; } set { _SelectedCountry = value; OnPropertyChanged("SelectedCountry"); } }
        /// <summary>
        /// Only the whole-number part shows, so 4.7 displays as "4KM".
        /// </summary>
        public string DistVal => (int)DistValAct + "KM";
        public double DistValAct
        {
            get { return _DistValAct; }
            // The prompt shows only when an earlier distance was non-zero and the new one differs:
            // moving from 1 to 5 raises it, writing 5 again hides it, and any write while the
            // field is 0 hides it.
            set
            {
                // A distance needs the phone's location, so the prompt to turn it on shows.
                Chooser = popupa = _DistValAct != 0 && value != _DistValAct;
                _DistValAct = value;
                OnPropertyChanged("DistValAct");
                OnPropertyChanged("DistVal");
            }
        }
        public string priceMin { get { return _priceMin; } set { _priceMin = value; OnPropertyChanged("priceMin"); } }
        public string priceMax { get { return _priceMax; } set { _priceMax = value; OnPropertyChanged("priceMax"); } }
        public Color IsBidSelected { get { return _IsBidSelected; } set { _IsBidSelected = value; OnPropertyChanged("IsBidSelected"); } }
        public Color IsSaleSelected { get { return _IsSaleSelected; } set { _IsSaleSelected = value; OnPropertyChanged("IsSaleSelected"); } }
        public Color IsOfferSelected { get { return _IsOfferSelected; } set { _IsOfferSelected = value; OnPropertyChanged("IsOfferSelected"); } }
        public bool popupa { get { return _popupa; } set { _popupa = value; OnPropertyChanged("popupa"); } }
        public bool Chooser { get { return _Chooser; } set { _Chooser = value; OnPropertyChanged("Chooser"); } }
        public bool findLoader { get { return _findLoader; } set { _findLoader = value; OnPropertyChanged("findLoader"); } }
        #endregion

        #region Commands
        public ICommand IC_Bidding => new Command(() => PickSaleType("Bid"));
        public ICommand IC_Sale => new Command(() => PickSaleType("Sale"));
        public ICommand IC_Offer => new Command(() => PickSaleType("Offer"));
        public ICommand IC_ClearAll => new Command(ClearAll);
        public ICommand IC_ApplyFilters => new Command(ApplyFilters);
        public ICommand IC_CloseCategoryPopup => new Command(() => _navigation.PopAsync());
        public ICommand DismissPopUp => new Command(() => Chooser = popupa = false);
        #endregion

        #region Methods
        /// <summary>
        /// Marks one sale type; picking the marked one again unmarks it.
        /// </summary>
        private void PickSaleType(string type)
        {
            // A toggle: with "Bid" marked, picking "Bid" leaves no type and picking "Sale" moves
            // the mark; a null argument always ends with no type.
            _AdMasterType = _AdMasterType == type ? null : type;
            IsBidSelected = _AdMasterType == "Bid" ? Marked : Unmarked;
            IsSaleSelected = _AdMasterType == "Sale" ? Marked : Unmarked;
            IsOfferSelected = _AdMasterType == "Offer" ? Marked : Unmarked;
        }

        private void ClearAll()
        {
            SelectedMonkey = null;
            // Only the pick inside each slot is cleared; the slots and their IsCategorySelected
            // flags stay, so the page's category list can write into them again.
            _subCategoriesList.ForEach(s => s.SelectedCategory = null);
            foreach (AdsCategories ticked in MyDataSourceCateg.Where(c => c.IsSelect))
                ticked.IsSelect = false;
            // With no currency, or no country of that name, the picker is left empty and the query
            // later carries no currency code.
            SelectedCountry = _currency == null ? null : Countries.FirstOrDefault(s => s.CountryName == _currency.CountryName);
            // Zeroing the field first makes the setter see 0, so resetting to 1 hides the location
            // prompt instead of raising it.
            _DistValAct = 0;
            DistValAct = 1;
            priceMin = priceMax = "";
            PickSaleType(null);
        }

        private async void ApplyFilters()
        {
            // A blank or unreadable price parses as 0, so priceMin "" and priceMax "abc" both
            // reach the query as 0.
            double.TryParse(priceMin, out double min);
            double.TryParse(priceMax, out double max);
            // Category precedence is the pick in the first flagged slot, then SelectedMonkey, then
            // the first ticked category. If that slot holds no pick the search falls through to
            // the next source; with none at all FK_Category becomes 0.
            AdsCategories category = _subCategoriesList.Where(s => s.IsCategorySelected).Select(s => s.SelectedCategory).FirstOrDefault() ?? SelectedMonkey ?? MyDataSourceCateg.FirstOrDefault(c => c.IsSelect);
            await _navigation.PushAsync(new LookUp(new SP_PublishAds()
            {
                FK_Category = category != null ? category.Id : 0,
                CurrencyCode = SelectedCountry?.Code,
                PriceMin = min,
                PriceMax = max,
                AdMasterType = _AdMasterType
            }));
        }
        #endregion
    }
}
