/*
 * Declares delegate types for generic events, task completion and single-argument callbacks.
 */
using System.Threading.Tasks;

namespace Tizen.TV.Service.Flux.SAF
{
	public delegate void SAFEventHandler<TEventArgs>(object sender, TEventArgs e);

	public delegate void TaskFinish(Task task);

	public delegate void _EventHandler(object para);
}
