/*
 * Builds a token's history from the account's operations and groups the first _shownCount of them
 * by calendar day. When more operations exist, a load-more row is appended to the last group.
 * Every Reload rebuilds the groups from the account; it runs on load-more and on TokenViewModel's
 * balance updates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brilenix.Core;
using Brilenix.Wallet;
using Brilenix.Wallet.Abstract;
using brilenix.Helpers;

namespace brilenix.ViewModels
{
    /// <summary>
    /// A token's operations grouped by day, a page at a time; while more remain, the last row
    /// loads the next page.
    /// </summary>
    public class TezosTokenAccountViewModel : BaseViewModel
    {
        public const int PageSize = 10;

        private readonly IAccount _account;
        private readonly CurrencyConfig _currency;
        /// <summary>
        /// Grows by PageSize on each load and is never reset, so a reload after an update keeps the
        /// pages already opened.
        /// </summary>
        private int _shownCount = PageSize;

        public TezosTokenAccountViewModel(IAccount account, CurrencyConfig currency)
        {
            _account = account;
            _currency = currency;
            Reload();
        }

        public IReadOnlyList<Grouping<object>> Operations { get; private set; }

        public void Reload()
        {
            var operations = _account.GetOperations(_currency.Name).ToList();
            var groups = GroupByDay(operations.Take(_shownCount), _currency);
            // More operations than _shownCount means at least ten were taken, so a last group
            // exists. Example: with 23 operations and _shownCount 20, twenty show plus the
            // load-more row; at 30, all 23 show without it.
            if (operations.Count > _shownCount)
                groups.Last().Add(new MoreTransactionsViewModel());

            Operations = groups;
            OnPropertyChanged(nameof(Operations));
        }

        public Task LoadMoreItemsAsync()
        {
            _shownCount += PageSize;
            Reload();
            // Reloads synchronously and returns an already completed task.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Groups by the date part of Time; GroupBy keeps the first-seen order of days and of
        /// operations within each day.
        /// </summary>
        public static List<Grouping<object>> GroupByDay(IEnumerable<Operation> operations, CurrencyConfig currency) =>
            operations
                .GroupBy(operation => operation.Time.Date)
                .Select(day => new Grouping<object>(
                    day.Key,
                    day.Select(operation => new TezosTokenAccountOperationViewModel(operation, currency))))
                .ToList();
    }

    public class TezosTokenAccountOperationViewModel
    {
        private readonly Operation _operation;

        public TezosTokenAccountOperationViewModel(Operation operation, CurrencyConfig currency)
        {
            _operation = operation;
            // With a null currency, null concatenation leaves just the operation id.
            BlockExplorerUri = currency?.Explorer + operation.Id;
        }

        public string Description => _operation.Description;

        public string Direction => _operation.Direction;

        public string Alias => _operation.Alias;

        public string State => _operation.State;

        public string BlockExplorerUri { get; }
    }

    /// <summary>
    /// The row that loads the next page of operations.
    /// </summary>
    public class MoreTransactionsViewModel
    {
        public string Description => TranslateExtension.GetString("MoreTransactions");
    }
}
