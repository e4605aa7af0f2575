/*
 * Hosts the app's flyout page and opens its flyout pane whenever a UserProductsViewModel sends the
 * "UpdateUI" message through MessagingCenter.
 */
using DORVAREN.ViewModels.Modules.VM_UserProducts;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageFLAY : FlyoutPage
    {
        public MainPageFLAY()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            // Subscribe to instructions for ui update
            MessagingCenter.Subscribe<UserProductsViewModel, string>(this, "UpdateUI",

                (sender, message) =>
                {
                    // The message text is ignored, so any "UpdateUI" message from that sender type
                    // just shows the flyout.
                    this.IsPresented = true;
                });
        }
    }
}
