/*
 * Covers the Send from and Receive to lists, picking an address from My addresses, and the Bitcoin
 * output selection: checkboxes, select all, running totals, sorting and search. A confirmed
 * selection shows up on the currency's row.
 */
using System;
using Xunit;

namespace Tests
{
    public class SendReceiveTests
    {
        [Fact]
        public void SendFromShowsWhatEachCurrencySendsFromAndAPickChangesIt()
        {
            var app = new AppRun();

            var screen = app.Tap("[ic_send]");

            Assert.Contains("Send from", screen);
            // Bitcoin shows its count of outputs where the Tezos currencies show a shortened
            // address; the collectible has no row here.
            Assert.Contains("(BTC) Bitcoin 0.35 BTC 3 outputs 0.35 BTC", screen);
            Assert.Contains("(XTZ) Tezos 100 XTZ tz1f···00aa 100 XTZ", screen);
            Assert.Contains("(KUSD) Kolibri USD 40 KUSD tz1f···00aa 40 KUSD", screen);
            Assert.DoesNotContain("Sunset", screen);
            // The edit icon on the Bitcoin row opens the output selection.
            Assert.Contains("Select all", app.Tap("(ic_edit)", "Bitcoin"));
            app.Back();
            Assert.Contains("== My addresses ==", app.Tap("Tezos"));

            // Picking another address replaces the row's address.
            screen = app.Tap("tz1unused");

            Assert.Contains("(XTZ) Tezos 100 XTZ tz1u···00bb", screen);
            // After the pick, no "0 XTZ" amount follows the new address on the row.
            Assert.DoesNotContain("tz1u···00bb 0 XTZ", screen);
        }

        [Fact]
        public void ReceiveToOffersTheFreeAddressesAndOpensTheChosenOne()
        {
            var app = new AppRun();

            // The receive list offers tz1u···00bb for Tezos by default, and the edit icon switches
            // it to the funded address.
            var screen = app.Tap("[ic_receive]");

            Assert.Contains("Receive to", screen);
            Assert.Contains("(BTC) Bitcoin 0.35 BTC bc1q···cccc", screen);
            Assert.Contains("(XTZ) Tezos 100 XTZ tz1u···00bb", screen);
            app.Tap("(ic_edit)", "Tezos");
            Assert.Contains("(XTZ) Tezos 100 XTZ tz1f···00aa 100 XTZ", app.Tap("tz1funded"));

            screen = app.Tap("Tezos");

            Assert.Contains("Your receiving Tezos address", screen);
            Assert.Contains("[QR_CODE: tz1funded000000000000000000000000aa]", screen);
        }

        [Fact]
        public void ConfirmedOutputsReachTheCurrencyRow()
        {
            var app = new AppRun();
            app.Tap("[ic_send]");

            // All three outputs start selected: 0.2 + 0.1 + 0.05 = 0.35 BTC.
            var screen = app.Tap("Bitcoin");

            Assert.Contains("[x] Select all", screen);
            Assert.Contains("3 of 3 outputs selected", screen);
            Assert.Contains("Total 0.35 BTC", screen);

            // Unticking the 0.1 BTC output leaves 0.35 - 0.1 = 0.25, and "Select all" is no longer
            // ticked.
            screen = app.Tap("0.1 BTC");

            Assert.Contains("[ ] bc1qfunded0000000000000000000000000000aaaa 0.1 BTC", screen);
            Assert.Contains("[ ] Select all", screen);
            Assert.Contains("2 of 3 outputs selected", screen);
            Assert.Contains("Total 0.25 BTC", screen);
            Assert.Contains("(BTC) Bitcoin 0.35 BTC 2 outputs 0.25 BTC", app.Tap("[Confirm]"));
        }

        [Fact]
        public void SelectAllSelectsEveryOutputAndTappedAgainNone()
        {
            var app = new AppRun();
            app.Tap("[ic_send]");
            app.Tap("Bitcoin");

            // With every output ticked, Select all clears them all, and a second tap ticks all
            // three again.
            var screen = app.Tap("Select all");

            Assert.Equal(3, Count(screen, "[ ] bc1q"));
            Assert.Contains("0 of 3 outputs selected", screen);
            Assert.Contains("Total 0 BTC", screen);

            screen = app.Tap("Select all");

            Assert.Equal(3, Count(screen, "[x] bc1q"));
            Assert.Contains("Total 0.35 BTC", screen);
        }

        [Fact]
        public void OutputsSortByAmountOrAddressEitherWay()
        {
            var app = new AppRun();
            app.Tap("[ic_send]");
            var screen = app.Tap("Bitcoin");
            Assert.Contains("[by amount]", screen);
            // The default order is by amount, largest first.
            AppRun.InOrder(screen, "0.2 BTC", "0.1 BTC", "0.05 BTC");

            // The up-arrow icon reverses the direction.
            screen = app.Tap("[ic_sort__up]");
            AppRun.InOrder(screen, "0.05 BTC", "0.1 BTC", "0.2 BTC");

            screen = app.Tap("[by amount]");
            Assert.Contains("[by address]", screen);
            // The two outputs ending in aaaa come before the one ending in bbbb when sorted by
            // address.
            AppRun.InOrder(screen, "aaaa 0.2 BTC", "aaaa 0.1 BTC", "bbbb 0.05 BTC");

            // The down-arrow icon gives the exact reverse of the previous order.
            screen = app.Tap("[ic_sort__down]");
            AppRun.InOrder(screen, "bbbb 0.05 BTC", "aaaa 0.1 BTC", "aaaa 0.2 BTC");
        }

        [Fact]
        public void SearchFiltersByAddressAndItsConfirmReachesTheCurrencyRow()
        {
            var app = new AppRun();
            app.Tap("[ic_send]");
            app.Tap("Bitcoin");
            app.Tap("[ic_search]");

            // Search matches without regard to case: "OTHER" finds bc1qother and hides the two
            // funded outputs.
            var screen = app.Type("[Enter address]", "OTHER");

            Assert.Contains("bc1qother", screen);
            Assert.DoesNotContain("bc1qfunded", screen);
            // Closing the search brings back both funded outputs.
            Assert.Equal(2, Count(app.Tap("[ic_close]"), "bc1qfunded"));
            Assert.Contains("No outputs found", app.Type("[Enter address]", "zzz"));

            // The entry now shows "[zzz]", so it is found by that text.
            app.Type("[zzz]", "other");
            screen = app.Tap("bc1qother");

            // The selection ends with only bc1qother ticked, which gives a total of 0.05 BTC.
            Assert.Contains("[x] bc1qother", screen);
            Assert.Contains("1 of 3 outputs selected", screen);
            Assert.Contains("Total 0.05 BTC", screen);

            screen = app.Tap("[Confirm]");

            Assert.Contains("Send from", screen);
            Assert.Contains("(BTC) Bitcoin 0.35 BTC 1 outputs 0.05 BTC", screen);
        }

        /// <summary>
        /// Splitting on text gives one more piece than its non-overlapping occurrences, so 1 is
        /// subtracted.
        /// </summary>
        private static int Count(string screen, string text) => screen.Split(text).Length - 1;
    }
}
