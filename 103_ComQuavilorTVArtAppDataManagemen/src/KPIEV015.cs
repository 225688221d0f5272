/*
 * Sends a grid-view option record from the selected button, a sub-category and its name.
 * selected_button is the only required value; a null sub_category or sub_cat_name is written as
 * empty. After a send all three are cleared, while a rejected call leaves them untouched.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV015 : IKPIEvent
    {
        private readonly string CATEGORY = "EV015";
        private readonly string EVENT = "GRID_VIEW_OPT";

        private string selected_button = null;
        public string SelectedButton
        {
            set { this.selected_button = value; }
        }

        private string sub_category = null;
        public string SubCategory
        {
            set { this.sub_category = value; }
        }

        private string sub_cat_name = null;
        public string SubcategoryName
        {
            set { this.sub_cat_name = value; }
        }




        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            if (selected_button == null)
            {
                ArtLog.Exception(new Exception("selected_button is null."));
                return;
            }

            string appver = KPILogUtil.GetAppVersionString();

            // The key written is sub_cat_name, matching the field and not the property name
            // SubcategoryName.
            string value = "{selected_button=" + selected_button + ";sub_category=" + sub_category + ";sub_cat_name=" + sub_cat_name + ";appver=" + appver + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);

            ClearData();
        }

        private void ClearData()
        {
            selected_button = null;
            sub_category = null;
            sub_cat_name = null;
        }

    }
}
