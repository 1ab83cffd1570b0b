using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace brilenix.Services
{
    /// <summary>
    /// Moves between the screens of the selected tab and shows popups and alerts over them.
    /// </summary>
    public static class NavigationService
    {
        private static TabbedPage Tabs => (TabbedPage)Application.Current.MainPage;

        private static INavigation Navigation => Tabs.CurrentPage.Navigation;

        public static Task PushAsync(Page page) => Navigation.PushAsync(page);

        public static Task PopAsync() => Navigation.PopAsync();

        /// <summary>
        /// Returns to the page bound to the view model, closing the pages above it; does nothing
        /// when no page of the selected tab is bound to it.
        /// </summary>
        public static Task PopToAsync(object viewModel)
        {
            var stack = Navigation.NavigationStack.ToList();
            var index = stack.FindLastIndex(page => page.BindingContext == viewModel);
            if (index < 0 || index == stack.Count - 1)
                return Task.CompletedTask;

            for (var i = stack.Count - 2; i > index; i--)
                Navigation.RemovePage(stack[i]);
            return Navigation.PopAsync();
        }

        public static Task ShowPopupAsync(PopupPage popup) => PopupNavigation.Instance.PushAsync(popup);

        public static Task ClosePopupAsync() => PopupNavigation.Instance.PopAsync();

        public static Task AlertAsync(string title, string message, string cancel) =>
            Tabs.DisplayAlert(title, message, cancel);

        public static Task<bool> ConfirmAsync(string title, string message, string accept, string cancel) =>
            Tabs.DisplayAlert(title, message, accept, cancel);

        public static Task<string> ActionSheetAsync(string title, string cancel, string[] buttons) =>
            Tabs.DisplayActionSheet(title, cancel, null, buttons);

        public static void SelectTab(int index) => Tabs.CurrentPage = Tabs.Children[index];
    }
}
