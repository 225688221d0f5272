/*
 * Forwards D2D readiness and send requests unchanged to the D2DStrategy given at construction. The
 * transport is chosen by which subclass is passed in.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.ContentSharing.Provider;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public class ProviderD2D
    {
        private D2DStrategy strategy;

        public ProviderD2D(D2DStrategy strategy)
        {
            this.strategy = strategy;
        }
        /// <summary>
        /// connectInfo defaults to null and is passed to the strategy as is.
        /// </summary>
        public void D2DReadyToUse(string id, string contentInfo, global::System.Collections.Generic.List<WeakReference<IContentProviderListener>> listeners, ConnectData connectInfo = null)
        {
            strategy.D2DReadyToUse(id, contentInfo, listeners, connectInfo);

        }
        public void SendToDevice(string requestID, List<string> cids, List<string> sources, IRequestCallback cb, object userData)
        {
            strategy.SendToDevice(requestID, cids, sources, cb, userData);
        }

    }
}
