/*
 * Code-behind for a compiled XAML page that builds its layout and binds it to a currency-selection
 * view model supplied by the caller.
 */
using brilenix.ViewModels.ConversionViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views.CreateSwap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCurrencyPage : ContentPage
    {
        public SelectCurrencyPage(SelectCurrencyViewModel selectCurrencyViewModel)
        {
            InitializeComponent();

            // Bindings declared in the page's XAML resolve against this caller-supplied view
            // model.
            BindingContext = selectCurrencyViewModel;
        }
    }
}
