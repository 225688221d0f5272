/*
 * Wraps an action and an optional predicate as a command. Callers must check CanExecute
 * themselves, because Execute runs the action without consulting it.
 */
using System;

namespace Tizen.TV.Service.Flux.SAF
{
    public class DelegateCommand : ICommand
    {
        Func<object, bool> canExecute;
        Action<object, CommandEventArgs> execute = null;
        public DelegateCommand()
        {
        }
        public DelegateCommand(Action<object, CommandEventArgs> _execute)
        {
            execute = _execute;
        }
        public bool CanExecute(object sender, CommandEventArgs args)
        {
            // With no predicate every call is allowed. The predicate receives only args, not
            // sender.
            if (CanExecuteFunc == null)
                return true;
            else
                return CanExecuteFunc(args);
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object sender, CommandEventArgs args)
        {
            // A command built with the parameterless constructor does nothing until ExecuteAction
            // is set.
            if (execute == null)
                return;
            else
                execute(sender, args);
        }

        public Action<object, CommandEventArgs> ExecuteAction { get => execute; set => execute = value; }
        public Func<object, bool> CanExecuteFunc { get; set; }

        /// <summary>
        /// CanExecuteChanged is raised only here, not when CanExecuteFunc or ExecuteAction is
        /// reassigned.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }
    }

}
