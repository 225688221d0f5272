/*
 * Defines the mode and key strings carried by data events, a keyed message bag, the event-args
 * type that wraps it, and a singleton that delivers events. A producer fills a DataEventMessage,
 * wraps it in DataEventArgs with a DataEventType, and calls DataEventManager.SendEvent, which
 * posts the handler call onto DataManager's main SynchronizationContext. Subscribers register a
 * handler and read values back with GetItem.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataUpdatedMode
    {
        public static readonly string AddContent = "addContent";
        public static readonly string UpdateList = "updateList";
        public static readonly string ChangedSSO = "changedSSO";
        public static readonly string DoneServerSync = "doneServerSync";
        public static readonly string ChangedSubscriptionStatus = "changedSubscriptionStatus";
        public static readonly string DoneRedeemCoupon = "doneRedeemCoupon";
        public static readonly string DoneBuyContent = "doneBuyContent";
        public static readonly string UsbImageProccessed = "usbImageProccessed";
        public static readonly string DoneAutoFreeTrialStart = "doneAutoFreeTrialStart";
    }

    public class DataExitMode
    {
        public static readonly string ExitNormal = "exitNormal";
        public static readonly string ServerSyncExitTimer = "serverSyncExitTimer";
        public static readonly string PostingExitTimer = "postingExitTimer";
    }

    public class DataEventKey
    {
        public static readonly string Mode = "mode";
        public static readonly string Result = "result";
        public static readonly string ShowPopup = "showPopup";
        public static readonly string ErrorCode = "errorCode";
    }

    public class DataEventMessage
    {
        /// <summary>
        /// Keys are unique, so each key holds one value at a time.
        /// </summary>
        private Dictionary<string, object> msgDic = new Dictionary<string, object>();

        public void AddItem(string key, object value)
        {
            // A repeated key replaces the earlier value instead of throwing as Dictionary.Add
            // would.
            if (msgDic.ContainsKey(key)) {
                ArtLog.E("key[" + key + "] is already exist. Remove old item and Add new item");
                msgDic.Remove(key);
            }

            msgDic.Add(key, value);
        }

        public object GetItem(string key)
        {
            // Returns null both for a missing key and for a key stored with a null value, so
            // callers cannot tell these apart.
            if (!msgDic.ContainsKey(key))
            {
                ArtLog.E("cannot find key[" + key + "]");
                return null;
            }

            msgDic.TryGetValue(key, out var value);

            return value;
        }
    }

    public class DataEventArgs : EventArgs
    {
        /// <summary>
        /// Stays null when the constructor gets no message, and GetMessage then returns null after
        /// logging.
        /// </summary>
        private readonly DataEventMessage message;
        public DataEventType EventType { get; set; }

        public DataEventArgs(DataEventType type, DataEventMessage msg = null)
        {
            this.EventType = type;
            if (msg != null)
            {
                this.message = msg;
            }
        }

        public DataEventMessage GetMessage()
        {
            if (null == message)
            {
                ArtLog.E("message is null");
            }

            return message;
        }
    }
    public class DataEventManager
    {
        /// <summary>
        /// One shared instance; every producer and subscriber goes through it.
        /// </summary>
        internal static DataEventManager Instance { get; } = new DataEventManager();

        private event EventHandler<DataEventArgs> DataEventHandler;

        public void RegisterDataEventHandler(EventHandler<DataEventArgs> handler)
        {
            this.DataEventHandler += handler;
        }

        public void UnregisterDataEventHandler(EventHandler<DataEventArgs> handler)
        {
            this.DataEventHandler -= handler;
        }

        internal void SendEvent(DataEventArgs args)
        {
            // Passes the current main context, so the check in the overload compares two results
            // of GetMainContext.
            SendEvent(args, DataManager.GetMainContext());
        }

        internal void SendEvent(DataEventArgs args, SynchronizationContext mainContext)
        {
            // Rejects any context other than DataManager's main one. If both are null the check
            // passes and the Post call throws NullReferenceException.
            if (mainContext != DataManager.GetMainContext())
                throw new ArgumentException($"Do not use this event in data manager thread");

            // Post queues the call, so handlers run later on the main context, not before
            // SendEvent returns.
            mainContext.Post((obj) =>
            {
                ArtLog.E(args.EventType.ToString());
                // The subscriber list is read when the posted call runs, so a handler added after
                // SendEvent but before then still receives it; with none registered nothing
                // happens.
                this.DataEventHandler?.Invoke(this, args);
            }, null);
        }

    }

}
