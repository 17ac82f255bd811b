/*
 * A generic WPF command that runs a typed action and asks an optional predicate whether it may
 * run, keeping the last answer so a bound view can show why it can't. CanExecute casts the
 * parameter to T, stores the result and raises PropertyChanged for Reason whenever that result
 * flips. CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF's requery cycle
 * drives the CanExecute calls.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Renledex.Core
{
    public class RelayCommand<T> : System.Windows.Input.ICommand, System.ComponentModel.INotifyPropertyChanged
    {
        private System.Action<T> methodToExecute;
        private System.Func<T, bool> canExecuteEvaluator;
        public string baseReason;
        /// <summary>
        /// Starts false, so Reason returns baseReason until CanExecute has run and returned true.
        /// </summary>
        private bool canExecute = false;
        public string Reason
        {
            get
            {
                // Null while the command can run, so a bound label shows nothing; otherwise the
                // stored message, which stays null after the two-argument constructor.
                if (canExecute == true) return null;
                else return baseReason;
            }
        }

        public RelayCommand(System.Action<T> methodToExecute, System.Func<T, bool> canExecuteEvaluator, string failureReason)
        {
            this.baseReason = failureReason;
            this.methodToExecute = methodToExecute;
            this.canExecuteEvaluator = canExecuteEvaluator;
        }

        public RelayCommand(System.Action<T> methodToExecute, System.Func<T, bool> canExecuteEvaluator)
        {
            this.methodToExecute = methodToExecute;
            this.canExecuteEvaluator = canExecuteEvaluator;
        }

        /// <summary>
        /// Passes a null evaluator, which makes CanExecute always return true.
        /// </summary>
        public RelayCommand(System.Action<T> methodToExecute)
            : this(methodToExecute, null)
        {

        }

        public event System.EventHandler CanExecuteChanged
        {
            // Handlers are attached to the static RequerySuggested event and are not stored on
            // this instance.
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        private PropertyChangedEventHandler propertyChangedHandlers;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler, newhandler;
                // Compare-and-swap loop that retries the combine if another thread replaced the
                // list between the read and the write, so no subscription is lost.
                do
                {
                    handler = propertyChangedHandlers;
                    newhandler = (PropertyChangedEventHandler)System.Delegate.Combine(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref propertyChangedHandlers, newhandler, handler) != handler);
            }
            remove
            {
                PropertyChangedEventHandler handler, newhandler;
                do
                {
                    handler = propertyChangedHandlers;
                    newhandler = (PropertyChangedEventHandler)System.Delegate.Remove(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref propertyChangedHandlers, newhandler, handler) != handler);
            }
        }
        public bool CanExecute(object parameter)
        {
            if (this.canExecuteEvaluator == null)
            {
                if (this.canExecute == false)
                {
                    this.canExecute = true;
                    propertyChangedHandlers?.Invoke(this, new PropertyChangedEventArgs("Reason"));
                }
                return true;
            }

            // The cast throws when parameter isn't a T, and on null when T is a non-nullable value
            // type.
            bool result = this.canExecuteEvaluator.Invoke((T)parameter);
            // Raises the event only on a change: false then true raises one event, and a second
            // true raises none.
            if (this.canExecute != result)
            {
                this.canExecute = result;
                propertyChangedHandlers?.Invoke(this, new PropertyChangedEventArgs("Reason"));
            }
            return result;
        }

        public void Execute(object parameter)
        {
            // Does not check CanExecute first; it relies on the caller having done so.
            this.methodToExecute.Invoke((T)parameter);
        }
    }
}
