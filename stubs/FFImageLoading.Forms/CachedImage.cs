// Stand-in for FFImageLoading.Forms' CachedImage: a Xamarin.Forms Image (its Source is
// Image.SourceProperty) with the DownsampleToViewSize option that the app's XAML sets.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty DownsampleToViewSizeProperty =
            BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        /// <summary>Decode the picture at the view's size instead of full size.</summary>
        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }
    }
}
