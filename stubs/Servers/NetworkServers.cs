// Stand-ins for the servers the wallet talks to (market quotes, the Tezos node and indexer, the
// bakers list), which can't be had here. They keep their state in the network file: "quotes",
// "balances", "bakers" and "delegates"; a delegation change is written back to it. "latencyMs" is
// how long the blockchain takes to answer a balance, as a network would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Brilenix.Blockchain;
using Brilenix.MarketData.Abstract;

namespace Servers
{
    public class QuotesServer : ICurrencyQuotesProvider
    {
        private readonly string _networkFilePath;

        public QuotesServer(string networkFilePath)
        {
            _networkFilePath = networkFilePath;
        }

        public Quote GetQuote(string currency)
        {
            var quote = JsonNode.Parse(File.ReadAllText(_networkFilePath))["quotes"]?[currency];
            return quote == null
                ? null
                : new Quote { Price = (decimal)quote["price"], DailyChange = (decimal?)quote["dailyChange"] ?? 0 };
        }
    }

    public class BlockchainServer : IBlockchainApi
    {
        private readonly string _networkFilePath;

        public BlockchainServer(string networkFilePath)
        {
            _networkFilePath = networkFilePath;
        }

        public async Task<decimal> GetBalanceAsync(string address)
        {
            var root = Read();
            await Task.Delay((int?)root["latencyMs"] ?? 0);
            return Balance(root, address);
        }

        public Task<IReadOnlyList<Baker>> GetBakersAsync() =>
            Task.FromResult<IReadOnlyList<Baker>>(Bakers(Read()).ToList());

        public Task<Baker> GetDelegateAsync(string address)
        {
            var root = Read();
            var bakerAddress = (string)root["delegates"]?[address];
            return Task.FromResult(Bakers(root).FirstOrDefault(b => b.Address == bakerAddress));
        }

        public Task DelegateAsync(string address, string bakerAddress)
        {
            var root = Read();
            if (Balance(root, address) <= 0)
                throw new InvalidOperationException($"{address} has no funds to pay the operation fee.");
            if (bakerAddress != null && Bakers(root).All(b => b.Address != bakerAddress))
                throw new InvalidOperationException($"{bakerAddress} is not a baker.");

            var delegates = root["delegates"]?.AsObject() ?? new JsonObject();
            root["delegates"] = delegates;
            delegates.Remove(address);
            if (bakerAddress != null)
                delegates[address] = bakerAddress;

            File.WriteAllText(_networkFilePath, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            return Task.CompletedTask;
        }

        private JsonNode Read() => JsonNode.Parse(File.ReadAllText(_networkFilePath));

        private static decimal Balance(JsonNode root, string address) => (decimal?)root["balances"]?[address] ?? 0;

        private static IEnumerable<Baker> Bakers(JsonNode root) =>
            root["bakers"]?.AsArray().Select(b => new Baker { Address = (string)b["address"], Name = (string)b["name"] })
            ?? Enumerable.Empty<Baker>();
    }
}
