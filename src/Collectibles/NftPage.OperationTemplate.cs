/*
 * Builds the cell used for each row of a list. The cell shows a description on top, a
 * direction-and-alias line beneath it, and a status indicator in a narrow right-hand column. Every
 * control binds by property name to the row's binding context, so each item must expose
 * Description, Alias, Direction and State. State drives two overlapping views in the right column
 * through data triggers: a static icon and an animated loader. Colours and animation files switch
 * between light and dark variants with the app theme.
 */
using Xamarin.Forms;
using brilenix.CustomElements;

namespace brilenix.Views.Collectibles
{
    public partial class NftPage : ContentPage
    {
        /// <summary>
        /// Each call creates a new cell with its own controls and bindings, so no rows share state.
        /// </summary>
        private object LoadDataTemplate()
        {
            // The selected-row highlight uses the first resource in light theme and the second in
            // dark. Both keys are read through the Application resource indexer, so they must
            // exist when the cell is built.
            var viewCell = new CustomViewCell();
            viewCell.SetOnAppTheme(
                CustomViewCell.SelectedBackgroundColorProperty,
                Application.Current.Resources["ListViewSelectedBackgroundColor"],
                Application.Current.Resources["ListViewSelectedBackgroundColorDark"]);

            // The 20-unit second column matches the 20x20 size of the status image and the loader.
            // The first row is fixed at 24 for the description, and the second row takes the
            // remaining height.
            var grid = new Grid
            {
                Padding = new Thickness(16, 12),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(24) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(20) },
                }
            };

            // With no row or column set, this label sits in row 0, column 0.
            var descriptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            // SetDynamicResource re-applies the style if the resource is replaced at runtime,
            // which a one-time lookup would not do.
            descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH4");
            grid.Children.Add(descriptionLabel);

            var aliasLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            // Row 1 keeps this line under the description, and the default column 0 keeps it
            // beside the status column.
            Grid.SetRow(aliasLabel, 1);
            aliasLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH4");
            // Only Alias controls visibility, through the StringToBool converter. A line that has
            // a Direction but no usable Alias is therefore hidden. The "False" fallback and
            // target-null values apply when the binding fails or Alias is null.
            aliasLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                "Alias",
                converter: (IValueConverter)Application.Current.Resources["StringToBool"])
            {
                FallbackValue = "False",
                TargetNullValue = "False"
            });

            // The three spans concatenate with a literal space. For example, Direction "Sent" and
            // Alias "abc" render as "Sent abc".
            var directionSpan = new Span();
            directionSpan.SetBinding(Span.TextProperty, "Direction");
            var aliasSpan = new Span();
            aliasSpan.SetBinding(Span.TextProperty, "Alias");
            aliasLabel.FormattedText = new FormattedString
            {
                Spans =
                {
                    directionSpan,
                    new Span { Text = " " },
                    aliasSpan
                }
            };
            grid.Children.Add(aliasLabel);

            // The image sets no Source up front, so it shows nothing until one of the State
            // triggers below matches.
            var statusImage = new Image
            {
                WidthRequest = 20,
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Triggers =
                {
                    new DataTrigger(typeof(Image))
                    {
                        // Each trigger compares State with a fixed string. Confirmed gives the
                        // completed icon, Failed gives the canceled icon, and Pending, Unconfirmed
                        // and Unknown all give the empty icon. Any other State value matches no
                        // trigger and leaves the image blank.
                        Binding = new Binding("State"),
                        Value = "Confirmed",
                        Setters =
                        {
                            new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("ic_status__completed") }
                        }
                    },
                    new DataTrigger(typeof(Image))
                    {
                        Binding = new Binding("State"),
                        Value = "Pending",
                        Setters =
                        {
                            new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("ic_status__empty") }
                        }
                    },
                    new DataTrigger(typeof(Image))
                    {
                        Binding = new Binding("State"),
                        Value = "Failed",
                        Setters =
                        {
                            new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("ic_status__canceled") }
                        }
                    },
                    new DataTrigger(typeof(Image))
                    {
                        Binding = new Binding("State"),
                        Value = "Unconfirmed",
                        Setters =
                        {
                            new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("ic_status__empty") }
                        }
                    },
                    new DataTrigger(typeof(Image))
                    {
                        Binding = new Binding("State"),
                        Value = "Unknown",
                        Setters =
                        {
                            new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("ic_status__empty") }
                        }
                    }
                }
            };
            // The image spans both rows, so it is centred vertically on the whole cell rather than
            // on one row.
            Grid.SetColumn(statusImage, 1);
            Grid.SetRowSpan(statusImage, 2);
            grid.Children.Add(statusImage);

            // The loader occupies the same grid cell as the status image. It is added after the
            // image, so it draws on top whenever it is visible. IsVisible starts false, and only
            // the triggers turn it on.
            var loader = new Lottie.Forms.AnimationView
            {
                WidthRequest = 20,
                HeightRequest = 20,
                AnimationSource = Lottie.Forms.AnimationSource.AssetOrBundle,
                ImageAssetsFolder = "Assets/Animations",
                AutoPlay = true,
                RepeatMode = Lottie.Forms.RepeatMode.Reverse,
                Speed = 1f,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                Triggers =
                {
                    new DataTrigger(typeof(Lottie.Forms.AnimationView))
                    {
                        // The loader is shown for Pending, Unconfirmed and Unknown, the same
                        // states that use the empty icon, so the animation plays over that icon.
                        // It is hidden for Confirmed and Failed, leaving only the final icon
                        // visible.
                        Binding = new Binding("State"),
                        Value = "Confirmed",
                        Setters =
                        {
                            new Setter { Property = VisualElement.IsVisibleProperty, Value = false }
                        }
                    },
                    new DataTrigger(typeof(Lottie.Forms.AnimationView))
                    {
                        Binding = new Binding("State"),
                        Value = "Pending",
                        Setters =
                        {
                            new Setter { Property = VisualElement.IsVisibleProperty, Value = true }
                        }
                    },
                    new DataTrigger(typeof(Lottie.Forms.AnimationView))
                    {
                        Binding = new Binding("State"),
                        Value = "Failed",
                        Setters =
                        {
                            new Setter { Property = VisualElement.IsVisibleProperty, Value = false }
                        }
                    },
                    new DataTrigger(typeof(Lottie.Forms.AnimationView))
                    {
                        Binding = new Binding("State"),
                        Value = "Unconfirmed",
                        Setters =
                        {
                            new Setter { Property = VisualElement.IsVisibleProperty, Value = true }
                        }
                    },
                    new DataTrigger(typeof(Lottie.Forms.AnimationView))
                    {
                        Binding = new Binding("State"),
                        Value = "Unknown",
                        Setters =
                        {
                            new Setter { Property = VisualElement.IsVisibleProperty, Value = true }
                        }
                    }
                }
            };
            // The loader uses the same column and row span as the image so the two overlap
            // exactly.
            Grid.SetColumn(loader, 1);
            Grid.SetRowSpan(loader, 2);
            // The light or dark animation file is chosen by the current app theme. The generic
            // argument is object so both string file names can be passed as the property's value.
            loader.SetOnAppTheme<object>(
                Lottie.Forms.AnimationView.AnimationProperty,
                "loader_light__blue.json",
                "loader_dark__blue.json");
            grid.Children.Add(loader);

            // The grid becomes the cell's single view, holding all four controls.
            viewCell.View = grid;

            return viewCell;
        }
    }
}
