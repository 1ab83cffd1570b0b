/*
 * Builds the output selection page in code: header controls, outputs list, and footer with totals
 * and confirm.
 */
using brilenix.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using InputCheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace brilenix.Views
{
    public partial class SelectOutputsPage : ContentPage
    {
        /// <summary>
        /// Registers this page as BindingContextPage and assigns ItemsListView; the constructor's
        /// template needs both.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("BindingContextPage", this);
            if (StyleId == null)
                StyleId = "BindingContextPage";
            BindingContextPage = this;

            SetDynamicResource(StyleProperty, "MainBackgroundStyle");

            var searchItem = new ToolbarItem
            {
                IconImageSource = ImageSource.FromFile("ic_search"),
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            searchItem.SetBinding(MenuItem.CommandProperty, "SearchCommand");
            ToolbarItems.Add(searchItem);

            var titleLabel = new Label
            {
                Padding = new Thickness(16, 32, 16, 16)
            };
            titleLabel.SetBinding(Label.TextProperty, Translate("SendFrom"));
            titleLabel.SetDynamicResource(StyleProperty, "MainTextH1");

            var selectAllCheckBox = new InputCheckBox
            {
                BoxSizeRequest = 18,
                Type = InputCheckBox.CheckType.Material
            };
            selectAllCheckBox.SetBinding(InputCheckBox.TextProperty, Translate("SelectAll"));
            selectAllCheckBox.SetValue(InputCheckBox.TextFontSizeProperty, 16d);
            selectAllCheckBox.SetBinding(InputCheckBox.IsCheckedProperty, "SelectAll", BindingMode.TwoWay);
            selectAllCheckBox.SetBinding(InputCheckBox.CheckChangedCommandProperty, "SelectAllCommand", BindingMode.TwoWay);
            SetThemeResource(selectAllCheckBox, InputCheckBox.ColorProperty, "CheckBoxBackgroundColor", "CheckBoxBackgroundColorDark");
            SetThemeResource(selectAllCheckBox, InputCheckBox.IconColorProperty, "CheckBoxIconColor", "CheckBoxIconColorDark");
            SetThemeResource(selectAllCheckBox, InputCheckBox.TextColorProperty, "MainTextColor", "MainTextColorDark");

            var sortTypeButton = new Button
            {
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.End,
                CornerRadius = 16,
                FontSize = 14,
                Padding = new Thickness(14, 6),
                Margin = new Thickness(0, 10),
                TextTransform = TextTransform.Lowercase
            };
            SetThemeResource(sortTypeButton, Button.TextColorProperty, "ActionBarButtonTextColor", "ActionBarButtonTextColorDark");
            SetThemeResource(sortTypeButton, BackgroundColorProperty, "ActionBarButtonBackgroundColor", "ActionBarButtonBackgroundColorDark");
            sortTypeButton.SetBinding(Button.TextProperty, "SortButtonName");
            sortTypeButton.SetDynamicResource(Button.FontFamilyProperty, "RegularFont");
            sortTypeButton.SetBinding(Button.CommandProperty, "ChangeSortTypeCommand");

            var sortDirectionButton = new ImageButton
            {
                Padding = new Thickness(6),
                Margin = new Thickness(0, 10),
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 32,
                WidthRequest = 32,
                CornerRadius = 16
            };
            SetThemeResource(sortDirectionButton, BackgroundColorProperty, "ActionBarButtonBackgroundColor", "ActionBarButtonBackgroundColorDark");
            sortDirectionButton.SetBinding(ImageButton.CommandProperty, "ChangeSortDirectionCommand");

            var ascendingTrigger = new DataTrigger(typeof(ImageButton))
            {
                Binding = new Binding("SortIsAscending"),
                Value = "True"
            };
            ascendingTrigger.Setters.Add(new Setter
            {
                Property = ImageButton.SourceProperty,
                Value = ImageSource.FromFile("ic_sort__down")
            });
            sortDirectionButton.Triggers.Add(ascendingTrigger);

            var descendingTrigger = new DataTrigger(typeof(ImageButton))
            {
                Binding = new Binding("SortIsAscending"),
                Value = "False"
            };
            descendingTrigger.Setters.Add(new Setter
            {
                Property = ImageButton.SourceProperty,
                Value = ImageSource.FromFile("ic_sort__up")
            });
            sortDirectionButton.Triggers.Add(descendingTrigger);

            var sortLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            sortLayout.Children.Add(sortTypeButton);
            sortLayout.Children.Add(sortDirectionButton);

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 0),
                Spacing = 12
            };
            headerLayout.Children.Add(selectAllCheckBox);
            headerLayout.Children.Add(sortLayout);

            var headerSeparator = new StackLayout();
            headerSeparator.SetDynamicResource(StyleProperty, "SeparatorStyle");

            var outputsListView = new ListView
            {
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Footer = ""
            };
            ItemsListView = outputsListView;
            outputsListView.SetBinding(ListView.ItemsSourceProperty, "Outputs");
            SetThemeResource(outputsListView, BackgroundColorProperty, "MainBackgroundColor", "MainBackgroundColorDark");

            var outputsLayout = new StackLayout
            {
                Spacing = 6
            };
            outputsLayout.Children.Add(headerLayout);
            outputsLayout.Children.Add(headerSeparator);
            outputsLayout.Children.Add(outputsListView);

            var footerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.EndAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            SetThemeResource(footerGrid, BackgroundColorProperty, "ButtonContainerColor", "ButtonContainerColorDark");
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(36) });
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(36) });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

            var footerSeparator = new StackLayout();
            footerSeparator.SetDynamicResource(StyleProperty, "SeparatorStyle");
            Grid.SetColumnSpan(footerSeparator, 2);
            footerGrid.Children.Add(footerSeparator);

            var confirmButton = new Button
            {
                Margin = new Thickness(16, 14),
                CornerRadius = 22,
                FontSize = 17,
                HeightRequest = 44,
                TextTransform = TextTransform.None,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRowSpan(confirmButton, 2);
            Grid.SetRow(confirmButton, 1);
            confirmButton.SetBinding(Button.TextProperty, Translate("ConfirmButton"));
            SetThemeResource(confirmButton, BackgroundColorProperty, "MainButtonBackgroundColor", "MainButtonBackgroundColorDark");
            SetThemeResource(confirmButton, Button.TextColorProperty, "MainButtonTextColor", "MainButtonTextColorDark");
            confirmButton.SetDynamicResource(Button.FontFamilyProperty, "RegularFont");
            confirmButton.SetBinding(Button.CommandProperty, "ConfirmOutputsCommand");
            footerGrid.Children.Add(confirmButton);

            var selectedCountLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.End
            };
            Grid.SetColumn(selectedCountLabel, 1);
            Grid.SetRow(selectedCountLabel, 1);
            selectedCountLabel.SetBinding(Label.TextProperty, "TotalSelectedString");
            selectedCountLabel.SetDynamicResource(StyleProperty, "AdditionalTextH6");
            footerGrid.Children.Add(selectedCountLabel);

            var totalLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(totalLabel, 1);
            Grid.SetRow(totalLabel, 2);
            totalLabel.SetDynamicResource(StyleProperty, "AdditionalTextH6");

            var totalText = new FormattedString();
            var totalCaptionSpan = new Span();
            totalCaptionSpan.SetBinding(Span.TextProperty, Translate("Total"));
            totalText.Spans.Add(totalCaptionSpan);
            totalText.Spans.Add(new Span { Text = " " });
            var balanceSpan = new Span();
            balanceSpan.SetBinding(Span.TextProperty, "SelectedFromBalance");
            totalText.Spans.Add(balanceSpan);
            totalText.Spans.Add(new Span { Text = " " });
            var currencySpan = new Span();
            currencySpan.SetBinding(Span.TextProperty, "Currency.Name");
            totalText.Spans.Add(currencySpan);
            totalLabel.FormattedText = totalText;
            footerGrid.Children.Add(totalLabel);

            var mainLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainLayout.Children.Add(titleLabel);
            mainLayout.Children.Add(outputsLayout);
            mainLayout.Children.Add(footerGrid);

            var rootLayout = new StackLayout();
            rootLayout.Children.Add(mainLayout);

            Content = rootLayout;
        }

        private static BindingBase Translate(string key)
        {
            return new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private static void SetThemeResource(BindableObject target, BindableProperty property, string lightKey, string darkKey)
        {
            target.SetOnAppTheme<object>(
                property,
                Application.Current.Resources[lightKey],
                Application.Current.Resources[darkKey]);
        }
    }
}
