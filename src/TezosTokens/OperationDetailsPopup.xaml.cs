using System;
using System.Windows.Input;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace brilenix.Views.TezosTokens
{
    /// <summary>
    /// An operation's link to the block explorer, and a button that opens it.
    /// </summary>
    public partial class OperationDetailsPopup : PopupPage
    {
        public OperationDetailsPopup(string blockExplorerUri)
        {
            InitializeComponent();

            BlockExplorerUri = blockExplorerUri;
            OpenCommand = new Command(() => Device.OpenUri(new Uri(blockExplorerUri)));
            BindingContext = this;
        }

        public string BlockExplorerUri { get; }

        public ICommand OpenCommand { get; }
    }
}
