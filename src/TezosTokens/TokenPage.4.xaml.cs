using brilenix.ViewModels.CurrencyViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views.TezosTokens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TokenPage : ContentPage
    {
        public TokenPage()
        {
            InitializeComponent();
        }

        public TokenPage(CurrencyViewModel tokenViewModel)
         : this()
        {
            BindingContext = tokenViewModel;
        }
    }
}
