/*
 * Builds the row shown for each address in the collectible page's address list. It is a cell whose
 * selected background follows the app theme, laid out as a grid of two rows and three columns. The
 * top row spans the address across the first two columns. The bottom row shows the token balance
 * followed by a slash, then the balance with its code. The third column holds a forward arrow
 * spanning both rows. All text comes from bindings on the row's item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using brilenix.CustomElements;

namespace brilenix.Views.Collectibles
{
    public partial class NftPage
    {
        private sealed partial class AddressTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                var cell = new CustomViewCell();

                // The null-conditional lookups avoid a throw when no application is running; both
                // theme colors are then null.
                cell.SetOnAppTheme(
                    CustomViewCell.SelectedBackgroundColorProperty,
                    Application.Current?.Resources["ListViewSelectedBackgroundColor"],
                    Application.Current?.Resources["ListViewSelectedBackgroundColorDark"]);

                // Row heights are fixed at 24 and 20. The first column sizes to its content, the
                // second takes the remaining width, and the third is a fixed 44 for the arrow.
                var grid = new Grid
                {
                    Padding = new Thickness(16d, 10d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = 0d,
                    RowSpacing = 0d,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(24) },
                        new RowDefinition { Height = new GridLength(20) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(44) }
                    }
                };

                var addressLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.End,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // Spanning columns 0 and 1 with tail truncation makes a long address end in an
                // ellipsis instead of wrapping.
                Grid.SetColumnSpan(addressLabel, 2);
                addressLabel.SetBinding(Label.TextProperty, "Address");
                addressLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH4");
                grid.Children.Add(addressLabel);

                var tokenBalanceLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(tokenBalanceLabel, 1);
                tokenBalanceLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH5");
                var tokenBalanceSpan = new Span();
                tokenBalanceSpan.SetBinding(Span.TextProperty, "TokenBalanceString");
                // A bound span plus a literal separator: a token balance of 5 shows as "5 / ", and
                // the coin balance follows in the next column.
                var tokenBalanceText = new FormattedString();
                tokenBalanceText.Spans.Add(tokenBalanceSpan);
                tokenBalanceText.Spans.Add(new Span { Text = " / " });
                tokenBalanceLabel.FormattedText = tokenBalanceText;
                grid.Children.Add(tokenBalanceLabel);

                var balanceLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(balanceLabel, 1);
                Grid.SetColumn(balanceLabel, 1);
                balanceLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH5");
                var balanceSpan = new Span();
                // Up to eight decimals with trailing zeros dropped: a balance of 1.50000000 shows
                // as 1.5, and zero shows as 0.
                balanceSpan.SetBinding(Span.TextProperty, new Binding("Balance", stringFormat: "{0:0.########}"));
                var balanceCodeSpan = new Span();
                balanceCodeSpan.SetBinding(Span.TextProperty, "BalanceCode");
                var balanceText = new FormattedString();
                balanceText.Spans.Add(balanceSpan);
                balanceText.Spans.Add(new Span { Text = " " });
                balanceText.Spans.Add(balanceCodeSpan);
                balanceLabel.FormattedText = balanceText;
                grid.Children.Add(balanceLabel);

                // Spans both rows in the fixed last column, pushed to its end.
                var forwardImage = new Image
                {
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 8d,
                    HeightRequest = 12d,
                    Source = "ic_forward",
                    Margin = new Thickness(8d, 16d)
                };
                Grid.SetColumn(forwardImage, 2);
                Grid.SetRowSpan(forwardImage, 2);
                grid.Children.Add(forwardImage);

                cell.View = grid;
                return cell;
            }
        }
    }
}
