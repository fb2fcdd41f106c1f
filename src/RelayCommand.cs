using System;
using System.Windows.Input;

namespace HelpSystem.Command
{
	/// <summary>
	/// A command built from an action and an optional test. CanExecuteChanged goes through
	/// CommandManager.RequerySuggested, so bound buttons enable and disable as the state changes.
	/// </summary>
	public class RelayCommand : ICommand
	{
		private readonly Action<object> m_Execute;
		private readonly Predicate<object> m_CanExecute;

		/// <summary>
		/// Without a test the command can always run.
		/// </summary>
		public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
		{
			m_Execute = execute;
			m_CanExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public bool CanExecute(object parameter)
		{
			return m_CanExecute == null || m_CanExecute(parameter);
		}

		public void Execute(object parameter)
		{
			m_Execute(parameter);
		}
	}
}
