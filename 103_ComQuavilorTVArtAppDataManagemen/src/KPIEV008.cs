/*
 * Sends the My Photos copy KPI record. Source, copied count and used memory are set through the
 * write-only properties. At send time, the total content count in the "MY-C0002" category and the
 * current memory figures are read and everything is sent on the Art-only KPI path. Every exit,
 * whether a failure or a successful send, clears the inputs.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV008 : IKPIEvent
    {
        readonly string CATEGORY = "EV008";
        readonly string EVENT = "MYPHOTO_COPY";

        private string source;
        private int count;
        private long used_mem_long;

        public string Source { set => source = value; }
        public int Count { set => count = value; }
        public long UsedMem { set => used_mem_long = value; }

        /// <summary>
        /// Send kpi log
        /// </summary>
        /// <param name="type">kpi server</param>
        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // All three inputs are required, and count and used memory must be positive. On
            // rejection the inputs are cleared, so stale values cannot leak into a later send.
            if(count <= 0 || used_mem_long <= 0 || source == null)
            {
                ArtLog.E($"invalid parameter {count} {used_mem_long} {source}");
                ClearData();
                return;
            }
            // Fetches the content ID list for category "MY-C0002"; its size becomes ttl_cnt.
            var result = DataContent.Instance.GetContentList(out List<String> contentList, 
                "MY-C0002", null);
            // A failed query, a null list or an empty list all skip the send.
            if(!result || contentList == null || contentList.Count == 0)
            {
                ArtLog.E("wrong Myphoto Category List.");
                ClearData();
                return;
            }
            var ttl_cnt = contentList.Count;
            // The byte totals are formatted as megabyte strings by KPILogUtil.GetMbyteString
            // before being placed in the bundle.
            var used_mem = KPILogUtil.GetMbyteString(used_mem_long);
            var remain_sys_mem_long = StorageControl.Instance.GetAvailableSystemMemory();
            var remain_sys_mem = KPILogUtil.GetMbyteString(remain_sys_mem_long);
            var remain_art_mem_long = StorageControl.Instance.GetMyphotoUsedMemoryByte();
            var remain_art_mem = KPILogUtil.GetMbyteString(remain_art_mem_long);

            var appver = KPILogUtil.GetAppVersionString();

            var bundleString = $"{{source={source};count={count};ttl_cnt={ttl_cnt};used_mem={used_mem};remain_sys_mem={remain_sys_mem};remain_art_mem={remain_art_mem};appver={appver}}}";
            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, bundleString);
            ClearData();
        }

        private void ClearData()
        {
            source = null;
            count = 0;
            used_mem_long = 0;
        }
    }
}
