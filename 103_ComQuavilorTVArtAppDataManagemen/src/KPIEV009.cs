/*
 * Reports a deletion from the my-photo area. Callers set the deleted count and a used-memory
 * figure. SendKPILog checks these against a freshly fetched content list, adds storage and version
 * data, and sends one "{key=value;...}" record. Fields are reset after a send and also after a
 * rejected call, so each record needs its values set again.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV009 : IKPIEvent
    {
        private readonly string CATEGORY = "EV009";
        private readonly string EVENT = "MYPHOTO_DEL";

        private int del_cnt = 0;
        public int DelCount
        {
            set { this.del_cnt = value; }
        }

        private long used_mem_long = 0;
        public long UsedMem
        {
            set { this.used_mem_long = value; }
        }




        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // The list is fetched on every send; a false return, a null list or a count of zero or
            // less rejects the record.
            bool success = DataContent.Instance.GetContentList(out List<string> contentlist, "MY-C0002", null);

            if (del_cnt <= 0 || success == false || contentlist == null)
            {
                ArtLog.E($"invalid parameter {del_cnt} {success} {contentlist?.Count}");
                ClearData();
                return;
            }


            int ttl_cnt = contentlist.Count;
            string used_mem = KPILogUtil.GetMbyteString(used_mem_long);
            // Each memory figure becomes megabyte text through GetMbyteString before it goes into
            // the record.
            string remain_sys_mem = KPILogUtil.GetMbyteString(StorageControl.Instance.GetAvailableSystemMemory());
            // remain_art_mem is filled from GetMyphotoUsedMemoryByte and converted the same way as
            // used_mem.
            string remain_art_mem = KPILogUtil.GetMbyteString(StorageControl.Instance.GetMyphotoUsedMemoryByte());
            string appver = KPILogUtil.GetAppVersionString();
            string value = $"{{del_cnt={del_cnt};ttl_cnt={ttl_cnt};used_mem={used_mem};remain_sys_mem={remain_sys_mem};remain_art_mem={remain_art_mem};appver={appver}}}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();

        }

        private void ClearData()
        {
            del_cnt = 0;
            used_mem_long = 0;
        }

    }
}
