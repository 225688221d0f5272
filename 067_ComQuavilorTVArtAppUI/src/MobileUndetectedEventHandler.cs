/*
 * Shows the ambient auto on/off popup when no mobile device is detected, unless the message's type
 * is exactly "tlog".
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class MobileUndetectedEventHandler : DataEventHandlerBase
    {
        public MobileUndetectedEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            string type = args.GetMessage()?.GetItem("type")?.ToString();

            // Equals is exact and case-sensitive, so "uneditable_tlog" still shows the popup, as
            // does a missing or empty type.
            if (string.IsNullOrEmpty(type) || type.Equals("tlog") == false)
            {
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new AmbientAutoOnOffPopup()));
            }
        }
    }
}
