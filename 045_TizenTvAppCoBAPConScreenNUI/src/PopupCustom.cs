/*
 * Builds, but does not show, an exit-confirmation MessageBox that has Exit and Cancel buttons. The
 * caller receives the box through the out parameter and must display it itself.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.CoBA.Text.PConScreen;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    public class PopupCustom
    {
        public static void CreateExitPopup(out MessageBox messageBox, global::System.Action functionExit)
        {
            //out
            messageBox = new MessageBox(Resources.COM_SID_EXIT, Resources.COM_TV_SID_DO_YOU_WANT_TO_EXIT,
                new List<MessageBox.Button>()
                {
                    new MessageBox.Button(Resources.COM_SID_EXIT, () =>
                    {
                        // Runs only when the user presses Exit, not when the box is built. Cancel
                        // has a null action.
                        functionExit.Invoke();
                    }),
                    new MessageBox.Button(Resources.COM_SID_CANCEL, null)
        }, 1, DimType.UP_TO_OTHER_WIDGET);
        }
    }
}
