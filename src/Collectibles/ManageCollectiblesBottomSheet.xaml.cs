/*
 * Shows a popup sheet bound to a supplied collectibles view model, and closes it through that
 * model's command.
 */
using brilenix.ViewModels.CurrencyViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace brilenix.Views.Collectibles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageCollectiblesBottomSheet : PopupPage
    {
        public ManageCollectiblesBottomSheet(CollectiblesViewModel collectiblesViewModel)
        {
            this.InitializeComponent();
            this.BindingContext = collectiblesViewModel;
        }

        public void OnClose()
        {
            // Does nothing if the binding context is null or another type, and runs the close
            // command only when CanExecute allows it.
            if (this.BindingContext is CollectiblesViewModel vm)
            {
                if (vm.CloseActionSheetCommand.CanExecute(null))
                    vm.CloseActionSheetCommand.Execute(null);
            }
        }
    }
}
