/*
 * Builds a Xamarin.Forms page from compiled XAML and binds it to a view model given the page, its
 * navigation, the categories and an optional currency.
 */
using DORVAREN.CustomControls;
using DORVAREN.Models.Modules;
using DORVAREN.ViewModels.Modules.VM_Categories;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Categories: ContentPage
    {
        public Categories(ObservableCollection<AdsCategories> categories, Currency currency = null)
        {
            InitializeComponent();
            // Currency stays null when the caller omits it, and is passed on as is.
            BindingContext = new CategoriesViewModel(this,this.Navigation, categories, currency);
        }


    }
}
