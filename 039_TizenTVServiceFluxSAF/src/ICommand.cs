using System;


namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// Both checks take the sender and command arguments; raise CanExecuteChanged when CanExecute's
    /// answer may differ.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// An interface defines event: CanExecuteChanged
        /// </summary>
        event EventHandler CanExecuteChanged;

        /// <summary>
        /// An interface defines function: CanExecute
        /// </summary>
        bool CanExecute(object sender, CommandEventArgs args);

        /// <summary>
        /// An interface defines function: Execute
        /// </summary>
        void Execute(object sender, CommandEventArgs args);

    }
}
