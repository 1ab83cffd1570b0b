/*
 * Shows the exchange screen, whose compiled XAML layout takes its data from the conversion view
 * model the caller passes in.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using brilenix.ViewModels;
using brilenix.ViewModels.ConversionViewModels;

namespace brilenix.Views.CreateSwap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExchangePage : ContentPage
    {
        public ExchangePage(ConversionViewModel conversionViewModel)
        {
            InitializeComponent();

            // Bindings declared in the XAML resolve against this view model.
            BindingContext = conversionViewModel;
        }
    }
}
