/*
 * Builds the view tree for one product card entirely in code: a framed vertical stack with an
 * image area on top and a block of text details below. LoadDataTemplate creates every element,
 * nests them from the thumbnail outward, and returns the outer StackLayout. Content is filled by
 * bindings on paths the item's BindingContext must supply: AdsThumbnailSrc, IsFeaured, AdsTitle,
 * Viewprice, Location, ShowMeterDistance and MeterDistanceFull. Each call builds a fresh tree, so
 * no element is shared between cards.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DORVAREN.Views
{
    public partial class Products : ContentPage
    {
        /// <summary>
        /// Holds no fields, so any instance produces identical trees.
        /// </summary>
        private sealed class ProductItemTemplate
        {
            /// <summary>
            /// The object return type matches the Func&lt;object&gt; loader that a Xamarin.Forms
            /// DataTemplate constructor accepts; the result is always the root StackLayout.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The featured badge, the bottom badge and the price text all use this one red, so
                // changing it recolors all three.
                Color accent = Color.FromRgb(244, 67, 54);

                var root = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // Zero padding lets the image frame reach the card's edges, and WidthRequest asks
                // for a 250-unit-wide card inside the filling root.
                var card = new Frame
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    CornerRadius = 5,
                    HasShadow = true,
                    WidthRequest = 250
                };

                var cardContent = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // An AbsoluteLayout lets the badges sit over the image; children added later are
                // drawn above earlier ones.
                var imageArea = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(2),
                    BackgroundColor = Color.Transparent
                };

                var imageHolder = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // With flags All, the bounds (0, 0, 1, 1) are proportions, so the holder covers
                // the whole image area.
                AbsoluteLayout.SetLayoutBounds(imageHolder, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(imageHolder, AbsoluteLayoutFlags.All);

                var imageFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    CornerRadius = 5,
                    HeightRequest = 200,
                    HasShadow = true,
                    BackgroundColor = Color.Transparent
                };
                // The same proportional bounds make the frame fill its holder completely.
                AbsoluteLayout.SetLayoutBounds(imageFrame, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(imageFrame, AbsoluteLayoutFlags.All);

                // DownsampleToViewSize decodes the image at the view's size, and Aspect.Fill
                // stretches it to the frame, which can distort the picture.
                var thumbnail = new FFImageLoading.Forms.CachedImage
                {
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.Fill,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 100
                };
                // No Source is set on the binding, so the path resolves against the card's
                // BindingContext.
                thumbnail.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "AdsThumbnailSrc");

                imageFrame.Content = thumbnail;
                // The image is added before both badges so that the badges draw on top of it.
                imageHolder.Children.Add(imageFrame);
                imageArea.Children.Add(imageHolder);

                var featuredBadge = new AbsoluteLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = accent,
                    Padding = new Thickness(10, 0, 10, 0)
                };
                // No layout flags are set, so these bounds are absolute: a 150 by 15 strip at the
                // top-left corner.
                AbsoluteLayout.SetLayoutBounds(featuredBadge, new Rectangle(0, 0, 150, 15));
                // The binding path is used exactly as spelled here, so the bound item needs a
                // property with this same name.
                featuredBadge.SetBinding(VisualElement.IsVisibleProperty, "IsFeaured");

                var featuredRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 0, 10, 0)
                };
                featuredRow.Children.Add(new Label
                {
                    Text = "FEATURED",
                    TextColor = Color.White,
                    FontSize = 10
                });
                featuredBadge.Children.Add(featuredRow);
                imageArea.Children.Add(featuredBadge);

                var bottomBadge = new AbsoluteLayout
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = accent,
                    Padding = new Thickness(10, 0, 10, 0)
                };
                // Only the position is proportional, so y = 1 pins it to the bottom edge and the
                // size stays 100 by 15 units.
                AbsoluteLayout.SetLayoutFlags(bottomBadge, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(bottomBadge, new Rectangle(0, 1, 100, 15));
                // The bottom badge has no children, so it shows only as an accent-colored bar
                // along the bottom of the image.
                imageArea.Children.Add(bottomBadge);

                cardContent.Children.Add(imageArea);

                // A horizontal row: the text details expand on the left, and an empty stack sits
                // at the end.
                var detailsRow = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(5, 0, 0, 5)
                };

                var details = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // MaxLines of 1 keeps a long title to a single line so every card's text block
                // keeps the same height.
                var title = new Label
                {
                    TextColor = Color.Black,
                    Padding = new Thickness(0, 0, 0, 0),
                    MaxLines = 1,
                    Margin = new Thickness(0),
                    FontAttributes = FontAttributes.Bold
                };
                title.SetBinding(Label.TextProperty, "AdsTitle");
                details.Children.Add(title);

                var price = new Label
                {
                    TextColor = accent,
                    Padding = new Thickness(0, 0, 0, 0),
                    MaxLines = 1,
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Start
                };
                // The price text is shown exactly as bound, so any currency or number format must
                // already be in Viewprice.
                price.SetBinding(Label.TextProperty, "Viewprice");
                details.Children.Add(price);

                var locationRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // "loc2" is passed as an image source name and resolved by the platform's image
                // lookup.
                locationRow.Children.Add(new Image
                {
                    Source = "loc2",
                    HeightRequest = 15,
                    Margin = new Thickness(0, 0, 0, 0)
                });
                var location = new Label { FontSize = 10 };
                location.SetBinding(Label.TextProperty, "Location");
                locationRow.Children.Add(location);
                details.Children.Add(locationRow);

                var distanceRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The visibility binding is on the whole row, so the icon and the distance label
                // hide together.
                distanceRow.SetBinding(VisualElement.IsVisibleProperty, "ShowMeterDistance");
                // This icon is 35 units tall, against 15 for the location icon. Its -10 left
                // margin, like the label's, pulls both items left to tighten the gap.
                distanceRow.Children.Add(new Image
                {
                    Source = "mtrloc",
                    HeightRequest = 35,
                    Margin = new Thickness(-10, 0, 0, 0)
                });
                var distance = new Label
                {
                    FontSize = 10,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(-10, 0, 0, 0)
                };
                distance.SetBinding(Label.TextProperty, "MeterDistanceFull");
                distanceRow.Children.Add(distance);
                details.Children.Add(distanceRow);

                detailsRow.Children.Add(details);
                detailsRow.Children.Add(new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                });
                cardContent.Children.Add(detailsRow);

                cardContent.Children.Add(new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center
                });

                // The card gets its content only after the whole inner tree is built, and the card
                // then becomes the root's single child.
                card.Content = cardContent;
                root.Children.Add(card);
                return root;
            }
        }
    }
}
