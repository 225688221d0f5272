/*
 * Declares a command that can be asked whether it may run, then run, with a sender and
 * CommandEventArgs, and that raises an event when that answer changes.
 */
using System;

namespace Tizen.TV.Service.Flux.SAF
{
	public interface ICommand
	{
		bool CanExecute(Object sender, CommandEventArgs args);

		void Execute(Object sender, CommandEventArgs args);

		event EventHandler CanExecuteChanged;
	}
}
