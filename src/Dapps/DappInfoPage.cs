/*
 * Builds the dapp details screen in code: logo, name and title, a bulleted permissions list, the
 * connected address and dapp id rows with copy icons, and a disconnect button, all inside a scroll
 * view and bound to view model paths. Small static helpers build the repeated info grids,
 * captions, copy icons and separator lines. The themed colours are read from application resources
 * while the page is built.
 */
using brilenix.Converters;
using brilenix.Helpers;
using brilenix.ViewModels.DappsViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace brilenix.Views.Dapps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DappInfoPage : ContentPage
    {
        /// <summary>
        /// Resources must be set first, because the export icon's visibility binding takes its
        /// converter from Resources["NullToBoolean"].
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "NullToBoolean", new NullToBooleanConverter() }
            };

            this.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                ResourceColor("MainBackgroundColor"),
                ResourceColor("MainBackgroundColorDark"));

            var root = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(24, 12)
            };

            // header
            var logo = new Image
            {
                WidthRequest = 40,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            logo.SetBinding(Image.SourceProperty, "Logo");

            var logoFrame = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 20,
                HeightRequest = 40,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                Content = logo
            };
            logoFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                ResourceColor("IconFrameBackgroundColor"),
                ResourceColor("IconFrameBackgroundColorDark"));
            root.Children.Add(logoFrame);

            var nameLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0, 8)
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH5");
            root.Children.Add(nameLabel);

            var titleLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start
            };
            titleLabel.SetBinding(Label.TextProperty, "DappInfoTitle");
            titleLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH2");
            root.Children.Add(titleLabel);

            // permissions
            var permissionsGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(0, 24, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(0.5) },
                    new RowDefinition { Height = new GridLength(0.5) },
                    new RowDefinition { Height = new GridLength(36) },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = new GridLength(0.5) },
                    new RowDefinition { Height = new GridLength(0.5) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            permissionsGrid.Children.Add(CreateSeparator(0, 1));
            permissionsGrid.Children.Add(CreateTransparentLine(1, 1));

            var permissionsLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.End
            };
            Grid.SetRow(permissionsLabel, 2);
            permissionsLabel.SetBinding(Label.TextProperty, Translate("Permissions"));
            permissionsLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH5");
            permissionsGrid.Children.Add(permissionsLabel);

            var permissionsList = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0, 10, 0, 16),
                Spacing = 0
            };
            Grid.SetRow(permissionsList, 3);
            permissionsList.SetBinding(BindableLayout.ItemsSourceProperty, "PermissionStrings");
            BindableLayout.SetItemTemplate(permissionsList, BulletItemTemplate);
            permissionsGrid.Children.Add(permissionsList);

            permissionsGrid.Children.Add(CreateSeparator(4, 1));
            permissionsGrid.Children.Add(CreateTransparentLine(5, 1));
            root.Children.Add(permissionsGrid);

            // connected address
            var addressGrid = CreateInfoGrid();
            addressGrid.Children.Add(CreateCaption("ConnectedToAddress"));

            var addressLabel = new Label
            {
                LineBreakMode = LineBreakMode.MiddleTruncation,
                VerticalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(addressLabel, 1);
            addressLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH4");
            addressLabel.SetBinding(Label.TextProperty, "ConnectedAddress");
            addressGrid.Children.Add(addressLabel);

            addressGrid.Children.Add(CreateCopyImage("ConnectedAddress"));
            addressGrid.Children.Add(CreateSeparator(2, 2));
            addressGrid.Children.Add(CreateTransparentLine(3, 2));
            root.Children.Add(addressGrid);

            // dapp id
            var idGrid = CreateInfoGrid();
            idGrid.Children.Add(CreateCaption("DappId"));

            var idLayout = new StackLayout
            {
                Spacing = 12,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(idLayout, 1);
            var openSiteTap = new TapGestureRecognizer();
            openSiteTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenDappSiteCommand");
            idLayout.GestureRecognizers.Add(openSiteTap);

            var idLabel = new Label
            {
                LineBreakMode = LineBreakMode.MiddleTruncation,
                VerticalTextAlignment = TextAlignment.Start
            };
            idLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH4");
            idLabel.SetBinding(Label.TextProperty, "Id");
            idLayout.Children.Add(idLabel);

            var exportImage = new Image
            {
                Source = "ic_export",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 10,
                HeightRequest = 10,
                Margin = new Thickness(0, 4, 0, 0)
            };
            exportImage.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(
                    "PermissionInfo.AppMetadata.AppUrl",
                    BindingMode.OneWay,
                    (IValueConverter)Resources["NullToBoolean"])
                {
                    TargetNullValue = "False",
                    FallbackValue = "False"
                });
            idLayout.Children.Add(exportImage);
            idGrid.Children.Add(idLayout);

            idGrid.Children.Add(CreateCopyImage("Id"));
            idGrid.Children.Add(CreateSeparator(2, 2));
            idGrid.Children.Add(CreateTransparentLine(3, 2));
            root.Children.Add(idGrid);

            // disconnect
            var disconnectFrame = new Frame
            {
                Margin = new Thickness(0, 24),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            disconnectFrame.SetDynamicResource(VisualElement.StyleProperty, "AdditionalClickableFrame");
            var disconnectTap = new TapGestureRecognizer();
            disconnectTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowDisconnectionCommand");
            disconnectTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            disconnectFrame.GestureRecognizers.Add(disconnectTap);

            var disconnectLayout = new StackLayout
            {
                Spacing = 10,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            disconnectLayout.Children.Add(new Image
            {
                HeightRequest = 18,
                WidthRequest = 15,
                Source = "ic_disconnect__blue",
                VerticalOptions = LayoutOptions.Center
            });

            var disconnectLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center
            };
            disconnectLabel.SetBinding(Label.TextProperty, Translate("Disconnect"));
            disconnectLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalClickableLabel");
            disconnectLayout.Children.Add(disconnectLabel);

            disconnectFrame.Content = disconnectLayout;
            root.Children.Add(disconnectFrame);

            Content = new ScrollView { Content = root };
        }

        /// <summary>
        /// Throws if the key is missing from application resources or if its value is not a Color.
        /// </summary>
        private static Color ResourceColor(string key) =>
            (Color)Application.Current.Resources[key];

        /// <summary>
        /// The binding's source is the translated string itself, fixed at the moment this runs.
        /// </summary>
        private static BindingBase Translate(string key) =>
            new TranslateExtension { Text = key }.ProvideValue(null);

        /// <summary>
        /// The two rows at 36 hold the caption and the value, followed by a separator and a
        /// transparent hairline; the 30-wide second column holds the copy icon.
        /// </summary>
        private static Grid CreateInfoGrid()
        {
            return new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(36) },
                    new RowDefinition { Height = new GridLength(36) },
                    new RowDefinition { Height = new GridLength(0.5) },
                    new RowDefinition { Height = new GridLength(0.5) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(30) }
                }
            };
        }

        private static Label CreateCaption(string key)
        {
            var label = new Label
            {
                Padding = new Thickness(0, 0, 0, 6),
                VerticalTextAlignment = TextAlignment.End
            };
            label.SetBinding(Label.TextProperty, Translate(key));
            label.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH5");
            label.SetAppThemeColor(Label.TextColorProperty,
                ResourceColor("AdditionalTextColor"),
                ResourceColor("AdditionalTextColorDark"));
            return label;
        }

        /// <summary>
        /// The icon sits in column 1 and spans both text rows. CopyCommand receives the value at
        /// parameterPath, for example the ConnectedAddress string.
        /// </summary>
        private static Image CreateCopyImage(string parameterPath)
        {
            var image = new Image
            {
                Source = "ic_copy__gray",
                WidthRequest = 15,
                HeightRequest = 18,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(image, 1);
            Grid.SetRowSpan(image, 2);

            var copyTap = new TapGestureRecognizer();
            copyTap.SetBinding(TapGestureRecognizer.CommandProperty, "CopyCommand");
            copyTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, parameterPath);
            image.GestureRecognizers.Add(copyTap);

            return image;
        }

        /// <summary>
        /// A Line with no points, so only its themed background shows, filling the 0.5-high row it
        /// is placed in.
        /// </summary>
        private static Line CreateSeparator(int row, int columnSpan)
        {
            var line = new Line();
            Grid.SetRow(line, row);
            Grid.SetColumnSpan(line, columnSpan);
            line.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                ResourceColor("SeparatorColor"),
                ResourceColor("SeparatorColorDark"));
            return line;
        }

        private static Line CreateTransparentLine(int row, int columnSpan)
        {
            var line = new Line
            {
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(line, row);
            Grid.SetColumnSpan(line, columnSpan);
            return line;
        }
    }
}
