/*
 * Shows or hides the black window according to the NeedToShow flag of a
 * HandleBlackWindViewEventArgs. Showing uses the enter-black transition, hiding passes no
 * transition, and other argument types are ignored.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class HandleBlackWindEventHandler : EventHandlerBase
    {
        internal override void Invoke(UIEventArgs arg)
        {
            ArtLog.E("HandleBlackWindEventHandler Invoke");

            if (arg is HandleBlackWindViewEventArgs bwArg)
            {
                if (bwArg.NeedToShow)
                {
                    BlackWindowControl.Instance.ShowBlackWind(TransitionType.EnterBlack);
                }
                else
                {
                    BlackWindowControl.Instance.HideBlackWind();
                }
            }
        }
    }
}
