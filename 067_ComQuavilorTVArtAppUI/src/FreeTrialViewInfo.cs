/*
 * Holds the data for a free-trial screen request: the message, request type, requester, an
 * interval kept as a string and an untyped extra object.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class FreeTrialViewInfo
    {
        public DataManagement.AutoFreeTrialMessage Message { get; set; }
        public DataManagement.RequestFullScreenType requestType { get; set; }
        public DataManagement.FullScreenRequester requester { get; set; }
        public string interval { get; set; }
        public object extraData { get; set; }
    }
}
