/*
 * Shows a Xamarin.Forms page listing an account's available outputs, driven by a view model built
 * from the given account and currency.
 */
using brilenix.ViewModels;
using Brilenix;
using Brilenix.Core;
using Brilenix.Wallet.Abstract;
using Xamarin.Forms;

namespace brilenix.Views
{
    public partial class SearchOutputsPage : ContentPage
    {
        public SearchOutputsPage(IAccount account, CurrencyConfig currency)
        {
            InitializeComponent();
            OutputsListView.ItemTemplate = CreateOutputTemplate();

            // The view model is attached to the named BindingContextPage element, not to the page
            // itself.
            BindingContextPage.BindingContext =
                new AvailableOutputsViewModel(account, currency);
        }
    }
}
