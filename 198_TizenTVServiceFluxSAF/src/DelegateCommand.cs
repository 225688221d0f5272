/*
 * Implements ICommand by forwarding to delegates. Execute calls the stored action if one is set,
 * and CanExecute asks an optional predicate, returning true when none is set.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.Flux.SAF
{
    public class DelegateCommand : ICommand
    {
        private Func<Object, bool> canExecute;
        private Action<Object, CommandEventArgs> execute = null;

        public DelegateCommand()
        {
        }

        public DelegateCommand(Action<Object, CommandEventArgs> _execute)
        {
            execute = _execute;
        }

        public bool CanExecute(Object sender, CommandEventArgs args)
        {
            if (CanExecuteFunc == null)
            {
                return true;
            }
            // The predicate receives only the CommandEventArgs and not the sender.
            return CanExecuteFunc(args);
        }

        public event EventHandler CanExecuteChanged;


        public void Execute(Object sender, CommandEventArgs args)
        {
            if (execute == null)
            {
                return;
            }
            execute(sender, args);
        }

        public Action<Object, CommandEventArgs> ExecuteAction
        {
            get
            {
                return execute;
            }
            set
            {
                execute = value;
            }
        }

        public Func<object, bool> CanExecuteFunc
        {
            get; set;
        }

        /// <summary>
        /// CanExecuteChanged is raised only here, with this command as sender and EventArgs.Empty,
        /// so callers invoke this after anything the predicate depends on changes.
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
