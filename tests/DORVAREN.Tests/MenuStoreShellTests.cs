/*
 * Checks navigation outside the ad lists: the flyout menu on the main page, the coin store and its
 * in-app purchase, the live map web view, and the two shell layouts. Tapping the same entry twice
 * must push only one store page, both in the flyout menu and in AppShell's item template. The
 * store test shows that coins change only after the billing plugin approves a purchase. The map
 * test shows that its URL is rebuilt on every appearance, whatever the current culture is.
 */
using System.Linq;
using System.Threading.Tasks;
using DORVAREN.Controls;
using DORVAREN.CustomControls;
using DORVAREN.ViewModels.Modules.VM_Store;
using DORVAREN.ViewModels.Modules.VM_UserProducts;
using DORVAREN.Views;
using Plugin.InAppBilling;
using Xamarin.Forms;
using Xunit;

namespace DORVAREN.Tests
{
    /// <summary>
    /// The flyout menu, the coin store, the live map and the shells.
    /// </summary>
    public class MenuStoreShellTests
    {
        [Fact]
        public async Task MenuOpensItsPagesOnceAndThePhotoPage()
        {
            Phone phone = Phone.New().Launch();
            await phone.Register("Bea");
            var menu = Assert.IsType<FlyoutHeaderCV>(phone.Main.Flyout);
            Assert.Equal("Menu", menu.Title);
            // The menu header shows the registered user's full name.
            Assert.Contains(Phone.Tree(menu).OfType<Label>(), l => l.Text == "Bea Tester");

            ((UserProductsViewModel)phone.Tab<Products>().BindingContext).IC_Menu.Execute(null);
            Assert.True(phone.Main.IsPresented);
            // Tapping Store twice closes the flyout and leaves exactly one store page on the
            // stack.
            Phone.Tap(menu, "Store");
            Phone.Tap(menu, "Store");
            Assert.False(phone.Main.IsPresented);
            Assert.Single(phone.Navigation.NavigationStack.OfType<ProdStore>());
            Assert.IsType<ProdStore>(phone.Shown);

            Phone.Tap(menu, "My Listings");
            Assert.IsType<AdsListing>(phone.Shown);

            // The header image opens the profile photo page. Skip on that page returns to the page
            // shown before it, which here is My Listings.
            Phone.Tap(Phone.Find<Image>(menu));
            await Phone.Until(() => phone.Shown is ProfileImage, "the photo page");
            Phone.Click(phone.Shown, "Skip");
            await Phone.Until(() => phone.Shown is AdsListing, "back to the last page");
        }

        [Fact]
        public async Task CoinStoreStaysUnpaidUntilAPurchaseGoesThrough()
        {
            Phone phone = Phone.New().Launch();
            await phone.Register("Cal");
            var store = (StoreViewModel)new ProdStore().BindingContext;
            // A new user starts with the text "0" as coins and five products on sale.
            Assert.Equal("0", store.Coins);
            Assert.Equal(5, store.LstProducts.Count);

            // With no purchase approved, buying leaves the coins at "0".
            store.IC_Buy.Execute("pro500");
            await Task.Delay(300);
            Assert.Equal("0", store.Coins);

            // Approves only the next purchase of pro500. After it, the balance of "500" is also
            // read by a freshly made store page.
            CrossInAppBilling.Current.ApproveNextPurchaseForTest("pro500");
            store.IC_Buy.Execute("pro500");
            await Phone.Until(() => store.Coins == "500", "the coins");
            Assert.Equal("500", ((StoreViewModel)new ProdStore().BindingContext).Coins);
        }

        [Fact]
        public async Task LiveMapLoadsTheMapEachTimeItAppears()
        {
            Phone phone = Phone.New().Launch();
            await phone.Register("Dov");
            var live = phone.Tab<LivePro>();
            var map = live.FindByName<WebView>("mapWebView");

            // The page appears while the culture is French, where a decimal comma would turn
            // 37.7749 into 37,7749. The URL must still use dots.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
            live.SendAppearing();
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            Assert.Contains("/maps/@37.7749,-122.4194,12z", ((UrlWebViewSource)map.Source).Url);
            // Clearing the source and then appearing again shows that the map is set again on each
            // appearance.
            map.Source = null;
            live.SendDisappearing();
            live.SendAppearing();
            Assert.IsType<UrlWebViewSource>(map.Source);
        }

        [Fact]
        public void ShellsOpenAndAppShellOpensStoreAndListingsOnce()
        {
            Phone.New().Launch();
            var oshell = new OShell();
            // OShell holds one tab bar with three tabs, and LargeTab is one of them.
            var tabs = Assert.IsType<TodoTabBar>(oshell.Items.Single());
            Assert.Equal(3, tabs.Items.Count);
            Assert.Contains(tabs.LargeTab, tabs.Items);
            Assert.NotNull(new ShellTest());

            var shell = new AppShell();
            Assert.IsType<FlyoutHeader>(shell.FlyoutHeader);
            Application.Current.MainPage = shell;
            // The item template is built by hand and bound to the first shell item. Two taps on
            // its first child still push one ProdStore, and the tap on the second child leaves
            // AdsListing on top.
            var entries = (Grid)shell.ItemTemplate.CreateContent();
            entries.BindingContext = shell.Items[0];
            var store = (View)entries.Children[0];
            var listings = (View)entries.Children[1];
            Phone.Tap(store);
            Phone.Tap(store);
            Phone.Tap(listings);

            Assert.Single(shell.Navigation.NavigationStack.OfType<ProdStore>());
            Assert.IsType<AdsListing>(shell.Navigation.NavigationStack.Last());
        }
    }
}
