/*
 * Builds, in code, the list row used to pick transaction outputs. Each row shows the output's
 * address, its balance with a currency name, a read-only checkbox for IsSelected, and a copy icon.
 * Tapping the row runs SelectOutputCommand, and tapping the copy area runs CopyCommand. Both
 * commands are read from the page's BindingContext through BindingContextPage, and each receives
 * the output item. The template is attached to ItemsListView, so InitializeComponent must run
 * first to set that list and the page reference.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectOutputsPage : ContentPage
    {
        public SelectOutputsPage()
        {
            // This must come before the template assignment. It sets ItemsListView and
            // BindingContextPage, which would otherwise still be null below.
            InitializeComponent();

            ItemsListView.ItemTemplate = new DataTemplate(() =>
            {
                var selectOutputRecognizer = new TapGestureRecognizer();
                // A row's BindingContext is the output item. The command is therefore looked up on
                // the page's BindingContext, and the item itself is passed as the parameter.
                selectOutputRecognizer.SetBinding(
                    TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.SelectOutputCommand", source: BindingContextPage));
                selectOutputRecognizer.SetBinding(
                    TapGestureRecognizer.CommandParameterProperty,
                    new Binding("."));

                // Columns are an 18-unit checkbox column, then the remaining width split 8:2. For
                // example, 300 units left over give 240 for the text and 60 for the copy area.
                var itemGrid = new Grid
                {
                    ColumnSpacing = 12,
                    RowSpacing    = 0,
                    Padding = new Thickness(16, 5),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(32) },
                        new RowDefinition { Height = new GridLength(32) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(18) },
                        new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                    },
                    GestureRecognizers =
                    {
                        selectOutputRecognizer
                    }
                };

                // The checkbox is disabled, so the row-level tap is the only way to change a
                // selection. The box only reflects IsSelected.
                var checkBox = new Plugin.InputKit.Shared.Controls.CheckBox
                {
                    BoxSizeRequest = 18,
                    IsEnabled = false,
                    Type = Plugin.InputKit.Shared.Controls.CheckBox.CheckType.Material
                };

                checkBox.SetBinding(Plugin.InputKit.Shared.Controls.CheckBox.IsCheckedProperty, "IsSelected");
                checkBox.SetAppThemeColor(
                    Plugin.InputKit.Shared.Controls.CheckBox.ColorProperty,
                    (Color)Application.Current.Resources["CheckBoxBackgroundColor"],
                    (Color)Application.Current.Resources["CheckBoxBackgroundColorDark"]);
                checkBox.SetAppThemeColor(
                    Plugin.InputKit.Shared.Controls.CheckBox.IconColorProperty,
                    (Color)Application.Current.Resources["CheckBoxIconColor"],
                    (Color)Application.Current.Resources["CheckBoxIconColorDark"]);

                // The checkbox spans both 32-unit rows and stays in column 0 beside the two text
                // lines.
                Grid.SetRowSpan(checkBox, 2);
                itemGrid.Children.Add(checkBox);

                var labelAddress = new Label
                {
                    Margin = new Thickness(0, 3),
                    LineBreakMode = LineBreakMode.MiddleTruncation,
                    VerticalTextAlignment = TextAlignment.End,
                    HorizontalTextAlignment = TextAlignment.Start
                };

                labelAddress.SetDynamicResource(VisualElement.StyleProperty, "MainTextH4");
                labelAddress.SetBinding(Label.TextProperty, nameof(brilenix.ViewModels.OutputViewModel.Address));
                Grid.SetColumn(labelAddress, 1);
                itemGrid.Children.Add(labelAddress);

                var balanceSpan = new Span();
                balanceSpan.SetBinding(
                    Span.TextProperty,
                    new Binding(nameof(brilenix.ViewModels.OutputViewModel.Balance), stringFormat: "{0:0.#########}"));

                var currencySpan = new Span();
                currencySpan.SetBinding(
                    Span.TextProperty,
                    $"{nameof(brilenix.ViewModels.OutputViewModel.Config)}.Name");

                var labelAmount = new Label
                {
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            balanceSpan,
                            new Span
                            {
                                Text = " "
                            },
                            currencySpan
                        }
                    }
                };

                labelAmount.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH5");
                Grid.SetRow(labelAmount, 1);
                Grid.SetColumn(labelAmount, 1);
                itemGrid.Children.Add(labelAmount);

                var imageCopy = new Image
                {  
                    WidthRequest  = 15,
                    HeightRequest = 18,
                    VerticalOptions   = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.End,
                    Source = ImageSource.FromFile("ic_copy__gray")
                };

                // This recognizer is separate from the row-level one. Its CopyCommand also
                // receives the output item through the "." path.
                var copyRecognizer = new TapGestureRecognizer();
                copyRecognizer.SetBinding(
                    TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.CopyCommand", source: BindingContextPage));
                copyRecognizer.SetBinding(
                    TapGestureRecognizer.CommandParameterProperty,
                    new Binding("."));

                var copyContainer = new StackLayout
                {
                    Children = { imageCopy },
                    GestureRecognizers =
                    {
                        copyRecognizer
                    }
                };

                // The container spans both rows of the right column and fills it, so the whole
                // area responds to taps, not just the small icon.
                Grid.SetRowSpan(copyContainer, 2);
                Grid.SetColumn(copyContainer, 2);
                copyContainer.VerticalOptions = LayoutOptions.FillAndExpand;
                copyContainer.HorizontalOptions = LayoutOptions.FillAndExpand;

                itemGrid.Children.Add(copyContainer);

                return new ViewCell
                {
                    View = itemGrid
                };
            });
        }
    }
}
