/*
 * Builds the address list page, bound to Addresses and SelectedAddress.
 */
using brilenix.Helpers;
using Xamarin.Forms;

namespace brilenix.Views
{
    public partial class SelectAddressPage : ContentPage
    {
        private void InitializeComponent()
        {
            SetBinding(TitleProperty, new TranslateExtension { Text = "MyAddresses" }.ProvideValue(null));
            SetDynamicResource(StyleProperty, "MainBackgroundStyle");

            var addressesListView = new ListView
            {
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.Single,
                BackgroundColor = Color.Transparent,
                Footer = "",
                ItemTemplate = new DataTemplate(CreateAddressCell)
            };
            addressesListView.SetBinding(ListView.ItemsSourceProperty, "Addresses");
            addressesListView.SetBinding(ListView.SelectedItemProperty, new Binding("SelectedAddress", BindingMode.TwoWay));

            Content = addressesListView;
        }
    }
}
