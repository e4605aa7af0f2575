/*
 * Builds in code the visual tree for one product card: a thumbnail image above a row of title,
 * price and location text. The image and each label get their values through bindings to property
 * paths on the BindingContext the returned view receives, so the view holds no data itself. The
 * method is static and shares no state, and each call returns a fresh tree. The nesting runs root,
 * column, cardHolder, Frame, cardContent, then the thumbnail and infoRow.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using DORVAREN.CustomControls;
using Xamarin.Essentials;

namespace DORVAREN.Views
{
    public partial class Products : ContentPage
    {
        /// <summary>
        /// Each call creates new controls, so returned views share no instances. The bindings
        /// resolve only once a BindingContext is set on the root or inherited from a parent.
        /// </summary>
        private static View CreateProductItemView()
        {
            // DownsampleToViewSize decodes the image at its laid-out size rather than full
            // resolution. With Aspect.Fill the picture is stretched to the 250-unit height and the
            // card width, so its ratio is not kept.
            var thumbnail = new CachedImage
            {
                DownsampleToViewSize = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 250d
            };
            // The binding path is relative to the item's BindingContext; if that property is
            // missing, the image stays empty.
            thumbnail.SetBinding(CachedImage.SourceProperty, new Binding("AdsThumbnailSrc"));

            var titleLabel = new Label
            {
                TextColor = Color.Black,
                Padding = new Thickness(0d, 0d, 0d, 0d),
                MaxLines = 1,
                FontAttributes = FontAttributes.Bold
            };
            // MaxLines = 1 stops long titles from growing the card, so extra text is cut rather
            // than wrapped.
            titleLabel.SetBinding(Label.TextProperty, new Binding("AdsTitle"));

            var priceLabel = new Label
            {
                TextColor = Color.FromHex("#F44336"),
                Padding = new Thickness(0d, 0d, 0d, 10d),
                MaxLines = 1,
                FontSize = 16d,
                FontAttributes = FontAttributes.Bold
            };
            // The 10-unit bottom padding separates the price from the location row below it.
            priceLabel.SetBinding(Label.TextProperty, new Binding("Viewprice"));

            // The icon is loaded from a file rather than bound, so it is the same on every card.
            var locationIcon = new Image
            {
                Source = ImageSource.FromFile("loc2"),
                HeightRequest = 15d,
                Margin = new Thickness(0d, 0d, 0d, 5d)
            };

            var locationLabel = new Label
            {
                FontSize = 10d
            };
            locationLabel.SetBinding(Label.TextProperty, new Binding("Location"));

            var locationRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            locationRow.Children.Add(locationIcon);
            locationRow.Children.Add(locationLabel);

            var detailsStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            detailsStack.Children.Add(titleLabel);
            detailsStack.Children.Add(priceLabel);
            detailsStack.Children.Add(locationRow);

            // End alignment places this stack at the right of infoRow, beside the details stack,
            // which expands to take the remaining width.
            var trailingStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };

            // The 10-unit side padding indents the text from the card edges, because the Frame
            // below has zero padding.
            var infoRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10d, 0d, 10d, 0d)
            };
            infoRow.Children.Add(detailsStack);
            infoRow.Children.Add(trailingStack);

            var cardContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            cardContent.Children.Add(thumbnail);
            cardContent.Children.Add(infoRow);

            // Zero padding lets the thumbnail reach the card's edges. WidthRequest 250 is only a
            // requested width that the parent layout weighs against the fill options.
            var card = new Frame
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0d),
                CornerRadius = 5f,
                HasShadow = true,
                WidthRequest = 250d,
                Content = cardContent
            };

            var cardHolder = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            cardHolder.Children.Add(card);

            var column = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            column.Children.Add(cardHolder);

            // The 5-unit padding leaves a gap around each card for its shadow. StartAndExpand
            // keeps the card at the top of any extra vertical space.
            var root = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5d),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            root.Children.Add(column);

            return root;
        }
    }
}
