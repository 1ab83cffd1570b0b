/*
 * Code-behind for a Xamarin.Forms resource dictionary whose resources load when constructed.
 */
using Xamarin.Forms.Xaml;

namespace brilenix.Styles
{
    public partial class GeneralDevicesStyle : global::Xamarin.Forms.ResourceDictionary
    {
        public GeneralDevicesStyle()
        {
            // Populates this dictionary from its paired XAML markup.
            this.InitializeComponent();
        }
    }
}
