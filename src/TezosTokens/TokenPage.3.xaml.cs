using Xamarin.Forms;
using Brilenix.Client.V1.Entities;
using brilenix.ViewModel.TezosTokens;

namespace brilenix.Views.TezosTokens
{
    public partial class TokenPage : ContentPage
    {
        public TokenPage()
        {
            InitializeComponent();
        }
    }
}
