/*
 * Callback contract through which a screen effector reports that an animation finished or the wind
 * was removed.
 */
namespace Tizen.TV.ScreenOnScreen.ScreenEffector
{
    public interface IScreenEffector
    {
        void OnScreenEffectorEvent(ScreenEffectorEvent effectorEvent);
    }

    public enum ScreenEffectorEvent
    {
        ShowAnimationDone,
        HideAnimationDone,
        RemoveWind
    }
}
