/*
 * Lets the user choose Bitcoin outputs of one currency from the account. Each OutputViewModel
 * carries one output and its own selection flag. AvailableOutputsViewModel keeps the full list in
 * AllOutputs and exposes Outputs: the rows whose address contains the search text, reordered by
 * the overridable Order. Toggling rows refreshes the counters through OnSelectionChanged, and
 * confirming broadcasts the currency and the selected outputs through MessagingCenter to whatever
 * subscribed. SelectOutputsViewModel adds sorting by amount or address in either direction and a
 * select-all switch kept in step with the rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Brilenix.Core;
using Brilenix.Wallet;
using Brilenix.Wallet.Abstract;
using brilenix.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace brilenix.ViewModels
{
    public class OutputViewModel : BaseViewModel
    {
        private bool _isSelected;

        public OutputViewModel(BitcoinOutput output, CurrencyConfig config, bool isSelected)
        {
            Output = output;
            Config = config;
            // Setting the field directly means construction raises no change event.
            _isSelected = isSelected;
        }

        public BitcoinOutput Output { get; }

        public CurrencyConfig Config { get; }

        public string Address => Output.Address;

        public decimal Balance => Output.Value;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }

    /// <summary>
    /// The Bitcoin outputs of a currency to choose from, found by their address. Confirm sends the
    /// choice as OutputsConfirmedMessage with the currency and the chosen outputs.
    /// </summary>
    public class AvailableOutputsViewModel : BaseViewModel
    {
        public const string OutputsConfirmedMessage = "OutputsConfirmed";

        private string _searchPattern;

        public AvailableOutputsViewModel(IAccount account, CurrencyConfig currency)
            : this(account, currency, Enumerable.Empty<BitcoinOutput>())
        {
        }

        protected AvailableOutputsViewModel(IAccount account, CurrencyConfig currency, IEnumerable<BitcoinOutput> selected)
        {
            Currency = currency;
            // selected.Contains uses the outputs' default equality, so a row starts selected when
            // the caller passes the same BitcoinOutput or one that compares equal.
            AllOutputs = account.GetOutputs(currency.Name)
                .Select(output => new OutputViewModel(output, currency, selected.Contains(output)))
                .ToList();
            SelectOutputCommand = new Command<OutputViewModel>(output =>
            {
                // Flipping the row raises only its own change, so the totals computed over
                // AllOutputs are refreshed separately.
                output.IsSelected = !output.IsSelected;
                OnSelectionChanged();
            });
            CopyCommand = new Command<OutputViewModel>(async output => await Clipboard.SetTextAsync(output.Address));
            ClearSearchAddressCommand = new Command(() => SearchPattern = string.Empty);
            // The payload is a new list of the selected rows in AllOutputs order, whatever the
            // current search or sort, so selected rows hidden by the search are sent too.
            ConfirmOutputsCommand = new Command(() => MessagingCenter.Send<object, (CurrencyConfig, List<BitcoinOutput>)>(
                this,
                OutputsConfirmedMessage,
                (Currency, AllOutputs.Where(output => output.IsSelected).Select(output => output.Output).ToList())));
            // Order is virtual, so a subclass override runs here before the subclass constructor
            // body. SelectOutputsViewModel's flags are still false at that point, which gives
            // amounts in descending order.
            ShowOutputs();
        }

        protected IReadOnlyList<OutputViewModel> AllOutputs { get; }

        public CurrencyConfig Currency { get; }

        public IReadOnlyList<OutputViewModel> Outputs { get; private set; }

        public string SearchPattern
        {
            get => _searchPattern;
            set
            {
                if (SetProperty(ref _searchPattern, value))
                    ShowOutputs();
            }
        }

        public string TotalSelectedString => string.Format(
            TranslateExtension.GetString("OutputsSelected"),
            AllOutputs.Count(output => output.IsSelected),
            AllOutputs.Count);

        public decimal SelectedFromBalance => AllOutputs.Where(output => output.IsSelected).Sum(output => output.Balance);

        public ICommand SelectOutputCommand { get; }

        public ICommand CopyCommand { get; }

        public ICommand ClearSearchAddressCommand { get; }

        public ICommand ConfirmOutputsCommand { get; }

        protected virtual IEnumerable<OutputViewModel> Order(IEnumerable<OutputViewModel> outputs) => outputs;

        protected void ShowOutputs()
        {
            // A null or empty pattern keeps every output; otherwise the match is a
            // case-insensitive substring, so "ab" matches an address containing "AB".
            Outputs = Order(AllOutputs.Where(output =>
                string.IsNullOrEmpty(SearchPattern) ||
                output.Address.Contains(SearchPattern, System.StringComparison.OrdinalIgnoreCase))).ToList();
            OnPropertyChanged(nameof(Outputs));
        }

        protected virtual void OnSelectionChanged()
        {
            OnPropertyChanged(nameof(TotalSelectedString));
            OnPropertyChanged(nameof(SelectedFromBalance));
        }
    }

    /// <summary>
    /// The outputs chosen to send from, sorted by amount or by address.
    /// </summary>
    public class SelectOutputsViewModel : AvailableOutputsViewModel
    {
        private bool _sortByAddress;
        private bool _sortIsAscending;
        private bool _selectAll;

        public SelectOutputsViewModel(IAccount account, CurrencyConfig currency, IEnumerable<BitcoinOutput> selected)
            : base(account, currency, selected)
        {
            // The switch starts on only when the preselection covers every output; with no outputs
            // it starts off.
            _selectAll = AllAreSelected;
            SelectAllCommand = new Command(() =>
            {
                // Copies the current SelectAll value onto every row, including those hidden by the
                // search.
                foreach (var output in AllOutputs)
                    output.IsSelected = SelectAll;
                OnSelectionChanged();
            });
            ChangeSortTypeCommand = new Command(() =>
            {
                _sortByAddress = !_sortByAddress;
                OnPropertyChanged(nameof(SortButtonName));
                ShowOutputs();
            });
            ChangeSortDirectionCommand = new Command(() =>
            {
                // SortIsAscending starts false, so the first press changes from descending to
                // ascending.
                SortIsAscending = !SortIsAscending;
                ShowOutputs();
            });
            SearchCommand = new Command(async () =>
                await Services.NavigationService.PushAsync(new Views.SearchOutputsPage(account, currency)));
        }

        public bool SelectAll
        {
            get => _selectAll;
            set => SetProperty(ref _selectAll, value);
        }

        public string SortButtonName => TranslateExtension.GetString(_sortByAddress ? "SortByAddress" : "SortByAmount");

        public bool SortIsAscending
        {
            get => _sortIsAscending;
            set => SetProperty(ref _sortIsAscending, value);
        }

        public ICommand SelectAllCommand { get; }

        public ICommand ChangeSortTypeCommand { get; }

        public ICommand ChangeSortDirectionCommand { get; }

        public ICommand SearchCommand { get; }

        private bool AllAreSelected => AllOutputs.Count > 0 && AllOutputs.All(output => output.IsSelected);

        protected override IEnumerable<OutputViewModel> Order(IEnumerable<OutputViewModel> outputs)
        {
            var sorted = _sortByAddress
                ? outputs.OrderBy(output => output.Address, System.StringComparer.Ordinal)
                : outputs.OrderBy(output => output.Balance);
            // Reversing puts the largest amount or the last address first, and ties come out in
            // reverse input order too.
            return SortIsAscending ? sorted : sorted.Reverse();
        }

        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();
            // The switch stays on only while every row is selected, so deselecting one row turns
            // it off. Setting SelectAll here doesn't touch the rows, because only SelectAllCommand
            // copies its value to them.
            SelectAll = AllAreSelected;
        }
    }
}
