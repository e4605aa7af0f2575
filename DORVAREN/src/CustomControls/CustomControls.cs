using Xamarin.Forms;

namespace DORVAREN.CustomControls
{
    /// <summary>
    /// The app's entry; its look (no underline) comes from the platform renderer.
    /// </summary>
    public class CustomEntry : Entry
    {
    }

    /// <summary>
    /// The app's picker; its look comes from the platform renderer.
    /// </summary>
    public class CustomPicker : Picker
    {
    }

    /// <summary>
    /// The app's collection view; its look comes from the platform renderer.
    /// </summary>
    public class CustomCollectionView : CollectionView
    {
    }

    /// <summary>
    /// A tab bar with one large tab, which is added to the bar's tabs when it is set.
    /// </summary>
    public class TodoTabBar : TabBar
    {
        public static readonly BindableProperty LargeTabProperty = BindableProperty.Create(nameof(LargeTab), typeof(Tab), typeof(TodoTabBar), null,
            propertyChanged: (bindable, oldValue, newValue) => ((TodoTabBar)bindable).Items.Add((Tab)newValue));

        public Tab LargeTab
        {
            get { return (Tab)GetValue(LargeTabProperty); }
            set { SetValue(LargeTabProperty, value); }
        }
    }
}
