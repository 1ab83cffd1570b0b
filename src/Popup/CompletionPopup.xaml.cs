/*
 * Compiled-XAML popup page that binds its content to the view model it is given.
 */
using brilenix.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompletionPopup : PopupPage
    {
        public CompletionPopup(PopupViewModel popupViewModel)
        {
            InitializeComponent();
            // Set after InitializeComponent, once the XAML elements exist to inherit this context.
            BindingContext = popupViewModel;
        }
    }
}
