/*
 * Lists the connected dapps from the Beacon client's permissions and gives each one a detail view
 * model. Each detail view model gets a callback that removes it from the shared Dapps collection.
 * Confirming a disconnection removes the permission from the client, drops the row and pops the
 * detail page. Selecting a dapp hands it to Pick with an action that pushes its info page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Beacon.Sdk;
using Beacon.Sdk.Beacon.Permission;
using brilenix.Helpers;
using brilenix.Services;
using brilenix.Views.Dapps;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace brilenix.ViewModels.DappsViewModels
{
    /// <summary>
    /// The dapps connected to the wallet.
    /// </summary>
    public class ConnectDappViewModel : BaseViewModel
    {
        private DappInfoViewModel _selectedDapp;

        public ConnectDappViewModel(WalletBeaconClient beaconClient)
        {
            // The callback reads Dapps only when a disconnection runs, which is after the
            // constructor has assigned it.
            Dapps = new ObservableCollection<DappInfoViewModel>(beaconClient.GetAllPermissions()
                .Select(permission => new DappInfoViewModel(permission, beaconClient, dapp => Dapps.Remove(dapp))));
        }

        public ObservableCollection<DappInfoViewModel> Dapps { get; }

        public DappInfoViewModel SelectedDapp
        {
            get => _selectedDapp;
            set => Pick(ref _selectedDapp, value, dapp => NavigationService.PushAsync(new DappInfoPage(dapp)));
        }
    }

    public class DappInfoViewModel : BaseViewModel
    {
        public DappInfoViewModel(PermissionInfo permissionInfo, WalletBeaconClient beaconClient, Action<DappInfoViewModel> disconnected)
        {
            PermissionInfo = permissionInfo;
            CopyCommand = new Command<string>(async text => await Clipboard.SetTextAsync(text));
            OpenDappSiteCommand = new Command(() =>
            {
                // A missing or empty site URL makes the command do nothing rather than build a
                // Uri.
                if (!string.IsNullOrEmpty(permissionInfo.AppMetadata.AppUrl))
                    Device.OpenUri(new Uri(permissionInfo.AppMetadata.AppUrl));
            });
            ShowDisconnectionCommand = new Command(async () =>
            {
                var confirmed = await NavigationService.ConfirmAsync(
                    TranslateExtension.GetString("Disconnect"),
                    string.Format(TranslateExtension.GetString("DisconnectQuestion"), Name),
                    TranslateExtension.GetString("Disconnect"),
                    TranslateExtension.GetString("CancelButton"));
                // Cancelling leaves the permission, the list and the navigation stack as they are.
                if (!confirmed)
                    return;

                // The permission is removed first. If removal throws, the row is not dropped and
                // the page is not popped.
                beaconClient.RemovePermission(permissionInfo);
                disconnected(this);
                await NavigationService.PopAsync();
            });
        }

        public PermissionInfo PermissionInfo { get; }

        public string Logo => PermissionInfo.AppMetadata.Icon;

        public string Name => PermissionInfo.AppMetadata.Name;

        public string DappInfoTitle => string.Format(TranslateExtension.GetString("DappInfoTitle"), Name);

        public IReadOnlyList<string> PermissionStrings => PermissionInfo.Scopes;

        public string ConnectedAddress => PermissionInfo.Address;

        public string Id => PermissionInfo.SenderId;

        public ICommand CopyCommand { get; }

        public ICommand OpenDappSiteCommand { get; }

        public ICommand ShowDisconnectionCommand { get; }
    }
}
