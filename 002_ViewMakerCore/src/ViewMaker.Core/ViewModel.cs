using System;
using System.ComponentModel;
using System.Windows.Input;

namespace ViewMaker.Core
{
    /// <summary>
    /// Base class of the view models: property change notification, commands and view commands.
    /// </summary>
    public class ViewModel : INotifyPropertyChanged, IViewCommand
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<ViewCommandEventArgs> ViewCommandNotified;

        /// <summary>
        /// Notifies the change of the named properties; no name (or null) means every property.
        /// </summary>
        protected void OnPropertyChanged(params string[] propertyNames)
        {
            var handler = PropertyChanged;
            if (handler == null) return;
            if (propertyNames == null || propertyNames.Length == 0)
            {
                handler(this, new PropertyChangedEventArgs(null));
                return;
            }
            foreach (var name in propertyNames)
                handler(this, new PropertyChangedEventArgs(name));
        }

        protected RelayCommand CreateCommand(Action action)
        {
            return CreateCommand(action, null);
        }

        protected RelayCommand CreateCommand(Action action, Predicate<object> canExecute)
        {
            return new RelayCommand(this, x => action(), canExecute);
        }

        protected RelayCommand CreateCommand(Action<object> action, Predicate<object> canExecute = null)
        {
            return new RelayCommand(this, action, canExecute);
        }

        /// <summary>
        /// Creates a command that raises the view command.
        /// </summary>
        protected RelayCommand CreateViewCommand(string command)
        {
            return CreateCommand(x => ExecuteViewCommand(command, x));
        }

        public void ExecuteViewCommand(string command, object parameter = null)
        {
            var handler = ViewCommandNotified;
            if (handler != null)
                handler(this, new ViewCommandEventArgs() { Command = command, Parameter = parameter });
        }

        protected internal virtual void OnCommandExecuting(ICommand command, object parameter)
        {
            ExecuteViewCommand(ViewCommands.BeginCommand);
        }

        protected internal virtual void OnCommandExecuted(ICommand command, Exception error)
        {
            ExecuteViewCommand(ViewCommands.EndCommand, error);
        }
    }
}

namespace ViewMaker
{
    /// <summary>
    /// The view model base under the name the applications use.
    /// </summary>
    public class ViewModelBase : ViewMaker.Core.ViewModel
    {
    }
}
