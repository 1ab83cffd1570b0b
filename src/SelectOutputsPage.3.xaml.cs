using Xamarin.Forms;

namespace brilenix.Views
{
    public partial class SelectOutputsPage : ContentPage
    {
    }
}
