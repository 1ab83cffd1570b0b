// Stand-in for Plugin.InputKit (not served): a check box drawn as a label "[x] Text" or "[ ] Text";
// a tap toggles it when it is enabled and then runs CheckChangedCommand.
using System.Windows.Input;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class CheckBox : ContentView
    {
        public enum CheckType
        {
            Material
        }

        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
            nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).UpdateLabel());

        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(CheckBox),
            propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).UpdateLabel());

        /// <summary>
        /// Font size, colors, box size and type are stored but never applied to the label here,
        /// unlike InputKit, which styles its box and text with them.
        /// </summary>
        public static readonly BindableProperty TextFontSizeProperty =
            BindableProperty.Create(nameof(TextFontSize), typeof(double), typeof(CheckBox), 14d);

        public static readonly BindableProperty CheckChangedCommandProperty =
            BindableProperty.Create(nameof(CheckChangedCommand), typeof(ICommand), typeof(CheckBox));

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(CheckBox), Color.Default);

        public static readonly BindableProperty IconColorProperty =
            BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(CheckBox), Color.Default);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CheckBox), Color.Default);

        private readonly Label _label = new Label();

        public CheckBox()
        {
            Content = _label;
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Toggle) });
            UpdateLabel();
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public double TextFontSize
        {
            get => (double)GetValue(TextFontSizeProperty);
            set => SetValue(TextFontSizeProperty, value);
        }

        public ICommand CheckChangedCommand
        {
            get => (ICommand)GetValue(CheckChangedCommandProperty);
            set => SetValue(CheckChangedCommandProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public double BoxSizeRequest { get; set; }

        public CheckType Type { get; set; }

        private void Toggle()
        {
            if (!IsEnabled)
                return;

            IsChecked = !IsChecked;
            CheckChangedCommand?.Execute(IsChecked);
        }

        /// <summary>
        /// This stub shows the box as bracket text, unlike InputKit, which draws a box icon beside
        /// the text.
        /// </summary>
        private void UpdateLabel()
        {
            _label.Text = (IsChecked ? "[x]" : "[ ]") + (string.IsNullOrEmpty(Text) ? "" : " " + Text);
        }
    }
}
