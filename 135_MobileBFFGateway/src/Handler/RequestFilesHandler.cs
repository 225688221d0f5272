/*
 * Answers a file request by passing its content info and file list to a use case and returning the
 * use case's JSON result. Handle reads "content_info" and "fileList" and deserializes the file
 * list's string form into FilePath objects. It then calls SetRequest and Execute, and the result
 * callback parses the returned string into a JSON object for the reply's Data. Failures raised
 * while Handle runs are logged and produce no reply.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Tizen;
using MobileBFF.Domain.FileProvider.Model;

namespace MobileBFF.Gateway.Handler
{

    /// <summary>
    /// <code>RequestFilesHandler</code> processes <code>requestFiles</code>
    /// and delivers the results..
    /// </summary>
    public class RequestFilesHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private Domain.FileProvider.UseCase.RequestFiles _requestFiles;

        /// <summary>
        /// <code>RequestFilesHandler</code> constructor.
        /// </summary>
        public RequestFilesHandler(Domain.FileProvider.UseCase.RequestFiles requestFiles)
        {
            _requestFiles = requestFiles;

        }

        public void Handle(Gateway.Model.Request request, Action<Gateway.Model.Response> sendResponse)
        {

            request.Params.TryGetValue("content_info", out object contentInfo);
            request.Params.TryGetValue("fileList", out object fileList);

            // Missing parameters, a fileList that is not a JSON array of FilePath, and any
            // exception thrown synchronously by SetRequest or Execute all land in the catch below.
            try
            {
                List<FilePath> fileListparsed = JsonConvert.DeserializeObject<List<FilePath>>(fileList.ToString());

                _requestFiles.SetRequest(contentInfo.ToString(), fileListparsed);
                _requestFiles.Execute((String ret) =>
                {

                    Log.Info(Tag, JsonConvert.SerializeObject(ret));

                    sendResponse(ConvertResponse(request, ret));

                },
                (Exception exception) =>
                {

                }, () =>
                {

                });
            }
            catch (Exception e)
            {
                Log.Error(Tag, string.Format("Exception : {0}", e));
            }
        }

        public void Dispose()
        {
            _requestFiles.Dispose();
        }

        /// <summary>
        /// JObject.Parse needs resp to be the text of a JSON object; a JSON array or plain text
        /// makes it throw.
        /// </summary>
        private Gateway.Model.Response ConvertResponse(Gateway.Model.Request request, String resp)
        {
            return new Gateway.Model.Response()
            {
                Version = request.Version,
                Id = request.Id,
                SeqId = request.SeqId,
                StatusCode = "100",
                Data = JObject.Parse(resp)
            };
        }
    }

}
