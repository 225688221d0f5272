/*
 * Implements BPIBase with no window and no entity tree. Item, focus and visibility calls keep
 * nothing and answer null or false, and the life-cycle calls do nothing. What it does provide is
 * the calling thread's id, DirInfo and AppInfo of the running Tizen application, the Standard
 * remote type, and one LibraryBase whose timers are NUI timers. The three widget methods are
 * virtual so that a derived presentation can override them.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace ViewPluginHost
{
    /// <summary>
    /// The host's side of CoBA's presentation interface, as far as view plug-ins ask the
    /// presentation for it (BPIFactory.GetInstance()): its timers (GetLibrary), its app and its
    /// remote. The host has no CoBA core feeding it entities, so the item calls keep nothing.
    /// The widget host (examples/WidgetHost) builds this file too and derives its presentation from it.
    /// </summary>
    public class HostPresentation : BPIBase
    {
        /// <summary>
        /// One library for the presentation's lifetime; GetLibrary always returns this instance.
        /// </summary>
        private readonly LibraryBase library = new HostLibrary();
        private GetPathHandler pathHandler;

        public void RegisterEvent(OnBPIListener listener) { }
        public void UnregisterEvent(OnBPIListener listener) { }
        /// <summary>
        /// Reports whichever thread calls it, not a thread fixed at construction.
        /// </summary>
        public int MainThreadID() => Environment.CurrentManagedThreadId;
        public void Create() { }
        public void Destroy() { }
        public void Start() { }
        public void Stop() { }
        public void Pause() { }
        public void SetWindowVisible(bool visible, bool keepVisible) { }
        public object AddItem(object parent, Entity entity) => null;
        public object InsertItem(object parent, object previous, Entity entity) => null;
        public bool UpdateItem(object curr, Entity entity) => false;
        public bool RemoveItem(object curr) => false;
        public bool MoveItem(object parent, object previous, object curr) => false;
        public bool RequestMove(object obj, bool timeout = false) => false;
        public bool SetFocus(object curr) => false;
        public bool IsOnScreen(object curr) => false;
        public bool IsVisible(object curr) => false;
        public bool ShowMenu() => false;
        public Entity FocusedEntity() => null;
        public void SetGetURLHandler(GetPathHandler handler) => pathHandler = handler;
        public void SetCheckShowStatusHandler(CheckShowStatusHandler handler) { }
        public void SetUseDoneImageHandler(UseDoneImageHandler handler) { }
        public void SetResourceRootDir(string dir) { }
        public void NotifyDownloadDone(string url) { }
        public void RegisterApp(BPIMain app) { }
        public void RunApplication(string[] args) { }
        public bool IsMovingMode() => false;
        public bool RegisterViewFactory(object viewFactory) => false;
        public bool UnregisterViewFactory(object viewFactory) => false;
        /// <summary>
        /// No bulk object is returned; a using statement over null is valid C# and simply skips
        /// Dispose.
        /// </summary>
        public IDisposable NewBulkOperation() => null;
        public void Show(VisibleType type) { }
        public void Hide(VisibleType type) { }
        public virtual void RegisterWidget(ExternalWidget widget) { }
        public virtual void UnregisterWidget(ExternalWidget widget) { }
        public virtual void VisibleChange(bool visible, bool ani = true, DimType type = DimType.DEFAULT, bool keepVisible = false) { }
        /// <summary>
        /// Read from Application.Current on each call, so a Tizen application must be running.
        /// </summary>
        public DirectoryInfo DirInfo() => Tizen.Applications.Application.Current.DirectoryInfo;
        public ApplicationInfo AppInfo() => Tizen.Applications.Application.Current.ApplicationInfo;
        public void ShowMessageBox(MessageBox msgBox) { }
        public void ShowToastPopup(ToastPopup toastPopup) { }
        public void ShowToastDebugPopup(ToastPopup toastPopup) { }
        public bool IsMenuVisible() => false;
        public bool IsMessageBoxVisible() => false;
        public RemoteType RemoteType() => Tizen.TV.Service.CoBA.BPI.RemoteType.Standard;
        public LibraryBase GetLibrary() => library;
        public int WindowID() => 0;

        /// <summary>Timers on the main loop (NUI timers).</summary>
        private class HostLibrary : LibraryBase
        {
            /// <summary>
            /// Each call returns a new timer with an interval of ms milliseconds; it does not run
            /// until Start.
            /// </summary>
            public override CSTimer GetTimer(uint ms) => new HostTimer(ms);
        }

        private class HostTimer : CSTimer
        {
            private readonly Timer timer;
            private ITimer handler;

            public HostTimer(uint ms)
            {
                timer = new Timer(ms);
                // A NUI timer keeps ticking while Tick returns true. With no handler, or after
                // Delete clears it, the tick returns false and the timer stops after that tick.
                timer.Tick += (s, e) => handler?.OnTimer() ?? false;
            }

            /// <summary>
            /// The caller-info parameters are ignored.
            /// </summary>
            public override void Start(string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) => timer.Start();
            public override void Stop(bool sync = false) => timer.Stop();
            public override void Delete()
            {
                // Stops the timer and drops the listener so this timer no longer references it.
                timer.Stop();
                handler = null;
            }
            public override void SetHandler(ITimer listener) => handler = listener;
        }
    }
}
