/*
 * Sends a settlement record for fullscreen content to the server. It resolves the stored category
 * into category and sub-category IDs before sending. The request is made only when logged in and
 * not on the China service. It is started without awaiting, so Execute returns before the server
 * answers and never checks the result.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerPutSettlementCommand : CommandBase
    {
        private readonly SettlementStatus status;
        private readonly string fullscreenContentID;
        private readonly string fullscreenCPID;
        private readonly string fullscreenCategoryID;

        public ServerPutSettlementCommand(SettlementStatus status, string contentID, string cpid, string fullscreenCategoryID)
        {
            this.status = status;
            this.fullscreenContentID = contentID;
            this.fullscreenCPID = cpid;
            this.fullscreenCategoryID = fullscreenCategoryID;
        }

        public override void Execute()
        {
            // On the China service nothing is resolved or sent.
            if (SystemInfoUtil.IsSupportedArtAppChinaService)
            {
                ArtLog.I("return IsSupportedArtAppChinaService true ");
                return;
            }

            string categoryID = fullscreenCategoryID;
            string categorySubscribe = string.Empty;
            string subLinkID = string.Empty;

            // - 패치 전 실행된경우 fullscreenCategoryID 없을 수 있음
            if (string.IsNullOrEmpty(categoryID))
            {
                ArtLog.E("IsNullOrEmpty categoryID ");
                return;
            }

            // When the category is found in the DB, categoryID is replaced by the resolved ID.
            // Otherwise fullscreenCategoryID is kept and both sub IDs stay empty.
            if (DBControl.Instance.GetCategoryItem(out var category, fullscreenCategoryID))
            {
                DataCategory.Instance.GetCategoryAndSubCategoryID(out categoryID, out categorySubscribe, out subLinkID, category);
            }

            ArtLog.I(string.Format("status({0}), contentID({1}), fullscreenCPID({2}), categoryID({3}), subCategoryID({4}), subLinkID({5})",
                status, fullscreenContentID, fullscreenCPID, categoryID, categorySubscribe, subLinkID));

            // A non-empty subLinkID takes the place of the sub-category ID. For example,
            // sub-category "A" with subLinkID "B" sends "B".
            categorySubscribe = string.IsNullOrEmpty(subLinkID) ? categorySubscribe : subLinkID;

            if (SSOControl.Instance.IsSSOLoginStatus())
            {
                ServerPutSettlement settlement = new ServerPutSettlement(this.status, this.fullscreenContentID, this.fullscreenCPID, categoryID, categorySubscribe);
                // The returned task is not awaited, so failures are not seen here.
                settlement.RequestSyncServerDataAsync(false);
            }
        }

        public override string ToString()
        {
            return "ServerPutSettlementCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
