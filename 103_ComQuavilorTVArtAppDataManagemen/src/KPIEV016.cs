/*
 * Sends a display-all-option record that combines a caller-set sub-category and artwork count with
 * the slideshow type and interval read from DataFullScreen at send time. No method here resets the
 * fields, so values set for one record stay for the next.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV016 : IKPIEvent
    {
        private readonly string CATEGORY = "EV016";
        private readonly string EVENT = "DISPLAY_ALL_OPTION";

        /// <summary>
        /// Holds the slideshow type as text; it is a field and is overwritten on every call that
        /// passes the first check.
        /// </summary>
        private string value = null;


        private string sub_category = null;
        public string SubCategory
        {
            set { this.sub_category = value; }
        }

        private int art_num = 0;
        public int ArtNum
        {
            set { this.art_num = value; }
        }





        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            if (sub_category == null)
            {
                ArtLog.E($"invalid param. (sub_category = {sub_category})");
                return;
            }

            DataFullScreen.Instance.GetSlideShowType(out SlideShowType slides);
            // ToString on the enum gives the member name as written in SlideShowType.
            value = slides.ToString();

            DataFullScreen.Instance.GetSlideShowInterval(out int interval_int);
            string interval = string.Empty;
            // Both checks run after the slideshow queries; a zero or negative value in either
            // returns without sending.
            if (interval_int <= 0 || art_num <= 0)
            {
                ArtLog.E($"invalid param.(interval_int : {interval_int}, art_num : {art_num})");
                return;
            }
            else
            {
                // Integer division truncates: 180 gives "3", 90 gives "1", 59 gives "0".
                interval = (interval_int / 60).ToString();
            }

            string appver = KPILogUtil.GetAppVersionString();


            string retdata = $"{{value={value};interval={interval};sub_category={sub_category};art_num={art_num};appver={appver}}}";
            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, retdata);

        }




    }
}
