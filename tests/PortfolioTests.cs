/*
 * Checks the portfolio rows and their total, the color of the daily change, the restoring bar
 * shown while balances refresh, and where each row, row menu and button leads.
 */
using System;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class PortfolioTests
    {
        [Fact]
        public void RowsShowEachCurrencysValuesAndTheTotalSumsThem()
        {
            var screen = new AppRun().Screen;

            Assert.Contains("(BTC) Bitcoin $40000.00 +2.00 % 0.35 BTC $14000.00", screen);
            Assert.Contains("(XTZ) Tezos $1.50 -1.00 % 100 XTZ $150.00", screen);
            Assert.Contains("(KUSD) Kolibri USD $1.00 0.00 % 40 KUSD $40.00", screen);
            Assert.Contains("(OBJKT) Sunset $0.00 0.00 % 2 OBJKT $0.00", screen);
            Assert.DoesNotContain("Glyph", screen);
            // The total is the sum of the row values: 14000 + 150 + 40 + 0 = 14190.00.
            Assert.Contains("$14190.00", screen);
        }

        [Fact]
        public void DailyChangeIsGreenWithPlusAboveZeroAndRedOtherwise()
        {
            var app = new AppRun();
            var resources = Application.Current.Resources;

            // The colors come from the app's resources, so the test compares them with the same
            // resource values, not with fixed colors.
            Assert.Equal(resources["SuccessTextColor"], app.Find<Label>("+2.00 %").TextColor);
            Assert.Equal(resources["ErrorTextColor"], app.Find<Label>("-1.00 %").TextColor);
            // A change of exactly zero counts as "otherwise" and is red, like a fall.
            Assert.Equal(resources["ErrorTextColor"], app.Find<Label>("0.00 %").TextColor);
        }

        [Fact]
        public void RestoringBarShowsWhileBalancesRefreshUntilDoneOrHidden()
        {
            // A 5000 ms latency keeps the refresh pending for the whole check, so only Hide can
            // remove the bar.
            var hidden = new AppRun(network: network => network["latencyMs"] = 5000);
            Assert.Contains("Restoring wallet...", hidden.Screen);
            Assert.DoesNotContain("Restoring wallet...", hidden.Tap("Hide"));

            var app = new AppRun(network: network =>
            {
                network["latencyMs"] = 300;
                network["balances"]["tz1funded000000000000000000000000aa"] = 120;
            });
            Assert.Contains("Restoring wallet...", app.Screen);
            // Before the refresh ends, the row still shows the wallet file's 100 XTZ.
            Assert.Contains("100 XTZ", app.Screen);

            // Waiting 500 ms outlasts the 300 ms latency, so the refresh finishes: 120 XTZ × $1.50
            // = $180.00.
            app.Phone.Wait(TimeSpan.FromMilliseconds(500));

            Assert.DoesNotContain("Restoring wallet...", app.Screen);
            Assert.Contains("(XTZ) Tezos $1.50 -1.00 % 120 XTZ $180.00", app.Screen);
        }

        [Fact]
        public void EachKindOfRowOpensItsOwnScreen()
        {
            var app = new AppRun();

            Assert.Contains("== My addresses ==", app.Tap("Bitcoin"));
            app.Back();
            Assert.Contains("== Kolibri USD ==", app.Tap("Kolibri USD"));
            app.Back();
            Assert.Contains("== Sunset ==", app.Tap("Sunset"));
            app.Back();
            // The second argument chooses the menu icon on the Tezos row; the Tezos menu opens the
            // delegation sheet, while the Kolibri USD menu opens a receive screen.
            Assert.Contains("#1 Delegate", app.Tap("(ic_menu)", "Tezos"));
            app.Back();
            Assert.Contains("Your receiving Kolibri USD address", app.Tap("(ic_menu)", "Kolibri USD"));
        }

        [Fact]
        public void ButtonsOpenTheirScreens()
        {
            var app = new AppRun();

            Assert.Contains("Send from", app.Tap("[ic_send]"));
            app.Back();
            Assert.Contains("Receive to", app.Tap("[ic_receive]"));
            app.Back();
            // The exchange button switches tabs, and the star marks the tab now selected.
            Assert.Contains("#2 [Exchange]*", app.Tap("[ic_exchange__white]"));
            app.Tap("[Portfolio]");
            Assert.Contains("Manage Tezos collectibles", app.Tap("(ic_filters)"));
            app.Back();
            Assert.Contains("-- Available balance -- The sum of what the wallet holds", app.Tap("Available balance"));
        }
    }
}
