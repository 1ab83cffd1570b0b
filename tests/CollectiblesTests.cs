/*
 * Covers the collectibles sheet opened by the filter icon, the on/off switch each collectible has
 * there, how that switch is saved in the wallet file and survives a restart, and the page of one
 * NFT.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    public class CollectiblesTests
    {
        [Fact]
        public void SheetListsEveryCollectibleAndItsSwitchShowsItInThePortfolio()
        {
            var app = new AppRun();

            var screen = app.Tap("(ic_filters)");

            Assert.Contains("Manage Tezos collectibles", screen);
            Assert.Contains("(https://preview.test/sunset.png) Sunset 2 #2 [on]", screen);
            Assert.Contains("Glyph 1 #4 [off]", screen);

            // Glyph is the only row showing "[off]", so this taps its switch.
            Assert.Contains("Glyph 1 #4 [on]", app.Tap("[off]"));
            app.Back();

            // A collectible switched on appears as a portfolio row with zero price and value.
            Assert.Contains("(GLYPH) Glyph $0.00 0.00 % 1 GLYPH $0.00", app.Screen);
        }

        [Fact]
        public void ToggleIsSavedAndSurvivesARestart()
        {
            var app = new AppRun();
            app.Tap("(ic_filters)");
            // Sunset starts on and Glyph off, so these two taps flip both and leave only GLYPH
            // saved.
            app.Tap("Sunset");
            app.Tap("Glyph");

            Assert.Equal(new[] { "GLYPH" }, JsonNode.Parse(System.IO.File.ReadAllText(app.WalletFile))["shownCollectibles"]
                .AsArray().Select(code => (string)code));
            app.Back();
            // The restart reads the same wallet file, which proves the toggle was persisted and
            // not only kept in memory.
            app.Start();

            Assert.Contains("Glyph", app.Screen);
            Assert.DoesNotContain("Sunset", app.Screen);
        }

        [Fact]
        public void NftPageShowsItsHoldersAndOperationsByDay()
        {
            var app = new AppRun();

            var screen = app.Tap("Sunset");

            Assert.Contains("== Sunset ==", screen);
            Assert.Contains("tz1funded000000000000000000000000aa 2 OBJKT /  100 XTZ", screen);
            // Days and the operations within them are expected newest first.
            AppRun.InOrder(
                screen,
                "-- December 12, 2026 --",
                "Sent 1 Sunset to tz1friend (ic_status__canceled)",
                "Received 1 Sunset from KT1market (ic_status__completed)",
                "-- December 10, 2026 --",
                "Received 2 Sunset from KT1market");
        }
    }
}
