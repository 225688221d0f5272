/*
 * Keeps an older request API that converts its own RequestData into a RequestDataPackage and sends
 * it through HttpRequest, returning the response text. Requests with a non-empty body are sent as
 * POST and all others as GET. Errors are caught and logged rather than thrown: the caller gets an
 * empty string, except for HTTP 400 to 409 responses, which yield the text "BadRequest".
 */
using System;
using System.Net;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common.HttpRequest;

namespace Tizen.TV.Service.CoBA.Common
{
    [Obsolete("FSHttpRequest is deprecated, please use HttpRequest (Tizen.TV.Service.CoBA.Common.HttpRequest) instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FSHttpRequest
    {
        /// <summary>
        /// All three members default to null, meaning no parameters, headers or body are added to
        /// the request.
        /// </summary>
        public class RequestData
        {
            public Dictionary<string, string> Parameter
            {
                get;
                set;
            } = null;

            public Dictionary<string, string> Header
            {
                get;
                set;
            } = null;

            public string Body
            {
                get;
                set;
            } = null;
        }

        public FSHttpRequest()
        {
            FSPrivilegeUtil.PrivilegeChecker();
        }

        /// <summary>
        /// Only logs the path; nothing is stored.
        /// </summary>
        public static void Initialize(string dataPath)
        {
            FSLogger.DebugC($"dataPath: {dataPath}");
        }

        [Obsolete("GetHttpWebRequestData is deprecated, please use RequestData API of HttpRequest (Tizen.TV.Service.CoBA.Common.HttpRequest) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<string> GetHttpWebRequestData(string api, RequestData data = null)
        {
            // Stays empty unless the request succeeds or a 400 to 409 status maps it to
            // BadRequest.
            string responseData = "";

            try
            {
                RequestDataPackage inputData = new RequestDataPackage();
                inputData.API = api;

                RequestMethodType type = RequestMethodType.GET;

                if (data != null)
                {
                    if (data.Parameter != null)
                    {
                        // Entries are copied into a SortedDictionary, so parameters and headers
                        // are handed on ordered by key; keys are unique because the source is a
                        // Dictionary.
                        inputData.Parameter = new SortedDictionary<string, string>();
                        foreach (KeyValuePair<string, string> param in data.Parameter)
                        {
                            inputData.Parameter.Add(param.Key, param.Value);
                        }
                    }

                    if (data.Header != null)
                    {
                        inputData.Header = new SortedDictionary<string, string>();
                        foreach (KeyValuePair<string, string> header in data.Header)
                        {
                            inputData.Header.Add(header.Key, header.Value);
                        }
                    }

                    // A null or empty body keeps the request as GET; for example Body = "{}"
                    // switches the method to POST.
                    if (!string.IsNullOrEmpty(data.Body))
                    {
                        inputData.Body = data.Body;
                        type = RequestMethodType.POST;
                    }
                }

                HttpRequest.HttpRequest httpRequest = new HttpRequest.HttpRequest();
                responseData = await httpRequest.RequestData(inputData, type);
            }
            catch (WebException webException)
            {
                FSLogger.DebugC($"Message: {webException.Message}");
                FSLogger.DebugC($"Status: {FSLogger.GetEnumName(webException.Status)}");

                if (webException.Data.Contains("uri"))
                {
                    FSLogger.ErrorC($"Uri: {webException.Data["uri"]}");
                }

                // Without a response there is no status code to inspect, so the method returns the
                // empty string after logging.
                if (webException.Response == null)
                {
                    FSLogger.DebugC("Response is null.");
                    FSLogger.Error(webException);
                    return responseData;
                }

                // Http Status Code에 대한 처리
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    // On a protocol error the response is an HttpWebResponse; for example 404
                    // falls within 400 to 409 and returns "BadRequest", while 410 or 500 leave the
                    // empty string.
                    HttpStatusCode statusCode = ((HttpWebResponse)webException.Response).StatusCode;
                    FSLogger.DebugC($"{FSLogger.GetEnumName(((HttpWebResponse)webException.Response).StatusCode)}");

                    // Http Status Code의 값에 따라 별도의 작업이 필요한 경우 아래 예제를 참고해 작성해 주시기 바랍니다.
                    // SERVER에서 클라이언트의 REQUEST 정보의 오류로 실패한 HTTP STATUS CODE인 BadRequest만 처리하기 예제
                    if ((int)statusCode >= 400 && (int)statusCode <= 409)// Http Status Code는 Bad request를 의미
                        responseData = CoBAHttpStatusCode.BadRequest.ToString();
                }

                FSLogger.DebugC("HttpWebResponse -> Close()");

                // The response is closed on every path that has one, after its status code has
                // been read.
                webException.Response.Close();
            }
            catch (InvalidOperationException e)
            {
                FSLogger.ErrorC($"InvalidOperationException MESSAGE : {e.Message}");
            }
            catch (UriFormatException e)
            {
                FSLogger.ErrorC($"UriFormatException MESSAGE : {e.Message}");
            }
            catch (TaskCanceledException e)
            {
                // TaskCanceledException derives from OperationCanceledException, so its catch must
                // stay before the more general one to keep this separate log message.
                FSLogger.DebugC($"TaskCanceledException MESSAGE : {e.Message}");
            }
            catch (OperationCanceledException e)
            {
                FSLogger.DebugC($"OperationCanceledException MESSAGE : {e.Message}");
            }
            catch (Exception e)
            {
                // Any other exception is logged and the method still returns the empty string.
                FSLogger.Exception(e);
            }
            return responseData;
        }

        /// <summary>
        /// BadRequest is the only member; its ToString() value is the string returned for 400 to
        /// 409 responses.
        /// </summary>
        public enum CoBAHttpStatusCode
        {
            BadRequest
        }
    }
}
