/*
 * Builds the operations list for a token page and handles taps on its entries. The constructor
 * wraps the operation view and the date header views in ViewCells for the list. While the page is
 * showing, it subscribes the TokenViewModel to updates. A tapped operation opens a popup with its
 * block explorer link, and a tapped "more" entry loads further items. Each operation row uses
 * triggers on the bound State to choose its status icon and to show or hide a loading animation.
 */
#pragma warning disable RCS1036 // Remove unnecessary blank line.

using System;
using brilenix.ViewModels;
using brilenix.ViewModels.CurrencyViewModels;
using Lottie.Forms;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views.TezosTokens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TokenPage : ContentPage
    {
        public TokenPage()
        {
            InitializeComponent();

            // InViewCell is needed because both builders return plain views, but the list expects
            // cells.
            OperationsListView.ItemTemplate = InViewCell(CreateOperationTemplate());
            OperationsListView.GroupHeaderTemplate = InViewCell(CreateDateGroupHeaderTemplate());

            // BindingContext is cast to TokenViewModel on every appearance and disappearance. Any
            // other context type makes the cast throw.
            Appearing += (sender, args) => ((TokenViewModel)BindingContext).SubscribeToUpdates();
            Disappearing += (sender, args) => ((TokenViewModel)BindingContext).UnsubscribeFromUpdates();
        }

        private async void OnOperationSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // Setting SelectedItem to null at the end raises this event again. This check ends
            // that second call, and clearing the selection lets the same entry be tapped again.
            if (args.SelectedItem == null)
                return;

            var token = (TokenViewModel)BindingContext;

            if (args.SelectedItem is TezosTokenAccountOperationViewModel operation)
            {
                var popupPage = new OperationDetailsPopup(operation.BlockExplorerUri);
                await Navigation.PushPopupAsync(popupPage);
            }
            else if (args.SelectedItem is MoreTransactionsViewModel)
            {
                // The list is cleared only after loading finishes, because the clear comes after
                // the await.
                await token.Account.LoadMoreItemsAsync();
            }

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// CreateContent runs each time a cell is made, so every cell gets a fresh view from the
        /// inner template.
        /// </summary>
        private static DataTemplate InViewCell(DataTemplate viewTemplate) =>
            new DataTemplate(() => new ViewCell { View = (View)viewTemplate.CreateContent() });

        private static DataTemplate CreateOperationTemplate() =>
            new DataTemplate(CreateOperationView);

        private static object CreateOperationView()
        {
            var grid = new Grid
            {
                Padding = new Thickness(16, 12, 16, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            // The "Selected" background is resolved once, when the row is built. It keeps that
            // theme's color until the row is recreated.
            VisualStateManager.SetVisualStateGroups(grid, new VisualStateGroupList
            {
                new VisualStateGroup
                {
                    Name = "CommonStates",
                    States =
                    {
                        new VisualState
                        {
                            Name = "Normal",
                            Setters =
                            {
                                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent }
                            }
                        },
                        new VisualState
                        {
                            Name = "Selected",
                            Setters =
                            {
                                new Setter
                                {
                                    Property = VisualElement.BackgroundColorProperty,
                                    Value = ThemeResource("ListViewSelectedBackgroundColor", "ListViewSelectedBackgroundColorDark")
                                }
                            }
                        }
                    }
                }
            });

            // The rows are a 24-unit description, a star-sized alias line, a 12.5-unit gap that
            // holds the separator, and a 0.5-unit bottom row.
            grid.RowDefinitions.Add(new RowDefinition { Height = 24 });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = 12.5 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 0.5 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 20 });

            var descriptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
            descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH4");
            grid.Children.Add(descriptionLabel);

            var aliasLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(aliasLabel, 1);
            aliasLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH4");
            // The line is hidden when Alias is null or cannot be resolved. Otherwise its
            // visibility follows the StringToBool converter.
            aliasLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Alias")
            {
                Converter = (IValueConverter)Application.Current.Resources["StringToBool"],
                FallbackValue = "False",
                TargetNullValue = "False"
            });

            var directionSpan = new Span();
            directionSpan.SetBinding(Span.TextProperty, new Binding("Direction"));
            var aliasSpan = new Span();
            aliasSpan.SetBinding(Span.TextProperty, new Binding("Alias"));

            var formattedText = new FormattedString();
            formattedText.Spans.Add(directionSpan);
            formattedText.Spans.Add(new Span { Text = " " });
            formattedText.Spans.Add(aliasSpan);
            aliasLabel.FormattedText = formattedText;
            grid.Children.Add(aliasLabel);

            var stateImage = new Image
            {
                WidthRequest = 20,
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(stateImage, 1);
            Grid.SetRowSpan(stateImage, 2);
            // The icon and the loader share column 1 across rows 0 and 1. For Pending, Unconfirmed
            // and Unknown, the empty icon sits under the visible loader.
            stateImage.Triggers.Add(StateTrigger(typeof(Image), "Confirmed", Image.SourceProperty, ImageSource.FromFile("ic_status__completed")));
            stateImage.Triggers.Add(StateTrigger(typeof(Image), "Pending", Image.SourceProperty, ImageSource.FromFile("ic_status__empty")));
            stateImage.Triggers.Add(StateTrigger(typeof(Image), "Failed", Image.SourceProperty, ImageSource.FromFile("ic_status__canceled")));
            stateImage.Triggers.Add(StateTrigger(typeof(Image), "Unconfirmed", Image.SourceProperty, ImageSource.FromFile("ic_status__empty")));
            stateImage.Triggers.Add(StateTrigger(typeof(Image), "Unknown", Image.SourceProperty, ImageSource.FromFile("ic_status__empty")));
            grid.Children.Add(stateImage);

            // The loader is hidden until a State trigger sets IsVisible. It is drawn above the
            // icon because it is added to the grid later.
            var loader = new AnimationView
            {
                WidthRequest = 20,
                HeightRequest = 20,
                AnimationSource = AnimationSource.AssetOrBundle,
                ImageAssetsFolder = "Assets/Animations",
                AutoPlay = true,
                RepeatMode = RepeatMode.Reverse,
                Speed = 1f,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false
            };
            Grid.SetColumn(loader, 1);
            Grid.SetRowSpan(loader, 2);
            loader.SetOnAppTheme<object>(AnimationView.AnimationProperty, "loader_light__blue.json", "loader_dark__blue.json");
            // Only Confirmed and Failed hide the loader. The other three states show it next to
            // their empty icon.
            loader.Triggers.Add(StateTrigger(typeof(AnimationView), "Confirmed", VisualElement.IsVisibleProperty, false));
            loader.Triggers.Add(StateTrigger(typeof(AnimationView), "Pending", VisualElement.IsVisibleProperty, true));
            loader.Triggers.Add(StateTrigger(typeof(AnimationView), "Failed", VisualElement.IsVisibleProperty, false));
            loader.Triggers.Add(StateTrigger(typeof(AnimationView), "Unconfirmed", VisualElement.IsVisibleProperty, true));
            loader.Triggers.Add(StateTrigger(typeof(AnimationView), "Unknown", VisualElement.IsVisibleProperty, true));
            grid.Children.Add(loader);

            // The separator sits at the bottom of the 12.5-unit gap row and spans both columns.
            var separator = new BoxView
            {
                HeightRequest = 0.5,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetColumnSpan(separator, 2);
            Grid.SetRow(separator, 2);
            separator.SetOnAppTheme<object>(
                VisualElement.BackgroundColorProperty,
                Application.Current.Resources["ListViewSeparatorColor"],
                Application.Current.Resources["ListViewSeparatorColorDark"]);
            grid.Children.Add(separator);

            return grid;
        }

        /// <summary>
        /// Each trigger binds State on the item and applies its single setter while the bound State
        /// equals the given value.
        /// </summary>
        private static DataTrigger StateTrigger(Type targetType, string state, BindableProperty property, object value) =>
            new DataTrigger(targetType)
            {
                Binding = new Binding("State"),
                Value = state,
                Setters =
                {
                    new Setter { Property = property, Value = value }
                }
            };

        /// <summary>
        /// Picks the key from the theme requested at call time. Unlike SetOnAppTheme, the result
        /// does not change later when the theme changes.
        /// </summary>
        private static object ThemeResource(string lightKey, string darkKey) =>
            Application.Current.Resources[Application.Current.RequestedTheme == OSAppTheme.Dark ? darkKey : lightKey];
    }
}
