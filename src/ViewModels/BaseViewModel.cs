using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace brilenix.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no name (null), every bound property is read again.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Takes the row picked in a list: clears the selection, so that the same row can be
        /// picked again, and hands the row on.
        /// </summary>
        protected void Pick<T>(ref T field, T value, Action<T> handOn, [CallerMemberName] string propertyName = null)
            where T : class
        {
            if (!SetProperty(ref field, value, propertyName) || value == null)
                return;

            SetProperty(ref field, null, propertyName);
            handOn(value);
        }
    }

    /// <summary>
    /// The items of one day in a grouped list; its header shows DateString.
    /// </summary>
    public class Grouping<T> : List<T>
    {
        public Grouping(DateTime date, IEnumerable<T> items)
            : base(items)
        {
            Date = date;
        }

        public DateTime Date { get; }

        public string DateString => Date.ToString("MMMM d, yyyy", CultureInfo.InvariantCulture);
    }
}
