/*
 * Declares callback delegate types: an error-popup hook, a one-object handler and a launcher
 * result callback.
 */
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.Network.WiFi;
using Tizen.TV.Service.Sso;

namespace CSAccount.Common_Util
{
    public delegate void ShowErrorPopup();

    public delegate void _EventHandler(object o);

    public delegate void OnLauncherCB(string result, string detailInfo, AppControlReceivedEventArgs e);
}
