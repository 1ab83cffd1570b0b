/*
 * Builds, in code, the list cell that shows one of the user's addresses, for the address list set
 * up in the page's InitializeComponent. The first row holds the address. The second row shows
 * either balances or a "new" badge, chosen by IsFreeAddress, and a copy icon covers the right
 * column of both rows. Colors and styles come from page resources first, then from application
 * resources. Data values bind to the list item, but the copy command binds to the page's own
 * BindingContext.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using brilenix.CustomElements;
using brilenix.Helpers;

namespace brilenix.Views
{
    public partial class SelectAddressPage : ContentPage
    {
        public SelectAddressPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Page-level Resources win over application Resources for the same key. Only the
        /// application lookup is reached when the page has no entry, and that lookup uses the
        /// dictionary indexer rather than TryGetValue.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Called once for each cell the list creates, through the DataTemplate. Each cell
        /// therefore gets its own views and bindings, and their BindingContext is the list item.
        /// </summary>
        private CustomViewCell CreateAddressCell()
        {
            var cell = new CustomViewCell();
            // Both theme colors are resolved once, when the cell is built. After that,
            // SetOnAppTheme switches between the light and dark values as the app theme changes.
            cell.SetOnAppTheme<object>(
                CustomViewCell.SelectedBackgroundColorProperty,
                FindResource("ListViewSelectedBackgroundColor"),
                FindResource("ListViewSelectedBackgroundColorDark"));

            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(16, 5)
            };
            // Two fixed 32-unit rows, with a 5-unit padding above and below, give every cell the
            // same height.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(32) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(32) });
            // Columns are auto, star and a fixed 80 units. The 80-unit column is kept for the copy
            // icon.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });

            var addressLabel = new Label
            {
                LineBreakMode = LineBreakMode.MiddleTruncation,
                Padding = new Thickness(0, 3),
                VerticalTextAlignment = TextAlignment.End,
                HorizontalTextAlignment = TextAlignment.Start
            };
            // The address spans the first two columns, so only the copy area at the right is left
            // free.
            Grid.SetColumnSpan(addressLabel, 2);
            addressLabel.SetBinding(Label.TextProperty, new Binding("Address"));
            addressLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH4");
            grid.Children.Add(addressLabel);

            var tokenBalanceLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(tokenBalanceLabel, 1);
            tokenBalanceLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH5");
            // The token line is shown only when both values are true: the address is not free, and
            // IsTezosToken is true.
            tokenBalanceLabel.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource("AllTrueConverter"),
                Bindings =
                {
                    new Binding("IsFreeAddress", BindingMode.OneWay, (IValueConverter)FindResource("InverseBool")),
                    new Binding("IsTezosToken", BindingMode.OneWay)
                }
            });
            var tokenBalanceSpan = new Span();
            // The format keeps up to eight decimals and drops trailing zeros. For example,
            // 1.50000000 is shown as "1.5", and 2 is shown as "2".
            tokenBalanceSpan.SetBinding(Span.TextProperty, new Binding("TokenBalance", stringFormat: "{0:0.########}"));
            var tokenCodeSpan = new Span();
            tokenCodeSpan.SetBinding(Span.TextProperty, new Binding("TokenCode"));
            var tokenText = new FormattedString();
            tokenText.Spans.Add(tokenBalanceSpan);
            tokenText.Spans.Add(new Span { Text = " " });
            tokenText.Spans.Add(tokenCodeSpan);
            // The trailing " / " separates the token amount in column 0 from the balance in column
            // 1. For example, the row reads "12.5 TKN / 0.3 XTZ".
            tokenText.Spans.Add(new Span { Text = " / " });
            tokenBalanceLabel.FormattedText = tokenText;
            grid.Children.Add(tokenBalanceLabel);

            var balanceLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(balanceLabel, 1);
            Grid.SetColumn(balanceLabel, 1);
            balanceLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH5");
            // The value is inverted, so the balance appears for addresses that are not free. The
            // balance also stays visible when IsFreeAddress is null or cannot be resolved.
            balanceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                "IsFreeAddress",
                converter: (IValueConverter)FindResource("InverseBool"))
            {
                FallbackValue = true,
                TargetNullValue = true
            });
            var balanceSpan = new Span();
            balanceSpan.SetBinding(Span.TextProperty, new Binding("AvailableBalance", stringFormat: "{0:0.########}"));
            var currencyCodeSpan = new Span();
            currencyCodeSpan.SetBinding(Span.TextProperty, new Binding("CurrencyCode"));
            var balanceText = new FormattedString();
            balanceText.Spans.Add(balanceSpan);
            balanceText.Spans.Add(new Span { Text = " " });
            balanceText.Spans.Add(currencyCodeSpan);
            balanceLabel.FormattedText = balanceText;
            grid.Children.Add(balanceLabel);

            var newFrame = new Frame
            {
                Padding = new Thickness(5, 0),
                Margin = new Thickness(0, 6),
                HasShadow = false,
                CornerRadius = 4f
            };
            Grid.SetRow(newFrame, 1);
            newFrame.SetOnAppTheme<object>(
                VisualElement.BackgroundColorProperty,
                FindResource("ActionBarButtonBackgroundColor"),
                FindResource("ActionBarButtonBackgroundColorDark"));
            // The badge takes the place of the balances in row 1. It is hidden when IsFreeAddress
            // is null or missing, which is the opposite of the balance label's fallback.
            newFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFreeAddress")
            {
                FallbackValue = false,
                TargetNullValue = false
            });
            var newLabel = new Label
            {
                TextTransform = TextTransform.Lowercase,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The text comes from a binding supplied by TranslateExtension for the "New" key, not
            // from a fixed string.
            newLabel.SetBinding(Label.TextProperty, new TranslateExtension { Text = "New" }.ProvideValue(null));
            newLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH6");
            newFrame.Content = newLabel;
            grid.Children.Add(newFrame);

            var copyLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRowSpan(copyLayout, 2);
            Grid.SetColumn(copyLayout, 2);
            var copyTap = new TapGestureRecognizer();
            // The cell's own BindingContext is the address item. This binding therefore looks up
            // CopyCommand on the page's BindingContext.
            copyTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CopyCommand", source: this));
            // The "." path passes the whole address item to CopyCommand as its parameter.
            copyTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            copyLayout.GestureRecognizers.Add(copyTap);
            copyLayout.Children.Add(new Image
            {
                WidthRequest = 15,
                HeightRequest = 18,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.End,
                Source = "ic_copy__gray"
            });
            grid.Children.Add(copyLayout);

            cell.View = grid;
            return cell;
        }
    }
}
