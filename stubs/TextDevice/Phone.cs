// Stand-in for the phone: the Xamarin.Forms platform (platform services, ticker, timers, device
// info with a screen size, system resources, alerts and action sheets, OpenUri, quit) on a text
// screen. It prints the top popup, or else the current page of the selected tab, as lines of text
// with every element that takes a tap numbered #n, and takes the lines "n", "type n text", "back"
// and "quit". Everything runs on the thread that drives it; work posted to the main thread runs
// until the app is idle before the screen is printed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lottie.Forms;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing.Net.Mobile.Forms;

namespace TextDevice
{
    public class Phone : SynchronizationContext, IPlatformServices
    {
        private static readonly TimeSpan Idle = TimeSpan.FromMilliseconds(100);

        private readonly BlockingCollection<(Action Work, bool Background)> _queue =
            new BlockingCollection<(Action, bool)>();
        private readonly List<Action<string>> _items = new List<Action<string>>();
        private readonly List<string> _notes = new List<string>();
        private (string Text, string[] Choices, Action<int> Pick)? _prompt;

        public Phone(double screenWidth = 390)
        {
            SetSynchronizationContext(this);
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync();
            Device.PlatformServices = this;
            Ticker.SetDefault(null);
            // The width defaults to 390 and the height is fixed at 844 whatever machine this runs
            // on, whereas a phone platform reports its own screen.
            Device.Info = new ScreenInfo(new Size(screenWidth, 844));
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) =>
                _prompt = (args.Title + Environment.NewLine + args.Message,
                    new[] { args.Accept, args.Cancel }.Where(c => c != null).ToArray(),
                    i => args.SetResult(args.Accept != null && i == 0)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) =>
            {
                var choices = args.Buttons.Concat(new[] { args.Destruction, args.Cancel }).Where(c => c != null).ToArray();
                _prompt = (args.Title, choices, i => args.SetResult(choices[i]));
            });
        }

        public Application App { get; private set; }

        public bool HasQuit { get; private set; }

        /// <summary>
        /// This is always false, from any thread, whereas a phone platform reports true when called
        /// off its UI thread.
        /// </summary>
        public bool IsInvokeRequired => false;

        public string RuntimePlatform => "TextDevice";

        /// <summary>
        /// This is always Light, whereas a phone platform follows the theme set on the device.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        /// <summary>
        /// Starts the app made by createApp on this phone and waits until it is idle.
        /// </summary>
        public void Start(Func<Application> createApp)
        {
            SetSynchronizationContext(this);
            App = createApp();
            App.MainPage.IsPlatformEnabled = true;
            App.MainPage.SendAppearing();
            Wait(TimeSpan.Zero);
        }

        /// <summary>
        /// Runs what the app posts to the main thread for the given time, then until it is idle.
        /// </summary>
        public void Wait(TimeSpan time)
        {
            SetSynchronizationContext(this);
            var until = DateTime.UtcNow + time;
            var idleAt = DateTime.UtcNow + Idle;
            while (true)
            {
                var end = until > idleAt ? until : idleAt;
                var wait = end - DateTime.UtcNow;
                if (wait <= TimeSpan.Zero || !_queue.TryTake(out var item, wait))
                    return;

                item.Work();
                if (!item.Background)
                    idleAt = DateTime.UtcNow + Idle;
            }
        }

        /// <summary>
        /// Takes one line of input, then waits until the app is idle.
        /// </summary>
        public void Send(string line)
        {
            SetSynchronizationContext(this);
            if (_items.Count == 0 && _prompt == null)
                Render();

            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;

            if (words[0] == "back")
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync();
                else if (CurrentPage(App.MainPage) is var page && page.Navigation.NavigationStack.Count > 1)
                    page.Navigation.PopAsync();
            }
            else if (int.TryParse(words[words.Length > 1 && words[0] == "type" ? 1 : 0], out var n))
            {
                if (_prompt is var (_, choices, pick) && n >= 1 && n <= choices.Length)
                {
                    _prompt = null;
                    pick(n - 1);
                }
                else if (_prompt == null && n >= 1 && n <= _items.Count)
                {
                    _items[n - 1](words[0] == "type" ? (words.Length > 2 ? words[2] : "") : null);
                }
            }

            _items.Clear();
            Wait(TimeSpan.Zero);
        }

        /// <summary>
        /// The screen as text: what happened since the last screen, the tabs, the page or popup,
        /// and an open alert or action sheet.
        /// </summary>
        public string Screen => Render();

        /// <summary>
        /// Plays the phone on a text console: prints the screen after the start and after each line.
        /// </summary>
        public static void Run(TextReader input, TextWriter output, Func<Application> createApp)
        {
            var phone = new Phone();
            phone.Start(createApp);
            output.Write(phone.Screen);
            string line;
            while (!phone.HasQuit && (line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                phone.Send(line);
                output.Write(phone.Screen);
            }
        }

        private string Render()
        {
            _items.Clear();
            var lines = new List<string>();
            lines.AddRange(_notes);
            _notes.Clear();

            if (HasQuit)
            {
                lines.Add("(the app has quit)");
                return string.Join(Environment.NewLine, lines) + Environment.NewLine;
            }

            if (_prompt is var (text, choices, _))
            {
                lines.Add("-- " + text.Replace(Environment.NewLine, " -- ") + " --");
                lines.Add(string.Join("  ", choices.Select((c, i) => $"#{i + 1} [{c}]")));
                return string.Join(Environment.NewLine, lines) + Environment.NewLine;
            }

            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup == null && App.MainPage is TabbedPage tabs)
            {
                lines.Add(string.Join("  ", tabs.Children.Select(tab =>
                    Number(_ => tabs.CurrentPage = tab) + " [" + tab.Title + "]" + (tab == tabs.CurrentPage ? "*" : ""))));
            }

            Page page = popup ?? CurrentPage(App.MainPage);
            page.IsPlatformEnabled = true;
            lines.Add(popup != null ? "== popup ==" : string.IsNullOrEmpty(page.Title) ? "" : $"== {page.Title} ==");
            foreach (var item in page.ToolbarItems)
            {
                lines.Add(Number(_ => ((IMenuItemController)item).Activate()) + " [" +
                    (item.Text ?? (item.IconImageSource as FileImageSource)?.File) + "]");
            }
            if (page is ContentPage contentPage)
                Block(contentPage.Content, lines);

            return string.Join(Environment.NewLine, lines.Where(l => !string.IsNullOrWhiteSpace(l))) + Environment.NewLine;
        }

        private static Page CurrentPage(Page page)
        {
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
                page = container.CurrentPage;
            return page;
        }

        private string Number(Action<string> action)
        {
            _items.Add(action);
            return "#" + _items.Count;
        }

        private Action<string> TapAction(Element element)
        {
            if (element is VisualElement visual && !visual.IsEnabled)
                return null;

            switch (element)
            {
                case Button button:
                    return _ => ((IButtonController)button).SendClicked();
                case ImageButton imageButton:
                    return _ => ((IButtonController)imageButton).SendClicked();
                case Switch toggle:
                    return _ => toggle.IsToggled = !toggle.IsToggled;
                case Entry entry:
                    return text => entry.Text = text;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    return _ =>
                    {
                        foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                            tap.SendTapped(view);
                    };
                default:
                    return null;
            }
        }

        private void Block(Element element, List<string> lines)
        {
            if (element == null || element is VisualElement { IsVisible: false })
                return;

            var tap = TapAction(element);
            if (tap != null)
            {
                var number = Number(tap);
                lines.Add(number + " " + Inline(element, true));
                return;
            }

            switch (element)
            {
                case ListView list:
                    List(list, lines);
                    break;
                case Label _:
                case AnimationView _:
                case ZXingBarcodeImageView _:
                case ActivityIndicator _:
                    lines.Add(Inline(element, false));
                    break;
                default:
                    foreach (var child in ((IElementController)element).LogicalChildren)
                        Block(child, lines);
                    break;
            }
        }

        private string Inline(Element element, bool showImages)
        {
            switch (element)
            {
                case VisualElement { IsVisible: false }:
                    return "";
                case Label label:
                    var text = label.FormattedText != null
                        ? string.Concat(label.FormattedText.Spans.Select(s => s.Text))
                        : label.Text;
                    return label.TextTransform == TextTransform.Lowercase ? text?.ToLowerInvariant() : text;
                case Entry entry:
                    return $"[{(string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text)}]";
                case Button button:
                    return $"[{button.Text}]";
                case ImageButton imageButton:
                    return $"[{Source(imageButton.Source)}]";
                case Switch toggle:
                    return toggle.IsToggled ? "[on]" : "[off]";
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? "(busy)" : "";
                case AnimationView animation:
                    return $"(animation {animation.Animation})";
                case ZXingBarcodeImageView barcode:
                    return $"[{barcode.BarcodeFormat}: {barcode.BarcodeValue}]";
                case Image image:
                    return showImages && image.Source != null ? $"({Source(image.Source)})" : "";
            }

            var parts = new List<string>();
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                var tap = child is VisualElement { IsVisible: true } ? TapAction(child) : null;
                parts.Add(tap != null ? Number(tap) + " " + Inline(child, true) : Inline(child, showImages));
            }
            return string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));
        }

        private static string Source(ImageSource source) =>
            source is FileImageSource file ? file.File : (source as UriImageSource)?.Uri?.ToString();

        private void List(ListView list, List<string> lines)
        {
            if (list.Header is View header)
                Block(header, lines);

            ITemplatedItemsList<Cell> templated = list.TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                for (var i = 0; i < templated.Count; i++)
                    Row(list, -1, i, templated[i], lines);
                return;
            }

            for (var g = 0; g < templated.Count; g++)
            {
                var group = templated.GetGroup(g);
                lines.Add("-- " + Inline(((ViewCell)group.HeaderContent).View, false) + " --");
                for (var i = 0; i < group.Count; i++)
                    Row(list, g, i, group[i], lines);
            }
        }

        private void Row(ListView list, int group, int index, Cell cell, List<string> lines)
        {
            var tap = cell is ViewCell { View: var view } ? TapAction(view) : null;
            var number = list.SelectionMode == ListViewSelectionMode.None
                ? (tap != null ? Number(tap) : " ")
                : Number(_ =>
                {
                    if (group < 0)
                        list.NotifyRowTapped(index, cell);
                    else
                        list.NotifyRowTapped(group, index, cell);
                });
            lines.Add(number + " " + (cell is ViewCell viewCell ? Inline(viewCell.View, true) : (cell as TextCell)?.Text));
        }

        /// <summary>
        /// Posted work is only queued, and it runs when Wait drains the queue, not on a running UI
        /// loop as on a phone.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => _queue.Add((() => d(state), false));

        public override void Send(SendOrPostCallback d, object state) => d(state);

        public void BeginInvokeOnMainThread(Action action) => _queue.Add((action, false));

        public Ticker CreateTicker() => new FastTicker(this);

        public Assembly[] GetAssemblies() =>
            AppDomain.CurrentDomain.GetAssemblies().Append(typeof(Xamarin.Forms.Xaml.Extensions).Assembly).Distinct().ToArray();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        /// <summary>
        /// These are fixed sizes: targetElementType and useOldSizes are ignored, while the Android
        /// platform chooses its sizes by them.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 12,
                NamedSize.Large => 20,
                _ => 14
            };

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// This throws for every URI, so a UriImageSource never loads here; the platforms download
        /// the stream.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            throw new NotSupportedException("The text device loads no images.");

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        /// <summary>
        /// Nothing is opened; the URI only appears as a note at the top of the next screen.
        /// </summary>
        public void OpenUriAction(Uri uri) => _notes.Add("(opened " + uri + ")");

        /// <summary>
        /// Each tick only queues the callback, so it runs only while Start, Wait or Send drains the
        /// queue, whereas a phone runs it on its UI loop.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _queue.Add((() =>
            {
                if (!callback())
                    timer.Dispose();
            }, false)), null, interval, interval);
        }

        /// <summary>
        /// This only sets HasQuit, which Run and the next screen check; a phone platform closes the
        /// app.
        /// </summary>
        public void QuitApplication() => HasQuit = true;

        /// <summary>
        /// Every native size is 0 by 0, so no view is measured, whereas the platforms measure the
        /// native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(0, 0));

        /// <summary>
        /// Signals the animations every 16 ms as if a whole second had passed, so each one ends at
        /// its next frame: a text screen shows no frames in between.
        /// </summary>
        private class FastTicker : Ticker
        {
            private readonly Phone _phone;
            private Timer _timer;

            public FastTicker(Phone phone)
            {
                _phone = phone;
            }

            protected override void EnableTimer() =>
                _timer = new Timer(_ => _phone._queue.Add((() => SendSignals(1000), true)), null, 16, 16);

            protected override void DisableTimer() => _timer?.Dispose();
        }

        private class ScreenInfo : DeviceInfo
        {
            public ScreenInfo(Size size)
            {
                ScaledScreenSize = size;
                PixelScreenSize = size;
            }

            public override Size PixelScreenSize { get; }

            public override Size ScaledScreenSize { get; }

            /// <summary>
            /// The factor is 1, so pixel and scaled sizes are the same, whereas a phone's factor
            /// follows its screen density.
            /// </summary>
            public override double ScalingFactor => 1;
        }

        /// <summary>
        /// The app's own storage, in a folder under the temporary directory.
        /// </summary>
        private class AppStorage : IIsolatedStorageFile
        {
            /// <summary>
            /// This is one fixed folder, shared by every Phone in the process, whereas a phone
            /// gives each app its own isolated store.
            /// </summary>
            private static readonly string Root = Path.Combine(Path.GetTempPath(), "textdevice-storage");

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(Root, path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(Root, path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(Root, path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
                Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(Root, path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Path.Combine(Root, path), mode, access, share));
        }

        private class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// The dictionary is empty, whereas the platforms fill it with their text styles for
            /// Device.Styles.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
