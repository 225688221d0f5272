/*
 * Keeps a singleton registry that links Bixby action keys to handler objects and tracks which
 * action IDs are bound in the Bixby library. Handlers are stored per (actionId, item) pair in a
 * dictionary guarded by a lock, and BixbyActionHandler reads that dictionary when an action
 * arrives. Action IDs passed to SetAction before Initialize are queued and bound once Initialize
 * has tried to load the library. After that, SetAction and UnsetAction write straight into the
 * library's handler map.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public partial class BixbyManager : Singleton<BixbyManager>
    {
        /// <summary>
        /// Keyed by value through ActionKeyEqualityComparer, since ActionKey has no equality of its
        /// own. Every access is made under a lock on this dictionary.
        /// </summary>
        Dictionary<ActionKey, IBixbyHandler> bixbyHandler = new Dictionary<ActionKey, IBixbyHandler>(new ActionKeyEqualityComparer());
        /// <summary>
        /// Holds action IDs from SetAction calls made before Initialize. It may contain duplicates,
        /// and each one is replayed.
        /// </summary>
        List<string> actionIdList = new List<string>();

        bool isInitialized = false;
        object bixbyObj = null;
        global::System.Reflection.PropertyInfo Instance = null;
        global::System.Reflection.PropertyInfo ActionExecutionRequestedEventHandler = null;
        object ExecutionRequestHandlerMap = null;
        Dictionary<BixbyMethods, global::System.Reflection.MethodInfo> methods = null;

        private BixbyManager()
        {
            methods = new Dictionary<BixbyMethods, global::System.Reflection.MethodInfo>();
        }

        /// <summary>
        /// Disposes the library object. Dispose logs rather than throws when loading had failed.
        /// </summary>
        ~BixbyManager()
        {
            Dispose();
            methods = null;
            bixbyObj = null;
        }

        public void Initialize()
        {
            using (new CheckTime("Initialize Bixby"))
            {
                try
                {
                    if (isInitialized)
                    {
                        FSLogger.ErrorC("BixbyManager already initialized");
                        return;
                    }

                    // Load failures are caught inside LoadBixby, so the queue is still replayed
                    // afterwards, and SetBixbyAction logs if the map was never obtained.
                    LoadBixby();

                    if (actionIdList.Count > 0)
                    {
                        foreach (string actionId in actionIdList)
                        {
                            SetBixbyAction(actionId);
                        }
                        actionIdList.Clear();
                    }

                    // Set even after a failed load, so a later Initialize call returns early and
                    // does not retry.
                    isInitialized = true;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        public void SetAction(string actionId)
        {
            if (string.IsNullOrEmpty(actionId))
            {
                FSLogger.ErrorC("actionId is null or empty");
                return;
            }

            FSLogger.DebugC("actionId : %s1", actionId);

            if (isInitialized == false)
            {
                actionIdList.Add(actionId);
                FSLogger.DebugC("Bixby is not initialized.");
                return;
            }

            SetBixbyAction(actionId);
        }

        public void UnsetAction(string actionId)
        {
            if (string.IsNullOrEmpty(actionId))
            {
                FSLogger.ErrorC("actionId is null or empty");
                return;
            }

            // Unlike SetAction, this does not touch the queue before Initialize, so an ID already
            // in actionIdList stays there and is still bound later.
            if (isInitialized == false)
            {
                FSLogger.ErrorC("Bixby is not initialized.");
                return;
            }

            FSLogger.DebugC("actionId : %s1", actionId);
            UnsetBixbyAction(actionId);
        }

        /// <summary>
        /// Empty or null arguments are only logged, and registration still proceeds with that key.
        /// An existing key keeps its first handler, and the new one is ignored.
        /// </summary>
        public void RegisterHandler(string actionId, string item, IBixbyHandler handler)
        {
            if (string.IsNullOrEmpty(actionId) || string.IsNullOrEmpty(item))
            {
                FSLogger.ErrorC("actionId: %s1 item: %s2", actionId ?? "null", item ?? "null");
            }

            ActionKey actionKey = new ActionKey(actionId, item);
            lock (bixbyHandler)
            {
                if (!bixbyHandler.ContainsKey(actionKey))
                {
                    FSLogger.DebugC("RegisterHandler Add, actionID: %s1, itme: %s2", actionKey.ActionId, actionKey.Item);
                    bixbyHandler.Add(actionKey, handler);
                }
            }
        }

        /// <summary>
        /// Empty or null arguments are only logged here as well. Removing a key that was never
        /// registered does nothing.
        /// </summary>
        public void UnregisterHandler(string actionId, string item)
        {
            if (string.IsNullOrEmpty(actionId) || string.IsNullOrEmpty(item))
            {
                FSLogger.ErrorC("actionId: %s1 item: %s2", actionId ?? "null", item ?? "null");
            }

            ActionKey actionKey = new ActionKey(actionId, item);
            lock (bixbyHandler)
            {
                if (bixbyHandler.ContainsKey(actionKey))
                {
                    FSLogger.DebugC("UnregisterHandler, actionID: %s1, itme: %s2", actionKey.ActionId, actionKey.Item);
                    bixbyHandler.Remove(actionKey);
                }
            }
        }

        internal class ActionKey
        {
            public string ActionId { get; set; }
            public string Item { get; set; }
            public ActionKey(string actionId, string item)
            {
                this.ActionId = actionId;
                this.Item = item;
            }
        }

        private class ActionKeyEqualityComparer : IEqualityComparer<ActionKey>
        {
            public bool Equals(ActionKey x, ActionKey y)
            {
                // String equality is ordinal and case-sensitive, so ("Play", "movie") and ("play",
                // "movie") are different keys.
                return x.ActionId == y.ActionId && x.Item == y.Item;
            }

            public int GetHashCode(ActionKey obj)
            {
                // Hashes the joined string: for example, ("play", "movie") becomes "play|movie". A
                // null part joins as empty, so ("play", null) hashes like ("play", ""), though
                // Equals still tells them apart.
                string combinedKey = obj.ActionId + "|" + obj.Item;
                return combinedKey.GetHashCode();
            }

        }
    }
}
