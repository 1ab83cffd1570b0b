/*
 * Checks the Exchange tab's swap list: days newest first, and the status icon and loader each swap
 * state shows.
 */
using System;
using Xunit;

namespace Tests
{
    public class ExchangeTests
    {
        [Fact]
        public void SwapsAreGroupedByDayNewestFirst()
        {
            var app = new AppRun();

            var screen = app.Tap("[Exchange]");

            Assert.Contains("== Exchange ==", screen);
            AppRun.InOrder(
                screen,
                "-- December 17, 2026 --",
                "(BTC) Bitcoin 0.01000000 (ConvertArrow) (XTZ) Tezos 400.00000000",
                "(XTZ) Tezos 50.00000000 (ConvertArrow) (BTC) Bitcoin 0.00100000",
                "-- December 15, 2026 --",
                "(BTC) Bitcoin 0.00200000 (ConvertArrowFailure) (XTZ) Tezos 60.00000000");
        }

        [Fact]
        public void EachStateHasItsIconsAndOnlyInProgressItsLoader()
        {
            // The test expects the first swap in the wallet file to be the 400 XTZ one, which is
            // made Unsettled here so that it shows as in progress.
            var app = new AppRun(wallet => wallet["swaps"][0]["state"] = "Unsettled");

            var screen = app.Tap("[Exchange]");

            // Only the in-progress swap carries the animated loader.
            Assert.Contains("400.00000000 (ic_status__empty) (animation loader_light__blue.json)", screen);
            // The line break right after the icon proves that no loader follows it.
            Assert.Contains("0.00100000 (SwapCompleted)" + Environment.NewLine, screen);
            Assert.Contains("(ConvertArrowFailure) (XTZ) Tezos 60.00000000 (SwapCanceled)" + Environment.NewLine, screen);
        }
    }
}
