/*
 * Sends a matte record. Callers set the artwork id, sub-category, matte type, matte colour and a
 * ContentType enum. SendKPILog turns the enum into its text through KPILogUtil.DicContentType
 * before building the record. sub_category is optional and may go out empty; the other three
 * strings and a mapped content type are required.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV014 : IKPIEvent
    {
        private readonly string CATEGORY = "EV014";
        private readonly string EVENT = "MATTE";

        private string artwork_id = null;
        public string ArtworkId
        {
            set { this.artwork_id = value; }
        }

        private string sub_category = null;
        public string SubCategory
        {
            set { this.sub_category = value; }
        }

        private string mat_type = null;
        public string MatType
        {
            set { this.mat_type = value; }
        }

        private string mat_col = null;
        public string MatColor
        {
            set { this.mat_col = value; }
        }

        /// <summary>
        /// ContentType is read at send time and is not reset by ClearData, so a later record reuses
        /// it unless it is set again.
        /// </summary>
        public KPILogUtil.ContentType ContentType { get; set; }
        /// <summary>
        /// Written only by the lookup in SendKPILog and by ClearData; no setter reaches it.
        /// </summary>
        private string content_type = null;




        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {

            // The lookup runs last, only when the three strings are non-null, and fills
            // content_type as a side effect; an enum value missing from DicContentType rejects the
            // record.
            if (artwork_id == null || mat_type == null || mat_col == null || !KPILogUtil.DicContentType.TryGetValue(ContentType, out content_type))
            {
                // Logs the enum value rather than the mapped text, since the mapping may be what
                // failed.
                ArtLog.Exception(new Exception($"wrong parameter, artwork_id={artwork_id}, mat_type={mat_type}, mat_col={mat_col}, content_type={ContentType}"));
                return;
            }

            string appver = KPILogUtil.GetAppVersionString();
            string value = "{artwork_id=" + artwork_id + ";sub_category=" + sub_category + ";mat_type=" + mat_type + ";mat_col=" + mat_col + ";content_type=" + content_type + ";appver=" + appver + "}";
            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            artwork_id = null;
            sub_category = null;
            mat_type = null;
            mat_col = null;
            content_type = null;
        }

    }
}
