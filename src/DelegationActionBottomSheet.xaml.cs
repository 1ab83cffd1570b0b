/*
 * A popup page that shows a delegation view model and, on closing, hands the close to that model's
 * command.
 */
using brilenix.CustomElements;
using brilenix.Helpers;
using brilenix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DelegationActionBottomSheet : Rg.Plugins.Popup.Pages.PopupPage
    {
        public DelegationActionBottomSheet(DelegationViewModel delegationViewModel)
        {
            InitializeComponent();

            // Bindings in the page's markup read from this view model.
            BindingContext = delegationViewModel;
        }

        public void OnClose()
        {
            // Nothing happens unless the binding context is a delegation view model whose close
            // command currently allows execution.
            if (BindingContext is DelegationViewModel deleg)
                if (deleg.CloseBottomSheetCommand.CanExecute(null))
                    deleg.CloseBottomSheetCommand.Execute(null);
        }
    }
}
