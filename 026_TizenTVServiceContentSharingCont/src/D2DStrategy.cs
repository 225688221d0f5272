/*
 * Declares what a D2D transport must supply: signalling readiness to weakly held listeners with
 * connection data, and sending content ids and sources to a device.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.ContentSharing.Provider;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public abstract class D2DStrategy
    {
        public abstract void D2DReadyToUse(string id, string contentInfo, global::System.Collections.Generic.List<WeakReference<IContentProviderListener>> listeners, ConnectData connectInfo);
        public abstract void SendToDevice(string requestID, List<string> cids, List<string> sources, IRequestCallback cb, object userData);
    }
}
