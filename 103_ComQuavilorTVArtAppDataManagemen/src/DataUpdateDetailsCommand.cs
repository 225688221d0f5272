/*
 * Applies a server details response to local storage and records the page version, reporting
 * success through State. Content goes through DataContent.UpdateContent, related info goes through
 * DBControl, and then the page ID is stamped with the version. State becomes true only when both
 * the content and related-info updates succeed.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataUpdateDetailsCommand : CommandBase
    {
        private ServerGetDetails contentsData;
        private readonly bool changedLanguage;
        private string pageID;
        private string pageVersion;

        internal DataUpdateDetailsCommand(ServerGetDetails contentsData,
                                        string pageID, string pageVersion,
                                        bool changedLanguage)
        {
            this.contentsData = contentsData;
            this.changedLanguage = changedLanguage;
            this.pageID = pageID;
            this.pageVersion = pageVersion;
        }

        public override void Execute()
        {
            ArtLog.D("+[" + this.pageID + "][" + this.pageVersion + "]");
            // Reset before the work so that a thrown exception leaves State false.
            State = false;

            try
            {
                List<Content> data = new List<Content>();
                data = this.contentsData.ContentList;

                bool ret = DataContent.Instance.UpdateContent(ref data, changedLanguage);
                // &= does not short-circuit, so related info is still written when the content
                // update failed; it is stored with the version from contentsData, not with the
                // pageVersion field.
                ret &= DBControl.Instance.UpdateRelatedInfoList(this.contentsData.RelatedInfo, this.contentsData.PageVersion);
                DBControl.Instance.SetPageVersion(this.pageID, this.pageVersion);

                State = ret;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        public override string ToString()
        {
            return "DataUpdateContentCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
