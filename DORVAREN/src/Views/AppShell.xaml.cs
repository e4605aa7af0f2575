/*
 * Handles taps in the shell's flyout by closing the flyout and pushing either a listing page or a
 * store page onto the shell's navigation stack. Each handler skips the push when that page type is
 * already on top of the stack. If the top-of-stack check throws, the catch block pushes the page
 * anyway. The back button press is always reported as handled.
 */
using DORVAREN.Views;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
        private async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            try
            {
                // The flyout is closed before navigating, so the pushed page is not left behind an
                // open menu.
                Shell.Current.FlyoutIsPresented = false;
                var stack = this.Navigation.NavigationStack;
                var top = stack?.LastOrDefault();
                // Pushes only when AdsListing is not already on top. On an empty stack top is
                // null, GetType throws, and the catch block pushes the page instead.
                if (stack != null && top.GetType() != typeof(AdsListing))
                {
                    await this.Navigation.PushAsync(new AdsListing());
                }
            }
            catch (Exception ex)
            {
                await this.Navigation.PushAsync(new AdsListing());
            }
        }

        private async void ViewStoreOnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            try
            {
                Shell.Current.FlyoutIsPresented = false;
                var stack = this.Navigation.NavigationStack;
                var top = stack?.LastOrDefault();
                // Same top-of-stack check as the listing handler, here against ProdStore, with the
                // same empty-stack fallback through the catch block.
                if (stack != null && top.GetType() != typeof(ProdStore))
                {
                    await this.Navigation.PushAsync(new ProdStore());
                }
            }
            catch (Exception ex)
            {
                await this.Navigation.PushAsync(new ProdStore());
            }
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // Base handling still runs, but its result is ignored; returning true reports every
            // back press as handled.
            return true;
        }
    }
}
