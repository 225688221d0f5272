/*
 * Uninstalls each content listed in the comma-separated "ids" item of the event message. The work
 * runs on a background task that is not awaited, so Invoke returns at once. A null or empty list
 * does nothing.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class UninstallContentEventHandler : DataEventHandlerBase
    {
        public UninstallContentEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            _ = Task.Run(() =>
            {
                var ids = args.GetMessage()?.GetItem("ids")?.ToString();
                ArtLog.I($"Uninstall content ids : " + ids);
                if (string.IsNullOrEmpty(ids)) return;

                // Empty entries are dropped but spaces are kept; for example "a,,b" gives "a" and
                // "b", while "a, b" gives "a" and " b".
                string[] idsArray = ids.Split(',', StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < idsArray.Length; i++)
                {
                    var id = idsArray[i];
                    ArtLog.I($"Request uninstall content [" + id + "]");
                    ContentControl.Instance.UnInstallContent(id);
                }
            });
        }
    }
}
