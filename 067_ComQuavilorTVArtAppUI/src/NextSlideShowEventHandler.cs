/*
 * Advances the slide show to the full-screen request carried under "fullScreen" in the message.
 * The step is skipped and logged while a visible focused view exists, and a message without a
 * RequestFullScreen there does nothing.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class NextSlideShowEventHandler : DataEventHandlerBase
    {
        public NextSlideShowEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            if (ViewControl.Instance.IsVisibleFocusedViewExist())
            {
                ArtLog.E("block slide show.");
            }
            else if (args?.GetMessage()?.GetItem("fullScreen") is RequestFullScreen requestFullScreen)
            {
                ContentControl.Instance.NextSlideShow(requestFullScreen);
            }
        }
    }
}
