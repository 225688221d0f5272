using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    /// <summary>
    /// Http Request class
    /// </summary>
    public class HttpRequest
    {
        /// <summary>
        /// TermsAgreementRequired
        /// </summary>
        public bool TermsAgreementRequired = true;

        /// <summary>
        /// ClientIDForSAccessToken
        /// </summary>
        public string ClientIDForSAccessToken = "";

        /// <summary>
        /// Singleton instance
        /// </summary>
        private static HttpRequestST singleton = null;

        /// <summary>
        /// Lock object for Singleton instance
        /// </summary>
        private static readonly object singletonLock = new object();

        /// <summary>
        /// reference count to check the singleton was destructed or not
        /// </summary>
        private static int referenceCount = 0;

        /// <summary>
        ///  Http Request CancellationTokenSource
        /// </summary>
        private static CancellationTokenSource cancellation = new CancellationTokenSource();

        /// <summary>
        /// constructor
        /// </summary>
        public HttpRequest()
        {
            lock (singletonLock)
            {
                // The first instance creates the shared HttpRequestST; later instances reuse it
                // and only raise the count.
                if (referenceCount == 0)
                {
                    FSPrivilegeUtil.PrivilegeChecker();
                    singleton = new HttpRequestST();
                }
                referenceCount++;
            }
        }

        /// <summary>
        /// destructor
        /// </summary>
        ~HttpRequest()
        {
            lock (singletonLock)
            {
                // The shared instance is released when the last HttpRequest is finalized;
                // finalizer timing is set by the garbage collector.
                referenceCount--;
                if (referenceCount == 0)
                {
                    singleton = null;
                }
            }
        }

        /// <summary>
        /// Task cancel
        /// </summary>
        internal static void Finish()
        {
            FSLogger.DebugC("Finish");
            // The token source is shared by all instances and disposed here, so any later request
            // fails on the token with ObjectDisposedException, which IsHandledException rethrows.
            cancellation.Cancel();
            cancellation.Dispose();
        }


        /// <summary>
        /// Request Data to the server
        /// </summary>
        /// <param name="requestDataPackage">Request package</param>
        /// <param name="method">Http Request method type</param>
        /// <param name="cacheKey">Cache key</param>
        /// <returns>Result of request</returns>
        public async Task<string> RequestData(RequestDataPackage requestDataPackage, RequestMethodType method = RequestMethodType.GET, string cacheKey = null )
        {
            string responseData = "";
            UriBuilder uri = null;
            try
            {
                cancellation.Token.ThrowIfCancellationRequested();
                responseData = await Task.Run(() =>
                {
                    singleton.CheckRequestStatus(requestDataPackage);

                    if (singleton.MakeUri(requestDataPackage, out uri) == false)
                    {
                        FSLogger.ErrorC("Failed to Make Uri");
                        // An empty string is returned when the URI cannot be built, with no
                        // exception.
                        return responseData;
                    }

                    requestDataPackage.clientID = ClientIDForSAccessToken;
                    requestDataPackage.tncRequired = TermsAgreementRequired;
                    
                    cancellation.Token.ThrowIfCancellationRequested();

                    return singleton.RequestData(uri.Uri.ToString(),requestDataPackage, method, cacheKey, cancellation.Token);

                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Listed exception types are tagged with the URI and rethrown to the caller; any
                // other type is logged and an empty string returned.
                if (IsHandledException(ex, uri))
                {
                    throw;
                }

                FSLogger.Exception(ex);
            }

            return responseData;
        }

        /// <summary>
        /// Request Cache and Data
        /// the cache data and the requested data is asynchronously given to the client whether the cache exist or not. 
        /// </summary>
        /// <param name="requestDataPackage">Request package</param>
        /// <param name="listener">Http Responce listener</param>
        /// <param name="userData">User data for using HTTPResponceListener callback</param>
        /// <param name="cacheKey">Cache key</param>
        /// <returns>responseData that matched with the cachekey</returns>
        public string RequestCacheAndData(RequestDataPackage requestDataPackage, IHttpRequestResultListener listener, object userData = null, string cacheKey = null)
        {
            string responseData = "";
            UriBuilder uri = null;

            try
            {
                singleton.CheckRequestStatus(requestDataPackage);

                // Cached data is read only when the URI is valid and a cache key was given; a
                // missing key is reported to the listener as an error, the same as a bad URI.
                if(singleton.MakeUri(requestDataPackage, out uri) && !string.IsNullOrEmpty(cacheKey))
                {
                    Singleton<ETagManager>.GetInstance().GetResponseBody(cacheKey, out responseData);
                }
                else
                {
                    FSLogger.ErrorC("Failed to make uri. Return empty string as cache data");
                    singleton.SendResponse(listener, requestDataPackage, "", RequestResultType.Error, userData);
                    return responseData;
                }

                requestDataPackage.clientID = ClientIDForSAccessToken;
                requestDataPackage.tncRequired = TermsAgreementRequired;

                cancellation.Token.ThrowIfCancellationRequested();

                // The network request is started without being awaited, so this method returns the
                // cached body at once and fresh data reaches the listener later; exceptions inside
                // this task do not reach the catch below.
                Task.Run(() => singleton.RequestData(uri.Uri.ToString(), requestDataPackage, RequestMethodType.GET, cacheKey, cancellation.Token, listener, userData));
            }
            catch (Exception ex)
            {
                if (IsHandledException(ex, uri))
                {
                    throw;
                }

                FSLogger.Exception(ex);
            }

            return responseData;
        }

        /// <summary>
        /// Check exception type whether the exception need to be handled
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="uri"></param>
        /// <returns></returns>
        private bool IsHandledException(Exception ex, UriBuilder uri)
        {
            FSLogger.ErrorC("uri: %s1", uri?.Uri?.ToString());

            if (ex is global::System.Net.WebException    || 
                ex is InvalidOperationException  || 
                ex is ArgumentException          || 
                ex is TaskCanceledException      || 
                ex is OperationCanceledException ||
                ex is UriFormatException         ||
                ex is IOException                ||
                ex is ObjectDisposedException    ||
                ex is InvalidDataException        )
            {
                FSLogger.Error(ex);
                // Data.Add throws ArgumentException if "uri" is already set, for example when the
                // same exception passes through here twice.
                ex.Data.Add("uri", uri?.Uri?.ToString() ?? "");
                return true;
            }

            return false;
        }
    }
}
