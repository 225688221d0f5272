using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// A tile of the home was chosen (OK on it, the list's click): after the core's own handling
    /// the selection goes to the BP app that owns the entity (the bp_id and UID that Update wrote
    /// into the element), the same way as the OnItemClick app control: over the app's socket when
    /// the tile has a select loading time (IPC when that fails), else over IPC.
    /// </summary>
    public partial class CompCSFS
    {
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            var obj = JObject.Parse((element ?? CurrentElement)?.UIJson ?? "{}");
            string uId = obj["UID"]?.ToString();
            string bpId = obj["bp_id"]?.ToString();
            int selectLoadingTime = (obj["select_loading_time"] == null) ? 0 : int.Parse(obj["select_loading_time"].ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
            if (selectLoadingTime <= 0 || !SocketClient.GetInstance().SendOnSelected(uId, bpId, ID))
            {
                IPCManager.GetInstance().SendOnSelected(uId, bpId, ID);
            }
        }
    }
}
