// Stand-in for Rg.Plugins.Popup (not served): popup pages, their animation settings, the popup
// stack and the navigation extension. Popups open and close at once; the animation is only held.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Pages")]
[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Animations")]

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public Animations.ScaleAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions
    {
        Center,
        Top,
        Bottom
    }

    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => _popupStack;

        /// <summary>
        /// The animate argument and the page's Animation are ignored, and the page is added at
        /// once, whereas the library animates the page when animate is true.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            page.Parent = Application.Current;
            _popupStack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            return _popupStack.Count == 0
                ? Task.CompletedTask
                : RemovePageAsync(_popupStack[_popupStack.Count - 1], animate);
        }

        /// <summary>
        /// This also removes the page at once, with no closing animation.
        /// </summary>
        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (_popupStack.Remove(page))
            {
                page.SendDisappearing();
                page.Parent = null;
            }
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }
    }
}
