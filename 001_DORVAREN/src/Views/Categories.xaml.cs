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
        public Categories(ObservableCollection<AdsCategories> OC, Currency LocaDat = null)
        {
            InitializeComponent();
            // The view model receives this page and its Navigation, plus the categories and the
            // currency, which may be null.
            BindingContext = new CategoriesViewModel(this,this.Navigation, OC, LocaDat);
        }

        void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same item be tapped again and still raise this
            // event.
            ProdCollec.SelectedItem = null;
        }

        void OnTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;

            double temp;
            // Empty text is let through so the field can be cleared; any other text that does not
            // parse as a double puts back the previous value, so the field only ever holds a
            // number or nothing.
            if (!double.TryParse(e.NewTextValue, out temp))
                ((Entry)sender).Text = e.OldTextValue;
        }


    }
}
