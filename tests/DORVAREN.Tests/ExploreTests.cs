/*
 * Checks the Explore tab and what opens from it: paging of the ad list, an ad's details page with
 * photo zoom and chat, text search, and the category and price filters. Explore launches the
 * phone, registers a user, and waits until both the first ads and the category list have loaded.
 * It then returns the phone together with the tab's view model. Each test creates its ads on the
 * server before calling Explore, so they are there for the first load. Unique words keep searches
 * from matching ads left over from other runs.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using DORVAREN.Models.Modules;
using DORVAREN.ViewModels.Modules.VM_Categories;
using DORVAREN.ViewModels.Modules.VM_Lookup;
using DORVAREN.ViewModels.Modules.VM_UserProductDetails;
using DORVAREN.ViewModels.Modules.VM_UserProducts;
using DORVAREN.Views;
using Xamarin.Forms;
using Xunit;

namespace DORVAREN.Tests
{
    /// <summary>
    /// Explore, an ad's details, search and filters.
    /// </summary>
    public class ExploreTests
    {
        static async Task<(Phone, UserProductsViewModel)> Explore()
        {
            Phone phone = Phone.New().Launch();
            await phone.Register("Gus");
            var vm = (UserProductsViewModel)phone.Tab<Products>().BindingContext;
            await Phone.Until(() => vm.TotalAdsCount >= 0 && vm.MyDataSourceCateg.Count > 0, "the first ads and the categories");
            return (phone, vm);
        }

        [Fact]
        public async Task ExploreListsTheNewestAdsAndPagesToTheLast()
        {
            UserProfile seller = await Server.User("Hal");
            // Twelve ads are created oldest first, priced 20 to 31. The newest, "Paged lamp 11" at
            // 31, must come first, and twelve ads are more than one page of ten.
            for (int i = 0; i < 12; i++)
                await Server.Ad(seller, "Paged lamp " + i, 20 + i);
            var (phone, vm) = await Explore();

            Assert.Equal(10, vm.LstProducts.Count);
            // The view model's own list object is the CollectionView's ItemsSource, so new pages
            // have to be added into it rather than replacing it.
            Assert.Same(vm.LstProducts, phone.Tab<Products>().FindByName<CollectionView>("ProdCollec").ItemsSource);
            Assert.Equal("Paged lamp 11", vm.LstProducts[0].AdsTitle);
            // Viewprice joins the currency code and the price, so a price of 31 shows as "EUR 31".
            Assert.Equal("EUR 31", vm.LstProducts[0].Viewprice);
            // Thumbnails are absolute URLs under the server's uploads folder. Only the part up to
            // and including the last slash is compared.
            Assert.Equal(Server.Root + "/Content/img/Uploads/", vm.LstProducts[0].AdsThumbnailSrc.Substring(0, vm.LstProducts[0].AdsThumbnailSrc.LastIndexOf('/') + 1));
            Assert.Equal("Electronics", vm.MyDataSourceCateg[1].CategoryName);

            // Scrolling down loads the next page once the last ad is in view, not before.
            var list = phone.Tab<Products>().FindByName<CollectionView>("ProdCollec");
            // Last visible index 3 of ten loaded items is not the end of the list, so no page
            // loads. Index 9, the last loaded item, triggers the next page.
            list.SendScrolled(new ItemsViewScrolledEventArgs { VerticalDelta = 40, VerticalOffset = 40, LastVisibleItemIndex = 3 });
            await Task.Delay(300);
            Assert.Equal(10, vm.LstProducts.Count);
            list.SendScrolled(new ItemsViewScrolledEventArgs { VerticalDelta = 40, VerticalOffset = 900, LastVisibleItemIndex = 9 });
            await Phone.Until(() => vm.LstProducts.Count > 10, "the next page at the end of the list");

            // Keeps running SelectCommand while rowTo is below TotalAdsCount, and waits for each
            // page to make the list grow.
            while (vm.rowTo < vm.TotalAdsCount)
            {
                int before = vm.LstProducts.Count;
                vm.SelectCommand.Execute(null);
                await Phone.Until(() => vm.LstProducts.Count > before, "the next page");
            }
            // LoadNew past the end must add nothing. The list ends with exactly the total count,
            // and no ad id appears twice.
            vm.LoadNew();
            await Task.Delay(300);
            Assert.Equal(vm.TotalAdsCount, vm.LstProducts.Count);
            Assert.Equal(vm.LstProducts.Count, vm.LstProducts.Select(a => a.Id).Distinct().Count());
        }

        [Fact]
        public async Task AnAdOpensWithItsDetailsZoomAndChatWithTheSeller()
        {
            UserProfile seller = await Server.User("Ivy");
            await Server.Ad(seller, "Walnut desk", 120);
            var (phone, vm) = await Explore();

            // Setting SelectedMonkey opens that ad's details page.
            vm.SelectedMonkey = vm.LstProducts.First(a => a.AdsTitle == "Walnut desk");
            var page = phone.ShownAs<ProDetails>();
            var details = (UsrProDetailViewModel)page.BindingContext;
            await Phone.Until(() => details.SellTitle == "Walnut desk" && !details.Loader, "the ad's details");

            Assert.Equal("EUR 120", details.Price);
            // The expected details are the description "About " plus the title, the seller's full
            // name and the country France.
            Assert.Equal("About Walnut desk", details.SellDesc);
            Assert.Equal("Ivy Other", details.AdsUser);
            Assert.Equal("France", details.Location);
            Assert.Single(details.MyDataSource);

            // Taps the image inside the carousel item of the first photo. Zoom then shows that
            // photo's thumbnail path.
            Phone.Tap(Phone.Find<Image>(Phone.Item(Phone.Find<CarouselView>(page), details.MyDataSource[0])));
            Assert.True(details.ShowZoom);
            Assert.Equal(details.MyDataSource[0].AdsThumbnailSrc, details.ShowZoomPath);
            // Back while zoomed is handled by the page itself. It returns true and closes the zoom
            // instead of leaving the page.
            Assert.True(page.SendBackButtonPressed());
            Assert.False(details.ShowZoom);

            details.IC_ChatTapCommand.Execute(null);
            var chat = phone.ShownAs<Chat>();
            Assert.Equal("Ivy Other", ((DORVAREN.ViewModels.Modules.VM_Categories.ChatViewModel)chat.BindingContext).SellerName);
        }

        [Fact]
        public async Task SearchFindsByTextAndNoMatchGivesAnEmptyList()
        {
            UserProfile seller = await Server.User("Jo");
            string word = "quokka" + Server.Unique();
            await Server.Ad(seller, "Plush " + word);
            var (phone, vm) = await Explore();

            // Searching from Explore opens LookUp with the same term carried over and the search
            // bar shown.
            vm.TxtSearch = word;
            vm.IC_Search.Execute(null);
            var lookup = (LookupViewModel)phone.ShownAs<LookUp>().BindingContext;
            await Phone.Until(() => lookup.LstProducts.Count == 1, "the match");
            Assert.Equal("Plush " + word, lookup.LstProducts[0].AdsTitle);
            Assert.Equal(word, lookup.Search);
            Assert.True(lookup.ShowstkSearch);
            lookup.SelectedMonkey = lookup.LstProducts[0];
            phone.ShownAs<ProDetails>();
            // Back from the details page returns to LookUp, not to Explore.
            Assert.True(Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed());
            Assert.IsType<LookUp>(phone.Shown);

            // A term that no ad contains gives an empty list and no alert. The delay gives a late
            // alert time to show up before the check.
            lookup.TxtSearch = "nothing-like-this-" + word;
            lookup.IC_GoSearchGo.Execute(null);
            await Phone.Until(() => !lookup.Loader, "the new search");
            await Task.Delay(200);
            Assert.Empty(lookup.LstProducts);
            Assert.Empty(DeviceStandIn.Alerts);

            // Setting the selection to null must not open anything.
            lookup.SelectedMonkey = null;
            Assert.IsType<LookUp>(phone.Shown);
        }

        [Fact]
        public async Task ACategoryListsItsAdsAndFiltersApplyClearAndClose()
        {
            UserProfile seller = await Server.User("Kim");
            string word = "teapot" + Server.Unique();
            await Server.Ad(seller, "Cheap " + word, 5);
            await Server.Ad(seller, "Dear " + word, 500);
            // Going by the assertions below, the third argument is the price and the fourth is a
            // category id. Ads created without a category id show up under category 2,
            // Electronics.
            await Server.Ad(seller, "Pet " + word, 500, 8);
            var (phone, vm) = await Explore();

            // Selecting a category opens LookUp with the category's name as its search text.
            vm.SelectedCategory = vm.MyDataSourceCateg.First(c => c.Id == 2);
            var byCategory = (LookupViewModel)phone.ShownAs<LookUp>().BindingContext;
            await Phone.Until(() => byCategory.LstProducts.Any(a => a.AdsTitle == "Cheap " + word), "the category's ads");
            Assert.Equal("Electronics", byCategory.Search);
            await phone.Navigation.PopAsync();

            // The filter page opens with France as the selected country.
            vm.IC_Filter.Execute(null);
            var page = phone.ShownAs<Categories>();
            var filters = (CategoriesViewModel)page.BindingContext;
            Assert.Equal("France", filters.SelectedCountry.CountryName);
            // Ticks category 8 through the CheckBox inside its list item. Applying must list the
            // Pet ad but not the Dear ad, which has the same price but a different category.
            CheckBox tick = Phone.Find<CheckBox>(Phone.Item(Phone.Find<CollectionView>(page), filters.MyDataSourceCateg.First(c => c.Id == 8)));
            tick.IsChecked = true;
            filters.IC_ApplyFilters.Execute(null);
            var ticked = (LookupViewModel)phone.ShownAs<LookUp>().BindingContext;
            await Phone.Until(() => ticked.LstProducts.Any(a => a.AdsTitle == "Pet " + word), "the ticked category's ads");
            Assert.DoesNotContain(ticked.LstProducts, a => a.AdsTitle == "Dear " + word);
            await phone.Navigation.PopAsync();
            // Clear all unticks the box. Then category 2 is selected, a price range of 100 to 1000
            // is entered, and the sale toggle is set, which shows as red; all of these are applied
            // together.
            filters.IC_ClearAll.Execute(null);
            Assert.False(tick.IsChecked);
            Phone.Find<CollectionView>(page).SelectedItem = filters.MyDataSourceCateg.First(c => c.Id == 2);
            filters.priceMin = "100";
            filters.priceMax = "1000";
            filters.IC_Sale.Execute(null);
            Assert.Equal(Color.Red, filters.IsSaleSelected);
            filters.IC_ApplyFilters.Execute(null);

            var filtered = (LookupViewModel)phone.ShownAs<LookUp>().BindingContext;
            await Phone.Until(() => filtered.LstProducts.Any(a => a.AdsTitle == "Dear " + word), "the filtered ads");
            // The Cheap ad at 5 lies outside 100 to 1000, so no listed ad may have a price outside
            // that range.
            Assert.DoesNotContain(filtered.LstProducts, a => a.Price < 100 || a.Price > 1000);
            await phone.Navigation.PopAsync();

            // Clear all resets the price text to empty, the sub-category selection to null and the
            // sale colour to transparent. Closing the popup returns to Products.
            filters.IC_ClearAll.Execute(null);
            Assert.Equal("", filters.priceMin);
            Assert.Null(filters._subCategoriesList[0].SelectedCategory);
            Assert.Equal(Color.Transparent, filters.IsSaleSelected);
            filters.IC_CloseCategoryPopup.Execute(null);
            Assert.IsType<Products>(phone.Shown);
        }
    }
}
