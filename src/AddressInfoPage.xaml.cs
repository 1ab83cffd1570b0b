/*
 * Displays address details by binding the page's XAML layout to a view model passed in by the
 * caller.
 */
using brilenix.ViewModels;
using Xamarin.Forms;

namespace brilenix.Views
{
    public partial class AddressInfoPage : ContentPage
    {
        public AddressInfoPage(AddressViewModel addressInfoViewModel)
        {
            InitializeComponent();

            // Bindings declared in the XAML resolve against this view model.
            BindingContext = addressInfoViewModel;
        }
    }
}
