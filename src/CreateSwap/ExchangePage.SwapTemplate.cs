/*
 * Builds the row shown for each swap in the exchange page's list. The grid pairs the source
 * currency's icon, name and amount with those of the target currency, separated by an arrow. It
 * ends with a status icon and a loader that share one cell. Every state-dependent look is a data
 * trigger on the item's State text: failed states dim the row and switch in failure images, while
 * "In Progress" shows the loader through EqualsConverter. State strings must therefore match
 * exactly, spaces and case included.
 */
using System;
using brilenix.CustomElements;
using brilenix.ViewModels.ConversionViewModels;
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views.CreateSwap
{
    public partial class ExchangePage : ContentPage
    {
        private sealed partial class SwapTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                var cell = new CustomViewCell();
                // Application.Current is dereferenced directly, so this throws if no application
                // is running or if either key is missing from its resources.
                cell.SetOnAppTheme(
                    CustomViewCell.SelectedBackgroundColorProperty,
                    Application.Current.Resources["ListViewSelectedBackgroundColor"],
                    Application.Current.Resources["ListViewSelectedBackgroundColorDark"]);

                // Six columns, three per side: 24 for the icon, a 5-star share for the name and
                // amount, and 16 for the arrow or status. The two star columns split the remaining
                // width equally. The two rows of 33 plus 2 spacing make the row 68 high.
                var grid = new Grid
                {
                    Padding = new Thickness(16, 0),
                    RowSpacing = 2,
                    ColumnSpacing = 12,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = 33 },
                        new RowDefinition { Height = 33 }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = 24 },
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                        new ColumnDefinition { Width = 16 },
                        new ColumnDefinition { Width = 24 },
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                        new ColumnDefinition { Width = 16 }
                    }
                };
                // Canceled, Refunded and Unsettled rows drop to half opacity. When State stops
                // matching, the trigger's setter is undone and the default opacity returns.
                grid.Triggers.Add(StateTrigger(typeof(Grid), "Canceled", VisualElement.OpacityProperty, 0.5));
                grid.Triggers.Add(StateTrigger(typeof(Grid), "Refunded", VisualElement.OpacityProperty, 0.5));
                grid.Triggers.Add(StateTrigger(typeof(Grid), "Unsettled", VisualElement.OpacityProperty, 0.5));

                var fromIcon = new Image
                {
                    WidthRequest = 24,
                    HeightRequest = 24,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The currency code string becomes a file image source, so the icon is the image
                // file named like the code.
                fromIcon.SetBinding(Image.SourceProperty, new Binding("FromCurrencyCode"));
                Grid.SetRowSpan(fromIcon, 2);
                grid.Children.Add(fromIcon);

                var fromName = new Label
                {
                    VerticalTextAlignment = TextAlignment.End,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetColumn(fromName, 1);
                fromName.SetBinding(Label.TextProperty, new Binding("FromCurrencyName"));
                fromName.SetDynamicResource(VisualElement.StyleProperty, "MainTextH4");
                grid.Children.Add(fromName);

                var fromAmount = new Label
                {
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(fromAmount, 1);
                Grid.SetColumn(fromAmount, 1);
                // Always eight decimals: an amount of 1.5 shows as 1.50000000.
                fromAmount.SetBinding(Label.TextProperty, new Binding("FromAmount", stringFormat: "{0:0.00000000}"));
                fromAmount.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH6");
                grid.Children.Add(fromAmount);

                var arrow = new Image
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(arrow, 2);
                Grid.SetRowSpan(arrow, 3);
                // Only the five listed states set an image, so the arrow stays empty for any other
                // State value.
                arrow.Triggers.Add(StateTrigger(typeof(Image), "Completed", Image.SourceProperty, ImageSource.FromFile("ConvertArrow")));
                arrow.Triggers.Add(StateTrigger(typeof(Image), "In Progress", Image.SourceProperty, ImageSource.FromFile("ConvertArrow")));
                arrow.Triggers.Add(StateTrigger(typeof(Image), "Canceled", Image.SourceProperty, ImageSource.FromFile("ConvertArrowFailure")));
                arrow.Triggers.Add(StateTrigger(typeof(Image), "Refunded", Image.SourceProperty, ImageSource.FromFile("ConvertArrowFailure")));
                arrow.Triggers.Add(StateTrigger(typeof(Image), "Unsettled", Image.SourceProperty, ImageSource.FromFile("ConvertArrowFailure")));
                grid.Children.Add(arrow);

                var toIcon = new Image
                {
                    WidthRequest = 24,
                    HeightRequest = 24,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                toIcon.SetBinding(Image.SourceProperty, new Binding("ToCurrencyCode"));
                Grid.SetColumn(toIcon, 3);
                Grid.SetRowSpan(toIcon, 2);
                grid.Children.Add(toIcon);

                var toName = new Label
                {
                    VerticalTextAlignment = TextAlignment.End,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetColumn(toName, 4);
                toName.SetBinding(Label.TextProperty, new Binding("ToCurrencyName"));
                toName.SetDynamicResource(VisualElement.StyleProperty, "MainTextH4");
                grid.Children.Add(toName);

                var toAmount = new Label
                {
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(toAmount, 1);
                Grid.SetColumn(toAmount, 4);
                toAmount.SetBinding(Label.TextProperty, new Binding("ToAmount", stringFormat: "{0:0.00000000}"));
                toAmount.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH6");
                grid.Children.Add(toAmount);

                var statusIcon = new Image
                {
                    WidthRequest = 16,
                    HeightRequest = 16,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(statusIcon, 5);
                Grid.SetRowSpan(statusIcon, 2);
                // Same five states as the arrow, but "In Progress" gets an empty status image so
                // that the loader added below shows alone in this cell.
                statusIcon.Triggers.Add(StateTrigger(typeof(Image), "Completed", Image.SourceProperty, ImageSource.FromFile("SwapCompleted")));
                statusIcon.Triggers.Add(StateTrigger(typeof(Image), "In Progress", Image.SourceProperty, ImageSource.FromFile("ic_status__empty")));
                statusIcon.Triggers.Add(StateTrigger(typeof(Image), "Canceled", Image.SourceProperty, ImageSource.FromFile("SwapCanceled")));
                statusIcon.Triggers.Add(StateTrigger(typeof(Image), "Refunded", Image.SourceProperty, ImageSource.FromFile("SwapCanceled")));
                statusIcon.Triggers.Add(StateTrigger(typeof(Image), "Unsettled", Image.SourceProperty, ImageSource.FromFile("SwapCanceled")));
                grid.Children.Add(statusIcon);

                // Plays automatically as soon as the cell is built; only its visibility follows
                // State.
                var loader = new AnimationView
                {
                    WidthRequest = 16,
                    HeightRequest = 16,
                    AnimationSource = AnimationSource.AssetOrBundle,
                    ImageAssetsFolder = "Assets/Animations",
                    AutoPlay = true,
                    RepeatMode = RepeatMode.Reverse,
                    Speed = 1f,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(loader, 5);
                Grid.SetRowSpan(loader, 2);
                // The app theme chooses between the light and dark animation files.
                loader.SetOnAppTheme<object>(AnimationView.AnimationProperty, "loader_light__blue.json", "loader_dark__blue.json");
                // Visible only while the text of State equals "In Progress", which EqualsConverter
                // receives as its parameter.
                loader.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    "State",
                    BindingMode.OneWay,
                    (IValueConverter)Application.Current.Resources["EqualsConverter"],
                    "In Progress"));
                grid.Children.Add(loader);

                cell.View = grid;
                return cell;
            }

            /// <summary>
            /// Creates a fresh trigger and setter on each call, so every element in every cell gets
            /// its own. When the bound State equals state, the trigger sets property to value on an
            /// element of targetType.
            /// </summary>
            private static DataTrigger StateTrigger(Type targetType, string state, BindableProperty property, object value)
            {
                var trigger = new DataTrigger(targetType)
                {
                    Binding = new Binding("State"),
                    Value = state
                };
                trigger.Setters.Add(new Setter { Property = property, Value = value });
                return trigger;
            }
        }
    }
}
