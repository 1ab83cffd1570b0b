/*
 * Builds in code the row template for the portfolio currency list, along with the resource lookups
 * it needs. Each row is a themed CustomViewCell over a two-row grid with these parts: icon,
 * currency description, quote, daily change, held amount, its value in base currency, and a menu
 * button. The nested loader forwards a parameterless factory call to the page, so cells can be
 * created one per row. FindResource searches page resources before application resources.
 */
using System;

using Xamarin.Forms;

using Brilenix.Blockchain;

using brilenix.CustomElements;
using brilenix.ViewModels;
using brilenix.ViewModels.CurrencyViewModels;

namespace brilenix.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Portfolio : ContentPage
    {
        /// <summary>
        /// Every call returns a fresh cell with its own bindings and triggers; the values come from
        /// the row's binding context.
        /// </summary>
        private object LoadCurrencyItemTemplate()
        {
            var cell = new CustomViewCell();
            // Unlike the trigger colours below, SetAppThemeColor follows later light and dark
            // theme switches.
            cell.SetAppThemeColor(
                CustomViewCell.SelectedBackgroundColorProperty,
                (Color)FindResource("ListViewSelectedBackgroundColor"),
                (Color)FindResource("ListViewSelectedBackgroundColorDark"));

            var grid = new Grid
            {
                RowSpacing = 4,
                ColumnSpacing = 0,
                Padding = new Thickness(16, 0)
            };
            // Columns are 24 for the icon, Auto for the quote, 80 for the change, Star for the
            // amounts and 32 for the menu. The description spans columns 1 and 2 in the top row.
            grid.RowDefinitions.Add(new RowDefinition { Height = 36 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 36 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 24 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 80 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 32 });

            var icon = new Image
            {
                HeightRequest = 24,
                WidthRequest = 24,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            // The icon sits in column 0 across both rows. A string source is converted to an image
            // file name or URI, so the currency code names the icon.
            Grid.SetRowSpan(icon, 2);
            icon.SetBinding(Image.SourceProperty, "CurrencyCode");
            grid.Children.Add(icon);

            var descriptionLabel = new Label();
            Grid.SetColumnSpan(descriptionLabel, 2);
            Grid.SetColumn(descriptionLabel, 1);
            descriptionLabel.SetBinding(Label.TextProperty, "Currency.Description");
            descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH4");
            descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
            descriptionLabel.Padding = new Thickness(12, 0, 0, 0);
            descriptionLabel.HorizontalTextAlignment = TextAlignment.Start;
            descriptionLabel.VerticalTextAlignment = TextAlignment.End;
            grid.Children.Add(descriptionLabel);

            var quoteLabel = new Label();
            Grid.SetColumn(quoteLabel, 1);
            Grid.SetRow(quoteLabel, 1);
            // Two decimals after a dollar sign: 1234.5 shows as $1234.50.
            quoteLabel.SetBinding(Label.TextProperty, new Binding("CurrentQuote", stringFormat: "${0:f2}"));
            quoteLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH6");
            quoteLabel.Padding = new Thickness(12, 0, 8, 0);
            quoteLabel.HorizontalTextAlignment = TextAlignment.Start;
            quoteLabel.VerticalTextAlignment = TextAlignment.Start;
            grid.Children.Add(quoteLabel);

            var changeLabel = new Label();
            Grid.SetRow(changeLabel, 1);
            Grid.SetColumn(changeLabel, 2);
            // P2 multiplies by 100, so 0.0123 shows as 1.23% under en-US, and a negative value
            // keeps its minus sign.
            changeLabel.SetBinding(Label.TextProperty, new Binding("DailyChangePercent", stringFormat: "{0:P2}"));
            changeLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH6");
            changeLabel.HorizontalTextAlignment = TextAlignment.Start;
            changeLabel.VerticalTextAlignment = TextAlignment.Start;

            // When the converter's result matches "True", the text turns success-coloured and
            // gains a plus sign, for example +1.23%.
            var growthTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("DailyChangePercent", converter: (IValueConverter)FindResource("GreaterThanZeroConverter")),
                Value = "True"
            };
            growthTrigger.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = ThemeColor("SuccessTextColor", "SuccessTextColorDark")
            });
            // This setter replaces the base text binding while the trigger holds; when the trigger
            // stops holding, the unsigned format returns.
            growthTrigger.Setters.Add(new Setter
            {
                Property = Label.TextProperty,
                Value = new Binding("DailyChangePercent", stringFormat: "+{0:P2}")
            });
            changeLabel.Triggers.Add(growthTrigger);

            // The falling case only recolours the text. P2 already prints the minus sign, so the
            // text keeps its base binding.
            var fallTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("DailyChangePercent", converter: (IValueConverter)FindResource("GreaterThanZeroConverter")),
                Value = "False"
            };
            fallTrigger.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = ThemeColor("ErrorTextColor", "ErrorTextColorDark")
            });
            changeLabel.Triggers.Add(fallTrigger);
            grid.Children.Add(changeLabel);

            var amountLabel = new Label();
            Grid.SetColumn(amountLabel, 3);
            amountLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH4");
            amountLabel.Margin = new Thickness(8, 0, 0, 0);
            amountLabel.LineBreakMode = LineBreakMode.TailTruncation;
            amountLabel.HorizontalTextAlignment = TextAlignment.End;
            amountLabel.VerticalTextAlignment = TextAlignment.End;

            var amountText = new FormattedString();
            var amountSpan = new Span();
            // Up to eight decimals are shown and trailing zeros are dropped: 1.50000000 shows as
            // 1.5 and 2 as 2. The spans then join the amount, a space and the currency name.
            amountSpan.SetBinding(Span.TextProperty, new Binding("TotalAmount", stringFormat: "{0:0.########}"));
            amountText.Spans.Add(amountSpan);
            amountText.Spans.Add(new Span { Text = " " });
            var currencySpan = new Span();
            currencySpan.SetBinding(Span.TextProperty, "CurrencyName");
            amountText.Spans.Add(currencySpan);
            amountLabel.FormattedText = amountText;
            grid.Children.Add(amountLabel);

            var amountInBaseLabel = new Label();
            Grid.SetRow(amountInBaseLabel, 1);
            Grid.SetColumn(amountInBaseLabel, 3);
            amountInBaseLabel.SetBinding(Label.TextProperty, new Binding("AvailableAmountInBase", stringFormat: "${0:f2}"));
            amountInBaseLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH6");
            amountInBaseLabel.Margin = new Thickness(8, 0, 0, 0);
            amountInBaseLabel.LineBreakMode = LineBreakMode.TailTruncation;
            amountInBaseLabel.HorizontalTextAlignment = TextAlignment.End;
            amountInBaseLabel.VerticalTextAlignment = TextAlignment.Start;
            grid.Children.Add(amountInBaseLabel);

            // The transparent, shadowless frame fills the 32-wide column across both rows, and the
            // image margins widen the tap area beyond the 4x16 icon.
            var menuFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent
            };
            Grid.SetRowSpan(menuFrame, 2);
            Grid.SetColumn(menuFrame, 4);
            var menuTap = new TapGestureRecognizer();
            // The command is resolved on the row's binding context, not on the page.
            menuTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowCurrencyActionBottomSheet");
            menuFrame.GestureRecognizers.Add(menuTap);
            menuFrame.Content = new Image
            {
                Source = "ic_menu",
                WidthRequest = 4,
                HeightRequest = 16,
                Margin = new Thickness(18, 0, 10, 0)
            };
            grid.Children.Add(menuFrame);

            cell.View = grid;
            return cell;
        }

        private sealed class ItemTemplateLoader
        {
            /// <summary>
            /// Must be assigned before LoadDataTemplate runs, or the call throws a
            /// NullReferenceException.
            /// </summary>
            internal Portfolio root;

            /// <summary>
            /// A parameterless method, so it can serve as a DataTemplate factory that builds cells
            /// through the owning page.
            /// </summary>
            internal object LoadDataTemplate() => root.LoadCurrencyItemTemplate();
        }

        /// <summary>
        /// Page resources take precedence over application ones. A key missing from both returns
        /// null, and unboxing that null to Color throws, so every key cast to Color here must
        /// exist.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// The theme is read once, when the setter is built, so trigger colours keep that theme's
        /// value until a new cell is built.
        /// </summary>
        private Color ThemeColor(string lightKey, string darkKey)
        {
            return (Color)FindResource(Application.Current.RequestedTheme == OSAppTheme.Dark
                ? darkKey
                : lightKey);
        }
    }
}
