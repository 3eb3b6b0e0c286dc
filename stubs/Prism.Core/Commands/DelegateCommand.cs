// Stands in for Prism.Commands.DelegateCommand and DelegateCommand<T>: ICommands that run a handler.
using System.Windows.Input;

namespace Prism.Commands;

public class DelegateCommand(Action executeMethod) : ICommand
{
    /// <summary>
    /// Handlers are dropped; Prism's raises this on RaiseCanExecuteChanged.
    /// </summary>
    public event EventHandler? CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object? parameter) => true;

    public void Execute(object? parameter) => executeMethod();
}

public class DelegateCommand<T>(Action<T> executeMethod) : ICommand
{
    public event EventHandler? CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object? parameter) => true;

    public void Execute(object? parameter) => executeMethod((T)parameter!);
}
