/*
 * Defines a callback type that receives a Task and returns nothing.
 */
using System.Threading.Tasks;

namespace Tizen.TV.Service.Flux.SAF
{
	public delegate void TaskFinish(Task task);
}
