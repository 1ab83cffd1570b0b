/*
 * Covers the Tezos side: a token page with its address, balances, operations by day, explorer
 * links and paging, the page following balance refreshes, and the delegation sheet with its
 * delegate, change, undelegate and failure popups, whose outcome is written to the network file.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    public class TezosTests
    {
        [Fact]
        public void TokenPageShowsItsAddressAndOperationsByDayAndOpensTheirLinks()
        {
            var app = new AppRun();

            var screen = app.Tap("Kolibri USD");

            Assert.Contains("== Kolibri USD ==", screen);
            Assert.Contains("tz1funded000000000000000000000000aa", screen);
            // The screen breaks the line between the token balance and the XTZ balance.
            Assert.Contains("40 KUSD / " + Environment.NewLine + "100 XTZ", screen);
            AppRun.InOrder(
                screen,
                "-- December 17, 2026 --",
                "Received 10 KUSD from tz1sender (ic_status__completed)",
                "-- December 16, 2026 --",
                "Sent 5 KUSD to tz1friend (ic_status__empty) (animation loader_light__blue.json)");

            // Tapping an operation opens its details with the explorer link.
            screen = app.Tap("Received 10 KUSD");

            Assert.Contains("https://xtz.test/opKusd1", screen);
            Assert.Contains("(opened https://xtz.test/opKusd1)", app.Tap("[Open in explorer]"));
        }

        [Fact]
        public void MoreRowLoadsTheNextPageAndLeavesWhenNoneRemain()
        {
            // Ten extra confirmed KUSD operations are dated 2026-11-20 down to 2026-11-11, so old0
            // is the newest and old9 the oldest.
            var app = new AppRun(wallet =>
            {
                var operations = wallet["operations"].AsArray();
                for (var i = 0; i < 10; i++)
                {
                    operations.Add(new JsonObject
                    {
                        ["currency"] = "KUSD", ["id"] = $"old{i}", ["time"] = $"2026-11-{20 - i}T10:00:00+00:00",
                        ["description"] = $"Old transfer {i}", ["state"] = "Confirmed"
                    });
                }
            });

            var screen = app.Tap("Kolibri USD");

            // With the token's own operations ahead of them, the first page ends at Old transfer
            // 7.
            Assert.Contains("Old transfer 7", screen);
            Assert.DoesNotContain("Old transfer 8", screen);
            Assert.Contains("More transactions...", screen);

            // The next page brings old8 and old9; since nothing is left after them, the More row
            // goes away.
            screen = app.Tap("More transactions...");

            Assert.Contains("Old transfer 9", screen);
            Assert.DoesNotContain("More transactions...", screen);
        }

        [Fact]
        public void TokenPageFollowsTheBalancesWhileShown()
        {
            var app = new AppRun(network: network =>
            {
                network["latencyMs"] = 300;
                network["balances"]["tz1funded000000000000000000000000aa"] = 130;
            });
            // The page is opened before the 300 ms refresh ends, so it still shows 100 XTZ.
            Assert.Contains("100 XTZ", app.Tap("Kolibri USD"));

            // After 600 ms the refresh has finished, and the page already shown changes to the new
            // 130 XTZ.
            app.Phone.Wait(TimeSpan.FromMilliseconds(600));

            Assert.Contains("130 XTZ", app.Screen);
        }

        [Fact]
        public void DelegatingAndUndelegatingEndInTheirPopups()
        {
            var app = new AppRun();
            var screen = app.Tap("(ic_menu)", "Tezos");
            Assert.Contains("#1 Delegate (ic_forward)", screen);
            // With no delegate, the sheet offers only Delegate.
            Assert.DoesNotContain("Undelegate", screen);

            Assert.Contains("#1 [Baker One]  #2 [Baker Two]  #3 [Cancel]", app.Tap("Delegate"));
            screen = app.Tap("[Baker Two]");

            Assert.Contains("(animation successful-completion_light.json)", screen);
            Assert.Contains("Your address now delegates to Baker Two.", screen);
            // The chosen baker's address is recorded in the network file's delegates map under the
            // funded address.
            Assert.Equal("tz1bakerTwo", (string)app.Network["delegates"]["tz1funded000000000000000000000000aa"]);
            screen = app.Tap("[OK]");
            Assert.Contains("#1 Change baker", screen);
            Assert.Contains("#2 Undelegate", screen);

            Assert.Contains("Your address no longer delegates.", app.Tap("Undelegate"));
            screen = app.Tap("[OK]");
            Assert.Contains("#1 Delegate", screen);
            Assert.DoesNotContain("Undelegate", screen);
            // After undelegating, the funded address has no delegate left in the network file.
            Assert.Null(app.Network["delegates"]["tz1funded000000000000000000000000aa"]);
        }

        [Fact]
        public void SheetShowsTheCurrentBakerAndAFailedDelegationGivesTheErrorPopup()
        {
            // The address starts delegated to Baker One with a zero balance, so a change cannot
            // pay its fee.
            var app = new AppRun(network: network =>
            {
                network["delegates"]["tz1funded000000000000000000000000aa"] = "tz1bakerOne";
                network["balances"]["tz1funded000000000000000000000000aa"] = 0;
            });
            var screen = app.Tap("(ic_menu)", "Tezos");
            Assert.Contains("#1 Change baker", screen);
            Assert.Contains("#2 Undelegate", screen);

            app.Tap("Change baker");
            screen = app.Tap("[Baker Two]");

            Assert.Contains("(animation failed-completion_light.json)", screen);
            Assert.Contains("Delegation failed", screen);
            Assert.Contains("has no funds to pay the operation fee", screen);
            Assert.Contains("#1 Change baker", app.Tap("[OK]"));
            // A failed change leaves the earlier delegate in the network file.
            Assert.Equal("tz1bakerOne", (string)app.Network["delegates"]["tz1funded000000000000000000000000aa"]);
        }

        [Fact]
        public void CloseOrSwipeClosesTheDelegationSheet()
        {
            var app = new AppRun();
            app.Tap("(ic_menu)", "Tezos");
            // Single asserts that the sheet is the only popup open.
            var sheet = (Rg.Plugins.Popup.Pages.PopupPage)Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Single();

            ((brilenix.Views.DelegationActionBottomSheet)sheet).OnClose();
            // The close handler is called directly instead of through a tapped element, and the
            // screen is read only after a Wait on the phone, even one of zero length.
            app.Phone.Wait(TimeSpan.Zero);

            Assert.Contains("== Portfolio ==", app.Screen);
        }
    }
}
