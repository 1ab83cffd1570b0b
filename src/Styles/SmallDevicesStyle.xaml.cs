/*
 * Code-behind for a XAML resource dictionary, filled from its markup.
 */
using Xamarin.Forms.Xaml;

namespace brilenix.Styles
{
    public partial class SmallDevicesStyle : Xamarin.Forms.ResourceDictionary
    {
        public SmallDevicesStyle()
        {
            // Without this call, the XAML-declared resources never load.
            InitializeComponent();
        }
    }
}
