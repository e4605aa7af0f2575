/*
 * Compiled XAML page that builds its declared layout, then binds it to a store view model that
 * receives the page itself.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProdStore : ContentPage
    {
        public ProdStore()
        {
            InitializeComponent();

            BindingContext = new ViewModels.Modules.VM_Store.StoreViewModel(this);
        }
    }
}
