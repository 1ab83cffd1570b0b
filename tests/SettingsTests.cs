/*
 * Checks that confirming the wallet's deletion in Settings removes the wallet file and quits the
 * app, and that Cancel keeps both.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        [Fact]
        public void DeletingTheWalletRemovesItsFileAndQuits()
        {
            var app = new AppRun();
            Assert.Contains("Test wallet", app.Tap("[Settings]"));

            Assert.Contains("Delete the wallet test-wallet from this device?", app.Tap("Test wallet"));
            var screen = app.Tap("[Delete]");

            Assert.Contains("(the app has quit)", screen);
            // The file removed is this run's own temporary copy.
            Assert.False(File.Exists(app.WalletFile));
        }

        [Fact]
        public void RefusedDeletionKeepsTheWallet()
        {
            var app = new AppRun();
            app.Tap("[Settings]");
            app.Tap("Test wallet");

            Assert.Contains("Test wallet", app.Tap("[Cancel]"));
            Assert.True(File.Exists(app.WalletFile));
            // Cancel returns to Settings without the app quitting.
            Assert.False(app.Phone.HasQuit);
        }
    }
}
