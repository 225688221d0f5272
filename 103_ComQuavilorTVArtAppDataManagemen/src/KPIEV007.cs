/*
 * Sends the My Photos KPI record. It takes the photo count set through ArtNum and reads, at send
 * time, the memory used by My Photos and the available system memory, both as megabyte strings.
 * Membership status and app version are added. A count of zero or less is rejected.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV007 : IKPIEvent
    {
        readonly string CATEGORY = "EV007";
        readonly string EVENT = "MY_PHOTOS";
        private int art_num;
        private string used_mem;
        private string remain_mem;
        public int ArtNum { set => art_num = value; }


        /// <summary>
        /// Send kpi log
        /// </summary>
        /// <param name="type">kpi server</param>
        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // Unlike KPIEV008, this early return does not clear state. A rejected count stays
            // until ArtNum is set again.
            if(art_num <= 0)
            {
                ArtLog.Exception(new Exception($"art_num_int({art_num}) are invalid."));
                return;
            }

            var used_mem_long = StorageControl.Instance.GetMyphotoUsedMemoryByte();
            used_mem = KPILogUtil.GetMbyteString(used_mem_long);
            var remain_mem_long = StorageControl.Instance.GetAvailableSystemMemory();
            remain_mem = KPILogUtil.GetMbyteString(remain_mem_long);

            var mem_status = KPILogUtil.GetMembershipKPIString();
            var appver = KPILogUtil.GetAppVersionString();

            var bundleString = $"{{art_num={art_num};used_mem={used_mem};remain_mem={remain_mem};mem_status={mem_status};appver={appver}}}";
            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, bundleString);
            ClearData();
        }

        private void ClearData()
        {
            // Resets the count to 0, so a later send without setting ArtNum again is rejected by
            // the check above.
            art_num = 0;
            used_mem = remain_mem = null;
        }
    }
}
