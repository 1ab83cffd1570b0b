/*
 * Builds the date header shown above each group of token operations. Its background follows the
 * theme, and it shows the group's DateString at the bottom. Colors come from FindPageResource,
 * which looks in page resources first and then in application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using brilenix.ViewModels.CurrencyViewModels;

namespace brilenix.Views.TezosTokens
{
    public partial class TokenPage : ContentPage
    {
        /// <summary>
        /// The returned template is wrapped in a ViewCell by the constructor. It must therefore
        /// produce a View, which the StackLayout is.
        /// </summary>
        private DataTemplate CreateDateGroupHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var header = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 36
                };
                // Both theme colors are looked up once per header. If a key is found in neither
                // dictionary, the color value is null.
                header.SetOnAppTheme(
                    VisualElement.BackgroundColorProperty,
                    FindPageResource("MainBackgroundColor"),
                    FindPageResource("MainBackgroundColorDark"));
                header.Spacing = 0;

                var dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty, "DateString");
                dateLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH5");
                dateLabel.Padding = new Thickness(16, 0);
                dateLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                dateLabel.VerticalTextAlignment = TextAlignment.End;
                dateLabel.HorizontalTextAlignment = TextAlignment.Start;

                header.Children.Add(dateLabel);
                return header;
            });
        }

        /// <summary>
        /// Unlike the address page lookup, both dictionaries are checked with TryGetValue. A
        /// missing key returns null instead of failing.
        /// </summary>
        private object FindPageResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null &&
                Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
