/*
 * Builds a Xamarin.Forms page from its XAML and binds it to the view model the caller supplies.
 */
using brilenix.ViewModels;
using Xamarin.Forms;

namespace brilenix.Views
{
    public partial class Portfolio : ContentPage
    {
        public Portfolio(PortfolioViewModel portfolioViewModel)
        {
            InitializeComponent();

            BindingContext = portfolioViewModel;
        }
    }
}
