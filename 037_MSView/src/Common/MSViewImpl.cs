/*
 * Adapts the BPI contract onto a NUI application. Alloc starts a background load of a
 * text-resource assembly, then builds the instance; the constructor records the constructing
 * thread's managed id, which later calls compare against. RunApplication polls for a
 * window-manager ready marker and only then runs the NUI app. Listeners are held as weak
 * references and receive BPIEvents mapped from remote key presses. Item calls check the thread and
 * then hand the entity tree work to the EntityMap singleton. Globals lazily resolves the package
 * root that the resource paths are built from.
 */
using ToastPopup = Tizen.TV.Service.CoBA.BPI.ToastPopup;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.Uix.Tts;
using MSView.Common;
using MSView.Models;
using MSView.Models.CoBAComponent;
using MSView.Views;
using TVUIFW = Tizen.TV.UIFW;
using Tizen.TV.NUI;

namespace MSView.Common
{
    /// <summary>
    /// BPI Implementation for MultiView
    /// </summary>
    public class MSViewImpl : BPIBase
    {
        /// <summary>
        /// Managed id of the thread that ran the constructor; CheckMainThread compares each caller
        /// against it, and MainThreadID exposes it.
        /// </summary>
        private int mainThreadID = 0;

        #region private
        private NUIApp nuiApp;

        private AlertView alertPopup = null;

        /// <summary>
        /// Weak references, so registering does not keep a listener alive; collected entries stay
        /// in the list until UnregisterEvent clears them. This list is also the lock object for
        /// every read and write of it.
        /// </summary>
        private List<System.WeakReference<OnBPIListener>> listEvent = new List<System.WeakReference<OnBPIListener>>();

        private GetPathHandler handlerGetPath = null;

        /// <summary>
        /// Compared by Contains, so a widget counts as registered if it equals one already added.
        /// </summary>
        private List<ExternalWidget> listWidget = new List<ExternalWidget>();

        private LibraryImpl library = null;


        public MSViewImpl()
        {
            using (var ct = new CheckTime("CT:ImplNUI()"))
            {
                mainThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
                FSLogger.Info($"MainThread ID: {mainThreadID}");
                nuiApp = new NUIApp();
            }
        }

        /// <summary>
        /// Only key-down events are handled, so a press and its release give one event. Key names
        /// other than the five listed return early, and no BPIEvent is raised for them.
        /// </summary>
        private void CbWindowKeyPress(object source, Window.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
                return;
            FSLogger.Info("KeyEvent : " + e.Key.KeyPressedName);
            using (var ct = new CheckTime("CT:KeyEvent " + e.Key.KeyPressedName))
            {
                // The default value never reaches InvokeBPIEvent, because the default branch
                // returns first.
                var keyType = default(BPIEvent);
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        keyType = BPIEvent.KEY_BACK;
                        break;
                    case "XF86Exit":
                        keyType = BPIEvent.KEY_EXIT;
                        break;
                    case "XF86Home":
                        keyType = BPIEvent.KEY_HOME;
                        break;
                    case "XF86Display":
                        keyType = BPIEvent.KEY_ASPECT;
                        break;
                    case "XF86More":
                        keyType = BPIEvent.BACKGROUND;
                        break;
                    default:
                        return;
                }
                InvokeBPIEvent(keyType);
            }
        }

        private void WaitForWmReady()
        {
            if (!WaitForWmReadyInternal())
            {
                FSLogger.Exception(new Exception("wm fail"));
            }
        }

        /// <summary>
        /// Checks for the marker file up to 100 times with 100 ms sleeps, so it gives up after
        /// about 10 seconds. For example, if the file appears 2.5 s in, the 26th check (wmCount 25)
        /// finds it and returns true.
        /// </summary>
        private bool WaitForWmReadyInternal()
        {
            int wmCount = 0;
            while (wmCount < 100)
            {
                if (NUIApp.FileExist("/run/.wm_ready"))
                {
                    return true;
                }
                wmCount++;
                System.Threading.Thread.Sleep(100);
                FSLogger.Info("Waiting for wm_ready...");
            }
            return false;
        }

