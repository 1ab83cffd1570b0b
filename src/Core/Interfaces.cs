using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brilenix.MarketData.Abstract
{
    public class Quote
    {
        public decimal Price { get; set; }

        /// <summary>
        /// The change over the last day as a fraction: 0.05 is five percent.
        /// </summary>
        public decimal DailyChange { get; set; }
    }

    public interface ICurrencyQuotesProvider
    {
        /// <summary>
        /// The price in USD of a currency, or null when the market has none.
        /// </summary>
        Quote GetQuote(string currency);
    }
}

namespace Brilenix.Blockchain
{
    public class Baker
    {
        public string Address { get; set; }
        public string Name { get; set; }
    }

    public interface IBlockchainApi
    {
        Task<decimal> GetBalanceAsync(string address);

        Task<IReadOnlyList<Baker>> GetBakersAsync();

        /// <summary>
        /// The baker the address delegates to, or null.
        /// </summary>
        Task<Baker> GetDelegateAsync(string address);

        /// <summary>
        /// Delegates the address to the baker, or undelegates it when bakerAddress is null.
        /// </summary>
        Task DelegateAsync(string address, string bakerAddress);
    }
}

namespace Brilenix.Wallet.Tzip12
{
    /// <summary>
    /// A Tezos token's metadata.
    /// </summary>
    public class Token
    {
        public string Name { get; set; }
        public string Symbol { get; set; }
    }
}
