/*
 * Contract for a popup that exposes only a parameterless Show method.
 */
namespace CameraLauncher.src.Presenter.Popup
{
    internal interface IPopup
    {
        void Show();
    }
}
