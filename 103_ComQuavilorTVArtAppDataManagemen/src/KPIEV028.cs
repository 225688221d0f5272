/*
 * Sends a related-video record holding a keyword and the current page, both caller-set strings,
 * plus the app version. If either string is null the send stops; after a send both are cleared.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV028 : IKPIEvent
    {
        private readonly string CATEGORY = "EV028";
        private readonly string EVENT = "RELATED_VIDEO";


        private string keyword = null;
        public string Keyword
        {
            set { this.keyword = value; }
        }
        /// <summary>
        /// Keyword stores a string, so a member of this enum reaches the record only as the text
        /// the caller passes in.
        /// </summary>
        public enum KeywordEnum
        {
            go_to_collection,
            Return,
            // names the art UI (067) uses
            Back,
            BackToTV,
            Collection,
            CollectionPage,
        }



        private string cp = null;
        public string CurrentPage
        {
            set { this.cp = value; }
        }
        /// <summary>
        /// Same pattern as KeywordEnum: cp is a string, and SendKPILog writes whatever text it
        /// holds.
        /// </summary>
        public enum CurrentPageEnum
        {
            playing,
            after_play,
            // names the art UI (067) uses
            Collection,
            Video,
        }





        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // Both operands are evaluated with |; either null rejects the record.
            if (keyword == null | cp == null)
            {
                ArtLog.Exception(new Exception("parameter is null. keyword = " + keyword + ", cp = " + cp));
                return;
            }

            string appver = KPILogUtil.GetAppVersionString();
            string value = "{keyword=" + keyword + ";cp=" + cp + ";appver=" + appver + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            keyword = null;
            cp = null;
        }


    }
}
