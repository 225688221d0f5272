/*
 * Tears down the ambient UI when BLE is switched off. It releases key grabs when the last content
 * type is "uneditable_tlog", removes popup views, terminates the running content and stops the
 * ambient routine if one is active, in that order.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class AmbientBLEOffEventHandler : DataEventHandlerBase
    {
        public AmbientBLEOffEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            VconfKeyUtil.GetVconfString("db/lifestyle/lastcontenttype", out string lastContentType);
            ArtLog.E("AmbientBLEOffEventHandler. last content type : " + lastContentType);
            // With ?. and == true, a missing vconf value counts as no match, so keys stay grabbed.
            if (lastContentType?.Equals("uneditable_tlog") == true)
            {
                KeyUtil.UnGrabAllKeys();
            }

            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);

            ContentControl.Instance.TerminateContent(false);

            if (AmbientRoutineControl.Instance.RoutineStatus)
            {
                AmbientRoutineControl.Instance.StopRoutine(false, false);
            }
        }
    }
}
