/*
 * Shows a product list bound to a LookupViewModel and asks it to load more items as the user
 * scrolls to the end. The view model is built either from search text, a search-only flag,
 * category and currency, or from a filter object. The parameterless constructor only loads the
 * XAML. Both scroll handlers call LoadNew.
 */
#region

using DORVAREN.Models.Modules;
using DORVAREN.ViewModels.Modules.VM_Lookup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LookUp : ContentPage
    {
        private LookupViewModel vm;
        /// <summary>
        /// Last-visible item index that already triggered a load, so the same list end loads only
        /// once.
        /// </summary>
        public double PrevScroll;
        private string SearchData;
        private bool _IsSearch;
        private AdsCategories _category;
        private SP_PublishAds _filter;
        private Currency _currency;

        public LookUp()
        {
            InitializeComponent();
        }

        public LookUp(string search, bool SearchOnly = false, AdsCategories category = null, Currency currency = null)
        {
            InitializeComponent();
            SearchData = search;
            _IsSearch = SearchOnly;
            _category = category;
            _currency = currency;
            vm = new LookupViewModel(this, Navigation, SearchData, _IsSearch, _category, _currency);
            base.BindingContext = vm;
        }

        public LookUp(SP_PublishAds filter)
        {
            InitializeComponent();
            _filter = filter;
            if (_filter == null)
            {
                // The other fields are still unset here, so the view model gets null search,
                // false, null category and null currency.
                vm = new LookupViewModel(this, Navigation, SearchData, _IsSearch, _category, _currency);
                base.BindingContext = vm;
            }
            else
            {
                vm = new LookupViewModel(this, Navigation, _filter);
                base.BindingContext = vm;
            }
        }

        private async void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (!(sender is ScrollView scrollView))
                return;
            // Content height minus view height is the largest scroll offset: content 2000 and view
            // 800 loads only once ScrollY reaches 1200.
            if (scrollView.ContentSize.Height - scrollView.Height > e.ScrollY)
                return;
            vm.LoadNew(SearchData, _category, _currency);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void EmployeeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection keeps no item highlighted.
            this.ProdCollec.SelectedItem = null;
        }

        private void CollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            int lastIndex = vm.LstProducts.Count - 1;
            // With 20 products, lastIndex is 19, so this loads only when item 19 is visible and
            // PrevScroll is below 19.
            if (e.LastVisibleItemIndex != lastIndex || e.LastVisibleItemIndex <= PrevScroll)
                return;
            PrevScroll = e.LastVisibleItemIndex;
            vm.LoadNew(null, null, null);
        }
    }
}
