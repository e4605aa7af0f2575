/*
 * Builds the data template that turns each ad in a list into a card view. The card shows a
 * thumbnail, then a title, a price and a location row. Those values come from bindings to the
 * item's AdsThumbnailSrc, AdsTitle, AdsCost and Location properties. The nesting runs root, item
 * stack, card holder, frame card, card content, and then the thumbnail above the details row. The
 * template's lambda builds a fresh view tree each time the list needs an item view, so no controls
 * are shared between items.
 */
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVAREN.CustomControls;
using Xamarin.Essentials;

namespace DORVAREN.Views
{
    public partial class Products : ContentPage
    {
        /// <summary>
        /// Returns the template without building any views; the list control calls the lambda
        /// later, once per item view it creates.
        /// </summary>
        private DataTemplate CreateAdsItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var thumbnail = new Xamarin.Forms.Image
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Bindings use string paths resolved against each item's BindingContext, so
                // renaming a property on the item type silently leaves that control empty rather
                // than failing at compile time.
                thumbnail.SetBinding(Xamarin.Forms.Image.SourceProperty, "AdsThumbnailSrc");

                var titleLabel = new Label
                {
                    TextColor = Color.Black,
                    Padding = new Thickness(0, 0, 0, 0),
                    MaxLines = 1
                };
                // MaxLines of 1 keeps long titles from pushing the price and location rows out of
                // the fixed-height card.
                titleLabel.SetBinding(Label.TextProperty, "AdsTitle");

                var costLabel = new Label
                {
                    TextColor = Color.FromHex("#F44336"),
                    Padding = new Thickness(0, 0, 0, 10),
                    MaxLines = 1,
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold
                };
                costLabel.SetBinding(Label.TextProperty, "AdsCost");

                // The location icon is a fixed image resource name, not bound, so every card shows
                // the same icon.
                var locationIcon = new Xamarin.Forms.Image
                {
                    Source = "loc2",
                    HeightRequest = 15,
                    Margin = new Thickness(0, 0, 0, 5)
                };

                var locationLabel = new Label
                {
                    FontSize = 10
                };
                // A small font size of 10 keeps the location line secondary to the title and the
                // price.
                locationLabel.SetBinding(Label.TextProperty, "Location");

                var locationLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                locationLayout.Children.Add(locationIcon);
                locationLayout.Children.Add(locationLabel);

                // The title, the price and the location row stack vertically, in the order they
                // are added here.
                var detailsLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                detailsLayout.Children.Add(titleLabel);
                detailsLayout.Children.Add(costLabel);
                detailsLayout.Children.Add(locationLayout);

                // This horizontal row holds only the details stack; its 10-unit side padding
                // insets the text from the card edges, while the thumbnail above it stays full
                // width.
                var detailsRow = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(10, 0, 10, 0)
                };
                detailsRow.Children.Add(detailsLayout);

                var cardContent = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                cardContent.Children.Add(thumbnail);
                cardContent.Children.Add(detailsRow);

                // The frame has zero padding, so the thumbnail reaches the rounded edges. The 250
                // by 100 sizes are only requests, and the FillAndExpand options let the parent
                // layout override them.
                var card = new Xamarin.Forms.Frame
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    CornerRadius = 5f,
                    HasShadow = true,
                    WidthRequest = 250,
                    HeightRequest = 100,
                    Content = cardContent
                };

                var cardHolder = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                cardHolder.Children.Add(card);

                var itemLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                itemLayout.Children.Add(cardHolder);

                // A padding of 5 on every item's root leaves a 10-unit gap between neighbouring
                // cards.
                var root = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                root.Children.Add(itemLayout);

                return root;
            });
        }
    }
}
