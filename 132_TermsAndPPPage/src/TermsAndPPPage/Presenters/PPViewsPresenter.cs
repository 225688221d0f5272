/*
 * Fetches one response through GetHTTPUtil.GetTermsAndPPData(false) and turns it into a list of
 * title and body entries that a view reads by count, titles and bodies. GetData must be awaited
 * before the getters, because only ParsePPData replaces ppDataInfo. Depending on the content type
 * in the parsed response, the page text comes from a second download: either one item's URL or a
 * URL that returns the whole list. Network failures and exceptions are not thrown to the caller;
 * they are recorded in isServerDown, which the view reads through IsServerDown.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.NUI;

using CSAccount.Common_Util;
using com.quavilor.tv.CSAccount.Terms.entity;

using TermsAndPPPage.Models;
using TermsAndPPPage.Utils;

namespace TermsAndPPPage.Presenters
{
    class PPViewsPresenter : IViewPresenter
    {
        /// <summary>
        /// Raw response text; it starts empty, takes the fetched text in GetData, and is cleared
        /// again when the network-error marker comes back.
        /// </summary>
        string strPPRspData;
        /// <summary>
        /// Set true when the fetch or parse throws or the network-error marker arrives, and false
        /// for any other response except the two special codes, which leave it as it was.
        /// </summary>
        bool isServerDown;

        /// <summary>
        /// Starts as an empty list object, so the getters return its initial contents until a parse
        /// succeeds.
        /// </summary>
        PPandTermsResponse.PPsListInfo ppDataInfo = new PPandTermsResponse.PPsListInfo();

        public PPViewsPresenter()
        {
            strPPRspData = "";
        }

        /// <summary>
        /// Any exception from the fetch or the parse is logged and turned into isServerDown = true,
        /// so callers check IsServerDown instead of catching.
        /// </summary>
        public async Task GetData()
        {
            try
            {
                strPPRspData = await GetHTTPUtil.GetTermsAndPPData(false);

                await ParsePPData();
            }
            catch (System.Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
                isServerDown = true;
            }
        }

        public bool IsServerDown()
        {
            return isServerDown;
        }

        public int GetPresenterCount()
        {
            return ppDataInfo.PPInfo.Count;
        }

        public string[] GetPresenterBody()
        {
            return ppDataInfo.GetBody();

        }

        public string[] GetPresenterTitles()
        {
            return ppDataInfo.GetTitle();
        }

        public string GetRspData()
        {
            return strPPRspData;
        }

        /// <summary>
        /// Content types "1" and "2" yield a single entry whose body is downloaded from the item's
        /// URL. Any other content type downloads result.Url and parses it as a full list.
        /// </summary>
        async Task ParsePPData()
        {
            SSOLogger.Info($"ppPresenter str is : {strPPRspData}");

            if (strPPRspData == Common_Data.HTTPREQUEST_NETWORKERROR)
            {
                isServerDown = true;
                strPPRspData = "";
                return;
            }
            else if (strPPRspData.Equals("116") || strPPRspData.Equals("186"))
            {
                return;
            }
            else
            {
                isServerDown = false;
            }
            SSOLogger.Err(strPPRspData);

            PPandTermsResponse.GetPPResponse result = SSOServerResponse.ResponseBase<PPandTermsResponse.GetPPResponse>.GetResult(strPPRspData);

            if (result != null && result.Stat == "ok")
            {
                if (result.ContentType == "1" || result.ContentType == "2")
                {
                    if (result.Data != null && result.Data.Item != null)
                    {
                        var item = result.Data.Item;
                        // The body in the first response is replaced by the text fetched from the
                        // item's own URL.
                        item.Body = await SSOOpenAPI.GetSync(new Dictionary<string, string>(), result.Data.Item.Url, true, "");

                        SSOLogger.Info(string.Format("{0}", result.Data.Item));
                        ppDataInfo.PPInfo = new List<PPandTermsResponse.PPDataInfo>()
                        {
                         new PPandTermsResponse.PPDataInfo
                        {
                            Title = result.Data.Item.Title,
                            Body = result.Data.Item.Body
                        }
                        };
                    }
                }
                else
                {
                    string termsResult = await SSOOpenAPI.GetSync(new Dictionary<string, string>(), result.Url, true, "");

                    // A null parse result keeps the previous list, so a failed second download
                    // does not clear data already shown.
                    var result1 = SSOServerResponse.ResponseBase<PPandTermsResponse.PPsListInfo>.GetResult(termsResult);
                    if (result1 != null)
                        ppDataInfo = result1;
                }
            }
        }
    }
}
