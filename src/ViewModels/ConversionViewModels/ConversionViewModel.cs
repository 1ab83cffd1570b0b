/*
 * Turns the account's swaps into day groups for a list. Swaps are sorted newest first and then
 * grouped by the date part of their time. Each one becomes a SwapViewModel that copies its
 * amounts, state and currency codes, with names looked up from the account.
 */
using System.Collections.Generic;
using System.Linq;
using Brilenix.Wallet;
using Brilenix.Wallet.Abstract;

namespace brilenix.ViewModels.ConversionViewModels
{
    /// <summary>
    /// The wallet's swaps grouped by day, newest first.
    /// </summary>
    public class ConversionViewModel : BaseViewModel
    {
        public ConversionViewModel(IAccount account)
        {
            // Sorting before GroupBy matters, because GroupBy keeps first-appearance order: days
            // come newest first and each day's swaps stay newest first.
            Groups = account.Swaps
                .OrderByDescending(swap => swap.Time)
                .GroupBy(swap => swap.Time.Date)
                .Select(day => new Grouping<SwapViewModel>(day.Key, day.Select(swap => new SwapViewModel(account, swap))))
                .ToList();
        }

        public IReadOnlyList<Grouping<SwapViewModel>> Groups { get; }
    }

    public class SwapViewModel
    {
        public SwapViewModel(IAccount account, Swap swap)
        {
            FromCurrencyCode = swap.FromCurrency;
            // A code with no currency in the account is shown as the name itself.
            FromCurrencyName = account.GetCurrency(swap.FromCurrency)?.Description ?? swap.FromCurrency;
            FromAmount = swap.FromAmount;
            ToCurrencyCode = swap.ToCurrency;
            ToCurrencyName = account.GetCurrency(swap.ToCurrency)?.Description ?? swap.ToCurrency;
            ToAmount = swap.ToAmount;
            State = swap.State;
        }

        public string FromCurrencyCode { get; }

        public string FromCurrencyName { get; }

        public decimal FromAmount { get; }

        public string ToCurrencyCode { get; }

        public string ToCurrencyName { get; }

        public decimal ToAmount { get; }

        /// <summary>
        /// Completed, In Progress, Canceled, Refunded or Unsettled.
        /// </summary>
        public string State { get; }
    }
}
