/*
 * Keeps one CossProvider per connection id and starts a new one for each file request. A request
 * disposes and replaces any existing provider for the same connection, and it clears every
 * provider once six or more are stored. Dispose releases each provider but leaves the dictionary
 * entries in place.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MobileBFF.Common.Json;
using MobileBFF.Domain.FileProvider;
using MobileBFF.Domain.FileProvider.Model;
using Newtonsoft.Json;
using Tizen;
using MobileBFF.External.ContentsProvider.Model;

namespace MobileBFF.External.ContentsProvider
{
    public class FileProvider : IFileProviderService, IDisposable
    {
        private const string Tag = "MobileBFF.External";
        private Dictionary<string, CossProvider> _dicCossProvider = new Dictionary<string, CossProvider>();

        public FileProvider()
        {
            Log.Info(Tag, $"FileProvider. Create - {GetHashCode()}");
        }

        public void Dispose()
        {
            Log.Info(Tag, $"FileProvider. Dispose");
            foreach (var key in _dicCossProvider.Keys)
            {
                _dicCossProvider[key]?.Dispose();
            }
        }

        /// <summary>
        /// Calls are serialized on this instance, but the resolver's later callbacks run outside
        /// this lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RequestFiles(string contentInfo, List<FilePath> requestFiles, Action<string> responseConnectionInfo)
        {
            // If the JSON is the literal null, the method returns without ever calling
            // responseConnectionInfo.
            HostInfo hostInfo = JsonConvert.DeserializeObject<HostInfo>(contentInfo);
            if (hostInfo == null)
            {
                return;
            }

            Log.Info(Tag, "hostInfo connectin id :: " + hostInfo.ConnectionId);
            Log.Info(Tag, "hostInfo d2d mode :: " + hostInfo.D2dMode);
            Log.Info(Tag, "hostInfo req id :: " + hostInfo.RequestId);

            // The files are attached to hostInfo because CossProvider reads them from there.
            hostInfo.RequestFiles = requestFiles;

            // Removing the old entry first keeps the Add below from throwing on a duplicate key.
            ClearCossProvierByKey(hostInfo.ConnectionId);
            Log.Info(Tag, $"dictionary size :: {_dicCossProvider.Count}");
            // For example, if six distinct connections are stored, a seventh request disposes all
            // six, and the dictionary then holds only the new provider.
            if (_dicCossProvider.Count >= 6)
            {
                Dictionary<string, CossProvider>.ValueCollection vc = _dicCossProvider.Values;
                foreach (CossProvider provider in vc)
                {
                    provider.Dispose();
                }
                Log.Info(Tag, "CLEARING DIC");
                _dicCossProvider.Clear();
            }

            _dicCossProvider.Add(hostInfo.ConnectionId, new CossProvider(hostInfo, contentInfo, responseConnectionInfo));
        }

        private void ClearCossProvierByKey(string key)
        {
            Log.Info(Tag, "key  " + key);
            if (_dicCossProvider.ContainsKey(key))
            {
                Log.Info(Tag, "aa");
                Log.Info(Tag, $"ClearCossProvierByKey. Dispose");
                _dicCossProvider[key]?.Dispose();
                _dicCossProvider.Remove(key);
            }
        }
    }
}
