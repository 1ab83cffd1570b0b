using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views.Collectibles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NftPage : ContentPage
    {
    }
}
