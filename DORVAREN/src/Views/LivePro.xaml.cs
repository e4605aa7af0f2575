/*
 * Loads a web map into a WebView each time the page appears, using a URL built from fixed
 * coordinates and zoom.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LivePro : ContentPage
    {
        public LivePro()
        {
            InitializeComponent();
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            double latitude = 37.7749;
            double longitude = -122.4194;
            int zoom = 12;
            // Invariant formatting keeps dots as decimal separators, so a comma culture cannot
            // turn 37.7749 into 37,7749 and break the comma-separated coordinates.
            string map = FormattableString.Invariant($"https://www.google.com/maps/@{latitude},{longitude},{zoom}z/data=!3m1!1e3");
            // The string converts implicitly to a URL source, reloading the map on every return to
            // the page.
            mapWebView.Source = map;
        }
    }
}
