using System;
using System.Windows.Input;

namespace ViewMaker.Core {
	#region RelayCommand
	/// <summary>
	/// A command whose sole purpose is to 
	/// relay its functionality to other
	/// objects by invoking delegates. The
	/// default return value for the CanExecute
	/// method is 'true'.
	/// </summary>
	public class RelayCommand : ICommand {
		#region Fields

		readonly Action<object> _action;
		readonly Predicate<object> _canExecute;

		/// <summary>
		/// Optional. When set, it is told before and after every Execute, and it receives any
		/// exception the action throws.
		/// </summary>
		readonly ViewModel _vm;

		#endregion // Fields

		public RelayCommand(ViewModel vm, Action<object> action, Predicate<object> canExecute = null)
			: this(action, canExecute) {
			_vm = vm;
		}
		#region Constructors

		/// <summary>
		/// Creates a new command.
		/// </summary>
		/// <param name="action">The execution logic.</param>
		/// <param name="canExecute">The execution status logic.</param>
		public RelayCommand(Action<object> action, Predicate<object> canExecute = null) {
			if (action == null) throw new ArgumentNullException("action");
			_action = action;

			_canExecute = canExecute;
		}

		#endregion // Constructors

		#region ICommand Members

		public bool CanExecute(object parameter) { return _canExecute == null || _canExecute(parameter); }

		/// <summary>
		/// Forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own
		/// input events and nothing here raises it.
		/// </summary>
		public event EventHandler CanExecuteChanged {
			add { CommandManager.RequerySuggested += value;}
			remove { CommandManager.RequerySuggested -= value; }
		}

		/// <summary>
		/// OnCommandExecuted always runs, with the error or null. With a view model the exception
		/// is handed over instead of rethrown. Without one, it propagates.
		/// </summary>
		public void Execute(object parameter) {
			Exception error = null;
			try {

				if (_vm != null) _vm.OnCommandExecuting(this, parameter);
				_action(parameter);
			} catch (Exception e) {
				if (_vm == null) throw;
				error = e;
			} finally {
				if (_vm != null) _vm.OnCommandExecuted(this, error);
			}
		}
		#endregion // ICommand Members
	}
	#endregion // RelayCommand
}
