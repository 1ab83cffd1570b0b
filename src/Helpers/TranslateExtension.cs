/*
 * Markup extension that turns a resource key into a binding to the localized string.
 */
using System;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace brilenix.Helpers
{
    /// <summary>
    /// {helpers:Translate Key}: a binding to the string that Resources/AppResources.resx holds under
    /// the key.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        private static readonly ResourceManager Strings =
            new ResourceManager("brilenix.Resources.AppResources", typeof(TranslateExtension).Assembly);

        public string Text { get; set; }

        /// <summary>
        /// ResourceManager.GetString returns null for an unknown key, so the key itself is shown
        /// instead, for example "Disconnect".
        /// </summary>
        public static string GetString(string key) => Strings.GetString(key) ?? key;

        /// <summary>
        /// Path "." on a string source yields that string, which is looked up only once.
        /// </summary>
        public BindingBase ProvideValue(IServiceProvider serviceProvider) =>
            new Binding(".", source: GetString(Text));

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
