/*
 * Builds the header row of a date-grouped list on the exchange page: a 20-unit-high cell whose
 * label shows the group's DateString. The label and the layout behind it take their background
 * from a light and a dark color that switch with the app theme. The colors come from
 * GetColorResource, which looks in the page's resources, then the application's, and falls back to
 * Color.Default.
 */
using brilenix.Services;
using brilenix.ViewModels.ConversionViewModels;
using Xamarin.Forms;
using brilenix.ViewModels;

namespace brilenix.Views.CreateSwap
{
    public partial class ExchangePage : ContentPage
    {
        private DataTemplate CreateDateGroupHeaderTemplate()
        {
            // The factory runs for every header cell the list creates, so both colors are looked
            // up again for each header.
            return new DataTemplate(() =>
            {
                var lightColor = GetColorResource("AdditionalBackgroundColor");
                var darkColor = GetColorResource("AdditionalBackgroundColorDark");

                var dateLabel = new Label
                {
                    Padding = new Thickness(10, 0),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The header's binding context must have a DateString property, as Grouping<T>
                // does; if it has none, the label stays empty and no error is raised.
                dateLabel.SetBinding(Label.TextProperty, "DateString");
                dateLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH6");
                dateLabel.SetAppThemeColor(VisualElement.BackgroundColorProperty, lightColor, darkColor);

                var layout = new StackLayout
                {
                    HeightRequest = 20,
                    Spacing = 0
                };
                // The layout gets the same theme colors as the label, so the strip beside the
                // padded label matches it.
                layout.SetAppThemeColor(VisualElement.BackgroundColorProperty, lightColor, darkColor);
                layout.Children.Add(dateLabel);

                // Height here and HeightRequest on the layout are both 20; change them together so
                // the cell and its content stay the same size.
                return new ViewCell
                {
                    Height = 20,
                    View = layout
                };
            });
        }

        private Color GetColorResource(string key)
        {
            // The page's own resources are checked first, so they override an application color
            // with the same key. A value that is not a Color is skipped, and the next source is
            // tried.
            if (Resources != null && Resources.TryGetValue(key, out var value) && value is Color color)
                return color;

            if (Application.Current?.Resources != null &&
                Application.Current.Resources.TryGetValue(key, out var appValue) &&
                appValue is Color appColor)
                return appColor;

            // A key that no source holds as a Color gives Color.Default, so that theme shows the
            // platform's default background.
            return Color.Default;
        }
    }
}
