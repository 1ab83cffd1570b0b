/*
 * A page whose XAML bindings resolve against the view model passed to its constructor, with a
 * template that shows each bound item as an indented bullet line.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using brilenix.ViewModels.DappsViewModels;

namespace brilenix.Views.Dapps
{
    public partial class DappInfoPage : ContentPage
    {
        public DappInfoPage(DappInfoViewModel dappInfoViewModel)
        {
            InitializeComponent();

            BindingContext = dappInfoViewModel;
        }

        /// <summary>
        /// Each access of this property builds a new DataTemplate.
        /// </summary>
        private DataTemplate BulletItemTemplate => new DataTemplate(() =>
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                LineHeight = 1.25
            };
            // A dynamic resource lets the label pick up the style again if it changes at runtime.
            label.SetDynamicResource(VisualElement.StyleProperty, "MainTextH5");

            var itemSpan = new Span();
            // The "." path binds the span to the whole item, so "Fast" shows as "  • Fast".
            itemSpan.SetBinding(Span.TextProperty, ".");

            label.FormattedText = new FormattedString
            {
                Spans =
                {
                    new Span { Text = "  •" },
                    new Span { Text = " " },
                    itemSpan
                }
            };

            return label;
        });
    }
}
