/*
 * Declares two callbacks, one for a window gaining focus and one for losing it.
 */
namespace Tizen.TV.Service.Flux.SAF
{
	public interface IWindow {
		void OnWindowFocusIn();
		void OnWindowFocusOut();
	}
}
