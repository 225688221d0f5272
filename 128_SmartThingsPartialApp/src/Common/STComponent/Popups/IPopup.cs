/*
 * Contract for popups that can be shown and later closed.
 */
namespace SmartThingsPartialApp.Common.STComponent.Popups
{
    public interface IPopup
    {
        void Activate();
        void Deactivate();
    }
}
