/*
 * A Xamarin.Forms page whose bindings resolve against the supplied SelectOutputsViewModel.
 */
using brilenix.ViewModels;
using Xamarin.Forms;

namespace brilenix.Views
{
    public partial class SelectOutputsPage : ContentPage
    {
        public SelectOutputsPage(SelectOutputsViewModel selectOutputsViewModel)
            : this()
        {
            // Runs only after the chained this() constructor has finished.
            BindingContext = selectOutputsViewModel;
        }
    }
}
