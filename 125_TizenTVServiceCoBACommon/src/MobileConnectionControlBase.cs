/*
 * Abstract base that maps channel names to connections and routes Send to the connection stored
 * for the given channel. Subclasses implement registering and unregistering handlers. The lookup
 * is done under a lock on the dictionary, while the actual Send runs after that lock is released.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    internal abstract class MobileConnectionControlBase
    {
        protected Dictionary<string, MobileConnectionBase> dicConnectionList = new Dictionary<string, MobileConnectionBase>();

        public virtual bool Send(string sendData, string channelName, string eventName = null)
        {
            MobileConnectionBase sendControl = null;
            lock (dicConnectionList)
            {
                // An unknown channel name logs an error and returns false without sending
                // anything.
                if (dicConnectionList.ContainsKey(channelName) == false)
                {
                    FSLogger.ErrorC("Don't have [%s1] connection", channelName);
                    return false;
                }
                sendControl = dicConnectionList[channelName];
            }
            return sendControl.Send(sendData, eventName);
        }
        public abstract bool RegisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null);
        public abstract bool UnregisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null);

    }
}
