// Stand-in for DevExpress MVVM: only the members CallaDor calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace DevExpress.Mvvm
{
    /// <summary>
    /// Property storage with change notification; the constructor runs the runtime initialisation.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ViewModelBase()
        {
            // Design mode is never detected here, so OnInitializeInDesignMode is never called;
            // DevExpress calls it instead of OnInitializeInRuntime when running inside a designer.
            OnInitializeInRuntime();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnInitializeInDesignMode()
        {
        }

        protected virtual void OnInitializeInRuntime()
        {
        }

        protected T GetProperty<T>(Expression<Func<T>> expression)
        {
            object value;
            return values.TryGetValue(NameOf(expression), out value) ? (T)value : default(T);
        }

        protected bool SetProperty<T>(Expression<Func<T>> expression, T value)
        {
            var name = NameOf(expression);
            if (Equals(GetProperty(expression), value))
                return false;
            values[name] = value;
            RaisePropertyChanged(name);
            return true;
        }

        protected bool SetProperty<T>(ref T storage, T value, string propertyName)
        {
            if (Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        private void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private static string NameOf<T>(Expression<Func<T>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }
    }
}
