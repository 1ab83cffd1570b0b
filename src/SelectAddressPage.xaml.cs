/*
 * Xamarin.Forms page whose XAML controls bind to the caller-supplied view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using brilenix.ViewModels;

namespace brilenix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectAddressPage : ContentPage
    {
        public SelectAddressPage(SelectAddressViewModel selectAddressViewModel)
        {
            // Set before InitializeComponent, so bindings see this view model as the XAML loads.
            BindingContext = selectAddressViewModel;

            InitializeComponent();
        }
    }
}
