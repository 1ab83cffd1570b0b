/*
 * Holds the wallet's data model and the account that loads it from a JSON file. The account
 * answers queries over addresses, outputs and operations, and refreshes balances through the
 * blockchain API. The file is read once, in the constructor; after that every read uses the
 * in-memory data. SetCollectibleShown writes the data back, so refreshed balances stay in memory
 * until that write. Refreshes raise BalanceUpdated only after the new values are stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Brilenix.Blockchain;
using Brilenix.Core;
using Brilenix.Wallet.Abstract;

namespace Brilenix.Wallet
{
    public enum Network
    {
        MainNet,
        TestNet
    }

    public class WalletAddress
    {
        public string Currency { get; set; }
        public string Address { get; set; }
        public string KeyPath { get; set; }
        public string KeyType { get; set; }
        public decimal Balance { get; set; }

        /// <summary>
        /// The token amount an address of a Tezos token or collectible holds; null for coins.
        /// </summary>
        public decimal? TokenBalance { get; set; }
        public string PrivateKey { get; set; }
    }

    public class BitcoinOutput
    {
        public string TxId { get; set; }
        public int Index { get; set; }
        public string Address { get; set; }
        public decimal Value { get; set; }
    }

    public class Operation
    {
        public string Currency { get; set; }
        public string Id { get; set; }
        public DateTimeOffset Time { get; set; }
        public string Description { get; set; }
        public string Direction { get; set; }
        public string Alias { get; set; }
        public string State { get; set; }
    }

    public class Swap
    {
        public DateTimeOffset Time { get; set; }
        public string FromCurrency { get; set; }
        public decimal FromAmount { get; set; }
        public string ToCurrency { get; set; }
        public decimal ToAmount { get; set; }
        public string State { get; set; }
    }

    public class WalletData
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public Network Network { get; set; }
        public List<CurrencyConfig> Currencies { get; set; } = new List<CurrencyConfig>();
        public List<WalletAddress> Addresses { get; set; } = new List<WalletAddress>();
        public List<BitcoinOutput> Outputs { get; set; } = new List<BitcoinOutput>();
        public List<Operation> Operations { get; set; } = new List<Operation>();
        public List<Swap> Swaps { get; set; } = new List<Swap>();
        public List<string> ShownCollectibles { get; set; } = new List<string>();
    }

    /// <summary>
    /// The wallet opened from its file; balances are refreshed from the blockchain.
    /// </summary>
    public class Account : IAccount
    {
        /// <summary>
        /// Web defaults give camelCase names and case-insensitive reading. Enums are stored as
        /// their names, null properties are left out when writing, and the output is indented.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            WriteIndented = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Converters = { new JsonStringEnumConverter() }
        };

        private readonly string _path;
        private readonly WalletData _data;

        public Account(string path, IBlockchainApi blockchain)
        {
            _path = path;
            // Reads the whole file synchronously; a missing file or malformed JSON throws here,
            // inside the App constructor.
            _data = JsonSerializer.Deserialize<WalletData>(File.ReadAllText(path), JsonOptions);
            Blockchain = blockchain;
        }

        public event EventHandler BalanceUpdated;

        public string Name => _data.Name;
        public string Description => _data.Description;
        public Network Network => _data.Network;
        public IReadOnlyList<CurrencyConfig> Currencies => _data.Currencies;
        public IReadOnlyList<Swap> Swaps => _data.Swaps;
        public IBlockchainApi Blockchain { get; }

        public CurrencyConfig GetCurrency(string code) => _data.Currencies.FirstOrDefault(c => c.Name == code);

        public IEnumerable<WalletAddress> GetAddresses(string currency) =>
            _data.Addresses.Where(a => a.Currency == currency);

        /// <summary>
        /// Checks current state only: an address whose balance has gone back to 0 and that holds no
        /// recorded output counts as free.
        /// </summary>
        public bool IsFreeAddress(WalletAddress address) =>
            address.Balance == 0 &&
            (address.TokenBalance ?? 0) == 0 &&
            !_data.Outputs.Any(o => o.Address == address.Address);

        /// <summary>
        /// Prefers the first free address of the currency, in file order, and otherwise takes its
        /// first address. The result is null when the currency has no addresses.
        /// </summary>
        public WalletAddress GetFreeAddress(string currency) =>
            GetAddresses(currency).FirstOrDefault(IsFreeAddress) ?? GetAddresses(currency).FirstOrDefault();

        /// <summary>
        /// The token balance wins where present. An address with TokenBalance 3 and Balance 0.1,
        /// plus another with only Balance 2, sum to 5.
        /// </summary>
        public decimal GetBalance(string currency) =>
            GetAddresses(currency).Sum(a => a.TokenBalance ?? a.Balance);

        /// <summary>
        /// An output belongs to the currency when its address matches any of the currency's
        /// addresses. The address list is enumerated again for each output.
        /// </summary>
        public IEnumerable<BitcoinOutput> GetOutputs(string currency) =>
            _data.Outputs.Where(o => GetAddresses(currency).Any(a => a.Address == o.Address));

        public IEnumerable<Operation> GetOperations(string currency) =>
            _data.Operations.Where(o => o.Currency == currency).OrderByDescending(o => o.Time);

        public bool IsCollectibleShown(string currency) => _data.ShownCollectibles.Contains(currency);

        /// <summary>
        /// Removing before adding keeps repeated calls with true from adding duplicates. The whole
        /// data, including any refreshed balances, is then written back to the file.
        /// </summary>
        public void SetCollectibleShown(string currency, bool shown)
        {
            _data.ShownCollectibles.Remove(currency);
            if (shown)
                _data.ShownCollectibles.Add(currency);

            File.WriteAllText(_path, JsonSerializer.Serialize(_data, JsonOptions));
        }

        public async Task UpdateBalancesAsync()
        {
            // Fetches all balances at once and refreshes only Balance; TokenBalance keeps its
            // loaded value. If any call fails, WhenAll throws and BalanceUpdated is not raised,
            // but balances that already arrived stay set.
            await Task.WhenAll(_data.Addresses.Select(async address =>
                address.Balance = await Blockchain.GetBalanceAsync(address.Address)));

            BalanceUpdated?.Invoke(this, EventArgs.Empty);
        }

        public async Task UpdateBalanceAsync(WalletAddress address)
        {
            // Refreshes one address and raises the same event used for a full refresh.
            address.Balance = await Blockchain.GetBalanceAsync(address.Address);
            BalanceUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void Delete() => File.Delete(_path);
    }
}

namespace Brilenix.Wallet.Abstract
{
    /// <summary>
    /// The account surface that the view models use; Account implements it over the wallet file.
    /// </summary>
    public interface IAccount
    {
        event EventHandler BalanceUpdated;

        string Name { get; }
        string Description { get; }
        Network Network { get; }
        IReadOnlyList<CurrencyConfig> Currencies { get; }
        IReadOnlyList<Swap> Swaps { get; }
        IBlockchainApi Blockchain { get; }

        CurrencyConfig GetCurrency(string code);
        IEnumerable<WalletAddress> GetAddresses(string currency);

        /// <summary>
        /// An address that has never held anything: no balance, no tokens, no outputs.
        /// </summary>
        bool IsFreeAddress(WalletAddress address);
        WalletAddress GetFreeAddress(string currency);
        decimal GetBalance(string currency);
        IEnumerable<BitcoinOutput> GetOutputs(string currency);

        /// <summary>
        /// The currency's operations, newest first.
        /// </summary>
        IEnumerable<Operation> GetOperations(string currency);
        bool IsCollectibleShown(string currency);

        /// <summary>
        /// Shows or hides a collectible in the portfolio and saves the choice in the wallet file.
        /// </summary>
        void SetCollectibleShown(string currency, bool shown);
        Task UpdateBalancesAsync();
        Task UpdateBalanceAsync(WalletAddress address);

        /// <summary>
        /// Deletes the wallet file.
        /// </summary>
        void Delete();
    }
}
