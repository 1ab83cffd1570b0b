/*
 * Page reference and list the item template needs after InitializeComponent.
 */
using Xamarin.Forms;

namespace brilenix.Views
{
    public partial class SelectOutputsPage : ContentPage
    {
        private SelectOutputsPage BindingContextPage;
        private ListView ItemsListView;
    }
}
