/*
 * Builds the template for one category entry: a 50-by-50 cached image above a centered name label,
 * nested in three stack layouts. Each item's binding context must expose CategoryMediaUrl and
 * CategoryName for the bindings to resolve.
 */
using FFImageLoading.Forms;
using Plugin.InAppBilling;
using DORVAREN.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORVAREN.Views
{
    public partial class Products : ContentPage
    {
        private DataTemplate CreateCategoryItemTemplate()
        {
            // The factory lambda runs once per item the view creates, so each item gets its own
            // controls.
            return new DataTemplate(() =>
            {
                // DownsampleToViewSize decodes the image near the 50-unit requested size rather
                // than full resolution, which limits memory per item.
                var categoryImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.Fill,
                    HeightRequest = 50d,
                    WidthRequest = 50d,
                    Margin = new Thickness(0d)
                };
                // Binding paths are plain strings, so a renamed model property raises no error and
                // leaves the image unset.
                categoryImage.SetBinding(CachedImage.SourceProperty, new Binding("CategoryMediaUrl"));

                // The negative top margin of -8 pulls the label up toward the image.
                var categoryName = new Label
                {
                    Margin = new Thickness(0d, -8d, 0d, 0d),
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontFamily = "roboto"
                };
                categoryName.SetBinding(Label.TextProperty, new Binding("CategoryName"));

                var itemContent = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Vertical
                };
                itemContent.Children.Add(categoryImage);
                itemContent.Children.Add(categoryName);

                var itemFrame = new StackLayout
                {
                    Margin = new Thickness(5d, 0d, 5d, 0d),
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(0d),
                    VerticalOptions = LayoutOptions.Center
                };
                itemFrame.Children.Add(itemContent);

                // With 5 padding here and 5 side margins on itemFrame, content gets 10 units of
                // horizontal spacing on each side.
                var itemRoot = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5d)
                };
                itemRoot.Children.Add(itemFrame);

                return itemRoot;
            });
        }
    }
}
