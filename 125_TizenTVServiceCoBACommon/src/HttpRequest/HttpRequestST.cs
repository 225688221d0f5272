/*
 * Sends REST requests to a server domain looked up from the first path segment of the API, and
 * merges concurrent GET requests for the same URI into one network call. A GET caller first
 * registers in requestList through GetRequestEvent. Only the first caller for a URI runs
 * CallRestAPI, which stores the result in the shared RequestBlock and sets its event; every caller
 * then waits on that event, reads the stored result, and drops its reference so the last one
 * removes the entry. Each attempt builds an HttpWebRequest with common headers, caller headers and
 * an optional body. The response is decompressed if needed, mapped to a RequestResultType, and
 * used to update the ETag cache or token state. MakeUri and SetRequestParameter build the full URI
 * with query parameters, and SendResponse posts results to a listener through FSEventManager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Collections.Specialized;
using System.Web;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.System;
using Tizen.TV.DownloadableApplications.ComSS;
using Tizen.TV.Network.Curl;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    /// <summary>
    /// The class to handle Http Request R/S Task
    /// </summary>
    internal class HttpRequestST
    {
        /// <summary>
        /// Request Block
        /// </summary>
        private class RequestBlock
        {
            /// <summary>
            /// block
            /// </summary>
            public ManualResetEvent block;
            /// <summary>
            /// result
            /// </summary>
            public Result result { get; set; } = null;
            /// <summary>
            /// reference count
            /// </summary>
            public int referenceCount = 1;
            /// <summary>
            /// RequestBlock
            /// </summary>
            /// <param name="block">block</param>
            public RequestBlock( ManualResetEvent block)
            {
                // The event is shared by every caller waiting on the same URI; referenceCount
                // starts at 1 for the caller that creates the block.
                this.block = block;
            }
        };
        /// <summary>
        /// Result
        /// </summary>
        private class Result
        {
            /// <summary>
            /// response data
            /// </summary>
            public string ResponseData { get; set; }
            /// <summary>
            /// result type
            /// </summary>
            public RequestResultType ResultType { get; set; }
        };

        /// <summary>
        /// 3 retry.
        /// If there is an error in get request, it sends a request up to 3 times.
        /// </summary>
        private const int RETRY_COUNT = 3;

        /// <summary>
        /// The size of log message which can be printed on the console is 135.
        /// In order to display the full URL, 135 should be set.
        /// Do not change the value of 135
        /// </summary>
        private const int LOG_URI_SPLIT = 135;

        /// <summary>
        /// Requests reqested for duplicate request prevention.
        /// </summary>
        private Dictionary<string, RequestBlock> requestList = new Dictionary<string, RequestBlock>();
        /// <summary>
        /// Lock object to control mutex access to requests
        /// </summary>
        private Object requestLock = new Object();

        /// <summary>
        /// Stays "1.0.0" if no matching assembly is found or the lookup throws; the value ends up
        /// in the SmartTVClient header built by GetSmartTVClient.
        /// </summary>
        private string COBA_VERSION = "1.0.0";

        /// <summary>
        /// HttpRequestST constructor
        /// </summary>
        public HttpRequestST()
        {
            // Load Assembly Version
            try
            {
                // Searches the loaded assemblies for the one with this exact name and takes the
                // ProductVersion of its file; the first match wins, and if none matches the
                // default version is kept.
                AppDomain currentAssemblies = AppDomain.CurrentDomain;
                Assembly[] assem = currentAssemblies.GetAssemblies();

                foreach (Assembly a in assem)
                {
                    if (a.GetName().Name == "Tizen.TV.Service.CoBA.Common")
                    {
                        FileVersionInfo __version = FileVersionInfo.GetVersionInfo(a.Location);
                        COBA_VERSION = __version.ProductVersion;
                        break;
                    }
                }
                // Logs whichever version is now in use, either the one found or the default.
                FSLogger.ErrorC("Tizen.TV.Service.CoBA.Common:%s1", COBA_VERSION);
            }
            catch (Exception e)
            {
                // Any failure in the lookup is only logged, so construction never fails because of
                // it.
                FSLogger.ErrorC("Message : %s1", e.Message);
            }
        }

        /// <summary>
        /// destoroy
        /// </summary>
        ~HttpRequestST()
        {
        }

        /// <summary> Rest API to get data
        /// data.Parameter could be null.
        /// </summary>
        /// <param name="uri">string.requestData API</param>
        /// <param name="data">HttpRequestData package</param>
        /// <param name="method">HttpRequestMethodType</param>
        /// <param name="cacheKey">ETag key.</param>
        /// <param name="cancellation"> Cancellation Object</param>
        /// /// <param name="listener">When a response is received, the result is sent to the corresponding object by calling OnRequestComplete function.
        /// If this is NULL, the OnRequestComplete does not call.</param>
        /// /// <param name="userData">Not NULL, User data are submitted to the OnRequestComplete function call as a parameter</param>

        /// <returns>responseData</returns>
        /// <exception cref="WebException">When it fails to send request</exception>
        /// <exception cref="TimeoutException">When it fails to get response 3 times</exception>
        internal string RequestData(string uri, RequestDataPackage data, RequestMethodType method, string cacheKey, CancellationToken cancellation, IHttpRequestResultListener listener = null, object userData = null)
        {
            FSLogger.DebugC("RequestData");
            // Stays empty unless a result supplies data, so a GET whose shared result is null, or
            // a non-GET with an empty body, returns "".
            var responseData = "";
            try
            {

                switch (method)
                {
                    // ST Callback function are called during the wait for request.
                    case RequestMethodType.GET:
                        {
                            ManualResetEvent block;

                            // In both branches this caller's reference is counted, either as the
                            // new entry's initial 1 or as an increment, so the finally block below
                            // must always decrement it.
                            var requestFirst = GetRequestEvent(uri, out block);
                            if (requestFirst == true)
                            {
                                // Only the first caller talks to the server. CallRestAPI sets the
                                // shared event in its finally, so this caller's own WaitOne below
                                // returns at once. Its return value is ignored here, and the
                                // result is read back from requestList like every joining caller
                                // does.
                                CallRestAPI(uri, data, method, cacheKey, cancellation);
                                cancellation.ThrowIfCancellationRequested();
                            }
                            // A joining caller checks cancellation before it blocks, so a caller
                            // that is already canceled never waits.
                            cancellation.ThrowIfCancellationRequested();

                            // Waiting for response of the same internal request or the first internal request.
                            FSLogger.InfoC("Wait One:: %s1", uri);
                            // The wait is bounded by TimeOut * 3 + 3000 ms; for example, a TimeOut
                            // of 10000 gives 33000 ms before the timeout branch is taken.
                            if (block.WaitOne((data.TimeOut * RETRY_COUNT) + 3000) == true)
                            {
                                FSLogger.InfoC("After Wait: %s1", uri);
                                // The first caller writes result under the same lock, so reading
                                // under it gives a consistent ResponseData and ResultType pair.
                                lock (requestLock)
                                {
                                    // The entry is still present here because this caller's own
                                    // reference keeps it alive until the finally block.
                                    if (requestList.ContainsKey(uri) == true)
                                    {
                                        // If the first caller's attempts threw or were canceled,
                                        // result is still null, so waiters report Error with an
                                        // empty body.
                                        var tmpResult = RequestResultType.Error;
                                        if (requestList[uri].result != null)
                                        {
                                            responseData = requestList[uri].result.ResponseData;
                                            tmpResult = requestList[uri].result.ResultType;
                                        }

                                        if (listener != null)
                                        {
                                            // The listener is notified through SendResponse, and
                                            // the same data is also returned to the caller.
                                            SendResponse(listener, data, responseData, tmpResult, userData);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Timeout
                                FSLogger.ErrorC("Time out: %s1", uri);
                                // On timeout the listener gets Error with an empty body, and then
                                // the exception is thrown; the finally block still releases this
                                // caller's reference.
                                if (listener != null)
                                {
                                    SendResponse(listener, data, "", RequestResultType.Error, userData);
                                }

                                throw new TaskCanceledException("Failed to get response");
                            }

                        }
                        break;
                    default:
                        {
                            // Non-GET methods get no de-duplication and only one attempt. Only a
                            // non-empty body is returned, the result type is dropped, and the
                            // listener is never called.
                            var result = CallRestAPI(uri, data, method, cacheKey, cancellation);
                            if (result != null && !string.IsNullOrEmpty(result.ResponseData))
                            {
                                responseData = result.ResponseData;
                            }
                        }
                        break;
                }
            }
            finally
            {
                // Every GET path either created or incremented the entry, so it is decremented
                // here. The last caller removes it, so a later GET to the same URI starts a new
                // request instead of reusing an old result.
                if (method == RequestMethodType.GET)
                {// Remove Event
                    lock (requestLock)
                    {
                        requestList[uri].referenceCount = requestList[uri].referenceCount - 1;
                        if (requestList[uri].referenceCount == 0)
                        {
                            FSLogger.InfoC("Remove block: %s1", uri);
                            requestList.Remove(uri);
                        }
                    }
                }
            }
            return responseData;

        }

        /// <summary>
        /// Rest API
        /// </summary>
        /// <param name="uri">Request uri</param>
        /// <param name="data">HttpRequestData package</param>
        /// <param name="method">Request method</param>
        /// <param name="cacheKey">ETag key</param>
        /// <param name="cancellation">CancellationToken</param>
        /// <returns>responseData</returns>
        /// <exception cref="RequestException">When it fails to send request</exception>
        /// <exception cref="TimeoutException">When it fails to get response 3 times</exception>
        /// <exception cref="Exception"></exception>
        private Result CallRestAPI(string uri, RequestDataPackage data, RequestMethodType method, String cacheKey, CancellationToken cancellation)
        {

            FSLogger.InfoC("CallRestAPI: %s1", uri);
            // Stays null when no attempt produced a response, which RequestData reads as Error.
            Result result = null;
            try
            {
                // Up to RETRY_COUNT (3) attempts. A non-GET stops after its first send, and a GET
                // stops on the first non-null result or on cancellation. An exception on try 1 or
                // 2 is logged and the loop moves on to the next try.
                for (int tryCount = 1; tryCount <= RETRY_COUNT; tryCount++)
                {
                    try
                    {
                        cancellation.ThrowIfCancellationRequested();
                        // The message is logged in at most two chunks of LOG_URI_SPLIT characters;
                        // for a 300-character message, characters 0 to 134 and 135 to 269 are
                        // logged and the last 30 are not.
                        var endMsg = string.Format("Try[{0}/{1}] {2}", tryCount, RETRY_COUNT, uri);
                        for (int c = 1; c <= 2; c++)
                        {
                            if (endMsg.Length <= LOG_URI_SPLIT)
                            {
                                FSLogger.ErrorC("%s1", endMsg);
                                break;
                            }

                            FSLogger.ErrorC("%s1", endMsg.Substring(0, LOG_URI_SPLIT));
                            endMsg = endMsg.Substring(LOG_URI_SPLIT);
                        }

                        // Build the Create request
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                        // SetCommonHeader sets the method and common headers, then SetRequestHeader
                        // adds caller headers. The body for POST and PUT is written after both.
                        SetCommonHeader(ref request, data, method, cacheKey, cancellation);
                        // Because it runs second, a caller header with the same name as a common
                        // header replaces it.
                        SetRequestHeader(ref request, data);

                        // When RedirectionTest supplies a different request for this API, that
                        // request replaces the one just built and is used for all later steps,
                        // including KeepAlive, the body and the send.
                        if (RedirectionTest.CheckRedirectedTestCase(data.API, request, out HttpWebRequest testRequest))
                        {
                            FSLogger.ErrorC("[Test] %s1", testRequest.RequestUri.ToString());
                            request = testRequest;
                            FSLogger.ErrorC("[Check] %s1", request.RequestUri.ToString());
                            foreach (var h in request.Headers)
                            {
                                FSLogger.ErrorC("[Check] %s1", h.ToString());
                            }
                        }

                        // Do not wait for keep-alive
                        request.KeepAlive = false;

                        // Only POST and PUT carry a body; GET and DELETE were given a
                        // Content-Length of 0 in SetCommonHeader.
                        if (method == RequestMethodType.POST || method == RequestMethodType.PUT)
                        {
                            SetRequestBody(ref request, data);
                        }

                        // SendRequest either returns a Result for any response that has a status,
                        // error statuses included, or throws, so GET retries are driven by
                        // exceptions such as network failures or read timeouts.
                        result = SendRequest(request, cacheKey, data.TimeOut);
                        // A canceled GET leaves here before its result is stored, so callers
                        // waiting on the same URI read a null result and report Error.
                        if (method != RequestMethodType.GET || cancellation.IsCancellationRequested == true)
                        {
                            //Not GET Method OR Cancelation was requested, No retray
                            break;
                        }
                        if (result != null)
                        {
                            FSLogger.InfoC("Success! [%s1]", uri);
                            if (method == RequestMethodType.GET)
                            {
                                lock (requestLock)
                                {
                                    // A copy is stored in the shared entry under the lock, so
                                    // callers waiting in RequestData can read it after the event
                                    // is set in the finally block below.
                                    requestList[uri].result = new Result()
                                    {
                                        ResponseData = result.ResponseData,
                                        ResultType = result.ResultType
                                    };
                                }
                            }

                            break;
                        }

                        cancellation.ThrowIfCancellationRequested();
                        // Waits one second before the next try when no result came back.
                        Thread.Sleep(1 * 1000);

                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                        // Once cancellation is requested, the exception is rethrown immediately
                        // and no further attempts are made.
                        if (cancellation.IsCancellationRequested == true)
                        {
                            FSLogger.ErrorC("Task is canceled");
                            throw e;
                        }
                        // The last attempt's exception is propagated to RequestData and from there
                        // to the caller.
                        if (tryCount == RETRY_COUNT)
                        {
                            FSLogger.ErrorC("Failed to get response 3 tiems");
                            throw e;
                        }
                    }
                }
            }
            finally
            {
                // The event is set for every GET outcome, whether success, exception or
                // cancellation, so callers waiting on the same URI are released without reaching
                // their WaitOne timeout. It is a manual-reset event, so any caller that joins
                // before the entry is removed returns from its wait at once.
                if (method == RequestMethodType.GET)
                {
                    lock (requestLock)
                    {
                        FSLogger.InfoC("[block.Set] %s1", uri);
                        requestList[uri].block.Set();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Send to Server
        /// </summary>
        /// <param name="request">HttpWebRequest</param>
        /// <param name="cacheKey">ETag Cache Key</param>
        /// <param name="timeout">time out</param>
        /// <returns>Result</returns>
        private Result SendRequest(HttpWebRequest request, String cacheKey, int timeout)
        {

            try
            {
                // The same two-chunk split as in CallRestAPI: at most 2 * LOG_URI_SPLIT characters
                // of the line are logged.
                string writeMessage = "SendRequest: [" + request.RequestUri.ToString() + "]";

                for (int index = 1; index <= 2; index++)
                {
                    if (writeMessage.Length <= LOG_URI_SPLIT)
                    {
                        FSLogger.InfoC("%s1", writeMessage);
                        break;
                    }
                    FSLogger.InfoC("%s1", writeMessage.Substring(0, LOG_URI_SPLIT));
                    writeMessage = writeMessage.Substring(LOG_URI_SPLIT);
                }


                // The response is disposed once GetResultFromResponse has read the body and
                // headers.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return GetResultFromResponse(response, cacheKey, timeout);
                }
            }
            catch (WebException e)
            {
                FSLogger.ErrorC("WebException.Message: %s1", e.Message);
                FSLogger.ErrorC("WebException.Status: %s1", FSLogger.GetEnumName(e.Status));

                // With no response, as in connection or name-resolution failures or a request
                // timeout, the exception is rethrown so CallRestAPI counts it as a failed try.
                if (e.Response == null)
                {
                    FSLogger.ErrorC("WebException.Response is null.");
                    FSLogger.Error(e);
                    throw e;
                }

                // Error statuses that the framework reports as ProtocolError still carry a
                // response, so they take the same path as successful ones; 304, 400, 401 and 500
                // reach their cases in GetResultFromResponse this way.
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    using (HttpWebResponse response = (HttpWebResponse)e.Response)
                    {
                        return GetResultFromResponse(response, cacheKey, timeout);
                    }
                }
                else
                {
                    throw e;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                throw e;
            }
        }

        /// <summary>
        /// Check Http Response
        /// </summary>
        /// <param name="httpResponse">HTTP Response</param>
        /// <param name="cacheKey">Key for ETag</param>
        /// <param name="timeout">time out</param>
        /// <returns>Result</returns>
        private Result GetResultFromResponse(HttpWebResponse httpResponse, String cacheKey, int timeout = 0)
        {
            // The body is always read before the status is examined, so a status not handled
            // below, such as 404, yields Error with the server's body.
            HttpStatusCode status = httpResponse.StatusCode;
            FSLogger.ErrorC("statusCode: %s1", FSLogger.GetEnumName(status));

            var responseData = GetResponseData(httpResponse, timeout);

            Result result = new Result
            {
                ResponseData = responseData,
                ResultType = RequestResultType.Error
            };

            switch (status)
            {
                case HttpStatusCode.OK:
                    // The ETag cache is updated only for a GET that has a cacheKey; the ETag
                    // header is passed as read, even if it is absent.
                    if (httpResponse.Method == "GET" && string.IsNullOrEmpty(cacheKey) == false)
                    {
                        string eTag = httpResponse.Headers["ETag"];
                        FSLogger.ErrorC("CacheKey: %s1", cacheKey);
                        FSLogger.ErrorC("ETag: %s1", eTag);

                        Singleton<ETagManager>.GetInstance().UpdateResponseCache(cacheKey, eTag, responseData);
                    }
                    result.ResultType = RequestResultType.Updated;
                    break;
                // On 304 the server's body is replaced by the body cached under cacheKey.
                // If-None-Match is only sent when SetCommonHeader found a stored ETag for that
                // key.
                case HttpStatusCode.NotModified:
                    {
                        string tmpResponseData = "";
                        var getData = false;
                        if (string.IsNullOrEmpty(cacheKey) == false)
                        {
                            getData = Singleton<ETagManager>.GetInstance().GetResponseBody(cacheKey, out tmpResponseData);
                        }
                        result.ResponseData = tmpResponseData;
                        // A 304 without a cached body cannot be answered, so it becomes Error with
                        // an empty body rather than NotUpdated.
                        result.ResultType = (getData == false) ? RequestResultType.Error : RequestResultType.NotUpdated;
                    }
                    break;
                // For 401 responses, error code 4103 or 4104, whatever the service code, stores
                // the Unauthorized status name as AtokenState; the result type stays Error.
                case HttpStatusCode.Unauthorized:
                    FSLogger.ErrorC("responseData: %s1", responseData);

                    int serviceCode, errorCode;
                    if (ParseErrorCode(responseData, out serviceCode, out errorCode) == true)
                    {
                        if ((errorCode == 4103 ||
                             errorCode == 4104)
                            )
                        {
                            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.AtokenState, HttpStatusCode.Unauthorized.ToString());
                        }
                    }
                    break;
                // 400 and 500 share one path: when CheckToAuthReset accepts the parsed codes, the
                // SATManager singleton is reset. The result type stays Error.
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.InternalServerError:
                    FSLogger.ErrorC("responseData: %s1", responseData);
                    int serviceCode2, errorCode2;
                    if (ParseErrorCode(responseData, out serviceCode2, out errorCode2) == true)
                    {
                        if (CheckToAuthReset(serviceCode2, errorCode2) == true)
                        {
                            Singleton<SATManager>.GetInstance().Reset();
                        }
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Read the data returned
        /// </summary>
        /// <param name="httpWebResponse">When a response is received, the result is sent to the corresponding object by calling OnRequestComplete function.</param>
        /// <param name="timeout">time out</param>
        /// <returns>responseData</returns>
        /// /// <exception cref="TimeoutException">When it fails to get response 3 times</exception>
        private string GetResponseData(HttpWebResponse httpWebResponse, int timeout = 0)
        {
            String responseData = "";
            // Gzip is checked first, so a header such as "gzip, deflate" picks GZipStream; any
            // other encoding is read as it is.
            Stream responseStream = httpWebResponse.GetResponseStream();
            if (httpWebResponse.ContentEncoding != null)
            {
                FSLogger.DebugC("httpWebResponse.ContentEncoding.ToLower() -> %s1", httpWebResponse.ContentEncoding.ToLowerInvariant());
                if (httpWebResponse.ContentEncoding.ToLowerInvariant().Contains("gzip"))
                {
                    responseStream = new GZipStream(responseStream, CompressionMode.Decompress);
                }
                else if (httpWebResponse.ContentEncoding.ToLowerInvariant().Contains("deflate"))
                {
                    responseStream = new DeflateStream(responseStream, CompressionMode.Decompress);
                }
            }
            // Disposing the reader also disposes the decompression stream and the response stream
            // it wraps.
            using (StreamReader readStream = new StreamReader(responseStream))
            {
                // A non-zero timeout runs ReadToEnd through FSTimeoutCall, with the captured
                // responseData set inside the lambda. A false return throws TaskCanceledException,
                // which CallRestAPI treats as a failed attempt; a timeout of 0 reads without a
                // limit.
                if (timeout != 0)
                {
                    var returnValue = FSTimeoutCall.Run<object>((object o) => responseData = readStream.ReadToEnd(), null, timeout);
                    if (returnValue == false)
                    {
                        FSLogger.InfoC("Timeout to read response [%s1]", httpWebResponse.ResponseUri.ToString());
                        throw new TaskCanceledException("Timeout");
                    }
                }
                else
                {
                    responseData = readStream.ReadToEnd();
                }
            }
            return responseData;
        }

        /// <summary>
        /// try to get the service code and the error code
        /// </summary>
        /// <param name="responseData">responseData</param>
        /// <param name="serviceCode">serviceCode</param>
        /// <param name="errorCode">errorCode</param>
        /// <returns> if the service code and the error code exist - true , the others - false</returns>
        private bool ParseErrorCode(string responseData, out int serviceCode, out int errorCode)
        {
            // Both outputs are zeroed first, and callers use them only when the method returns
            // true.
            serviceCode = 0;
            errorCode = 0;
            try
            {
                // Expects a body shaped like {"rsp":{"err":{"code":...}}}. The first three
                // characters of the code are the service code and the rest are the error code; for
                // example "1784011" gives service 178 and error 4011. Non-JSON bodies, missing
                // keys, codes of three characters or fewer and non-numeric parts all end in false.
                var jsonData = JObject.Parse(responseData);
                if (jsonData["rsp"] != null && jsonData["rsp"]["err"] != null && jsonData["rsp"]["err"]["code"] != null)
                {
                    string code = jsonData["rsp"]["err"]["code"].ToString();
                    serviceCode = int.Parse(code.Substring(0, 3), NumberStyles.Any, CultureInfo.InvariantCulture);
                    errorCode = int.Parse(code.Substring(3), NumberStyles.Any, CultureInfo.InvariantCulture);
                    FSLogger.DebugC("serviceCode[%d1] errorCode[%d2]", serviceCode, errorCode);
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return false;
        }

        /// <summary>
        /// check atoken reset
        /// </summary>
        /// <param name="serviceCode">serviceCode</param>
        /// <param name="errorCode">errorCode</param>
        /// <returns>reset - true, no reset - false</returns>
        private bool CheckToAuthReset(int serviceCode, int errorCode)
        {
            // True only for service code 178 combined with one of the five listed error codes; for
            // example (178, 5001) gives true and (179, 4011) gives false.
            if (serviceCode == 178 &&
                (errorCode == 4011 ||
                 errorCode == 4013 ||
                 errorCode == 4014 ||
                 errorCode == 4015 ||
                 errorCode == 5001)
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Define the Request Event.
        /// The event causes the request to wait until the waiting request is completed.
        /// </summary>
        /// <param name="uri">request uri</param>
        /// <param name="block">created request object</param>
        /// <returns>In the case of the first GET REQUEST and the existing request, TRUE is returned.
        /// The rest is FALSE.</returns>
        private bool GetRequestEvent(string uri, out ManualResetEvent block)
        {
            // Runs under requestLock so that checking and adding the entry are one step, and two
            // first calls for the same URI cannot both create a block.
            block = null;
            var requestFirst = false;
            lock (requestLock)
            {
                if (requestList.ContainsKey(uri))
                {
                    // A joining caller shares the existing event and raises the count, which is
                    // why RequestData's finally must always decrement.
                    block = requestList[uri].block;
                    // ST callback call
                    requestList[uri].referenceCount = requestList[uri].referenceCount + 1;
                    requestFirst = false;
                    FSLogger.DebugC(">>Request same uri [%d1]", requestList[uri].referenceCount);
                }
                else
                {
                    // A new entry starts with an unsignaled manual-reset event and a count of 1,
                    // and the caller becomes the one that performs the request.
                    block = new ManualResetEvent(false);
                    requestList.Add(uri, new RequestBlock(block));
                    requestList[uri].result = null;
                    requestFirst = true;
                    FSLogger.DebugC(">>First Request uri [%d1]", requestList[uri].referenceCount);
                }
            }

            return requestFirst;
        }

        /// <summary>
        /// Check request status
        /// </summary>
        /// <param name="data">Http Request Data</param>
        /// <returns>valid - true</returns>
        internal bool CheckRequestStatus(RequestDataPackage data)
        {
            // The check signals failure by throwing rather than returning false: an empty API
            // gives ArgumentException, and a missing disclaimer agreement with tncRequired set, or
            // PartnerRelease set, gives InvalidOperationException.
            FSLogger.DebugC("CheckRequestStatus");

            if (string.IsNullOrEmpty(data.API))
            {
                FSLogger.ErrorC("HttpRequest API is Null or Empty");
                throw new ArgumentException("HttpRequest API could not be Null or Empty");
            }
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, out int isAgree);
            FSLogger.DebugC("isAgree: %d1, tncRequired: %s1", isAgree, data.tncRequired ? "T" : "F");
            if (isAgree == 0 && data.tncRequired == true)
            {
                throw new InvalidOperationException("Disclaimer was not agreed");
            }

            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.PartnerRelease, out bool isForCP);
            FSLogger.DebugC("isForCP:%s1", isForCP ? "T" : "F");
            if (isForCP == true)
            {
                throw new InvalidOperationException("PartnerRelease is true");
            }

            return true;
        }

        /// <summary>
        /// Make uri from UriBuilder
        /// </summary>
        /// <param name="requestDataPacakge">Http Request Data</param>
        /// <param name="baseUri">UriBuilder</param>
        /// <returns>Success - true</returns>
        internal bool MakeUri(RequestDataPackage requestDataPacakge, out UriBuilder baseUri)
        {
            baseUri = new UriBuilder();
            try
            {
                GetRequestDomain(requestDataPacakge.API, out string requestDomain);
                if (requestDataPacakge.API.StartsWith("/") || requestDomain.EndsWith("/"))
                {
                    baseUri = new UriBuilder(requestDomain + requestDataPacakge.API);
                }
                else
                {
                    baseUri = new UriBuilder(requestDomain + "/" + requestDataPacakge.API);
                }
                // SetRequestParameter catches its own exceptions, so a failure there leaves the
                // query incomplete while MakeUri still returns true.
                SetRequestParameter(ref baseUri, requestDataPacakge);
            }
            catch (UriFormatException e)
            {
                // A malformed URI is rethrown to the caller, while any other exception, for
                // example from a null API or domain, makes the method return false.
                FSLogger.InfoC("UriFormatException:%s1", e.Message);
                throw e;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Send result
        /// </summary>
        /// <param name="listener">listener</param>
        /// <param name="requestData">requestData</param>
        /// <param name="responseData">responseData</param>
        /// <param name="resultType">resultType</param>
        /// <param name="userData">userData</param>
        internal void SendResponse(IHttpRequestResultListener listener, RequestDataPackage requestData, string responseData, RequestResultType resultType, Object userData)
        {
            FSLogger.DebugC("SendResponse");

            // The listener, userData, resultType and response are captured by the posted callback,
            // so OnRequestComplete runs when FSEventManager handles the low-priority event, not
            // inside this call.
            HttpRequestResult response = new HttpRequestResult();
            response.RequestDataPackage = requestData;
            response.ResponseData = responseData;

            FSEventManager.Send<FSEventManager.Object>(
                (FSEventManager.Object o) =>
                {
                    listener.OnRequestComplete(userData, resultType, response);
                },
                null,
                FSEventManager.Priority.Low
                );
        }

        /// <summary>
        /// Distinguish the target group tag according to the service
        /// </summary>
        /// <param name="api">uri</param>
        /// <param name="domain">domain name</param>
        private void GetRequestDomain(String api, out string domain)
        {
            var uri = api;
            // The key is the segment after a leading slash, or the first segment otherwise; for
            // example "/abc/v1" and "abc/v1" both give "abc", which is looked up as
            // "rtc/db/comss/gpmurl/abc".
            var uriArray = uri.Split(new char[] { '/' });

            foreach (var key in uriArray)
            {
                FSLogger.DebugC("KeyArray :%s1", key);
            }

            string keyValue = "";
            if (uri.StartsWith("/"))
            {
                keyValue = uriArray[1];
            }
            else
            {
                keyValue = uriArray[0];
            }
            FSLogger.InfoC("keyValue: %s1", keyValue);

            domain = Vconf.GetString("rtc/db/comss/gpmurl/" + keyValue);
            FSLogger.InfoC("[REST] Request Domain:%s1", domain);
        }

        /// <summary>
        /// Distinguish the target group tag according to the service
        /// </summary>
        /// <param name="api">uri</param>
        /// <param name="tag">'targetgrouptag'</param>
        private void GetTargetGroupTag(String api, out string tag)
        {
            // The tag stays "" when the lookup fails. Every exception is caught here, and ComSSAPI
            // error code -4 is not logged.
            tag = "";
            try
            {
                var uri = api;
                var uriArray = uri.Split(new char[] { '/' });

                foreach (var key in uriArray)
                {
                    FSLogger.DebugC("KeyArray :%s1", key);
                }

                string keyValue = "";
                // Uses the same segment rule as GetRequestDomain, so both lookups use the same
                // service key.
                if (uri.StartsWith("/"))
                {
                    keyValue = uriArray[1];
                }
                else
                {
                    keyValue = uriArray[0];
                }

                using (new CheckTime("GetTargetGroupTagbyService [" + keyValue + "]"))
                {
                    var comssAPI = new ComSSAPI();
                    comssAPI.GetTargetGroupTagbyService(keyValue, out tag);
                }

            }
            catch (ComSSAPIException e)
            {
                if (e.ErrorCode != -4)
                {
                    FSLogger.ErrorC("[error code: %d1] %s1", e.ErrorCode, e.ErrorMessage);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.InfoC("targetgrouptag:%s1", tag);
        }

        /// <summary>
        /// Request Parameter.
        /// Check each item of the targetgrouptag, vdvendorcode, and vdlangcode to see if it is included,
        /// and adding it if it does not exist.
        /// </summary>
        /// <param name="baseUri">URI</param>
        /// <param name="data">RequestDataPackage object</param>
        private void SetRequestParameter(ref UriBuilder baseUri, RequestDataPackage data)
        {

            try
            {
                FSLogger.DebugC("SetRequestParameter");
                // This collection's ToString produces a URL-encoded query string. Caller
                // parameters are added first, so any default below is skipped when the caller
                // already supplied that key.
                NameValueCollection param = HttpUtility.ParseQueryString(string.Empty);

                if (data.Parameter != null)
                {
                    foreach (KeyValuePair<string, string> item in data.Parameter)
                    {
                        param.Add(item.Key, item.Value);
                    }
                }

                // targetgrouptag is added only when the caller did not supply one and the ComSS
                // lookup returns a non-empty tag.
                if (param.Get("targetgrouptag") == null)
                {
                    GetTargetGroupTag(data.API, out string targetgrouptag);
                    if (string.IsNullOrEmpty(targetgrouptag) == false)
                    {
                        param.Add("targetgrouptag", targetgrouptag);
                    }
                }

                // The vendor code comes from the Manufacturer config, and is added only when the
                // read succeeds and the value differs, ignoring case, from the one excluded name.
                if (param.Get("vdvendorcode") == null)
                {
                    if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.Manufacturer, out string devType))
                    {
                        FSLogger.ErrorC("Manufacturer: %s1", devType);
                        if (string.Compare(devType, "QUAVILOR", CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) != 0)
                        {
                            param.Add("vdvendorcode", devType);
                        }
                    }
                }

                if (param.Get("vdlangcode") == null)
                {
                    // [ISO 639-1]en-[REGION]
                    var lang = Vconf.GetString("db/menu_widget/language");
                    // Keeps only the part before the first '.', so a value such as "en_US.UTF-8"
                    // becomes "en_US".
                    lang = lang?.Split('.')[0];
                    param.Add("vdlangcode", lang);
                }

                // Replaces any query already on baseUri with the combined parameters.
                baseUri.Query = param.ToString();
                FSLogger.DebugC("uri: %s1", baseUri.Uri?.ToString());

                // In develop mode each final parameter and its value are logged.
                if (FSSystemProperty.IsDevelopMode == true)
                {
                    FSLogger.InfoC("--- Reqeust Parameters ---");
                    foreach (var p in param)
                    {
                        FSLogger.InfoC("%s1: %s2", p.ToString(), param[p.ToString()]);
                    }
                }

            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

        }

        /// <summary>
        ///     Request Body.
        ///     When to send a POST, PUT request, information is added to the request.
        /// </summary>
        /// <param name="request">URI</param>
        /// <param name="data">RequestDataPackage object</param>
        private void SetRequestBody(ref HttpWebRequest request, RequestDataPackage data)
        {
            try
            {
                FSLogger.DebugC("SetRequestBody");

                // A null Body writes nothing and leaves ContentLength unset. ContentLength counts
                // UTF-8 bytes rather than characters, so "é" counts as 2.
                if (data.Body != null)
                {
                    byte[] sentData = Encoding.UTF8.GetBytes(data.Body);
                    request.ContentLength = sentData.Length;
                    using (Stream sendStream = request.GetRequestStream())
                    {
                        sendStream.Write(sentData, 0, sentData.Length);
                    }
                }
            }
            catch (Exception e)
            {
                // Write failures are only logged, and the request is still sent by CallRestAPI.
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Request Header
        /// When the request is sent, the information is added as a header value.
        /// </summary>
        /// <param name="request">ref request</param>
        /// <param name="data">RequestDataPackage</param>
        /// <param name="method">RequestMethodType</param>
        /// <param name="cacheKey">Key for ETag</param>
        /// <param name="cancellation">CancellationToken</param>
        private void SetCommonHeader(ref HttpWebRequest request, RequestDataPackage data, RequestMethodType method, String cacheKey, CancellationToken cancellation)
        {
            FSLogger.DebugC("SetCommonHeader");
            try
            {
                // HttpWebRequest.Timeout is in milliseconds; the same TimeOut also limits the
                // response read and sets RequestData's wait.
                request.Timeout = data.TimeOut;
                request.Headers["Accept"] = "application/json";
                request.Headers["Content-Type"] = "application/json; charset=utf-8";

                switch (method)
                {
                    case RequestMethodType.POST:
                        request.Method = "POST";
                        break;
                    case RequestMethodType.PUT:
                        request.Method = "PUT";
                        break;
                    case RequestMethodType.DELETE:
                        request.Method = "DELETE";
                        request.Headers["Content-Length"] = "0";
                        break;
                    // Any method other than POST, PUT or DELETE is sent as GET with a
                    // Content-Length of 0.
                    default:
                        request.Method = "GET";
                        request.Headers["Content-Length"] = "0";
                        break;
                }

                request.Headers["Cache-control"] = "no-cache";
                request.Headers["Accept-Encoding"] = "gzip, deflate";
                request.Headers["Host"] = request.Host;
                // Local time with its UTC offset, produced by the %K specifier.
                request.Headers["LocalTime"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss%K");
                request.Headers["X-Vd-Caller"] = GetCallerAppID();

                cancellation.ThrowIfCancellationRequested();

                GetSmartTVClient(out string smartTvClientValue);
                request.Headers["SmartTVClient"] = smartTvClientValue;

                // The header names as well as the values come from CurlManager, so no fixed header
                // name is used here.
                CurlManager.GetUserTokenValue(out StringBuilder userTokenKey, out StringBuilder userTokenValue);
                request.Headers[userTokenKey.ToString()] = userTokenValue.ToString();

                // The device ID and access token headers are added only for requests that require
                // the terms agreement, which matches the check in CheckRequestStatus.
                if (data.tncRequired)
                {
                    CurlManager.GetDUIDValue(out StringBuilder deviceUniqueKey, out StringBuilder deviceUniqueValue);
                    request.Headers[deviceUniqueKey.ToString()] = deviceUniqueValue.ToString();

                    CurlManager.GetATokenValue(out StringBuilder akcuKey, out StringBuilder akcuValue);
                    request.Headers[akcuKey.ToString()] = akcuValue.ToString();
                }

                cancellation.ThrowIfCancellationRequested();

                // A separate token source is linked to the caller's token through Register, so
                // canceling the request cancels the SAccessToken fetch. A null token result
                // becomes SATException, which the catch below turns into
                // InvalidOperationException.
                if (!string.IsNullOrEmpty(data.clientID))
                {
                    CancellationTokenSource cts = new CancellationTokenSource();

                    cancellation.Register(() =>
                    {
                        cts?.Cancel();
                        cts?.Dispose();
                    }, false);

                    cancellation.ThrowIfCancellationRequested();

                    CancellationToken ct = cts.Token;
                    ct.ThrowIfCancellationRequested();
                    var tokenInfo = Singleton<SATManager>.GetInstance().GetSAccessToken(data.clientID, ct);
                    if (tokenInfo == null)
                    {
                        FSLogger.ErrorC("tokenInfo is null");
                        throw new SATManager.SATException("tokenInfo is null");
                    }
                    // In develop mode the token itself is not logged, only whether it is set;
                    // otherwise a single fixed line is logged.
                    if (FSSystemProperty.IsDevelopMode == true)
                    {
                        FSLogger.ErrorC("SAccessToken: %s1", string.IsNullOrEmpty(tokenInfo.SAccessToken) ? "(empty)" : "(set)");
                        FSLogger.ErrorC("SClientID: %s1", tokenInfo.SClientID);
                        FSLogger.ErrorC("SApiUrl: %s1", tokenInfo.SApiUrl);
                    }
                    else
                    {
                        FSLogger.ErrorC("Set Header SAccessToken, SClientID, SApiUrl");
                    }
                    request.Headers["SAccessToken"] = tokenInfo.SAccessToken;
                    request.Headers["SClientID"] = tokenInfo.SClientID;
                    request.Headers["SApiUrl"] = tokenInfo.SApiUrl;
                }

                // If-None-Match is sent only for a GET that has a cacheKey and a stored ETag,
                // which makes a 304 reply possible; GetResultFromResponse then serves the cached
                // body.
                if (method == RequestMethodType.GET && string.IsNullOrEmpty(cacheKey) == false)
                {
                    if (Singleton<ETagManager>.GetInstance().GetETag(cacheKey, out string tmpEtag))
                    {
                        request.Headers["If-None-Match"] = tmpEtag;
                    }
                }

                // Redirect responses are not followed, so they reach GetResultFromResponse, where
                // no case matches and they become Error.
                request.AllowAutoRedirect = false;
            }
            catch (Exception e)
            {
                // Only SATException is turned into a thrown exception; any other exception,
                // cancellation included, is logged and the request continues with the headers set
                // so far.
                FSLogger.Error(e);
                if (e is SATManager.SATException)
                {
                    throw new InvalidOperationException(e.Message);
                }
            }
        }

        /// <summary>
        /// SmartTVClient HTTP Header Value
        /// </summary>
        /// <returns>SmartTVClient HTTP Header Value</returns>
        /// <param name="smartTvClientValue">SmartTVClient HTTP Header Value</param>
        private void GetSmartTVClient(out string smartTvClientValue)
        {
            // Builds
            // "OTN-FW/<sw>+T-INFOLINK/<infolink>+Volt/1.1+GPMDatetime/<gpm>+CoBA/<COBA_VERSION>",
            // and the success of each config read is not checked.
            smartTvClientValue = "";
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SwVersion, out string buildVersion);
            smartTvClientValue += "OTN-FW/" + buildVersion;

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.InfoLinkVersion, out string infolinkVersion);
            smartTvClientValue += "+T-INFOLINK/" + infolinkVersion;

            smartTvClientValue += "+Volt/1.1";

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CommlibPolicyDatetime, out string gpmDate);
            smartTvClientValue += "+GPMDatetime/" + gpmDate;

            smartTvClientValue += "+CoBA/" + COBA_VERSION;
        }

        /// <summary>
        /// Request Header
        /// When the request is sent, the information is added as a header value.
        /// </summary>
        /// <param name="request">ref request</param>
        /// <param name="data">RequestDataPackage</param>
        private void SetRequestHeader(ref HttpWebRequest request, RequestDataPackage data)
        {
            try
            {
                FSLogger.DebugC("SetRequestHeader");
                // Each caller header is set through the indexer, replacing any header of the same
                // name. An exception on one header stops the loop, leaving later caller headers
                // unset; it is logged and not rethrown.
                if (data.Header != null)
                {
                    foreach (KeyValuePair<string, string> item in data.Header)
                    {
                        request.Headers[item.Key] = item.Value;
                    }
                }

                // In develop mode every header on the request is logged, including the token
                // headers set by SetCommonHeader.
                if (FSSystemProperty.IsDevelopMode == true)
                {
                    FSLogger.InfoC("--- Reqeust Headers ---");
                    foreach (var h in request.Headers)
                    {
                        FSLogger.InfoC("%s1: %s2", h.ToString(), request.Headers[h.ToString()]);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Returns the caller process AppId.
        /// </summary>
        /// <returns>callerAppId</returns>
        private string GetCallerAppID()
        {
            // Under the Eden profile a fixed app ID is returned; otherwise the app ID is resolved
            // from the current process ID through ApplicationManager.
            if (FSSystemProperty.IsEdenProfile == true)
            {
                return "com.quavilor.tv.csfs";
            }

            using (Process current = Process.GetCurrentProcess())
            {
                int pid = current.Id;
                var callerApp = Tizen.Applications.ApplicationManager.GetAppId(pid);
                FSLogger.DebugC("process Id[%d1], callerApp[%s1]", pid, callerApp);
                return callerApp;
            }
        }
    }
}
