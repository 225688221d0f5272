/*
 * Sets up one content resolver for a single connection, waits for it to report ready, then asks it
 * to copy the requested files and hands the resolver's JSON back to the caller. The constructor
 * stores a continuation through ReadyToTransfer and creates the resolver with this instance as its
 * listener. OnContentProviderChanged later runs that continuation with the "d2d_info" JSON. The
 * continuation then sends the copy request and answers the caller. Copy results come back through
 * OnRequestDone.
 */
using System;
using System.Collections.Generic;
using MobileBFF.Domain.FileProvider.Model;
using Tizen.TV.Service.ContentSharing;
using Tizen.TV.Service.ContentSharing.Resolver;
using Tizen;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;
using MobileBFF.External.ContentsProvider.Model;

namespace MobileBFF.External.ContentsProvider
{
    public class CossProvider : IContentResolverListener, IDisposable
    {
        private const string Tag = "MobileBFF.External";
        private ContentResolver _contentResolver = null;
        private Action<string> _responseConnectionDTO;

        public CossProvider(HostInfo hostInfo, string contentInfo, Action<string> responseConnectionInfo)
        {
            Log.Info(Tag, $"CossProvider. {GetHashCode()} - contentsInfo {hostInfo.ConnectionId} {hostInfo.RequestId}");
            // With no files, no resolver is created and the caller gets an empty string at once,
            // so Dispose finds _contentResolver null and releases nothing.
            if (hostInfo.RequestFiles.Count <= 0)
            {
                Log.Info(Tag, $"There is no requested files.");
                responseConnectionInfo("");
                return;
            }

            // The lambda does not run here; it is stored and runs only when a Ready event carrying
            // "d2d_info" arrives.
            ReadyToTransfer(hostInfo.ConnectionId, contentInfo, (string response) =>
            {
                ConnectionDTO connectionData = JsonConvert.DeserializeObject<ConnectionDTO>(response);
                // If the JSON deserializes to null, no copy request is sent and the caller's
                // callback is never invoked.
                if (connectionData == null)
                {
                    Log.Info(Tag, $"connectionData is null.");
                    return;
                }

                // The copy uses the connection id from the resolver's response, not
                // hostInfo.ConnectionId.
                SendRequestFiles(connectionData.Id, hostInfo.RequestFiles);

                responseConnectionInfo(response);
            });
        }

        public void Dispose()
        {
            Log.Info(Tag, $"Dispose");
            _contentResolver?.Dispose();
        }

        private void ReadyToTransfer(string connectionId, string contentInfo, Action<string> readyToUse)
        {
            // The field is assigned before the resolver is created, so it is already set when a
            // listener event reads it.
            _responseConnectionDTO = readyToUse;

            try
            {
                // The whole original contentInfo JSON is passed under "content_info", and null
                // becomes an empty string.
                UserConfigurationInfo userConfigurationInfo = new UserConfigurationInfo()
                {
                    PackageName = "mobilebff",
                    ContentProviderID = "d2d-provider",
                    CacheMode = CacheMode.ContentListing | CacheMode.SimpleFileInfo,
                    HostInfo = new Dictionary<string, string>()
                {
                    { "content_info", contentInfo?? ""},
                }
                };

                // If this throws, the exception is only logged and _contentResolver stays null, so
                // no Ready event follows and the caller is never answered.
                _contentResolver = new ContentResolver(this, userConfigurationInfo, RuntimeMode.Service);
                Log.Info(Tag, $"Create ContentResolver {_contentResolver.GetHashCode()}");
            }

            catch (Exception e)
            {
                Log.Info(Tag, $"Exception: {e}");
            }
        }

        private bool SendRequestFiles(string connectionId, List<FilePath> requestFiles)
        {
            // The two lists are filled in the same order, so the file id at index i matches the
            // path at index i; a null list leaves both empty.
            List<string> fileIds = new List<string>();
            List<string> targetSources = new List<string>();
            requestFiles?.ForEach((FilePath item) =>
            {
                fileIds.Add(item.FileId);
                targetSources.Add(item.Path);
                Log.Info(Tag, "connection_id : " + connectionId + ", fileId : " + item.FileId + ", path : " + item.Path);
            });

            try
            {
                // The target names the same provider id as the resolver configuration, and the
                // file ids are added to its query.
                SqlUri TargetUri = new SqlUri($"content://{"d2d-provider"}/");
                TargetUri.ListToQuery(fileIds, UriQueryType.FileId);
                SqlCopyTo request = new SqlCopyTo() { Sources = targetSources, TargetUri = TargetUri };
                // Any failure, including a null resolver, is caught and gives false; the copy's
                // outcome arrives later in OnRequestDone.
                _contentResolver.CopyTo(request);
                FSLogger.Debug($"CopyTo : {request}");
            }
            catch (Exception e)
            {
                Log.Info(Tag, $"Exception: {e}");
                return false;
            }
            return true;
        }

        public void OnContentProviderChanged(ContentProviderEventArgs e)
        {
            try
            {
                switch (e.EventType)
                {
                    case ContentProviderEventType.Error:
                        // The exception is caught just below, so an Error event is only logged.
                        throw new Exception("Failed to ready");

                    case ContentProviderEventType.Ready:
                        string strResponse;
                        // A Ready event without "d2d_info" is ignored and leaves the caller
                        // waiting.
                        if (e.Params.TryGetValue("d2d_info", out strResponse))
                        {
                            Log.Info(Tag, strResponse.ToString());
                            _responseConnectionDTO(strResponse.ToString());
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                Log.Info(Tag, $"Exception: {ex}");
            }
        }

        public void OnRequestDone(RequestDoneEventArgs e)
        {
            FSLogger.Debug($"Event:[{e.EventType}|{e.Result}]");
            switch (e.EventType)
            {
                case RequestType.CopyTo:
                    Log.Info(Tag, $"Event:[{e.RequestID}, {e.EventType}, {e.Result}, {e.SubRequestID}, {e.TotalSubRequests}]");
                    break;
            }
        }

        public void OnContentSharingFrameworkChanged()
        {
            Log.Info(Tag, $"OnContentSharingFrameworkChanged");
        }
    }
}
