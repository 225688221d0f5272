/*
 * Contract for objects notified when their window gains or loses focus.
 */
namespace Tizen.TV.Service.Flux.SAF
{
	public interface IWindow
	{
		void OnWindowFocusIn();
		void OnWindowFocusOut();
	}
}
