/*
 * Builds the row template for the output search list. Each row has a disabled checkbox that
 * mirrors IsSelected, the output address, its balance with the currency name, and a copy icon. Row
 * taps and copy taps bind their commands through BindingContextPage and pass the row item as the
 * parameter. FindResource supplies the themed checkbox colours from page or application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views
{
    public partial class SearchOutputsPage : ContentPage
    {
        private DataTemplate CreateOutputTemplate()
        {
            // Each CreateContent call runs this lambda, so every cell gets its own controls and
            // tap recognizers.
            return new DataTemplate(() =>
            {
                // After 32 of padding, the 18 column and two 12 spacings, the remaining width
                // splits 8:2. On a 360-wide list 286 remains, giving about 229 for the address and
                // 57 for the copy icon.
                var grid = new Grid
                {
                    ColumnSpacing = 12,
                    RowSpacing = 0,
                    Padding = new Thickness(16, 5),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = 32 },
                        new RowDefinition { Height = 32 }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = 18 },
                        new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                    }
                };

                var selectTap = new TapGestureRecognizer();
                // The command is looked up on BindingContextPage's BindingContext rather than on
                // the row item.
                selectTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.SelectOutputCommand", source: BindingContextPage));
                // "." passes the row item itself, so the command receives the output that was
                // tapped.
                selectTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(selectTap);

                // Disabled, so it shows IsSelected without handling taps; selection changes go
                // through the grid's SelectOutputCommand.
                var checkBox = new Plugin.InputKit.Shared.Controls.CheckBox
                {
                    BoxSizeRequest = 18,
                    IsEnabled = false,
                    Type = Plugin.InputKit.Shared.Controls.CheckBox.CheckType.Material
                };
                Grid.SetRowSpan(checkBox, 2);
                checkBox.SetBinding(Plugin.InputKit.Shared.Controls.CheckBox.IsCheckedProperty, new Binding("IsSelected"));
                // A missing colour key yields null from FindResource, and that null is passed on
                // as it is.
                checkBox.SetOnAppTheme(Plugin.InputKit.Shared.Controls.CheckBox.ColorProperty,
                    FindResource("CheckBoxBackgroundColor"),
                    FindResource("CheckBoxBackgroundColorDark"));
                checkBox.SetOnAppTheme(Plugin.InputKit.Shared.Controls.CheckBox.IconColorProperty,
                    FindResource("CheckBoxIconColor"),
                    FindResource("CheckBoxIconColorDark"));
                grid.Children.Add(checkBox);

                // Middle truncation keeps both ends of a long address visible.
                var addressLabel = new Label
                {
                    Margin = new Thickness(0, 3),
                    LineBreakMode = LineBreakMode.MiddleTruncation,
                    VerticalTextAlignment = TextAlignment.End,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetColumn(addressLabel, 1);
                addressLabel.SetBinding(Label.TextProperty, new Binding("Address"));
                addressLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH4");
                grid.Children.Add(addressLabel);

                var balanceSpan = new Span();
                // Same eight-decimal format: 0.00012000 shows as 0.00012.
                balanceSpan.SetBinding(Span.TextProperty, new Binding("Balance", stringFormat: "{0:0.########}"));
                var currencySpan = new Span();
                // The currency name comes from the item's Config.Name and follows a single-space
                // span.
                currencySpan.SetBinding(Span.TextProperty, new Binding("Config.Name"));

                var balanceLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            balanceSpan,
                            new Span { Text = " " },
                            currencySpan
                        }
                    }
                };
                Grid.SetRow(balanceLabel, 1);
                Grid.SetColumn(balanceLabel, 1);
                balanceLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH5");
                grid.Children.Add(balanceLabel);

                var copyImage = new Image
                {
                    WidthRequest = 15,
                    HeightRequest = 18,
                    Margin = new Thickness(10, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Source = "ic_copy__gray"
                };
                // Spans both rows in the 2* column, pinned to its right edge.
                Grid.SetRowSpan(copyImage, 2);
                Grid.SetColumn(copyImage, 2);

                var copyTap = new TapGestureRecognizer();
                // CopyCommand receives the whole row item, unlike DappInfoPage, where a path
                // selects a single string.
                copyTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.CopyCommand", source: BindingContextPage));
                copyTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                copyImage.GestureRecognizers.Add(copyTap);
                grid.Children.Add(copyImage);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Looks in the page first, then in the application. A missing key, or an absent
        /// Application.Current, returns null without throwing.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
