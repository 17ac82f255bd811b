/*
 * Wraps a parameterless action and an optional availability check as a WPF command, and exposes a
 * Reason text for data binding to show while the command is disabled. CanExecute runs the check
 * and caches the outcome in canExecute. It raises PropertyChanged for Reason only when that cached
 * value flips, so Reason follows the last query. Re-queries are driven by
 * CommandManager.RequerySuggested.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Renledex.Core
{
    [Serializable]
    public class RelayCommand : ICommand, INotifyPropertyChanged
    {
        public string baseReason;

        /// <summary>
        /// Cached result of the last CanExecute call; it is false until the first call, so Reason
        /// returns baseReason before any query.
        /// </summary>
        private bool canExecute;
        private readonly Func<bool> canExecuteEvaluator;

        readonly Action methodToExecute;

        public event PropertyChangedEventHandler PropertyChanged;

        public RelayCommand(Action methodToExecute, Func<bool> canExecuteEvaluator, string failureReason)
        {
            this.methodToExecute = methodToExecute;
            this.canExecuteEvaluator = canExecuteEvaluator;
            baseReason = failureReason;
        }

        public RelayCommand(Action methodToExecute, Func<bool> canExecuteEvaluator) {
            this.methodToExecute = methodToExecute;
            this.canExecuteEvaluator = canExecuteEvaluator;
        }

        /// <summary>
        /// With no evaluator, CanExecute always reports true.
        /// </summary>
        public RelayCommand(Action methodToExecute)
            : this(methodToExecute, null) { }

        /// <summary>
        /// Text is shown only while the cached state is false; this constructor path leaves
        /// baseReason null.
        /// </summary>
        public string Reason { get { return !canExecute ? baseReason : null; } }

        /// <summary>
        /// Subscriptions go straight to CommandManager.RequerySuggested, so the UI re-polls
        /// CanExecute on its own triggers; this class never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            if (canExecuteEvaluator == null)
            {
                if (!canExecute)
                {
                    canExecute = true;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Reason"));
                    }
                }
                return true;
            }

            var result = canExecuteEvaluator.Invoke();
            if (canExecute != result)
            {
                canExecute = result;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Reason"));
                }
            }

            return result;
        }

        public void Execute(object parameter)
        {
            // The command parameter is ignored.
            methodToExecute.Invoke();
        }
    }
}
