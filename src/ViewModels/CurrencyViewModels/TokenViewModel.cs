/*
 * Extends the portfolio row for a Tezos token. The shown address and balances come from whichever
 * of the account's addresses holds the most of the token, and the operation history comes from a
 * nested TezosTokenAccountViewModel. SubscribeToUpdates attaches a handler to the account's
 * BalanceUpdated event. Each time that event is raised, the handler reruns the base Update and
 * reloads the operations. The handler stays attached, keeping this row reachable from the account,
 * until UnsubscribeFromUpdates runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brilenix.Core;
using Brilenix.MarketData.Abstract;
using Brilenix.Wallet;
using Brilenix.Wallet.Abstract;
using brilenix.Services;
using brilenix.Views.TezosTokens;

namespace brilenix.ViewModels.CurrencyViewModels
{
    /// <summary>
    /// A Tezos token: its row in the portfolio and its page.
    /// </summary>
    public class TokenViewModel : CurrencyViewModel
    {
        public TokenViewModel(IAccount account, CurrencyConfig currency, ICurrencyQuotesProvider quotesProvider)
            : base(account, currency, quotesProvider)
        {
            Account = new TezosTokenAccountViewModel(account, currency);
        }

        public TezosTokenAccountViewModel Account { get; }

        /// <summary>
        /// The address holding the most of the token.
        /// </summary>
        private WalletAddress TokenAddress =>
            _account.GetAddresses(Currency.Name).OrderByDescending(address => address.TokenBalance).FirstOrDefault();

        public string Address => TokenAddress?.Address;

        /// <summary>
        /// Shows up to eight decimals and drops trailing zeros, so a balance of 1.50 prints as 1.5
        /// followed by the code. With no address the balance shows as 0.
        /// </summary>
        public string TokenBalanceString => $"{TokenAddress?.TokenBalance ?? 0:0.########} {Currency.Name}";

        public decimal Balance => TokenAddress?.Balance ?? 0;

        public string BalanceCode => TezosCode;

        public void SubscribeToUpdates() => _account.BalanceUpdated += OnBalanceUpdated;

        public void UnsubscribeFromUpdates() => _account.BalanceUpdated -= OnBalanceUpdated;

        public override Task OpenAsync() => NavigationService.PushAsync(new TokenPage(this));

        private void OnBalanceUpdated(object sender, EventArgs args)
        {
            Update();
            Account.Reload();
        }
    }
}
