/*
 * Displays a token page whose bindings resolve against the currency view model passed in.
 */
using brilenix.ViewModels.CurrencyViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views.TezosTokens
{
    public partial class TokenPage : ContentPage
    {
        public TokenPage(CurrencyViewModel tokenViewModel)
         : this()
        {
            // Assigned after the chained this() constructor has run.
            BindingContext = tokenViewModel;
        }
    }
}