        /// <summary>
        /// Copies the live targets under the lock and calls them only after the lock is released. A
        /// listener that registers or unregisters inside OnBPIEvent therefore does not change the
        /// list being walked, and other threads are not blocked while callbacks run.
        /// </summary>
        private void InvokeBPIEvent(BPIEvent e)
        {
            using (var d = new CheckDeadlock($"InvokeBPIEvent:{e}"))
            {
                List<OnBPIListener> list = new List<OnBPIListener>();
                lock (listEvent)
                {
                    foreach (var item in listEvent)
                    {
                        OnBPIListener l;
                        // TryGetTarget leaves l null when the listener has been collected, and
                        // such entries are skipped here without being removed.
                        item.TryGetTarget(out l);
                        if (l != null)
                        {
                            list.Add(l);
                        }
                    }
                }

                int count = 0;
                foreach (var listener in list)
                {
                    count++;
                    using (new CheckTime($"InvokeBPIEvent:{e}"))
                    {
                        // The counter shows each listener's position, so a log line such as
                        // "(2/3)" marks the second of three listeners to get the event.
                        FSLogger.Error($" :{listener.GetType().Name} ({count}/{list.Count})");
                        listener.OnBPIEvent(e);
                    }
                }
            }
        }

        /// <summary>
        /// Reports a call from any thread other than the constructing one through
        /// FSLogger.Exception, with both thread ids in the message.
        /// </summary>
        private void CheckMainThread()
        {
            int thID = System.Threading.Thread.CurrentThread.ManagedThreadId;
            if (mainThreadID != thID)
            {
                FSLogger.Exception(new Exception($"ImplNUI has been called by ThreadID[{thID}]  (Main:[{mainThreadID}])"));
            }
        }

        /// <summary>
        /// The task is started but not awaited, so Alloc can return before the assembly is loaded.
        /// A failure is logged with its message and is not passed on to the caller.
        /// </summary>
        private static void LoadResources()
        {
            var task = Task.Run(() => {
                try
                {
                    FSLogger.Info("LoadResources");
                    string sharedResPath = Globals.SHARED_LIB_PATH;
                    FSLogger.Info("Load dll path : " + sharedResPath + " / " + Globals.TEXT_RESOURCE_DLL);

                    // SHARED_LIB_PATH ends with a slash, so a root "<root>" gives
                    // "<root>/shared/res/MSViewTextResource.dll".
                    System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(sharedResPath + Globals.TEXT_RESOURCE_DLL);

                    FSLogger.Info("resource load done");
                }
                catch(Exception e)
                {
                    FSLogger.Error("Exception: "+ e.Message);
                }
            });
        }

        #endregion

        #region BPIBase(BPI) method
        /// <summary>
        /// No duplicate check is made, so a listener registered twice receives each event twice.
        /// </summary>
        public void RegisterEvent(OnBPIListener listener)
        {
            lock (listEvent)
            {
                listEvent.Add(new System.WeakReference<OnBPIListener>(listener));
            }
        }

        public void UnregisterEvent(OnBPIListener listener)
        {
            lock (listEvent)
            {
                // Removes every entry for this listener, duplicates included, and at the same pass
                // drops entries whose target is already gone.
                listEvent.RemoveAll(
                    item => item.Get<OnBPIListener>() == listener || item.Get<OnBPIListener>() == null
                    );
            }
        }

        /// <summary>
        /// A parent that is not an EntityData reaches EntityMap as null.
        /// </summary>
        public object AddItem(object parent, Entity entity)
        {
            CheckMainThread();
            return MSView.Models.CoBAComponent.EntityMap.GetInstance().AddEntity(parent as EntityData, entity);
        }

        public object InsertItem(object parent, object previous, Entity entity)
        {
            CheckMainThread();
            // When a previous sibling is given, the inserted item is then moved to follow it.
            var item = MSView.Models.CoBAComponent.EntityMap.GetInstance().InsertEntity(parent as EntityData, entity);
            if (previous != null && item != null)
            {
                MSView.Models.CoBAComponent.EntityMap.GetInstance().MoveEntity(parent as EntityData, previous as EntityData, item);
            }
            return item;
        }

        /// <summary>
        /// A null item is reported as success without touching EntityMap.
        /// </summary>
        public bool UpdateItem(object curr, Entity entity)
        {
            CheckMainThread();
            if (curr == null)
                return true;
            return MSView.Models.CoBAComponent.EntityMap.GetInstance().UpdateEntity(curr as EntityData, entity);
        }

        /// <summary>
        /// As with UpdateItem, removing a null item counts as success.
        /// </summary>
        public bool RemoveItem(object curr)
        {
            CheckMainThread();
            if (curr == null)
                return true;
            return MSView.Models.CoBAComponent.EntityMap.GetInstance().RemoveEntity(curr as EntityData);
        }

        /// <summary>
        /// Each argument is cast with "as", so an object of another type is passed on as null.
        /// </summary>
        public bool MoveItem(object parent, object previous, object curr)
        {
            CheckMainThread();
            return MSView.Models.CoBAComponent.EntityMap.GetInstance().MoveEntity(parent as EntityData, previous as EntityData, curr as EntityData);
        }

