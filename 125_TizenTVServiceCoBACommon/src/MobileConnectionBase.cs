/*
 * Abstract base for a connection whose listeners are held through weak references, so registering
 * a listener does not keep it alive. Subclasses supply Send. AddListener and RemoveListener both
 * lock on the list object itself. AddListener skips a handler that is already present, compared by
 * reference. RemoveListener drops the handler's entries and also prunes entries whose target is
 * gone. Both methods return false only when they catch an exception.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    internal abstract class MobileConnectionBase
    {
        protected List<WeakReference<IMobileConnectionListner>> listConnection = new List<WeakReference<IMobileConnectionListner>>();

        public abstract bool Send(string sendData, string eventName = null);

        public bool AddListener(IMobileConnectionListner handler)
        {
            try
            {
                lock (listConnection)
                {
                    bool alreadyAdded = false;
                    foreach (var item in listConnection)
                    {
                        IMobileConnectionListner listener;
                        // For a collected target TryGetTarget leaves listener null, so that entry
                        // cannot match a non-null handler.
                        item.TryGetTarget(out listener);
                        if (listener == handler)
                        {
                            alreadyAdded = true;
                            break;
                        }
                    }
                    // A duplicate still makes the method return true; only the logged error marks
                    // it.
                    if (alreadyAdded == false)
                    {
                        WeakReference<IMobileConnectionListner> session = new WeakReference<IMobileConnectionListner>(handler);
                        listConnection.Add(session);
                        FSLogger.DebugC("listConnection.Count: %d1", listConnection.Count);
                    }
                    else
                    {
                        FSLogger.ErrorC("Already added listener");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
            return true;
        }

        public bool RemoveListener(IMobileConnectionListner handler)
        {
            try
            {
                lock (listConnection)
                {
                    listConnection.RemoveAll((item) => (Ext.Get<IMobileConnectionListner>(item) == handler));
                    // This second pass runs after the handler's own entries are removed and drops
                    // every entry for which Ext.Get yields null. As a result the list can shrink
                    // even when handler was never registered.
                    listConnection.RemoveAll((item) => (Ext.Get<IMobileConnectionListner>(item) == null));
                    FSLogger.DebugC("listConnection.Count: %d1", listConnection.Count);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
            return true;
        }
    }
}
