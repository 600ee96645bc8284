using System;
using System.Windows;
using System.Windows.Input;

namespace Scales.Wpf
{
    /// <summary>
    /// The command of the view models: runs the action; an exception from it is logged and shown to the user instead of reaching WPF.
    /// </summary>
    public class ExceptionHandlingRelayCommand : ExceptionHandlingRelayCommand<object>
    {
        public ExceptionHandlingRelayCommand(Action action) : base(parameter => action())
        {
        }
    }

    public class ExceptionHandlingRelayCommand<T> : ICommand
    {
        private readonly Action<T> _action;

        public ExceptionHandlingRelayCommand(Action<T> action)
        {
            _action = action;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            try
            {
                _action((T)parameter);
            }
            catch (Exception e)
            {
                Logger.WriteLog(e);
                ShowError(e);
            }
        }

        // Kept apart from Execute, so that a command whose action uses no WPF type runs without WPF.
        private static void ShowError(Exception e)
        {
            MessageBox.Show(e.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