        public bool RequestMove(object obj, bool timeout = false)
        {
            CheckMainThread();
            return false;
        }

        public bool SetFocus(object curr)
        {
            FSLogger.Info("SetFocus");
            return false;
        }

        public bool IsOnScreen(object curr)
        {
            CheckMainThread();
            return false;
        }

        public bool IsVisible(object curr)
        {
            CheckMainThread();
            return false;
        }

        public bool ShowMenu()
        {
            CheckMainThread();
            return false;
        }

        public Entity FocusedEntity()
        {
            CheckMainThread();
            return null;
        }

        public void Create()
        {
            FSLogger.Info("ImplNUI.Create");
        }

        public void Destroy()
        {
            FSLogger.Info("ImplNUI.Destroy");
        }

        public void Start()
        {
            FSLogger.CheckTime("MSViewImpl::START");
        }

        public void Stop()
        {
            FSLogger.CheckTime("MSViewImpl::STOP");
        }

        public void Pause()
        {
            CheckMainThread();
            // Pausing hands hiding of the window to NUIApp.
            nuiApp.StartHide();
        }

        public void SetWindowVisible(bool visible, bool keepVisible)
        {
            CheckMainThread();
        }

        public Tizen.Applications.DirectoryInfo DirInfo()
        {
            return nuiApp.DirectoryInfo;
        }

        public ApplicationInfo AppInfo()
        {
            return nuiApp.ApplicationInfo;
        }

