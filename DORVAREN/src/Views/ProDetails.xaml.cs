/*
 * Shows one ad's details through a UsrProDetailViewModel built from the passed ad. Tapping an item
 * with a parameter opens a zoom view of that ad's thumbnail. Panning drags the page content within
 * bounds, and the back button closes the zoom before leaving the page.
 */
using System;
using System.Collections.Generic;
using DORVAREN.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVAREN.Temp;
using DORVAREN.ViewModels.Modules.VM_UserProductDetails;
using DORVAREN.Models.Modules;
using DORVAREN.CustomControls;

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProDetails : ContentPage
    {
        /// <summary>
        /// Translation saved when the last pan completed, so each new pan continues from where the
        /// previous one stopped.
        /// </summary>
        private double x, y;
        List<CarouselData> _MyDataSource;

        public List<CarouselData> MyDataSource
        {
            get => _MyDataSource;
            set
            {
                _MyDataSource = value;
            }
        }
        int _position;
        public int Position
        {
            get => _position;
            set
            {
                _position = value;
                // Raises a change notification so bindings on Position pick up new values.
                OnPropertyChanged("Position");
            }
        }
        UsrProDetailViewModel vm;

        public ProDetails(SP_PublishAds ad)
        {
            InitializeComponent();
            vm = new UsrProDetailViewModel(this, Navigation, ad);
            BindingContext = vm;

        }

      
        
        protected override async void OnAppearing()
        {
            base.OnAppearing();


            var nav = TempData.GlobalNavigation.NavigationStack;

        }


        async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            object parameter = (args as TappedEventArgs).Parameter;

            // A tap without a parameter leaves the zoom view closed.
            if (parameter != null)
            {
                vm.ShowZoom = true;
                SP_PublishAds selectedImage = (SP_PublishAds)parameter;
                vm.ShowZoomPath = selectedImage.AdsThumbnailSrc;

            }
        }


        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                // Clamps to the range from minus the size difference up to zero. For example, with
                // content 1200 wide on a 400-wide page, x = -100 and TotalX = -900 gives -1000,
                // which is clamped to -800.
                case GestureStatus.Running:

                    // Translate and ensure we don't pan beyond the wrapped user interface element bounds.
                    Content.TranslationX =
                      Math.Max(Math.Min(0, x + e.TotalX), -Math.Abs(Content.Width - Application.Current.MainPage.Width));
                    Content.TranslationY =
                      Math.Max(Math.Min(0, y + e.TotalY), -Math.Abs(Content.Height - Application.Current.MainPage.Height));

                    break;

                case GestureStatus.Completed:

                    // Store the translation applied during the pan
                    x = Content.TranslationX;
                    y = Content.TranslationY;
                    break;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // While zoomed, back only closes the zoom. Returning true stops the platform's own
                // back handling.
                if (vm.ShowZoom)
                {
                    vm.ShowZoom = false;
                    return true;
                }
                else
                {
                    Navigation.PopAsync();
                    return true;
                }

            }
            catch (Exception e)
            {
                // If popping from the navigation stack throws, a modal pop is tried instead.
                Navigation.PopModalAsync();
                return true;
            }

           
        }
    }
}
