/*
 * Keeps the current account list and derives the grid layout from it. The item count is the
 * account count plus two hidden entries, and lines hold four items, or three when the total is
 * five. The layout queries read values that are only refreshed by SetExistAccounts or
 * GetExistAccounts, so one of them must run first. ResetPassword sends a request tagged with this
 * view's event name and reports the reply through a callback.
 */
using CSAccount.Common_Util;
using System.Collections.Generic;

namespace CSAccount.AccountList
{
    internal class AccountListModels
    {
        public static readonly int MAX_PER_LINE = 4;
        /// <summary>
        /// AllItemCount stays 0 until SetExistAccounts or GetExistAccounts has run.
        /// </summary>
        public int AllItemCount;
        // Max account items count per line
        private int maxCountPerLine = MAX_PER_LINE;

        private readonly string viewID;

        public SSOServerResponse.RestResponse ResetResponse { set; get; }

        public List<AccountInfo.Account> AccountsInfo { set; get; }

        public AccountListModels(string id)
        {
            viewID = id;
        }

        /// <summary>
        /// Callers cannot await this method. The callback gets the raw reply after a successful
        /// parse, or HTTPREQUEST_UNKNOWERROR if parsing throws. An empty reply calls nothing.
        /// </summary>
        public async void ResetPassword(string accountId, _EventHandler cb)
        {
            var ev = SSOUtil.GetUniqueEventName(SSOEvent.EVENT_RESETPASSWORD, viewID);
            string res = await RequestManager.ResetPassword(accountId, ev);
            SSOLogger.Info($"res : {res}");
            try
            {
                if (!string.IsNullOrEmpty(res))
                {
                    ResetResponse = SSOServerResponse.ResponseBase<SSOServerResponse.RestResponse>.GetResult(res);
                    cb?.Invoke(res);
                }
            }
            catch (System.Exception ex)
            {
                SSOLogger.Err($"{ex.Message} {ex.StackTrace}");
                cb?.Invoke(Common_Data.HTTPREQUEST_UNKNOWERROR);
            }
        }

        public void SetExistAccounts(List<AccountInfo.Account> accountsInfo)
        {
            AccountsInfo = accountsInfo;
            AllItemCount = AccountsInfo.Count + 2; // 2 hidden item(Usersetting and Setting)
            // For example, 3 accounts give 5 items and 3 per line, a 3 + 2 split; any other total
            // uses 4.
            maxCountPerLine = AllItemCount == 5 ? 3 : MAX_PER_LINE; // MAX_PER_LINE is 4
        }

        public List<AccountInfo.Account> GetExistAccounts(bool refresh = false)
        {
            // The list is loaded from the DAO when nothing is cached or a refresh is asked for.
            if (AccountsInfo == null | refresh )
            {
                AccountsInfo = RequestManager.GetAccountListInDAO();
            }
            AllItemCount = AccountsInfo.Count + 2; // 2 hidden item(Usersetting and Setting)
            maxCountPerLine = AllItemCount == 5 ? 3 : MAX_PER_LINE; // MAX_PER_LINE is 4
            SSOLogger.Info($"AllItemCount : {AllItemCount}, maxCountPerLine : {maxCountPerLine}");
            return AccountsInfo;
        }

        public bool IsSmallMyAccountLayout()
        {
            // This is true for a total of 5 items, which sets 3 per line, or a total of 3, meaning
            // one account.
            return maxCountPerLine == 3 || AllItemCount == 3;
        }

        public bool IsOneGridLine()
        {
            // Up to four items fit on a single line of four.
            return AllItemCount < 5;
        }

        public bool NeedAddToFirstLine(int index)
        {
            // With 5 items, indices 0 to 2 go on the first line.
            return index < maxCountPerLine;
        }

        public void Dispose()
        {
            // The stored list is the caller's own object, not a copy, so anyone holding it sees it
            // emptied.
            AccountsInfo?.Clear();
        }
    }
}
