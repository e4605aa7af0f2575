/*
 * Xamarin.Forms page that builds its view model from the page's Navigation and itself, binds to
 * it, and blocks the hardware back button.
 */
using DORVAREN.ViewModels.Modules.VM_AdsListings;
using Xamarin.Forms;

namespace DORVAREN.Views
{
    public partial class AdsListing : ContentPage
    {
        AdsListingViewModel vm;
        public AdsListing()
        {
            InitializeComponent();
            vm = new AdsListingViewModel(Navigation, this);
            BindingContext = vm;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page is not popped.
            return true;
        }
    }
}
