/*
 * A popup page built from compiled XAML that can close itself through the shared popup navigation
 * service.
 */
using brilenix.Behaviors;
using brilenix.CustomElements;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace brilenix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiveBottomSheet : PopupPage
    {
        public ReceiveBottomSheet()
        {
            InitializeComponent();
        }

        public async void OnClose()
        {
            // PopAsync removes the topmost popup, and false skips the closing animation.
            await PopupNavigation.Instance.PopAsync(false);
        }
    }
}
