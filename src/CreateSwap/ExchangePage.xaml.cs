using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using brilenix.ViewModels;
using ConversionViewModels = brilenix.ViewModels.ConversionViewModels;

namespace brilenix.Views.CreateSwap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExchangePage : ContentPage
    {
        public ExchangePage(ConversionViewModels.ConversionViewModel conversionViewModel)
        {
            InitializeComponent();

            BindingContext = conversionViewModel;
        }
    }
}
