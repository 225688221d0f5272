/*
 * Loads the terms list from the SSO API, parses it, and then downloads each term's body through
 * separate callbacks, waiting up to 60 seconds for all of them. Callers run GetData first and then
 * read IsServerDown and the accessors. Those methods share the raw response text, the server-down
 * flag and the parsed TermsDataInfo.
 */
using CSAccount.Common_Util;
using MyAccountTextResources;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TermsAndPPPage.entity;
using com.quavilor.tv.CSAccount.Terms.entity;

namespace TermsAndPPPage.Presenters
{
    public class TermViewsPresenter : IViewPresenter
    {
        /// <summary>
        /// Raw response of the last fetch, cleared to empty when the network-error value comes
        /// back.
        /// </summary>
        private string strTermsRspData;
        /// <summary>
        /// Set true by the network-error value or by an exception escaping the fetch, and reset to
        /// false once a normal response reaches parsing.
        /// </summary>
        private bool isServerDown;
        /// <summary>
        /// Replaced only when a parsed response holds at least one term, so otherwise the earlier
        /// value stays.
        /// </summary>
        private PPandTermsResponse.GetTermsData TermsDataInfo = new PPandTermsResponse.GetTermsData();

        public TermViewsPresenter()
        {
            strTermsRspData = "";
        }
        /// <summary>
        /// Only failures of the fetch, or exceptions thrown outside ParseTermsData's own try, set
        /// the flag here. Parse errors and the timeout are caught and only logged inside
        /// ParseTermsData.
        /// </summary>
        public async Task GetData()
        {
            try
            {
                strTermsRspData = await Models.GetHTTPUtil.GetTermsAndPPData(true);
                await ParseTermsData();
            }
            catch (System.Exception ex)
            {
                SSOLogger.Err($"{ex.Message}");
                isServerDown = true;
            }
        }

        public bool IsServerDown()
        {
            return isServerDown;
        }

        public int GetPresenterCount()
        {
            return TermsDataInfo.Terms.Count;
        }

        public string[] GetPresenterBody()
        {
            return TermsDataInfo.Terms.GetBody();
        }

        public string[] GetPresenterTitles()
        {
            return TermsDataInfo.Terms.GetTitle();
        }
        public string GetRspData()
        {
            return strTermsRspData;
        }

        private async Task ParseTermsData()
        {
            if (strTermsRspData == Common_Data.HTTPREQUEST_NETWORKERROR)
            {
                isServerDown = true;
                strTermsRspData = "";
                return;
            }
            // These two reply values return early and leave both the flag and TermsDataInfo as
            // they were.
            if (strTermsRspData.Equals("116")||strTermsRspData.Equals("186"))
            {
                return;
            }
            isServerDown = false;
            try
            {
                SSOLogger.Err(strTermsRspData);
                // A null result, null Terms or an empty Term list keeps the previous
                // TermsDataInfo.
                var getTermsData = SSOServerResponse.ResponseBase<PPandTermsResponse.GetTermsData>.GetResult(strTermsRspData);
                if (getTermsData!=null)
                {
                    if (getTermsData.Terms != null)
                    {
                        if (getTermsData.Terms.Term?.Count > 0)
                        {
                            TermsDataInfo = getTermsData;
                        }
                    }
                }

                SSOLogger.Info($"{TermsDataInfo}");
                // Completed by the download callback that completes the last term; the wait below
                // lasts until then or until the timeout, without blocking the calling thread.
                var timeout = new TaskCompletionSource<bool>();
                // This task only sends the requests. Awaiting it means all requests were issued,
                // not answered, because answers arrive later through the callbacks.
                var parseTask = Task.Factory.StartNew(() =>
                {
                    var locker = new object();
                    var currentCount = 0;
                    // With zero terms no callback ever runs, so the wait is completed here at once.
                    int allCount = TermsDataInfo.Terms.Term.Count;
                    if (allCount == 0)
                    {
                        timeout.TrySetResult(true);
                    }
                    foreach (var term in TermsDataInfo.Terms.Term)
                    {
                        // Each callback stores the downloaded text on the term captured by this
                        // foreach iteration and counts one completion.
                        SSOOpenAPI.Get(new Dictionary<string, string>(), term.Url, (cbName, data, returnCode) =>
                        {
                            term.Body = data;
                            SSOLogger.Info($"termsbody is : {term}");
                            lock (locker)
                            {
                                currentCount++;
                                SSOLogger.Info($"{currentCount}");
                            }

                            // This check sits outside the lock, so two callbacks can both see the
                            // final count and complete the wait twice, which is harmless because
                            // TrySetResult ignores the second call.
                            if (currentCount >= allCount)
                            {
                                SSOLogger.Info($"timeout.Set");
                                timeout.TrySetResult(true);
                            }
                        },
                        String.Empty, true);
                    }
                });

                await parseTask;

                // With 3 terms, the wait ends after the third callback. If fewer than 3 arrive
                // within 60000 ms, the delay wins and a TimeoutException is thrown and caught
                // below. Bodies that already arrived stay set.
                if (await Task.WhenAny(timeout.Task, Task.Delay(60000)) != timeout.Task)
                {
                    throw new TimeoutException("DynamicMyAccountAppJson timeout");
                }
            }
            catch (System.Exception ex)
            {
                // Errors here are logged only, so isServerDown keeps the false set before parsing.
                SSOLogger.Err(ex.Message);
            }
        }
    }
}
