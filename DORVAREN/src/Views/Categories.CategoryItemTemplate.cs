/*
 * Builds, in code, the item template for the category list on the Categories page. Each tile shows
 * a 40×40 image above a name label inside a fixed-width stack, with a check box overlaid at the
 * tile's top-left. The image, name and check box bind to CategoryMediaUrl, CategoryName and
 * IsSelect on each item's binding context.
 */
using DORVAREN.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
    public partial class Categories : ContentPage
    {
        /// <summary>
        /// The factory lambda runs once per realised item, so every tile gets its own controls and
        /// its own visual-state group, with nothing shared between items.
        /// </summary>
        private DataTemplate CreateCategoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // When the element is in the "Selected" state, its background is set to
                // transparent, so selecting an item does not tint its tile.
                var selectedSetter = new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Color.Transparent
                };
                var selectedState = new VisualState { Name = "Selected" };
                selectedState.Setters.Add(selectedSetter);
                // The group must be named "CommonStates" so the visual state manager finds the
                // "Selected" state when selection changes.
                var commonStates = new VisualStateGroup { Name = "CommonStates" };
                commonStates.States.Add(selectedState);

                var categoryImage = new Image
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Aspect = Aspect.Fill,
                    HeightRequest = 40d,
                    WidthRequest = 40d,
                    Margin = new Thickness(0d)
                };
                categoryImage.SetBinding(Image.SourceProperty, new Binding("CategoryMediaUrl"));

                // The -8 top margin pulls the name up under the image and tightens the 40-unit
                // icon and its caption into one block.
                var categoryLabel = new Label
                {
                    Margin = new Thickness(0d, -8d, 0d, 0d),
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontFamily = "roboto"
                };
                categoryLabel.SetBinding(Label.TextProperty, new Binding("CategoryName"));

                var contentStack = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                contentStack.Children.Add(categoryImage);
                contentStack.Children.Add(categoryLabel);

                // The 100-unit width request gives every tile the same width, whatever the name's
                // length.
                var widthStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 100d
                };
                widthStack.Children.Add(contentStack);

                var outerStack = new StackLayout
                {
                    Margin = new Thickness(5d, 0d, 5d, 0d),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(0d),
                    VerticalOptions = LayoutOptions.Center
                };
                outerStack.Children.Add(widthStack);

                var selectCheckBox = new CheckBox
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                selectCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelect"));

                var checkBoxStack = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                checkBoxStack.Children.Add(selectCheckBox);

                var checkBoxLayout = new AbsoluteLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // PositionProportional with X and Y of 0 pins the overlay to the parent's top-left
                // corner, while 25×25 is an absolute size.
                AbsoluteLayout.SetLayoutFlags(checkBoxLayout, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(checkBoxLayout, new Rectangle(0d, 0d, 25d, 25d));
                checkBoxLayout.Children.Add(checkBoxStack);

                // Both children sit in the same AbsoluteLayout, so the check box overlay, added
                // second, is drawn over the image-and-name stack.
                var tileLayout = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                tileLayout.Children.Add(outerStack);
                tileLayout.Children.Add(checkBoxLayout);

                var root = new StackLayout();
                // The visual-state group is attached to the root, the element whose background the
                // "Selected" setter changes.
                VisualStateManager.GetVisualStateGroups(root).Add(commonStates);
                root.Children.Add(tileLayout);
                return root;
            });
        }
    }
}
