/*
 * Checks the app's start: the test-network warning that hides the tabs until closed, the tab bar a
 * main-network wallet starts on, and the choice of small-device styles by screen width.
 */
using brilenix.Styles;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void TestNetWalletShowsTheWarningUntilClosed()
        {
            var app = new AppRun(wallet => wallet["network"] = "TestNet");

            Assert.Contains("This wallet is on the test network", app.Screen);
            // The tab bar is absent while the warning shows.
            Assert.DoesNotContain("[Portfolio]", app.Screen);

            var screen = app.Tap("[Close]");

            Assert.DoesNotContain("test network", screen);
            // The star marks the selected tab.
            Assert.Contains("#1 [Portfolio]*  #2 [Exchange]  #3 [Dapps]  #4 [Settings]", screen);
            Assert.Contains("== Portfolio ==", screen);
        }

        [Fact]
        public void MainNetWalletStartsOnThePortfolio()
        {
            var app = new AppRun();

            Assert.DoesNotContain("test network", app.Screen);
            Assert.Contains("#1 [Portfolio]*  #2 [Exchange]  #3 [Dapps]  #4 [Settings]", app.Screen);
            Assert.Contains("Coins and tokens", app.Screen);
        }

        [Fact]
        public void NarrowScreenTakesTheSmallDevicesStyles()
        {
            // Each run replaces Application.Current, so each assertion reads the resources of the
            // run made just before it: width 320 takes the small styles, the default 390 the
            // general ones.
            new AppRun(screenWidth: 320);
            Assert.Contains(Application.Current.Resources.MergedDictionaries, styles => styles is SmallDevicesStyle);

            new AppRun();
            Assert.Contains(Application.Current.Resources.MergedDictionaries, styles => styles is GeneralDevicesStyle);
        }
    }
}
