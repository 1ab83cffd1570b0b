/*
 * Checks the Dapps tab, the page of one connected dapp with its permissions, address, copy and
 * site link, and disconnection, which removes the dapp from the network file only once it is
 * confirmed.
 */
using System.Linq;
using Xamarin.Essentials;
using Xunit;

namespace Tests
{
    public class DappsTests
    {
        [Fact]
        public void ConnectedDappShowsItsPermissionsAndDisconnects()
        {
            var app = new AppRun();
            Assert.Contains("(market_logo) Market https://market.test", app.Tap("[Dapps]"));

            var screen = app.Tap("Market");

            Assert.Contains("Market is connected to your wallet", screen);
            Assert.Contains("• operation_request", screen);
            Assert.Contains("• sign", screen);
            Assert.Contains("tz1funded000000000000000000000000aa", screen);
            Assert.Contains("dapp-1 (ic_export)", screen);
            // The copy icon places the connected address on the clipboard, which is read back
            // below.
            app.Tap("(ic_copy__gray)");
            Assert.Equal("tz1funded000000000000000000000000aa", Clipboard.GetTextAsync().Result);
            // Tapping the dapp's id row, which carries the export icon, opens its site; the phone
            // prints the opened address.
            Assert.Contains("(opened https://market.test/)", app.Tap("dapp-1"));

            Assert.Contains("Disconnect Market from your wallet?", app.Tap("Disconnect"));
            screen = app.Tap("[Disconnect]");

            Assert.Contains("== Dapps ==", screen);
            Assert.DoesNotContain("Market", screen);
            // After disconnection only the other dapp is left in the network file.
            Assert.Equal(new[] { "dapp-2" }, app.Network["dapps"].AsArray().Select(dapp => (string)dapp["id"]));
        }

        [Fact]
        public void DappWithoutSiteHasNoLinkAndRefusedDisconnectionKeepsIt()
        {
            var app = new AppRun();
            app.Tap("[Dapps]");

            var screen = app.Tap("Game");

            Assert.Contains("dapp-2", screen);
            // A dapp with no site gets no export icon on its id row.
            Assert.DoesNotContain("(ic_export)", screen);
            app.Tap("Disconnect");
            Assert.Contains("Game is connected to your wallet", app.Tap("[Cancel]"));
            // Cancel returns to the dapp page and leaves both dapps in the network file.
            Assert.Equal(2, app.Network["dapps"].AsArray().Count);
        }
    }
}
