/*
 * Builds the flyout menu: the header, then three tappable labels made by Entry. Store and My
 * Listings go through Open<T>, and Logout changes the stored profile and swaps the main page. Both
 * casts Parent to FlyoutPage, so this page must already be a FlyoutPage's flyout when an entry is
 * tapped.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DORVAREN.Interface;
using DORVAREN.LorrimexRepository;
using DORVAREN.Models.Modules;
using DORVAREN.Views;
using Xamarin.Forms;

namespace DORVAREN.Controls
{
    /// <summary>
    /// The main page's menu: the header, Store, My Listings and Logout. An entry closes the menu
    /// and opens its page on the main page's navigation, unless that page is already on top.
    /// </summary>
    public class FlyoutHeaderCV : ContentPage
    {
        public FlyoutHeaderCV()
        {
            Content = new StackLayout
            {
                Children =
                {
                    new FlyoutHeader(),
                    Entry("Store", () => Open<ProdStore>()),
                    Entry("My Listings", () => Open<AdsListing>()),
                    Entry("Logout", Logout)
                }
            };
        }

        static View Entry(string text, Func<Task> tapped)
        {
            var label = new Label { Text = text, FontAttributes = FontAttributes.Italic, FontSize = 16, Padding = new Thickness(15), BackgroundColor = Color.FromHex("#F9F9F9") };
            var tap = new TapGestureRecognizer();
            tap.Tapped += async (sender, e) => await tapped();
            label.GestureRecognizers.Add(tap);
            return label;
        }

        async Task Open<T>() where T : Page, new()
        {
            // Throws at tap time if the parent is not a FlyoutPage.
            var flyout = (FlyoutPage)Parent;
            flyout.IsPresented = false;
            // Only the type of the top page is checked: with a ProdStore on top, tapping Store
            // just closes the menu, but a ProdStore lower in the stack does not stop a new one
            // being pushed.
            if (!(flyout.Navigation.NavigationStack.LastOrDefault() is T))
            {
                await flyout.Navigation.PushAsync(new T());
            }
        }

        Task Logout()
        {
            ((FlyoutPage)Parent).IsPresented = false;
            ILorrimexRepository db = new LorrimexDatabase();
            UserProfile profile = db.SelectAll<UserProfile>().FirstOrDefault();
            if (profile != null)
            {
                // The profile row is kept and only flagged, so the stored user stays in the
                // database after logout.
                profile.IsLogout = true;
                db.Update(profile);
            }
            // Replacing MainPage drops the whole flyout and its navigation stack.
            Application.Current.MainPage = new UserAccount(true);
            return Task.CompletedTask;
        }
    }
}
