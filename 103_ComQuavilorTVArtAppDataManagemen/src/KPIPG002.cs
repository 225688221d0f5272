/*
 * Sends a GRID_VIEW KPI record through SendArtOnlyKPILog with the category, sub-category and
 * sub-category name plus membership and app version. Category and sub-category are required;
 * sub_cat_name may be null and is then written as an empty value.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIPG002 : IKPIEvent
    {
        private readonly string CATEGORY = "PG002";
        private readonly string EVENT = "GRID_VIEW";

        private string category = null;
        private string sub_cat = null;
        private string sub_cat_name = null;

        public string Category { set { category = value; } }
        public string SubCat { set { sub_cat = value; } }
        public string SubCatName { set { sub_cat_name = value; } }

        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // If either value is missing, it logs and returns without ClearData, so any values
            // already set remain for a later call.
            if (category == null || sub_cat == null)
            {
                ArtLog.Exception(new Exception("parameter is null. category = " + category + ", sub_cat = " + sub_cat));
                return;
            }

            string mem_status = KPILogUtil.GetMembershipKPIString();
            string appver = KPILogUtil.GetAppVersionString();

            string data = "{category=" + category + ";sub_cat=" + sub_cat + ";sub_cat_name=" + sub_cat_name + ";mem_status=" + mem_status + ";appver=" + appver + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, data);

            ClearData();
        }

        private void ClearData()
        {
            category = null;
            sub_cat = null;
            sub_cat_name = null;
        }
    }
}
