/*
 * A Shell page whose content is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Shapes;

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShellTest : Shell
    {     
        public ShellTest()
        {
            // Builds the XAML-declared content, which is absent until this call runs.
            InitializeComponent ();
        }
    }
}
