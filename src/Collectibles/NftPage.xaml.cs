/*
 * Sets up a collectibles page bound to a view model for a token whose only set property is Name,
 * and defines a date header cell template. The template builds a 36-unit stack with a light or
 * dark background and a bottom-aligned label. FindResource looks up keys in the page's resources
 * first, then the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using brilenix.ViewModels.CollectiblesViewModels;

using Nft = Brilenix.Wallet.Tzip12.Token;

namespace brilenix.Views.Collectibles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NftPage : ContentPage
    {
        public NftPage()
        {
            InitializeComponent();

            BindingContext = new NftViewModel(new Nft() { Name = "Dummy" });
        }

        private DataTemplate CreateDateHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 36,
                    Spacing = 0
                };
                // Both colours are looked up once, each time the template creates a cell. A key
                // found in neither dictionary passes null for that theme.
                layout.SetOnAppTheme<object>(
                    VisualElement.BackgroundColorProperty,
                    FindResource("MainBackgroundColor"),
                    FindResource("MainBackgroundColorDark"));

                var label = new Label
                {
                    Padding = new Thickness(16, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.End,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                // The path binds to each row's own binding context, so every header shows its
                // item's DateString.
                label.SetBinding(Label.TextProperty, "DateString");
                label.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH5");

                layout.Children.Add(label);

                return new ViewCell { View = layout };
            });
        }

        private object FindResource(string key)
        {
            // A key defined on the page hides an application-level key with the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null &&
                Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
