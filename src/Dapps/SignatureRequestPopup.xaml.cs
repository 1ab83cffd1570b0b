/*
 * Code-behind for a popup page that plays one pulse on its request-signature button, growing it
 * four percent and easing back, starting from the constructor.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views.Dapps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignatureRequestPopup : PopupPage
    {
        public SignatureRequestPopup()
        {
            InitializeComponent();

            // Queued to the UI thread; each await lets scale-up finish before scale-down, one
            // second each.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await RequestSignatureButton.ScaleTo(1.04, 1000, Easing.SinInOut);
                await RequestSignatureButton.ScaleTo(1.0, 1000, Easing.SinInOut);
            });
        }
    }
}
