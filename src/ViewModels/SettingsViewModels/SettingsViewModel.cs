/*
 * Exposes the wallet's name and description, copied once at construction, and a command that
 * deletes the wallet after confirmation.
 */
using System.Windows.Input;
using Brilenix.Wallet.Abstract;
using brilenix.Helpers;
using brilenix.Services;
using Xamarin.Forms;

namespace brilenix.ViewModels.SettingsViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        public SettingsViewModel(IAccount account)
        {
            Name = account.Name;
            Description = account.Description;
            DeleteWalletCommand = new Command<string>(async name =>
            {
                var confirmed = await NavigationService.ConfirmAsync(
                    TranslateExtension.GetString("DeleteWallet"),
                    string.Format(TranslateExtension.GetString("DeleteWalletQuestion"), name),
                    TranslateExtension.GetString("DeleteButton"),
                    TranslateExtension.GetString("CancelButton"));
                if (!confirmed)
                    return;

                // Deletion is followed at once by quitting the app; cancelling does neither. The
                // name in the question comes from the command parameter, not from Name.
                account.Delete();
                Application.Current.Quit();
            });
        }

        public string Name { get; }

        public string Description { get; }

        public ICommand DeleteWalletCommand { get; }
    }
}
