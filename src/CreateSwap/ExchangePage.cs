/*
 * Builds the exchange screen: a date-grouped swap list bound to Groups.
 */
using brilenix.Helpers;
using Xamarin.Forms;

namespace brilenix.Views.CreateSwap
{
    public partial class ExchangePage : ContentPage
    {
        private void InitializeComponent()
        {
            SetBinding(TitleProperty, new TranslateExtension { Text = "ExchangePageTitle" }.ProvideValue(null));
            SetDynamicResource(StyleProperty, "MainBackgroundStyle");

            var swapsListView = new ListView
            {
                IsGroupingEnabled = true,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                BackgroundColor = Color.Transparent,
                Footer = "",
                GroupHeaderTemplate = CreateDateGroupHeaderTemplate(),
                ItemTemplate = new DataTemplate(new SwapTemplateLoader().LoadDataTemplate)
            };
            swapsListView.SetBinding(ListView.ItemsSourceProperty, "Groups");

            Content = swapsListView;
        }
    }
}