        public static string RES_PREFIX = "<ROOT_NOT_SET>";
        /// <summary>
        /// The given dir is stored in the static RES_PREFIX, while ResourceManager is pointed at
        /// DB.PATH_RES; the log line prints DB.PATH_RES as well.
        /// </summary>
        public void SetResourceRootDir(string dir)
        {
            CheckMainThread();
            FSLogger.Info("dir = " + DB.PATH_RES + " @@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
            RES_PREFIX = dir;
            ResourceManager.GetInstance().SetResourcePath(DB.PATH_RES);
        }

        public void SetGetURLHandler(GetPathHandler handler)
        {
            FSLogger.Info("ImplNUI.SetGetURLHandler");
            CheckMainThread();
            // The handler is only stored here, replacing any earlier one.
            handlerGetPath = handler;
        }

        public void SetUseDoneImageHandler(UseDoneImageHandler handler)
        {
            FSLogger.Info("ImplNUI.SetUseDoneImageHandler");
            CheckMainThread();
        }

        public void SetCheckShowStatusHandler(CheckShowStatusHandler handler)
        {
            FSLogger.Info("ImplNUI.SetCheckShowStatusHandler");
            CheckMainThread();
        }

        public void NotifyDownloadDone(string url)
        {
            FSLogger.Info("ImplNUI.NotifyDownloadDone " + url);
            CheckMainThread();
            throw new NotImplementedException();
        }

        public void RegisterApp(BPIMain app)
        {
            nuiApp.RegisterApp(app);
        }


        /// <summary>
        /// Blocks the calling thread for up to the WaitForWmReady timeout. If the marker never
        /// appears, the failure is logged and the app is run anyway.
        /// </summary>
        public void RunApplication(string[] args)
        {
            WaitForWmReady();
            FSLogger.CheckTime("wm_ready");
            nuiApp.Run(args);
        }

        public void ShowMessageBox(MessageBox msgBox)
        {
            FSLogger.Info("ImplNUI.ShowMessageBox");
            CheckMainThread();
            throw new NotImplementedException();
        }

        public void ShowToastPopup(ToastPopup toastPopup)
        {
            FSLogger.Info("ImplNUI.ShowToastPopup");
            CheckMainThread();
        }

        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {
            FSLogger.Info("ImplNUI.ShowToastDebugPopup");
            CheckMainThread();
        }

        /// <summary>
        /// Registering the same widget again throws and leaves the list unchanged.
        /// </summary>
        public void RegisterWidget(ExternalWidget widget)
        {
            if (listWidget.Contains(widget))
            {
                throw new Exception(string.Format("Widget({0}) is already registered in BPI", widget));
            }
            listWidget.Add(widget);
        }

        /// <summary>
        /// Unregistering a widget that is not registered throws, so every register must be paired
        /// with exactly one unregister.
        /// </summary>
        public void UnregisterWidget(ExternalWidget widget)
        {
            if (!listWidget.Contains(widget))
            {
                throw new Exception(string.Format("Widget({0}) isn't in BPI", widget));
            }
            listWidget.Remove(widget);
        }

        public void VisibleChange(bool visible, bool ani = true, DimType type = DimType.Dim, bool keepVisible = false)
        {
            throw new NotImplementedException();
        }

        public bool IsMenuVisible()
        {
            throw new NotImplementedException();
        }

        public bool IsMessageBoxVisible()
        {
            throw new NotImplementedException();
        }

        public bool IsMovingMode()
        {
            throw new NotImplementedException();
        }

        public bool RegisterViewFactory(object viewFactory)
        {
            FSLogger.Info(string.Format("ImplNUI.RegisterViewType viewFactory = {0}", viewFactory));
            CheckMainThread();
            FSLogger.Info("ExternalView is not supported in MultiView");
            return false;
        }

        public bool UnregisterViewFactory(object viewFactory)
        {
            FSLogger.Info(string.Format("ImplNUI.UnregisterViewType viewFactory = {0}", viewFactory));
            CheckMainThread();
            FSLogger.Info("ExternalView is not supported in MultiView");
            return false;
        }

        public IDisposable NewBulkOperation()
        {
            CheckMainThread();
            return null;
        }

        public RemoteType RemoteType()
        {
            // Read from RemoteUtil each time, so it follows the latest input rather than a value
            // captured at startup.
            return RemoteUtil.LastInputRemoteType;
        }

        public int MainThreadID()
        {
            return mainThreadID;
        }

        /// <summary>
        /// Created on the first call and reused after that, so every caller shares one LibraryImpl.
        /// </summary>
        public LibraryBase GetLibrary()
        {
            if (library == null)
            {
                library = new LibraryImpl();
            }
            return library;
        }

        /// <summary>
        /// Main and Control both act on the one Window.Instance, so showing either raises the same
        /// window.
        /// </summary>
        public void Show(VisibleType type)
        {
            FSLogger.Info($"Show VisibleType {type}");
            switch (type)
            {
                case VisibleType.Main:
                    Window.Instance.Raise();
                    break;
                case VisibleType.Widget:
                    // Nested Views are not supported from .NETCore 
                    // (Should be handed in .NETFramework using ViewPlugin Loader)
                    throw new NotImplementedException();

                case VisibleType.Control:
                    Window.Instance.Raise();
                    break;
                default:
                    throw new Exception("Unknown VisibleType : " + type);
            }
        }

        /// <summary>
        /// Mirrors Show: Main and Control both lower the same window.
        /// </summary>
        public void Hide(VisibleType type)
        {
            FSLogger.Info($"Hide VisibleType {type}");
            switch (type)
            {
                case VisibleType.Main:
                    Window.Instance.Lower();
                    break;
                case VisibleType.Widget:
                    // Nested Views are not supported from .NETCore 
                    // (Should be handed in .NETFramework using ViewPlugin Loader)
                    throw new NotImplementedException();

                case VisibleType.Control:
                    Window.Instance.Lower();
                    break;
                default:
                    throw new Exception("Unknown VisibleType : " + type);
            }
        }



        //
        // Summary:
        //     Get window ID
        //
        // Returns:
        //     window ID (from dali)
        public int WindowID()
        {
            return Tizen.TV.FLUX.TVWindow.GetResourceID(Window.Instance);
        }
        #endregion

        /// <summary>
        /// LoadResources runs before the constructor, so the assembly load starts in the background
        /// while the NUIApp is being created.
        /// </summary>
        public static MSViewImpl Alloc()
        {
            FSLogger.Info("ImplNUI.Alloc");
            LoadResources();
            return new MSViewImpl();
        }
    }

    /// <summary>
    /// Package-wide constants and the lazily found install root used to build resource paths.
    /// </summary>
    static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.msview";
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // The root is cached only after a successful lookup. A missing package returns an
                // empty string without caching, so the next read tries again.
                if (basePath == null)
                {
                    var pkg = PackageManager.GetPackage(PACKAGE_ID);
                    if (pkg == null)
                    {
                        FSLogger.Error("pkg is null. " + PACKAGE_ID);
                        return string.Empty;
                    }
                    basePath = pkg.RootPath;
                    FSLogger.Info("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }


        /// <summary>
        /// Computed once when the type is first initialised. If the package lookup fails then,
        /// BASE_PATH is empty and this stays "/shared/res/" for the life of the process, even if a
        /// later lookup would succeed.
        /// </summary>
        static public readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceGUI.dll";
        public static readonly string TEXT_RESOURCE_DLL = "MSViewTextResource.dll";
    }
}
