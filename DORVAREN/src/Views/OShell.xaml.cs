/*
 * Code-behind for a Xamarin.Forms Shell whose content is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OShell : Shell {
        public OShell() {
            // Builds the XAML-declared content; it must run before that content is used.
            InitializeComponent();

        }


    }
}
