/*
 * Builds a portfolio page's view tree in code: a full-size list of currencies whose header holds
 * the balance, three round action buttons and an assets title, with a restoring bar pinned over
 * its bottom edge. Helper methods build the round buttons and their captions, turn translation
 * keys into bindings, and look up theme resources.
 */
using System.Collections.Generic;
using brilenix.Converters;
using brilenix.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Views
{
    public partial class Portfolio : ContentPage
    {
        /// <summary>
        /// Resources is replaced before any StaticResource lookup, so the converter is found here;
        /// any other key falls through to application resources.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "GreaterThanZeroConverter", new GreaterThanZeroConverter() }
            };

            SetBinding(Page.TitleProperty, Translate("PortfolioPageTitle"));
            this.SetOnAppTheme(
                VisualElement.BackgroundColorProperty,
                StaticResource("MainBackgroundColor"),
                StaticResource("MainBackgroundColorDark"));

            var rootLayout = new AbsoluteLayout();

            // currencies list
            var listView = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                SelectionMode = ListViewSelectionMode.Single,
                Footer = ""
            };
            AbsoluteLayout.SetLayoutBounds(listView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(listView, AbsoluteLayoutFlags.All);
            listView.SetBinding(ListView.ItemsSourceProperty, "UserCurrencies");
            listView.SetOnAppTheme(
                ListView.SeparatorColorProperty,
                StaticResource("ListViewSeparatorColor"),
                StaticResource("ListViewSeparatorColorDark"));
            listView.SetBinding(ListView.SelectedItemProperty, new Binding("SelectedCurrency", BindingMode.TwoWay));

            // header
            var header = new StackLayout();

            var balanceTitle = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(16, 56, 16, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var balanceTitleTap = new TapGestureRecognizer();
            balanceTitleTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowAvailableAmountCommand");
            balanceTitle.GestureRecognizers.Add(balanceTitleTap);

            var availableBalanceLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            availableBalanceLabel.SetBinding(Label.TextProperty, Translate("AvailableBalance"));
            availableBalanceLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH5");
            balanceTitle.Children.Add(availableBalanceLabel);

            balanceTitle.Children.Add(new Image
            {
                Source = "ic_question",
                WidthRequest = 12,
                HeightRequest = 12
            });
            header.Children.Add(balanceTitle);

            var amountLabel = new Label
            {
                Margin = new Thickness(16, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            amountLabel.SetBinding(Label.TextProperty, new Binding("AvailableAmountInBase", stringFormat: "${0:f2}"));
            amountLabel.SetDynamicResource(VisualElement.StyleProperty, "MainTextH1");
            var amountTap = new TapGestureRecognizer();
            amountTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowAvailableAmountCommand");
            amountLabel.GestureRecognizers.Add(amountTap);
            header.Children.Add(amountLabel);

            // send / receive / exchange buttons
            var buttonsGrid = new Grid
            {
                RowSpacing = 4,
                ColumnSpacing = 24,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(16, 24)
            };
            buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var sendButton = CreateRoundButton(21, "ic_send", "SendCommand",
                "MainButtonBackgroundColor", "MainButtonBackgroundColorDark");
            buttonsGrid.Children.Add(sendButton, 0, 0);
            buttonsGrid.Children.Add(CreateButtonCaption("SendButton"), 0, 1);

            var receiveButton = CreateRoundButton(21, "ic_receive", "ReceiveCommand",
                "MainButtonBackgroundColor", "MainButtonBackgroundColorDark");
            buttonsGrid.Children.Add(receiveButton, 1, 0);
            buttonsGrid.Children.Add(CreateButtonCaption("ReceiveButton"), 1, 1);

            var exchangeButton = CreateRoundButton(19, "ic_exchange__white", "ExchangeCommand",
                "HighlightingButtonBackgroundColor", "HighlightingButtonBackgroundColorDark");
            buttonsGrid.Children.Add(exchangeButton, 2, 0);
            buttonsGrid.Children.Add(CreateButtonCaption("ExchangeButton"), 2, 1);

            header.Children.Add(buttonsGrid);

            // coins and tokens title
            var assetsTitle = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            var coinsAndTokensLabel = new Label
            {
                Margin = new Thickness(16, 14),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            coinsAndTokensLabel.SetBinding(Label.TextProperty, Translate("CoinsAndTokens"));
            coinsAndTokensLabel.SetDynamicResource(VisualElement.StyleProperty, "AdditionalTextH4");
            assetsTitle.Children.Add(coinsAndTokensLabel);

            var filtersImage = new Image
            {
                Source = "ic_filters",
                Margin = new Thickness(20, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 16,
                WidthRequest = 16
            };
            var filtersTap = new TapGestureRecognizer();
            filtersTap.SetBinding(TapGestureRecognizer.CommandProperty, "ManageAssetsCommand");
            filtersImage.GestureRecognizers.Add(filtersTap);
            assetsTitle.Children.Add(filtersImage);
            header.Children.Add(assetsTitle);

            var separator = new StackLayout
            {
                Margin = new Thickness(16, 0, 0, 0)
            };
            separator.SetDynamicResource(VisualElement.StyleProperty, "SeparatorStyle");
            header.Children.Add(separator);

            listView.Header = header;

            // item template
            var templateLoader = new ItemTemplateLoader { root = this };
            listView.ItemTemplate = new DataTemplate(templateLoader.LoadDataTemplate);

            rootLayout.Children.Add(listView);

            // restoring snack bar
            var restoringBar = new StackLayout
            {
                Spacing = 0
            };
            AbsoluteLayout.SetLayoutBounds(restoringBar, new Rectangle(0, 1, 1, 56));
            AbsoluteLayout.SetLayoutFlags(restoringBar, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            restoringBar.SetBinding(VisualElement.IsVisibleProperty, "IsRestoring");

            var restoringFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 4f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                HeightRequest = 48,
                Margin = new Thickness(16, 0)
            };
            restoringFrame.SetOnAppTheme(
                VisualElement.BackgroundColorProperty,
                StaticResource("RegularSnackBarBgColor"),
                StaticResource("RegularSnackBarBgColorDark"));

            var restoringGrid = new Grid
            {
                Padding = new Thickness(20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 27,
                RowSpacing = 0
            };
            restoringGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(48) });
            restoringGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            restoringGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });

            var restoringLabel = new Label
            {
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            restoringLabel.SetOnAppTheme(
                Label.TextColorProperty,
                StaticResource("RegularSnackBarTextColor"),
                StaticResource("RegularSnackBarTextColorDark"));
            restoringLabel.SetOnAppTheme(
                Label.FontFamilyProperty,
                StaticResource("MediumFont"),
                StaticResource("RegularFont"));
            var restoringSpan = new Span();
            restoringSpan.SetBinding(Span.TextProperty, Translate("RestoringWallet"));
            var restoringText = new FormattedString();
            restoringText.Spans.Add(restoringSpan);
            restoringText.Spans.Add(new Span { Text = "..." });
            restoringLabel.FormattedText = restoringText;
            restoringGrid.Children.Add(restoringLabel, 0, 0);

            var hideLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 17,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            hideLabel.SetBinding(Label.TextProperty, Translate("HideButton"));
            hideLabel.SetOnAppTheme(
                Label.TextColorProperty,
                StaticResource("RegularSnackBarTextColor"),
                StaticResource("RegularSnackBarTextColorDark"));
            hideLabel.SetOnAppTheme(
                Label.FontFamilyProperty,
                StaticResource("MediumFont"),
                StaticResource("RegularFont"));
            var hideTap = new TapGestureRecognizer();
            hideTap.SetBinding(TapGestureRecognizer.CommandProperty, "HideRestoringCommand");
            hideLabel.GestureRecognizers.Add(hideTap);
            restoringGrid.Children.Add(hideLabel, 1, 0);

            restoringFrame.Content = restoringGrid;
            restoringBar.Children.Add(restoringFrame);
            rootLayout.Children.Add(restoringBar);

            Content = rootLayout;
        }

        /// <summary>
        /// The 56 by 56 size with corner radius 28 makes a circle; padding insets the icon, so 21
        /// leaves a 14-unit icon area.
        /// </summary>
        private ImageButton CreateRoundButton(
            double padding,
            string icon,
            string commandPath,
            string backgroundKey,
            string backgroundDarkKey)
        {
            var button = new ImageButton
            {
                Padding = new Thickness(padding),
                Margin = new Thickness(0),
                CornerRadius = 28,
                HeightRequest = 56,
                WidthRequest = 56,
                HorizontalOptions = LayoutOptions.Center
            };
            button.SetOnAppTheme(
                VisualElement.BackgroundColorProperty,
                StaticResource(backgroundKey),
                StaticResource(backgroundDarkKey));
            button.SetBinding(ImageButton.CommandProperty, commandPath);
            button.Source = icon;
            return button;
        }

        private static Label CreateButtonCaption(string textKey)
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0)
            };
            label.SetBinding(Label.TextProperty, Translate(textKey));
            label.SetDynamicResource(VisualElement.StyleProperty, "MainTextH5");
            return label;
        }

        private static BindingBase Translate(string key)
        {
            return new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private object StaticResource(string key)
        {
            // Page resources are checked before application resources, so a key defined in both
            // resolves to the page's value.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // A missing key throws while the page is being built instead of leaving the property
            // unset.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
