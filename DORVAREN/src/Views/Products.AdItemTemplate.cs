/*
 * Builds the data template for one ad card in the product list. Each run of the template factory
 * creates a fresh view tree whose image and labels bind by property name to the item's
 * AdsThumbnailSrc, AdsTitle, Viewprice and Location. The card is a framed stack with a 250-high
 * thumbnail above a padded row holding the title, price and location, wrapped in nested stacks
 * under a padded root. Bindings resolve against whatever BindingContext the list assigns to each
 * root.
 */
using FFImageLoading.Forms;
using DORVAREN.Models;
using DORVAREN.Services;
using DORVAREN.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
	public partial class Products : ContentPage
	{
		private DataTemplate CreateAdItemTemplate()
		{
			// The lambda runs once per realized item, so each cell gets its own controls; creating
			// them outside it would leave all cells trying to share one view tree.
			return new DataTemplate(() =>
			{
				// DownsampleToViewSize decodes the image at its rendered size rather than full
				// resolution, and Aspect.Fill stretches it to the requested 250 height without
				// keeping its proportions.
				var thumbnail = new CachedImage
				{
					DownsampleToViewSize = true,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Aspect = Aspect.Fill,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HeightRequest = 250
				};
				// Binding by a string path means a misspelled or absent property on the item
				// leaves the image empty instead of raising an error.
				thumbnail.SetBinding(CachedImage.SourceProperty, "AdsThumbnailSrc");

				var titleLabel = new Label
				{
					TextColor = Color.Black,
					Padding = new Thickness(0, 0, 0, 0),
					MaxLines = 1,
					FontAttributes = FontAttributes.Bold
				};
				// MaxLines of 1 keeps long titles on a single line so card heights stay uniform.
				titleLabel.SetBinding(Label.TextProperty, "AdsTitle");

				var priceLabel = new Label
				{
					TextColor = Color.FromRgb(244, 67, 54),
					Padding = new Thickness(0, 0, 0, 10),
					MaxLines = 1,
					FontSize = 16,
					FontAttributes = FontAttributes.Bold
				};
				priceLabel.SetBinding(Label.TextProperty, "Viewprice");

				var locationIcon = new Image
				{
					Source = "loc2",
					HeightRequest = 15,
					Margin = new Thickness(0, 0, 0, 5)
				};

				var locationLabel = new Label
				{
					FontSize = 10
				};
				locationLabel.SetBinding(Label.TextProperty, "Location");

				var locationLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				// The icon and its text sit side by side because this stack is horizontal.
				locationLayout.Children.Add(locationIcon);
				locationLayout.Children.Add(locationLabel);

				var detailsLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				detailsLayout.Children.Add(titleLabel);
				detailsLayout.Children.Add(priceLabel);
				detailsLayout.Children.Add(locationLayout);

				var endLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Center
				};

				var infoLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Horizontal,
					Padding = new Thickness(10, 0, 10, 0)
				};
				infoLayout.Children.Add(detailsLayout);
				infoLayout.Children.Add(endLayout);

				var cardContent = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				cardContent.Children.Add(thumbnail);
				cardContent.Children.Add(infoLayout);

				// Zero padding lets the thumbnail reach the frame's rounded edges.
				var card = new Frame
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(0),
					CornerRadius = 5,
					HasShadow = true,
					WidthRequest = 250,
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

				var root = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(5),
					VerticalOptions = LayoutOptions.Start
				};
				// The root's Start vertical option keeps it from stretching past its content.
				root.Children.Add(column);

				return root;
			});
		}
	}

}
