/*
 * Popup page whose XAML bindings read from the MainViewModel handed in by its creator.
 */
using Rg.Plugins.Popup.Pages;

using brilenix.ViewModels;

namespace brilenix.Views.Popup
{
    public partial class TestNetWalletPopup : PopupPage
    {
        public TestNetWalletPopup(MainViewModel mainViewModel)
        {
            InitializeComponent();

            // Child controls inherit this context, so bindings in the XAML resolve against the
            // caller's view model.
            BindingContext = mainViewModel;
        }
    }
}
