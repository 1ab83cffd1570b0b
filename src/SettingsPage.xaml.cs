using Microsoft.Extensions.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brilenix;
using Brilenix.MarketData.Abstract;
using Brilenix.Services;
using Brilenix.Subsystems;
using brilenix.ViewModels;
using brilenix.ViewModels.SettingsViewModels;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Beacon.Sdk.Beacon.Permission;
using Brilenix.Abstract;
using Brilenix.Common;
using Brilenix.Common.Bip;
using Brilenix.Subsystems.Abstract;
using Brilenix.ViewModel;

namespace brilenix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
    }
}
