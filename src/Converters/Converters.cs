/*
 * Binding converters that turn values into booleans, or flip booleans, for triggers and visibility
 * in XAML. Only InverseBoolConverter converts back. The others throw NotSupportedException, so
 * they suit one-way bindings only.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace brilenix.Converters
{
    public class NullToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    public class InverseBoolConverter : IValueConverter
    {
        /// <summary>
        /// Anything that is not boolean true, including null, converts to true. The same rule runs
        /// in reverse.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
    }

    public class AllTrueMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// A null array gives false. An empty array gives true, since All holds when there is
        /// nothing to check.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
            values != null && values.All(value => value is true);

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    public class StringToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Values that are not strings count as empty, so the number 5 gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            !string.IsNullOrEmpty(value as string);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    public class StringToBoolConverterInvert : IValueConverter
    {
        /// <summary>
        /// Null, empty and non-string values all give true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrEmpty(value as string);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    public class GreaterThanZeroConverter : IValueConverter
    {
        /// <summary>
        /// Converted with the invariant culture: the string "0.5" gives true, and a string that is
        /// not a number throws FormatException. Null gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value != null && System.Convert.ToDecimal(value, CultureInfo.InvariantCulture) > 0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    /// <summary>
    /// True when the value's text equals the converter parameter.
    /// </summary>
    public class EqualsConverter : IValueConverter
    {
        /// <summary>
        /// Compares text, so the integer 3 matches the parameter "3"; a null value with a null
        /// parameter also matches.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value?.ToString() == parameter?.ToString();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
