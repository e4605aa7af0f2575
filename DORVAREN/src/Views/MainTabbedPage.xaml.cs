/*
 * Code-behind for a tabbed page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabbedPage : TabbedPage
    {

        public MainTabbedPage()
        {
            // Builds the tabs declared in the XAML; it must run before any page content is used.
            InitializeComponent();


        }
    }
}
