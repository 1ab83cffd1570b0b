/*
 * Lays out the page: address list above the grouped operations list.
 */
using Xamarin.Forms;

namespace brilenix.Views.Collectibles
{
    public partial class NftPage : ContentPage
    {
        private void InitializeComponent()
        {
            SetBinding(TitleProperty, new Binding("Name"));
            SetDynamicResource(StyleProperty, "MainBackgroundStyle");

            var addressesListView = new ListView
            {
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                BackgroundColor = Color.Transparent,
                Footer = "",
                ItemTemplate = new DataTemplate(new AddressTemplateLoader().LoadDataTemplate)
            };
            addressesListView.SetBinding(ListView.ItemsSourceProperty, "Addresses");

            var operationsListView = new ListView
            {
                IsGroupingEnabled = true,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                BackgroundColor = Color.Transparent,
                Footer = "",
                GroupHeaderTemplate = CreateDateHeaderTemplate(),
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };
            operationsListView.SetBinding(ListView.ItemsSourceProperty, "Operations");

            Content = new StackLayout
            {
                Spacing = 0,
                Children = { addressesListView, operationsListView }
            };
        }
    }
}
