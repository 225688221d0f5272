// Stand-in for the platform's app lifecycle: Run calls OnCreate, then OnAppControlReceived with
// the app control the launcher built, and runs the main loop (posted work, timers, the launcher's
// commands) until Exit or quit; then OnTerminate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using StubHost;

namespace Tizen.Applications
{
    public abstract class Application : IDisposable
    {
        static Application current;

        protected Application()
        {
            current = this;
        }

        public static Application Current => current;

        public DirectoryInfo DirectoryInfo { get; } = new DirectoryInfo();

        public ApplicationInfo ApplicationInfo => new ApplicationInfo(Host.AppId);

        public string Name => ApplicationInfo.Label;

        /// <summary>
        /// Read from the settings with a fixed fallback, unlike the platform, which takes the
        /// version from the installed package.
        /// </summary>
        public string Version => Host.Setting("app.version", "1.0.0");

        public event EventHandler Created;
        public event EventHandler Terminated;
        public event EventHandler<AppControlReceivedEventArgs> AppControlReceived;
        public event EventHandler<LowMemoryEventArgs> LowMemory;
        public event EventHandler<LowBatteryEventArgs> LowBattery;
        public event EventHandler<LocaleChangedEventArgs> LocaleChanged;
        public event EventHandler<RegionFormatChangedEventArgs> RegionFormatChanged;
        public event EventHandler<DeviceOrientationEventArgs> DeviceOrientationChanged;

        protected virtual void OnCreate()
        {
            Created?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnTerminate()
        {
            Terminated?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            AppControlReceived?.Invoke(this, e);
        }

        protected virtual void OnLowMemory(LowMemoryEventArgs e)
        {
            LowMemory?.Invoke(this, e);
        }

        /// <summary>
        /// Nothing in this stub calls OnLowBattery, OnRegionFormatChanged or
        /// OnDeviceOrientationChanged, so those three events never fire. The platform raises them
        /// on system changes.
        /// </summary>
        protected virtual void OnLowBattery(LowBatteryEventArgs e)
        {
            LowBattery?.Invoke(this, e);
        }

        protected virtual void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            LocaleChanged?.Invoke(this, e);
        }

        protected virtual void OnRegionFormatChanged(RegionFormatChangedEventArgs e)
        {
            RegionFormatChanged?.Invoke(this, e);
        }

        protected virtual void OnDeviceOrientationChanged(DeviceOrientationEventArgs e)
        {
            DeviceOrientationChanged?.Invoke(this, e);
        }

        /// <summary>Called on the main loop just before OnCreate (UI apps run OnPreCreate there).</summary>
        internal virtual void BeforeCreate()
        {
        }

        /// <summary>Called on the main loop after the first app control is handled (UI apps resume there).</summary>
        protected virtual void OnFirstAppControlHandled()
        {
        }

        /// <summary>Called on the main loop when the run ends, before OnTerminate (UI apps pause there).</summary>
        protected virtual void OnRunEnding()
        {
        }

        /// <summary>
        /// The args are never read here, unlike the platform, which hands them to its native app
        /// loop.
        /// </summary>
        public virtual void Run(string[] args)
        {
            current = this;
            Host.EnsureRoot();
            var loop = Host.Loop;
            SynchronizationContext.SetSynchronizationContext(new TizenSynchronizationContext());
            Host.AppControlHandler = (operation, extra) => DeliverAppControl(operation, extra);
            Host.MessageHandler = Tizen.Applications.Messages.MessagePort.Deliver;
            Host.LowMemoryHandler = status => OnLowMemory(new LowMemoryEventArgs((LowMemoryStatus)status));
            Host.LocaleHandler = locale => OnLocaleChanged(new LocaleChangedEventArgs(locale));
            bool ended = false;
            Action end = () =>
            {
                if (!ended)
                {
                    ended = true;
                    loop.Quit();
                }
            };
            quitAction = end;
            loop.Post(() =>
            {
                // The launcher's commands (quit among them) are read even when the start throws.
                try
                {
                    BeforeCreate();
                    OnCreate();
                    DeliverAppControl(Host.LaunchOperation, Host.LaunchExtraData);
                    OnFirstAppControlHandled();
                }
                finally
                {
                    Host.StartCommandReader(() => Exit());
                }
            });
            loop.Run();
            OnRunEnding();
            OnTerminate();
        }

        Action quitAction;

        void DeliverAppControl(string operation, List<KeyValuePair<string, string>> extra)
        {
            OnAppControlReceived(new AppControlReceivedEventArgs(new ReceivedAppControl(operation, extra, Host.CallerAppId)));
        }

        /// <summary>Ends the main loop; OnTerminate follows.</summary>
        public virtual void Exit()
        {
            if (quitAction != null)
            {
                quitAction();
            }
            else
            {
                Host.Loop.Quit();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class CoreApplication : Application
    {
    }

    public class ServiceApplication : CoreApplication
    {
    }

    /// <summary>The app's folders, under the run's root.</summary>
    public class DirectoryInfo
    {
        static string Sub(string sub) => Path.Combine(Host.EnsureRoot(), sub) + "/";

        public string Data => Sub("data");
        public string Cache => Sub("cache");
        public string Resource => Sub("res");
        public string SharedData => Sub("shared/data");
        public string SharedResource => Sub("shared/res");
        public string SharedTrusted => Sub("shared/trusted");
        public string Shared => Sub("shared");
        /// <summary>
        /// The external folders map onto the same folders as Data and Cache here, and the expansion
        /// package maps onto res. The platform gives paths on external storage and in the expansion
        /// package.
        /// </summary>
        public string ExternalData => Sub("data");
        public string ExternalCache => Sub("cache");
        public string ExternalSharedData => Sub("shared/data");
        public string ExpansionPackageResource => Sub("res");
    }

    public class LowMemoryEventArgs : EventArgs
    {
        public LowMemoryEventArgs(LowMemoryStatus status)
        {
            LowMemoryStatus = status;
        }

        public LowMemoryStatus LowMemoryStatus { get; }
    }

    public enum LowMemoryStatus
    {
        None = 0,
        Normal = 1,
        SoftWarning = 2,
        HardWarning = 4,
    }

    public class LowBatteryEventArgs : EventArgs
    {
        public LowBatteryStatus LowBatteryStatus { get; set; }
    }

    public enum LowBatteryStatus
    {
        None = 0,
        PowerOff = 1,
        CriticalLow = 2,
    }

    public class LocaleChangedEventArgs : EventArgs
    {
        public LocaleChangedEventArgs(string locale)
        {
            Locale = locale;
        }

        public string Locale { get; }
    }

    public class RegionFormatChangedEventArgs : EventArgs
    {
        public RegionFormatChangedEventArgs(string region)
        {
            Region = region;
        }

        public string Region { get; }
    }

    public enum DeviceOrientation
    {
        Orientation_0 = 0,
        Orientation_90 = 90,
        Orientation_180 = 180,
        Orientation_270 = 270,
    }

    public class DeviceOrientationEventArgs : EventArgs
    {
        public DeviceOrientationEventArgs(DeviceOrientation orientation)
        {
            DeviceOrientation = orientation;
        }

        public DeviceOrientation DeviceOrientation { get; }
    }

    /// <summary>Posts work to the main loop.</summary>
    public class TizenSynchronizationContext : SynchronizationContext
    {
        public static void Initialize()
        {
            SetSynchronizationContext(new TizenSynchronizationContext());
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Host.Loop.Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Host.Loop.IsMainThread || !Host.Loop.IsRunning)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Host.Loop.Post(() =>
                {
                    try
                    {
                        d(state);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => new TizenSynchronizationContext();
    }
}
