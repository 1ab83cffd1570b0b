using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views.Collectibles
{
    public partial class NftPage : ContentPage
    {
    }
}
