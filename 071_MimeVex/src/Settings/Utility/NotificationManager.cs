/*
 * Tracks whether a notification service option is on, acting as a Tizen DataControl consumer of a
 * fixed provider and data ID behind a lazily created singleton. On Tizen 5.0 or later, Initialize
 * starts one background thread. That thread registers for data change callbacks and requests the
 * option key, retrying up to 20 times. Results arrive later in OnMapGetResult and OnDataChange,
 * which set Option by whether the value is the string "true"; until then Option stays true. Finish
 * and Dispose stop retries through a static flag, and Dispose also clears the singleton.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.DataControl;
using Tizen.TV.Service.CoBA.Common;
using ZenlaLix.Common;
using System.Threading;
using System.Linq;
using RendaVan.Common;
using Logger = ZenlaLix.Common.Logger;

namespace MimeVex.Settings.Utility
{
    public class NotificationManager : Consumer, IDisposable
    {
        private static NotificationManager instance = null;
        /// <summary>
        /// The instance is built on first access. A constructor exception is logged and null is
        /// returned, and the next access tries again.
        /// </summary>
        public static NotificationManager Instance
        {
            get
            {
                try
                {
                    if(instance == null)
                        instance = new NotificationManager();
                }
                catch(Exception e)
                {
                    Logger.Error(e.Message);
                }

                return instance;
            }
        }

        /// <summary>
        /// Stops Initialize from starting a second thread; Finish resets it.
        /// </summary>
        private bool initConsumer = false;

        private const string provider = "com.quavilor.tv.notification-serviceapp";
        private const string dataid = "com.quavilor.notification.iot";
        private const string optionKey = "service_onoff_option";

        public bool Option { get; private set; }
        /// <summary>
        /// This flag is static and only ever set to true, so after Finish any thread started later
        /// returns at once.
        /// </summary>
        private static bool escape = false;

        // To check ibject dispose.
        private bool disposedValue = false;

        public NotificationManager() : base(provider, dataid)
         {
            Logger.Debug("NotificationManager");
            this.Option = true;
        }

        public void Initialize()
        {
            using (CheckTime ct = new CheckTime(nameof(Initialize)))
            {
                if (IsValidPlatform())
                {
                    if (!this.initConsumer)
                    {
                        // The thread works through Instance, not this object, so it acts on
                        // whatever the singleton is when it runs.
                        new Thread(InitConsumerThread).Start();
                        this.initConsumer = true;
                    }
                    else
                        Logger.Error("already initialized");
                }
            }
        }

        public void Finish()
        {
            NotificationManager.escape = true;
            this.initConsumer = false;
        }

        private static void InitConsumerThread()
        {
            Logger.Start();
            using (CheckTime ct = new CheckTime(nameof(InitConsumerThread)))
            {
                if (NotificationManager.escape)
                    return;

                // Allows at most 20 attempts with a one-second sleep after each failure. Success
                // on both calls ends the loop.
                int maxTrialCount = 20;
                while (maxTrialCount-- > 0)
                {
                    if (NotificationManager.escape)
                        break;

                    try
                    {
                        Instance.DataChangeListen();
                        // Requests the values for optionKey, page 1 with up to 20 per page. The
                        // answer comes back in OnMapGetResult.
                        Instance.MapGet(optionKey, 1, 20);
                        break;
                    }
                    catch (Exception e)
                    {
                        Logger.Error($"Consumer init error! {e}");
                        Thread.Sleep(1000);
                    }
                }
            }
            Logger.End();
        }

        public void ShowNotificationSetting()
        {
            Logger.Debug("ShowNotificationSetting");
            AppControl appControl = new AppControl()
            {
                ApplicationId = "com.quavilor.tv.notification-app",

            };
            appControl.ExtraData.Add("view", "setting");
            // Passes the same data ID the consumer uses, under the focus_to key.
            appControl.ExtraData.Add("focus_to", dataid);
            CommonUtility.SendAppControlRequest(appControl);
        }

        protected override void OnDataChange(ChangeType type, Bundle data)
        {
            Logger.Info($"type: {type}");
            Logger.Info($"{optionKey} : {data.GetItem(optionKey)}");
            
            // Any value other than the exact string "true" sets Option to false.
            if (((string)data.GetItem(optionKey)) == "true")
            {
                this.Option = true;
            }
            else
            {
                this.Option = false;
            }

            Logger.Info($"OnDataChange Option = {this.Option}");   
        }

        protected override void OnMapGetResult(MapGetResult result)
        {
            Logger.Info("OnMapGetResult");

            if (result.Result)
            {
                foreach (string value in result.ValueList)
                {
                    Logger.Info("value:" + value);
                }

                // The last entry is read after logging all values. An empty list throws here.
                if (result.ValueList.Last() == "true")
                {
                    this.Option = true;
                }
                else
                {
                    this.Option = false;
                }
            }
            else
            {
                Logger.Info($"Unable to get Service on off ");
            }

            Logger.Info($"OnMapGetResult Option = {this.Option}");
        }

        protected override void OnSelectResult(SelectResult result) { }

        protected override void OnInsertResult(InsertResult result) { }

        protected override void OnUpdateResult(UpdateResult result) { }

        protected override void OnDeleteResult(DeleteResult result) { }

        private bool IsValidPlatform()
        { 
            // Below 5.0, Initialize does nothing.
            if (SettingsUtil.TizenVersion >= 5.0)
                return true;
            else
                return false;
        }
        #region MANAGE_OBJECT_RESOURCES

        /// <summary>
        /// disposedValue turns repeated calls into no-ops, so base.Dispose runs at most once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(!disposedValue)
            {
                Logger.Info("Destroy NotiSettingsManager");
                if(disposing)
                {
                    //Dispose resource if needed.
                    base.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
                // Setting the escape flag first lets a running retry loop see it at its next
                // check.
                Finish();
                Dispose(true);
                GC.SuppressFinalize(this);
                // Clearing the static field lets the next Instance access build a new manager.
                instance = null;
        }

        #endregion // MANAGE_OBJECT_RESOURCES
    }
}
