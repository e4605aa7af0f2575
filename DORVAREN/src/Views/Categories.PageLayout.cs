/*
 * Builds a filter page entirely in code. It has a red header with a close button, a scrolling
 * column of five filter sections (categories, country, distance, price range, sale type), and
 * Clear All and Apply buttons. Controls reach the BindingContext only through binding paths, so
 * commands, selections and overlay flags live in the view model. Two handlers add code-side
 * behaviour: a category pick is copied into a subcategory, and price text loses minus signs.
 */
using DORVAREN.Controls;
using DORVAREN.CustomControls;
using DORVAREN.Services;
using DORVAREN.Models.Modules;
using DORVAREN.ViewModels.Modules.VM_Categories;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
    public partial class Categories : ContentPage
    {
        /// <summary>
        /// Category grid, four items per row; its SelectionChanged event is handled below.
        /// </summary>
        private CustomCollectionView ProdCollec;

        public Categories()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Builds the tree bottom-up and sets Content once at the end. Root children are added in
        /// drawing order, so the dim overlay, location prompt and loader cover mainGrid; each is
        /// visible only while popupa, Chooser or findLoader is true. Filter rows are fixed at 200,
        /// 100, 150, 150 and 300 units, 900 in all, inside a ScrollView.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            var accentColor = Color.FromHex("#F44336");

            // Page header
            var filtersLabel = new Label
            {
                Text = "Filters",
                FontSize = 25,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White
            };
            var closeButton = new ImageButton
            {
                Source = "CloseIco.png",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 30,
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };
            closeButton.SetBinding(ImageButton.CommandProperty, "IC_CloseCategoryPopup");

            var headerStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5),
                Children = { filtersLabel, closeButton }
            };
            var headerGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                Margin = new Thickness(0),
                BackgroundColor = Color.Red,
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Children = { headerStack }
            };

            // Categories
            ProdCollec = new CustomCollectionView
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                SelectionMode = SelectionMode.Single,
                Margin = new Thickness(0, 10, 0, 0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    HorizontalItemSpacing = 0,
                    Span = 4,
                    VerticalItemSpacing = 15
                },
                ItemTemplate = CreateCategoryItemTemplate()
            };
            ProdCollec.SetBinding(ItemsView.ItemsSourceProperty, "MyDataSourceCateg");
            ProdCollec.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedMonkey", BindingMode.TwoWay);
            ProdCollec.SelectionChanged += SelectionChanged;

            var categoriesSection = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { CreateSectionHeader("Categories"), ProdCollec }
            };
            Grid.SetRow(categoriesSection, 0);

            // Country
            var countryPicker = new CustomPicker
            {
                FontSize = 15,
                TextColor = Color.White,
                Margin = new Thickness(0, 2, 0, 0),
                Title = "Select Country",
                TitleColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                ItemDisplayBinding = new Binding("CountryName"),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                BackgroundColor = Color.Transparent
            };
            countryPicker.SetBinding(Picker.ItemsSourceProperty, "Countries");
            countryPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCountry", BindingMode.TwoWay);

            var countryFrame = new Frame
            {
                CornerRadius = 50,
                Padding = new Thickness(5),
                BackgroundColor = accentColor,
                Content = countryPicker
            };
            var countrySection = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    CreateSectionHeader("Country"),
                    new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        Padding = new Thickness(5),
                        HeightRequest = 25,
                        Children = { countryFrame }
                    }
                }
            };
            Grid.SetRow(countrySection, 1);

            // Distance
            var distanceValueLabel = new Label
            {
                TextColor = Color.Red,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 15
            };
            distanceValueLabel.SetBinding(Label.TextProperty, new Binding("DistVal", stringFormat: "{0}"));

            var distanceMaxLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0)
            };
            distanceMaxLabel.SetBinding(Label.TextProperty, new Binding("DistVal", stringFormat: "{0}"));

            var distanceRange = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0, 0, 10, 0),
                Margin = new Thickness(0),
                Children =
                {
                    new Label
                    {
                        Text = "1KM",
                        HorizontalOptions = LayoutOptions.Start,
                        Margin = new Thickness(10, 0, 0, 0)
                    },
                    distanceMaxLabel
                }
            };

            var distanceSlider = new Slider
            {
                Maximum = 9000,
                Minimum = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                MinimumTrackColor = Color.Red,
                MaximumTrackColor = Color.Black,
                VerticalOptions = LayoutOptions.Start
            };
            distanceSlider.SetBinding(Slider.ValueProperty, "DistValAct", BindingMode.TwoWay);

            var distanceSection = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    CreateSectionHeader("Distance"),
                    new StackLayout
                    {
                        Margin = new Thickness(0, 10, 0, 0),
                        Children = { distanceValueLabel, distanceRange, distanceSlider }
                    }
                }
            };
            Grid.SetRow(distanceSection, 2);

            // Price range
            var priceSection = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    CreateSectionHeader("Price Range"),
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Children =
                        {
                            CreatePriceInput("Min", "priceMin"),
                            CreatePriceInput("Max", "priceMax")
                        }
                    }
                }
            };
            Grid.SetRow(priceSection, 3);

            // Sale type
            var bidOption = CreateSaleTypeOption("xLogor.png", "DORVAREN Ads", "IC_Bidding", "IsBidSelected", LayoutOptions.Fill);
            Grid.SetColumn(bidOption, 1);
            var saleOption = CreateSaleTypeOption("FLIco.png", "Flash Sale", "IC_Sale", "IsSaleSelected", LayoutOptions.Fill);
            Grid.SetColumn(saleOption, 2);
            var offerOption = CreateSaleTypeOption("FLIcoE.png", "Offers", "IC_Offer", "IsOfferSelected", LayoutOptions.CenterAndExpand);
            Grid.SetColumn(offerOption, 3);

            var saleTypeGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                Margin = new Thickness(0, 10, 0, 50),
                RowDefinitions = { new RowDefinition { Height = new GridLength(120) } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(32, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(32, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(32, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                },
                Children = { bidOption, saleOption, offerOption }
            };

            var saleTypeSection = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { CreateSectionHeader("Sale Type"), saleTypeGrid }
            };
            Grid.SetRow(saleTypeSection, 4);

            var filtersGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(200) },
                    new RowDefinition { Height = new GridLength(100) },
                    new RowDefinition { Height = new GridLength(150) },
                    new RowDefinition { Height = new GridLength(150) },
                    new RowDefinition { Height = new GridLength(300) },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Children = { categoriesSection, countrySection, distanceSection, priceSection, saleTypeSection }
            };

            var filtersScroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { filtersGrid }
                }
            };
            Grid.SetRow(filtersScroll, 1);

            var contentGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                BackgroundColor = Color.White,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Children = { headerGrid, filtersScroll }
            };

            var contentStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { contentGrid }
            };

            // Bottom buttons
            var clearAllButton = new Button
            {
                Text = "Clear All",
                HorizontalOptions = LayoutOptions.Start,
                CornerRadius = 25,
                BorderColor = Color.Red,
                TextColor = Color.Red,
                WidthRequest = 150,
                BackgroundColor = Color.Transparent,
                BorderWidth = 2
            };
            clearAllButton.SetBinding(Button.CommandProperty, "IC_ClearAll");

            var applyButton = new Button
            {
                Text = "Apply",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 25,
                TextColor = Color.White,
                BackgroundColor = Color.Red,
                WidthRequest = 150
            };
            applyButton.SetBinding(Button.CommandProperty, "IC_ApplyFilters");

            var buttonsStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 10, 0, 10),
                Children = { clearAllButton, applyButton }
            };
            Grid.SetRow(buttonsStack, 1);

            var mainGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                BackgroundColor = Color.White,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Children = { contentStack, buttonsStack }
            };

            // Dimmed background
            var dimOverlay = new StackLayout
            {
                BackgroundColor = Color.Black,
                Opacity = 0.5
            };
            AbsoluteLayout.SetLayoutFlags(dimOverlay, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(dimOverlay, new Rectangle(0, 0, 1, 1));
            dimOverlay.SetBinding(VisualElement.IsVisibleProperty, "popupa");

            // Location prompt
            var alertCloseImage = new Image
            {
                Source = "CloseIco.png",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 25,
                Margin = new Thickness(0, 0, 0, 5)
            };
            var alertCloseTap = new TapGestureRecognizer();
            alertCloseTap.SetBinding(TapGestureRecognizer.CommandProperty, "DismissPopUp");
            alertCloseImage.GestureRecognizers.Add(alertCloseTap);

            var alertTitleBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = accentColor,
                Children =
                {
                    new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new Label
                            {
                                TextColor = Color.White,
                                FontAttributes = FontAttributes.Bold,
                                Text = "Alert",
                                HorizontalOptions = LayoutOptions.Start,
                                Margin = new Thickness(5, 0, 0, 0),
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                VerticalTextAlignment = TextAlignment.Center
                            }
                        }
                    },
                    alertCloseImage
                }
            };

            var locationOkButton = new Button
            {
                BorderColor = accentColor,
                Text = "Ok",
                TextColor = accentColor,
                CornerRadius = 40,
                BorderWidth = 2,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 200
            };
            locationOkButton.SetBinding(Button.CommandProperty, "DismissPopUp");

            var locationContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Image { Source = "loc", HeightRequest = 50, WidthRequest = 50 },
                    new Label
                    {
                        Text = "Turn On Location",
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Color.White,
                        FontSize = 20,
                        FontAttributes = FontAttributes.Bold
                    },
                    new Label
                    {
                        Text = "This will  make it much easier for you to find stuff nearby.",
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Color.White,
                        FontSize = 12
                    },
                    locationOkButton
                }
            };
            Grid.SetColumnSpan(locationContent, 2);

            var locationGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = new GridLength(200) } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Children = { locationContent }
            };

            var locationFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                CornerRadius = 10,
                HeightRequest = 300,
                WidthRequest = 300,
                Padding = new Thickness(0),
                Content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        alertTitleBar,
                        new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Horizontal,
                            BackgroundColor = accentColor,
                            Children = { locationGrid }
                        }
                    }
                }
            };

            var locationPopupGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = new GridLength(300) } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Children = { locationFrame }
            };
            AbsoluteLayout.SetLayoutFlags(locationPopupGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(locationPopupGrid, new Rectangle(0.5, 0.5, 5, 1));

            var locationPopup = new AbsoluteLayout { Children = { locationPopupGrid } };
            AbsoluteLayout.SetLayoutFlags(locationPopup, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(locationPopup, new Rectangle(0, 0, 1, 1));
            locationPopup.SetBinding(VisualElement.IsVisibleProperty, "Chooser");

            // Loading indicator
            var loaderFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Red,
                CornerRadius = 10,
                HeightRequest = 300,
                WidthRequest = 300,
                Padding = new Thickness(0),
                Content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                        new ActivityIndicator
                        {
                            Color = Color.White,
                            IsRunning = true,
                            VerticalOptions = LayoutOptions.Center
                        },
                        new Label
                        {
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Start,
                            TextColor = Color.White,
                            Text = "Please wait"
                        }
                    }
                }
            };

            var loaderGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = new GridLength(300) } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Children = { loaderFrame }
            };
            AbsoluteLayout.SetLayoutFlags(loaderGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loaderGrid, new Rectangle(0.5, 0.5, 5, 1));

            var loaderLayout = new AbsoluteLayout { Children = { loaderGrid } };
            AbsoluteLayout.SetLayoutFlags(loaderLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loaderLayout, new Rectangle(0, 0, 1, 1));
            loaderLayout.SetBinding(VisualElement.IsVisibleProperty, "findLoader");

            var rootLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootLayout.Children.Add(mainGrid);
            rootLayout.Children.Add(dimOverlay);
            rootLayout.Children.Add(locationPopup);
            rootLayout.Children.Add(loaderLayout);

            Content = rootLayout;
        }

        /// <summary>
        /// Grey 25-unit title strip shared by all five filter sections.
        /// </summary>
        private static StackLayout CreateSectionHeader(string title)
        {
            return new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(5),
                HeightRequest = 25,
                Margin = new Thickness(0),
                BackgroundColor = Color.FromHex("#F9F9F9"),
                Children = { new Label { Text = title } }
            };
        }

        /// <summary>
        /// Returns a titled, red-framed numeric field bound to textPath. OnTextChanged strips any
        /// '-' from the field, and that edit flows back through Entry's two-way Text binding.
        /// </summary>
        private StackLayout CreatePriceInput(string title, string textPath)
        {
            var priceEntry = new CustomEntry
            {
                WidthRequest = 150,
                Keyboard = Keyboard.Numeric
            };
            priceEntry.SetBinding(Entry.TextProperty, textPath);
            priceEntry.TextChanged += OnTextChanged;

            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text = title,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 25,
                        HorizontalTextAlignment = TextAlignment.Center
                    },
                    new Frame
                    {
                        CornerRadius = 25,
                        BorderColor = Color.Red,
                        Padding = new Thickness(15, 0, 15, 0),
                        Content = priceEntry
                    }
                }
            };
        }

        /// <summary>
        /// Each tile sits in one of columns 1 to 3 of a 2/32/32/32/2 star grid, so it gets 32% of
        /// the width. The tap recognizer is on the outer layout, so a tap anywhere on the tile runs
        /// commandPath.
        /// </summary>
        private static AbsoluteLayout CreateSaleTypeOption(string imageSource, string title, string commandPath, string selectedPath, LayoutOptions contentOptions)
        {
            var selectionMarker = new BoxView
            {
                CornerRadius = new CornerRadius(10),
                HeightRequest = 5,
                HorizontalOptions = LayoutOptions.Center
            };
            // No colour is set here, so selection shows only through the colour the bound property
            // supplies.
            selectionMarker.SetBinding(VisualElement.BackgroundColorProperty, selectedPath);

            var optionContent = new StackLayout
            {
                HorizontalOptions = contentOptions,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new Image
                    {
                        Source = imageSource,
                        HeightRequest = 30,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Aspect = Aspect.AspectFit,
                        Margin = new Thickness(0, 10, 0, 0)
                    },
                    new Label
                    {
                        Text = title,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Color.Black
                    },
                    selectionMarker
                }
            };
            AbsoluteLayout.SetLayoutFlags(optionContent, AbsoluteLayoutFlags.All);
            // All-proportional bounds centred with size 1,1 make the content fill the tile.
            AbsoluteLayout.SetLayoutBounds(optionContent, new Rectangle(0.5, 0.5, 1, 1));

            var tapRecognizer = new TapGestureRecognizer();
            tapRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);

            var option = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { optionContent }
            };
            option.GestureRecognizers.Add(tapRecognizer);
            return option;
        }

        /// <summary>
        /// With single selection, CurrentSelection holds at most one item. A cleared selection
        /// leaves it empty, so nothing is written.
        /// </summary>
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ToList forces the deferred Select to run, so the assignment inside the lambda
            // happens.
            var lstSource = e.CurrentSelection.Select(q =>
            {
                // Throws if the BindingContext is not a CategoriesViewModel. Only the first
                // subcategory flagged IsCategorySelected receives the pick, and if none is flagged
                // nothing is assigned.
                var selectedItem = ((CategoriesViewModel)this.BindingContext)._subCategoriesList.Where(x => x.IsCategorySelected).FirstOrDefault();
                if (selectedItem != null)
                {
                    // A non-AdsCategories item becomes null here.
                    selectedItem.SelectedCategory = q as AdsCategories;
                }
                return q as AdsCategories;

            }).ToList();
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Replace removes every '-', e.g. '-12-5' becomes '125'. The next TextChanged sees no
            // '-', so the handler stops after one pass.
            if (e.NewTextValue != null && e.NewTextValue.Contains("-"))
            {
                ((CustomEntry)sender).Text = e.NewTextValue.Replace("-", "");
            }
        }
    }
}
