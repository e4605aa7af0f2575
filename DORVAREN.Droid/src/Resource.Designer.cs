#pragma warning disable 1591

namespace DORVAREN.Droid {
    
    
    /// <summary>
    ///  Contains all application-defined resources.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
    public partial class Resource {
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }

        public partial class Drawable {

            // aapt_resource_id: Resources/drawable/favicon_pop2.png
            public const int favicon_pop2 = 2131165271;
        }
    }
}
#pragma warning restore 1591
