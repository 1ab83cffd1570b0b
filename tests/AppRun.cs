/*
 * Runs the app on a text-rendered phone over fresh temporary copies of data/wallet.json and
 * data/network.json, and lets each test edit either copy as JSON before the app starts. Tests
 * drive it through the screen text. Tap and Type find a row and send the "#n" number printed
 * there. Back sends "back". The screen is then read again. Start can run again over the same
 * files, so whatever the previous run saved is what the new one loads. Find walks the
 * Xamarin.Forms element tree for properties the text does not show. Parallel runs are off because
 * the culture, Application.Current and the popup stack are shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Extensions.Configuration;
using TextDevice;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The app started on the text device from copies of tests/data, changed as a test needs.
    /// </summary>
    public sealed class AppRun
    {
        public AppRun(Action<JsonNode> wallet = null, Action<JsonNode> network = null, double screenWidth = 390)
        {
            // Invariant culture makes numbers and dates on the screen match the tests' literals on
            // any machine, and the default covers threads started later, such as the app's timer
            // threads.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // The test's thread waits as the phone's main thread does; timers need other threads.
            ThreadPool.SetMinThreads(16, 16);
            // A new folder per run keeps one test's writes, such as saved toggles or a deleted
            // wallet file, away from other tests and from the data folder.
            var folder = Directory.CreateTempSubdirectory("brilenix-test").FullName;
            // Both files are copied and edited before the Phone exists and Start runs, so the app
            // reads the edited versions from its first load.
            WalletFile = Copy("wallet.json", folder, wallet);
            NetworkFile = Copy("network.json", folder, network);
            Phone = new Phone(screenWidth);
            Start();
        }

        public Phone Phone { get; }

        public string WalletFile { get; }

        public string NetworkFile { get; }

        public string Screen => Phone.Screen;

        /// <summary>
        /// A new App is built on every call, configured only with the two file paths; calling it
        /// again after Back restarts the app on what the last run wrote.
        /// </summary>
        public void Start() => Phone.Start(() => new brilenix.App(new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["WalletFile"] = WalletFile, ["NetworkFile"] = NetworkFile })
            .Build()));

        /// <summary>
        /// Taps the item numbered last before text, on the first screen line that holds line, or
        /// else text; returns the screen after it.
        /// </summary>
        public string Tap(string text, string line = null)
        {
            // The row must contain both line and text, and with no line given text is searched
            // alone; when no row matches, the exception message carries the whole screen.
            var screen = Phone.Screen;
            var row = screen.Split(Environment.NewLine).FirstOrDefault(l => l.Contains(line ?? text) && l.Contains(text))
                ?? throw new InvalidOperationException($"No '{text}' on the screen:{Environment.NewLine}{screen}");
            // The search for text starts where line begins, so text must stand at or after line on
            // that row. Example: Tap("(ic_menu)", "Tezos") picks the menu icon that follows
            // "Tezos", not an earlier one.
            var before = row.Substring(0, row.IndexOf(text, row.IndexOf(line ?? text, StringComparison.Ordinal), StringComparison.Ordinal));
            // The last "#n" before the text is the item the text belongs to. For the row "#1
            // Delegate (ic_forward)", Tap("Delegate") cuts "#1 " and sends "1"; a row with no
            // number before the text makes Last throw.
            Phone.Send(Regex.Matches(before, @"#(\d+)").Last().Groups[1].Value);
            return Phone.Screen;
        }

        /// <summary>
        /// Fills the entry that shows placeholder.
        /// </summary>
        public string Type(string placeholder, string text)
        {
            // Unlike Tap, this takes the first "#n" on the first row holding the placeholder.
            // After typing, the entry shows the typed text in brackets, as "[zzz]", so later calls
            // use that as the placeholder.
            var row = Phone.Screen.Split(Environment.NewLine).First(l => l.Contains(placeholder));
            Phone.Send($"type {Regex.Match(row, @"#(\d+)").Groups[1].Value} {text}");
            return Phone.Screen;
        }

        /// <summary>
        /// Nothing is returned, so callers read Screen themselves after going back.
        /// </summary>
        public void Back() => Phone.Send("back");

        /// <summary>
        /// Asserts that the texts stand on the screen in this order.
        /// </summary>
        public static void InOrder(string screen, params string[] texts)
        {
            // Each text is compared with the one before it by its first ordinal occurrence, so a
            // text missing from the screen (index -1) fails its pair against the one before; the
            // failure message is the screen.
            for (var i = 1; i < texts.Length; i++)
                Assert.True(screen.IndexOf(texts[i - 1], StringComparison.Ordinal) < screen.IndexOf(texts[i], StringComparison.Ordinal), screen);
        }

        /// <summary>
        /// The file is parsed again on every read, so the test sees what the app has written by
        /// then.
        /// </summary>
        public JsonNode Network => JsonNode.Parse(File.ReadAllText(NetworkFile));

        /// <summary>
        /// Rewrites the network file with the same parse, change and write steps that Copy uses,
        /// while the app keeps running.
        /// </summary>
        public void ChangeNetwork(Action<JsonNode> change) => Change(NetworkFile, change);

        /// <summary>
        /// The first element of type T on the current page or popup whose text holds text.
        /// </summary>
        public T Find<T>(string text) where T : Element =>
            Elements(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.LastOrDefault() ?? CurrentPage())
                .OfType<T>()
                .First(element => Text(element)?.Contains(text) == true);

        /// <summary>
        /// Descends through page containers such as NavigationPage and TabbedPage to the innermost
        /// page being shown.
        /// </summary>
        private static Page CurrentPage()
        {
            Page page = Application.Current.MainPage;
            while (page is IPageContainer<Page> container)
                page = container.CurrentPage;
            return page;
        }

        /// <summary>
        /// Yields the element before its descendants, depth first, so Find returns the outermost
        /// match in tree order.
        /// </summary>
        private static IEnumerable<Element> Elements(Element element)
        {
            IEnumerable<Element> children = ((IElementController)element).LogicalChildren;
            // A ListView's rows come from its templated cells rather than its logical children;
            // when grouping is on, each group's header content is yielded before that group's
            // cells.
            if (element is ListView list)
            {
                ITemplatedItemsList<Cell> cells = list.TemplatedItems;
                children = list.IsGroupingEnabled
                    ? Enumerable.Range(0, cells.Count).SelectMany(g => cells.GetGroup(g).Prepend(cells.GetGroup(g).HeaderContent))
                    : cells;
            }
            return children.SelectMany(Elements).Prepend(element);
        }

        /// <summary>
        /// Only labels and buttons have text here; every other element yields null, and Find skips
        /// it because null?.Contains is not true.
        /// </summary>
        private static string Text(Element element) => element switch
        {
            Label label => label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text,
            Button button => button.Text,
            _ => null
        };

        /// <summary>
        /// File.Copy fails if the target exists, which cannot happen in a folder made for this run.
        /// </summary>
        private static string Copy(string name, string folder, Action<JsonNode> change)
        {
            var path = Path.Combine(folder, name);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data", name), path);
            if (change != null)
                Change(path, change);
            return path;
        }

        /// <summary>
        /// The callback must change the node it is given in place, because that node is what gets
        /// written back as compact JSON; assigning a new node to the lambda's parameter changes
        /// nothing.
        /// </summary>
        private static void Change(string path, Action<JsonNode> change)
        {
            var root = JsonNode.Parse(File.ReadAllText(path));
            change(root);
            File.WriteAllText(path, root.ToJsonString());
        }
    }
}
