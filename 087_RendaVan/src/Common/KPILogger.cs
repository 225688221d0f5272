/*
 * Sends event records to the TV event log through one shared logger. KPIData carries the service
 * name, event name, category and description. SendEvent pushes one record on a thread-pool task
 * and logs failures instead of throwing. GetInstance returns the shared logger and replaces it
 * with a new one once it has been disposed.
 */
#region System reference
using System;
using System.Threading.Tasks;
using ZenlaLix.Common;
#endregion

namespace RendaVan.Common
{
    public class KPIData
    {
        public int count = 0;
        public string category {get;set;}
        public string eventName { get; set; }
        public string description { get; set; }
        /// <summary>
        /// Fixed service name attached to every event sent.
        /// </summary>
        public readonly string serviceName = "23_iotdashboard";
    }

    public class KPILogger : IDisposable
    {
        private readonly DisposeBag disposeBag = new DisposeBag();
        private bool disposedValue;
        /// <summary>
        /// Not readonly because GetInstance replaces it after disposal.
        /// </summary>
        private static Lazy<KPILogger> instance = new Lazy<KPILogger>(() => new KPILogger());

        public bool IsDisposed
        {
            get { return disposedValue; }
        }

        public bool IsRun { get; private set; } 

        public static KPILogger GetInstance()
        {
            // Reading Value creates the first instance on demand; a disposed instance is replaced
            // by a fresh Lazy, so callers never receive a disposed logger.
            if (instance.Value.IsDisposed)
            {
                Logger.Info("KPILogger is disposed. Create new KPILogger..");
                instance = new Lazy<KPILogger>(() => new KPILogger());
            }
            return instance.Value;
        }

        public void SendEvent(KPIData data)
        {
            // Fire and forget: the caller does not wait, and exceptions stay inside the task as
            // log entries.
            Task.Run(() =>
            {
                Logger.Debug("KPILogger Send");
                try
                {
                    Logger.Info("(" + data.serviceName + ") " + data.eventName + " / " + data.category + " / " + data.description);
                    Tizen.TV.Logger.Logger.AddEventLogSync(data.serviceName, data.eventName, data.category, data.description);
                }
                catch (Tizen.TV.Logger.LoggerException err)
                {
                    Logger.Error($"MESSAGE {err.Message}");
                }
                catch (Exception err)
                {
                    Logger.Error(err.Message);
                }
            });
        }

        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops; the bag is released only on the
            // explicit disposing path.
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }
    }
}
