// Stand-in for the phone side of Xamarin.Essentials (the served build throws on every call without
// a phone): the clipboard keeps the text, and the share sheet shows the shared text on the screen.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class Clipboard
    {
        private static string _text;

        public static bool HasText => !string.IsNullOrEmpty(_text);

        public static Task SetTextAsync(string text)
        {
            _text = text;
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync() => Task.FromResult(_text);
    }

    public static class Share
    {
        public static Task RequestAsync(string text, string title)
        {
            return Application.Current.MainPage.DisplayAlert(title, text, "OK");
        }
    }
}
