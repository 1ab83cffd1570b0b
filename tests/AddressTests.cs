/*
 * Drives the wallet's address screens through AppRun on the text phone and asserts on the printed
 * screen and on the clipboard: the Bitcoin address list, the address info page, the receive sheet
 * and private-key copying. Each test starts its own AppRun and reaches a screen by tapping the
 * text shown on it. Phone.Wait lets timers and the sheet's closing run before a screen is read.
 */
using System;
using System.Linq;
using brilenix;
using brilenix.ViewModels;
using brilenix.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class AddressTests
    {
        /// <summary>
        /// This is the funded address; the tests expect 0.3 BTC on it and btc-key-a as its private
        /// key.
        /// </summary>
        private const string Funded = "bc1qfunded0000000000000000000000000000aaaa";

        [Fact]
        public void PickedAddressOpensItsInfoAndCopiesIt()
        {
            var app = new AppRun();
            app.Tap("Bitcoin");

            var screen = app.Tap(Funded);

            Assert.Contains("== Address info ==", screen);
            Assert.Contains(Funded, screen);
            Assert.Contains("m/84'/0'/0'/0/0", screen);
            Assert.Contains("Bip84", screen);
            Assert.Contains("0.3 BTC", screen);
            Assert.DoesNotContain("Token balance", screen);
            app.Tap("(ic_copy__gray)");
            Assert.Equal(Funded, Clipboard.GetTextAsync().Result);
        }

        [Fact]
        public void AddressListShowsBalancesMarksFreeAddressesAndCopies()
        {
            var app = new AppRun();

            var screen = app.Tap("Bitcoin");

            Assert.Contains(Funded + " 0.3 BTC", screen);
            Assert.Contains("bc1qother00000000000000000000000000000bbbb 0.05 BTC", screen);
            Assert.Contains("bc1qunused0000000000000000000000000000cccc new", screen);
            app.Tap("(ic_copy__gray)", "bc1qother");
            Assert.Equal("bc1qother00000000000000000000000000000bbbb", Clipboard.GetTextAsync().Result);
        }

        [Fact]
        public void InfoOfAFreeAddressShowsNewAndATokenAddressItsTokenBalance()
        {
            var app = new AppRun();
            app.Tap("Bitcoin");
            Assert.Contains("new", app.Tap("bc1qunused"));
            // The two backs pop the info page and then the address list.
            app.Back();
            app.Back();
            app.Tap("(ic_menu)", "Kolibri USD");
            Assert.Contains("tz1funded000000000000000000000000aa 40 KUSD /  100 XTZ", app.Tap("[My addresses]"));

            // The token address's info page is pushed directly onto the selected tab's navigation;
            // Single also checks that the account holds exactly one KUSD address.
            var account = ((App)Application.Current).Account;
            var tokenAddress = account.GetAddresses("KUSD").Single();
            ((TabbedPage)Application.Current.MainPage).CurrentPage.Navigation.PushAsync(
                new AddressInfoPage(new AddressViewModel(account, tokenAddress)));
            // Reading Screen renders the page just pushed: the KUSD address shows its token
            // balance and the XTZ balance, and it is not marked new.
            var screen = app.Screen;

            Assert.Contains("Token balance", screen);
            Assert.Contains("40 KUSD", screen);
            Assert.Contains("100 XTZ", screen);
            Assert.DoesNotContain("new", screen);
        }

        [Fact]
        public void UpdateShowsTheBalanceTheBlockchainHas()
        {
            var app = new AppRun();
            app.Tap("Bitcoin");
            app.Tap(Funded);
            // The balance changes in the network data only after the info page has shown 0.3 BTC,
            // so only the update tap can bring 0.7.
            app.ChangeNetwork(network => network["balances"][Funded] = 0.7);

            var screen = app.Tap("(ic_update)");

            Assert.Contains("0.7 BTC", screen);
            Assert.DoesNotContain("0.3 BTC", screen);
        }

        [Fact]
        public void PrivateKeyIsCopiedOnlyAfterConfirmation()
        {
            var app = new AppRun();
            app.Tap("Bitcoin");
            app.Tap(Funded);
            Clipboard.SetTextAsync("before");

            Assert.Contains("Anyone who has the private key", app.Tap("Copy private key"));
            app.Tap("[Cancel]");
            Assert.Equal("before", Clipboard.GetTextAsync().Result);

            app.Tap("Copy private key");
            app.Tap("[Copy]");
            Assert.Equal("btc-key-a", Clipboard.GetTextAsync().Result);
        }

        [Fact]
        public void ReceiveShowsTheFreeAddressCopiesSharesAndTakesAnotherAddress()
        {
            var app = new AppRun();

            var screen = app.Tap("(ic_menu)", "Bitcoin");

            Assert.Contains("Your receiving Bitcoin address", screen);
            Assert.Contains("[QR_CODE: bc1qunused0000000000000000000000000000cccc]", screen);
            Assert.Contains("0 BTC", screen);
            Assert.Contains("(ic_tick) Copied", app.Tap("Copy"));
            Assert.Equal("bc1qunused0000000000000000000000000000cccc", Clipboard.GetTextAsync().Result);
            Assert.Contains("-- Your receiving Bitcoin address -- bc1qunused", app.Tap("Share"));
            Assert.Contains("(ic_share) Share", app.Tap("[OK]"));

            // Picking another address under My addresses makes it the one the sheet shows, with
            // its QR code and balance.
            app.Tap("[My addresses]");
            screen = app.Tap(Funded);

            Assert.Contains($"[QR_CODE: {Funded}]", screen);
            Assert.Contains("0.3 BTC", screen);
        }

        [Fact]
        public void CopiedTurnsBackToCopyAfterAMoment()
        {
            var app = new AppRun();
            app.Tap("(ic_menu)", "Bitcoin");
            Assert.Contains("Copied", app.Tap("Copy"));

            // CopiedTime plus a 300 ms margin lets the timer that turns the label back fire before
            // the screen is read.
            app.Phone.Wait(ReceiveViewModel.CopiedTime + TimeSpan.FromMilliseconds(300));

            Assert.Contains("(ic_copy__white) Copy", app.Screen);
        }

        [Fact]
        public void SwipingTheSheetDownPastItsEdgeClosesIt()
        {
            var app = new AppRun();
            app.Tap("(ic_menu)", "Bitcoin");
            var sheet = (StackLayout)PopupNavigation.Instance.PopupStack.Single().Content;
            var swipe = (IPanGestureController)sheet.GestureRecognizers.OfType<PanGestureRecognizer>().Single();

            // A 200-unit drag leaves the sheet open and a 500-unit drag closes it, so the closing
            // distance lies between the two.
            Swipe(app, sheet, swipe, 200);
            Assert.Single(PopupNavigation.Instance.PopupStack);

            Swipe(app, sheet, swipe, 500);
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        /// <summary>
        /// Sends one pan gesture with id 1: start, a single downward move of the given distance,
        /// and completion. It then waits 200 ms so the work queued by the release runs.
        /// </summary>
        private static void Swipe(AppRun app, View sheet, IPanGestureController swipe, double distance)
        {
            swipe.SendPanStarted(sheet, 1);
            swipe.SendPan(sheet, 0, distance, 1);
            swipe.SendPanCompleted(sheet, 1);
            app.Phone.Wait(TimeSpan.FromMilliseconds(200));
        }
    }
}
