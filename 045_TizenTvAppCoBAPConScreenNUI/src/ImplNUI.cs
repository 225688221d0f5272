/*
 * Adapts the BPI service interface to a NUI screen, forwarding item, focus, visibility and popup
 * calls to the page model, to the view controller and widget manager resolved from Singleton, and
 * to an NUIApp it owns. Alloc loads resources and builds the instance, and the construction thread
 * becomes the main thread that CheckMainThread compares later calls against. Create must run
 * before Start, because Start and the focus methods use the ViewController it resolves. Key
 * presses and view-state changes are turned into BPIEvent values and delivered to listeners held
 * by weak reference, so registering does not keep a listener alive. Bulk operations switch
 * page-model UI updates off and on through SetUiUpdateEnabled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.IO;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using TvCommon = Tizen.TV.Service.ViewPlugin.Common.CoBA;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    /// <summary>
    /// ImplNUI is an interface class for BPI NUI.
    /// </summary>
    public class ImplNUI : BPIBase2
    {
        private readonly SynchronizationContext uiSynchronizationContext = SynchronizationContext.Current;
        /// <summary>
        /// Set once on the thread that constructs the instance, normally through Alloc;
        /// MainThreadID returns it and CheckMainThread compares the calling thread against it.
        /// </summary>
        private readonly int mainThreadID = Thread.CurrentThread.ManagedThreadId;

        private ViewController gui;
        private NUIApp nuiApp = new NUIApp();
        /// <summary>
        /// Weak references let listeners be garbage-collected without unregistering, and dead
        /// entries are skipped when events are sent. Every method that touches the list locks on
        /// the list itself.
        /// </summary>
        private List<WeakReference<OnBPIListener>> listEvent = new List<WeakReference<OnBPIListener>>();
        /// <summary>
        /// Created lazily by GetLibrary.
        /// </summary>
        private LibraryImpl library;

        /// <summary>
        /// Register OnBPIListener for receiving BPIEvent.
        /// </summary>
        /// <param name="listener">OnBPIListener.</param>
        public override void RegisterEvent(OnBPIListener listener)
        {
            lock (this.listEvent)
            {
                // There is no duplicate check, so a listener registered twice gets two entries and
                // receives each event twice.
                this.listEvent.Add(new WeakReference<OnBPIListener>(listener));
            }
        }

        /// <summary>
        /// Unregister OnBPIListener for receiving BPIEvent.
        /// </summary>
        /// <param name="listener">OnBPIListener</param>
        public override void UnregisterEvent(OnBPIListener listener)
        {
            lock(this.listEvent)
            {
                // Removes every entry for which Get yields this listener or null, so duplicates
                // and collected entries are pruned in one pass.
                this.listEvent.RemoveAll((item) => { return (item.Get<OnBPIListener>() == listener || item.Get<OnBPIListener>() == null); });
            }
        }

        public override int MainThreadID()
        {
            return this.mainThreadID;
        }

        //To support xtc Native Tools.
        private void WaitForWmReady()
        {
            // Blocks the caller with no timeout, checking every 100 ms, until the window manager's
            // marker file exists; RunApplication calls this before running the NUI application.
            while (true)
            {
                if (File.Exists("/run/.wm_ready"))
                {
                    break;
                }
                else {
                    Thread.Sleep(100);
                    FSLogger.Debug("Waiting for wm_ready...");
                }
            }
        }


        /// <summary>
        /// Create application.
        /// </summary>
        public override void Create()
        {
            FSLogger.Debug("ImplNUI.Create");

            // Register keeps the first instance of each type, so on a repeated Create these new
            // objects are discarded and the earlier ones stay in use.
            Singleton.Register<ViewController>( new ViewController());
            Singleton.Register<WidgetManager>( new WidgetManager());
            Singleton.Register<FocusMessageManager>( new FocusMessageManager());
            // gui must be set here before Start, which calls gui.Start without a null check.
            this.gui = Singleton.Resolve<ViewController>();
        }

        /// <summary>
        /// Destroy application.
        /// </summary>
        public override void Destroy()
        {
            // Also reached from the exit popup built in CbWindowKeyPress, which passes Destroy as
            // its callback.
            FSLogger.Debug("ImplNUI.Destroy");

            using (new CheckTime("CT:ImplNUI Destroy"))
            {
                // Outside work mode the app hides everything and exits the NUI application; in
                // work mode only the view controller is stopped.
                if (!ResourcePConScreen.workMode)
                {
                    // Hide PCONScreen App on exit (it affects to after virtual exit or goto Entertain Mode).
                    Hide(VisibleType.ALL);
                }

                this.gui?.Stop();

                if (!ResourcePConScreen.workMode)
                {
                    this.nuiApp.Exit();
                }
            }
        }

        private void InvokeBPIEvent(BPIEvent e)
        {
            using (new CheckDeadlock($"InvokeBPIEvent:{e}"))
            {
                // Listeners are copied under the lock and called after it is released, so a
                // listener can register or unregister during its callback without changing the
                // list being enumerated, and the lock is not held while it runs.
                List<OnBPIListener> listenerCopied = new List<OnBPIListener>();
                lock (this.listEvent)
                {
                    foreach (WeakReference<OnBPIListener> wr in this.listEvent)
                    {
                        OnBPIListener listener;
                        // A collected target gives null and is skipped; its entry stays in the
                        // list until an UnregisterEvent call prunes it.
                        wr.TryGetTarget(out listener);
                        if (listener != null)
                        {
                            listenerCopied.Add(listener);
                        }
                    }
                }
                int count = 0;
                foreach (OnBPIListener listener in listenerCopied)
                {
                    count++;
                    using (new CheckTime($"InvokeBPIEvent:{e}"))
                    {
                        // Logs which listener runs and its position, e.g. the second of three
                        // copied listeners shows (2/3).
                        FSLogger.Error($" :{listener.GetType().Name} ({count}/{listenerCopied.Count})");

                        listener.OnBPIEvent(e);
                    }
                }
            }
        }

        public override void Start()
        {
            FSLogger.CheckTime("GUI Start - START");

            // These lambdas translate view-state notifications into BPIEvents, and the bool
            // argument picks the SHOW or HIDE variant.
            CurrentState.ShowFinished += () => InvokeBPIEvent(BPIEvent.BPI_EVENT_VIEW_SHOWN);
            CurrentState.PopupVisibilityChanged += (bool visible) => InvokeBPIEvent((visible) ? BPIEvent.BPI_EVENT_POPUP_VISIBILITY_CHANGED_SHOW : BPIEvent.BPI_EVENT_POPUP_VISIBILITY_CHANGED_HIDE);
            // ContentVisibilityChanged is a shared list, so it is locked while this handler is
            // appended.
            lock (CurrentState.ContentVisibilityChanged)
            {
                CurrentState.ContentVisibilityChanged.Add((bool visible) => InvokeBPIEvent((visible) ? BPIEvent.BPI_EVENT_CONTENT_VISIBILITY_CHANGED_SHOW : BPIEvent.BPI_EVENT_CONTENT_VISIBILITY_CHANGED_HIDE));
            }

            FSLogger.CheckTime("GUI Start - 1");

            // Events raised by the NUI application go through the same listener fan-out.
            nuiApp.BpiEvent += InvokeBPIEvent;

            PageModel.GetInstance().EnableUiUpdate(); // Process only BPI operation on Start.
            PageModel.GetInstance().SyncRange = 3; // 3 ==> CurrentState.MAX_SYNC_WINDOW; Forbid animation

            FSLogger.CheckTime("GUI Start - 2");

            // The initial GUI build runs under the lower sync range set above.
            gui.Start();

            FSLogger.CheckTime("GUI Start - 3");

            // Keys are handled only after the GUI has started.
            Tizen.NUI.Window.Instance.KeyEvent += CbWindowKeyPress;

            FSLogger.CheckTime("GUI Start - END");
            PageModel.GetInstance().SyncRange = 5; // 5 ==> CurrentState.MAX_SYNC_WINDOW; Allow animation
        }

        // for handling the key event
        private void CbWindowKeyPress(object source, Window.KeyEventArgs e)
        {
            // Only presses are handled; releases are ignored, so each key yields one event.
            if (e.Key.State is Key.StateType.Up)
                return;

            FSLogger.Debug($"KeyEvent : {e.Key.KeyPressedName}");
            using (new CheckTime($"CT:KeyEvent {e.Key.KeyPressedName}"))
            {
                BPIEvent bpiEvent = BPIEvent.BPI_EVENT_NONE;
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        // Back is mapped to NONE only to get through the switch; it is replaced
                        // with BPI_EVENT_BACK below.
                        bpiEvent = BPIEvent.BPI_EVENT_NONE;
                        break;
                    case "XF86Exit":
                        bpiEvent = BPIEvent.BPI_EVENT_EXIT;
                        break;
                    case "XF86Home":
                        bpiEvent = BPIEvent.BPI_EVENT_HOME;
                        break;
                    case "XF86Display":
                        // Send A_CMD_ENTER_TO_FULL soon to avoid liveTV keyEvent from Tizen
                        Window.Instance.SetAcceptFocus(false);
                        // The focus request goes to the application identified by
                        // GUIDef.CSFS_APP_ID, with the key name as payload.
                        FocusMessageManager focusMessageManager = Singleton.Resolve<FocusMessageManager>();
                        focusMessageManager.SendMessage(GUIDef.CSFS_APP_ID, FocusMessageManager.MessageType.FOCUS_REQ_GET, "XF86Display");
                        bpiEvent = BPIEvent.BPI_EVENT_DISPLAY;
                        break;
                    case "XF86MultiView":
                        bpiEvent = BPIEvent.BPI_EVENT_MULTIVIEW;
                        break;
                    default:
                        return; // return if it's not issue event, while not to send unknown event
                }

                // For Back outside work mode, an exit confirmation popup whose callback is Destroy
                // is shown before the BACK event is sent.
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    bpiEvent = BPIEvent.BPI_EVENT_BACK;

                    if (!ResourcePConScreen.workMode)
                    {
                        MessageBox msgBox;
                        PopupCustom.CreateExitPopup(out msgBox, Destroy);
                        this.ShowMessageBox(msgBox);
                    }
                }

                // Reached only for the five listed keys, because every other key returns inside
                // the switch.
                InvokeBPIEvent(bpiEvent);
            }
        }

        public override void Stop()
        {
            // Page-model UI updates are turned off first; Start turns them back on with
            // EnableUiUpdate.
            PageModel.GetInstance().DisableUiUpdate();

            this.gui?.Stop();
        }

        private void CheckMainThread()
        {
            int curThreadID = Thread.CurrentThread.ManagedThreadId;
            // A call from another thread is only logged as an exception; nothing is thrown and the
            // caller goes on.
            if (this.mainThreadID != curThreadID)
            {
                FSLogger.Exception(new Exception($"ImplNUI has been called by ThreadID[{curThreadID}]  (Main:[{this.mainThreadID}])"));
            }
        }

        /// <summary>
        /// Pause the running application
        /// </summary>
        public override void Pause()
        {
            this.CheckMainThread();
            // Pausing only starts hiding the view; unlike Hide(VIEW), it sends no HIDE_CALLBACK
            // and leaves keepHideState unchanged.
            this.nuiApp.StartHide();
        }

        /// <summary>
        /// Change window visibility without notifying to AMBS
        /// </summary>
        /// <param name="visible"></param>
        /// <param name="keepVisible"></param>
        public override void SetWindowVisible(bool visible, bool keepVisible)
        {
            this.CheckMainThread();
            this.nuiApp.SetWindowVisible(visible, keepVisible);
        }

        /// <summary>
        /// It add Entity to destination Entity.
        /// </summary>
        /// <param name="parent">Entity to add child entity to.</param>
        /// <param name="entity">Entity to add.</param>
        /// <param name="childList">Children of entity.</param>
        public override void AddItem(Entity parent, Entity entity, object childList, bool force = false)
        {
            FSLogger.Debug($"entity={entity?.ID} parent={parent?.ID} ");

            // Children are logged only when childList is a List<string>; any other type is also
            // passed on as null below.
            if (childList is List<string>)
            {
                int i = 0;
                foreach (string child in childList as List<string>)
                {
                    FSLogger.Debug($"ChildList -{i++} :{child}");
                }
            }

            // The page model returns the created Tile, and the root checks below need a non-null
            // tile.
            Tile tile = (PageModel.GetInstance() as PageModelBase).AddItem(parent, entity, childList as List<string>, force);

            // Root entities are recognised by ID. The first screen also becomes the full view's
            // root, and both roots set the title as app title plus banner guide, e.g. "Title,
            // Guide".
            if (parent == null && entity?.ID == "s/firstscreen" && tile != null)
            {
                Singleton.Resolve<FullViewModel>()?.SetRoot(tile);
                CurrentState.APP_TITLE = ResourcePConScreen.GetAppTitle() + ", " + ResourcePConScreen.GetTopBannerGuide();
            }
            else if (parent == null && entity?.ID == "d/pconscreen" && tile != null)
            {
                CurrentState.APP_TITLE = ResourcePConScreen.GetAppTitle() + ", " + ResourcePConScreen.GetTopBannerGuide();
            }

            // Called for every added entity, whether it is a root or not.
            AppControlUtil.SetFocusAtFirstTile(entity);
        }

        /// <summary>
        /// It changes Entity's property according to required operation .
        /// It use replace only for UPDATE_REPLACE parameter.
        /// </summary>
        /// <param name="entity">Entity to change its property</param>
        /// <param name="replace">Entity to get new property from it. only for UPDATE_REPLACE parameter.</param>
        public override void UpdateItem(Entity entity, Entity replace = null)
        {
            FSLogger.Debug($"entity={entity?.ID}, replace={replace?.ID}");

            (PageModel.GetInstance() as PageModelBase).UpdateItem(entity, replace);
        }

        /// <summary>
        /// It changes order of children Entities of destination entity.
        /// </summary>
        /// <param name="entity">Entity to change its children property</param>
        /// <param name="childList">Children list.</param>
        public override void UpdateChild(Entity entity, object childList)
        {
            FSLogger.Debug($"entity={entity?.ID}");

            // A childList of any other type reaches the page model as null.
            List<string> list = childList as List<string>;
            (PageModel.GetInstance() as PageModelBase).UpdateChild(entity, list);
        }

        /// <summary>
        /// It moves current focus to the enity without animation.
        /// </summary>
        /// <param name="entity">Entity to get focused.</param>
        /// <returns>Return true if entity can be focused, or false if can't.</returns>
        public override bool RequestMove(Entity entity, bool timeout = false)
        {
            FSLogger.Debug($"entity={entity?.ID} Timeout:{timeout}");
            this.CheckMainThread();

            // Throws while a tracker from NewBulkOperation is active.
            if (BulkOperationTracker.IsActive())
            {
                throw new Exception("Don't support RequestMove during bulk operation");
            }

            // Returns false when Create has not set gui.
            return this.gui?.RequestMove(entity, timeout) ?? false;
        }


        /// <summary>
        /// It shows context menu of the entity.
        /// </summary>
        /// <param name="entity">Target Entity.</param>
        /// <returns>Return true if entity can have context menu, or false if can't.</returns>
        public override bool RequestMenu(Entity entity)
        {
            FSLogger.Debug($"entity={entity?.ID}");
            this.CheckMainThread();

            return this.gui?.RequestMenu(entity) ?? false;
        }

        public override bool SetFocus(object curr)
        {
            FSLogger.Debug($"ImplNUI.SetFocus ID=" + (curr as TvCommon.Tile)?.ID + " " + ((gui == null) ? "null" : "not null"));
            this.CheckMainThread();

            // Returns true even when gui is null or curr is not a TvCommon.Tile; in that case a
            // null tile is passed on.
            gui?.SetFocus(curr as TvCommon.Tile);
            return true;
        }

        public override bool IsOnScreen(object curr)
        {
            // Every object is reported as on screen.
            return true;
        }

        public override bool IsVisible(object curr)
        {
            // Anything that is not a TvCommon.Tile counts as not visible.
            return (curr as TvCommon.Tile)?.IsVisible() ?? false;
        }

        public override bool ShowMenu()
        {
            // No menu is shown here, but the thread check still runs.
            this.CheckMainThread();
            return false;
        }

        public override Entity FocusedEntity()
        {
            this.CheckMainThread();
            // No entity is reported as focused.
            return null;
        }

        public override void SetPriorityHandler(PriorityHandler handler)
        {
            // Handlers are stored by PageModel, RequestManager or NUIApp, not in this class.
            PageModel.GetInstance().SetPriorityHandler(handler);
        }

        public override void SetRequestHandler(RequestHandler handler)
        {
            RequestManager.GetInstance().SetRequestHandler(handler);
        }

        public override void SetGetURLHandler(GetPathHandler handler)
        {
            FSLogger.Debug("ImplNUI.SetGetURLHandler");
            this.CheckMainThread();

            PageModel.GetInstance().SetGetURLHandler(handler);
        }

        public override void SetCheckShowStatusHandler(CheckShowStatusHandler handler)
        {
            FSLogger.Debug("ImplNUI.SetCheckShowStatusHandler");
            this.CheckMainThread();

            this.nuiApp?.SetCheckShowStatusHandler(handler);
        }

        public override void SetUseDoneImageHandler(UseDoneImageHandler handler)
        {
            FSLogger.Debug("");
            PageModel.GetInstance().SetUseDoneHandler(handler);
        }

        public override void SetResourceRootDir(string dir)
        {
            // The directory is only logged; resources come from ResourcePConScreen.LoadResources
            // in Alloc.
            FSLogger.Debug(dir ?? "");
        }

        public static ImplNUI Alloc()
        {
            FSLogger.Debug("ImplNUI.Alloc");

            // Resources are loaded before construction, and the new object records the calling
            // thread as its main thread.
            ResourcePConScreen.LoadResources();
            return new ImplNUI();
        }

        public override void NotifyDownloadDone(string url)
        {
            FSLogger.Debug("ImplNUI.NotifyDownloadDone " + url);
            this.CheckMainThread();

            (PageModel.GetInstance() as PageModelBase).NotifyDownloadDone(url);
        }

        public override void RegisterApp(BPIMain app)
        {
            this.nuiApp.RegisterApp(app);
        }

        public override void RunApplication(string[] args)
        {
            // Blocks until the window manager is ready, then runs the NUI application with the
            // same arguments.
            this.WaitForWmReady();

            FSLogger.CheckTime("wm_ready");
            this.nuiApp.Run(args);
        }

        public override void ShowMessageBox(MessageBox msgBox)
        {
            CheckMainThread();
            // The popup methods go through the WidgetManager registered in Create; before Create,
            // Resolve returns null.
            Singleton.Resolve<WidgetManager>().ShowMessageBox(msgBox);
        }

        public override void ShowToastPopup(ToastPopup toastPopup)
        {
            CheckMainThread();
            Singleton.Resolve<WidgetManager>().ShowToastPopup(toastPopup);
        }

        public override void ShowToastDebugPopup(ToastPopup toastPopup)
        {
            CheckMainThread();
            Singleton.Resolve<WidgetManager>().ShowToastDebugPopup(toastPopup);
        }

        public override RemoteType RemoteType()
        {
            // Reports the type of remote last used for input, as tracked by RemoteUtil.
            return RemoteUtil.LastInputRemoteType;
        }

        public override LibraryBase GetLibrary()
        {
            if (this.library == null)
            {
                // Created on the first call and reused afterwards.
                this.library = new LibraryImpl();
            }
            return this.library;
        }

        public override Tizen.Applications.DirectoryInfo DirInfo()
        {
            return this.nuiApp.DirectoryInfo;
        }

        public override ApplicationInfo AppInfo()
        {
            return this.nuiApp.ApplicationInfo;
        }

        public override bool IsMenuVisible()
        {
            return false;
        }

        public override bool IsMessageBoxVisible()
        {
            return (MessageBoxView.Instance.IsVisible());
        }


        public override bool IsMovingMode()
        {
            return CurrentState.MovingState;
        }

        public override bool RegisterViewFactory(object viewFactory)
        {
            // External views are not supported, so both factory calls return false.
            FSLogger.Debug("Not support External View.");
            return false;
        }

        public override bool UnregisterViewFactory(object viewFactory)
        {
            FSLogger.Debug("Not support External View.");
            return false;
        }

        public override IDisposable NewBulkOperation()
        {
            this.CheckMainThread();

            // The returned tracker gets SetUiUpdateEnabled as its callback for toggling page-model
            // UI updates, and RequestMove checks BulkOperationTracker.IsActive.
            return new BulkOperationTracker(this.SetUiUpdateEnabled);
        }

        internal void SetUiUpdateEnabled(bool enabled)
        {
            FSLogger.Debug($"ImplNUI.SetUiUpdateEnabled {enabled}");

            if (enabled)
            {
                PageModel.GetInstance().EnableUiUpdate();
            }
            else
            {
                PageModel.GetInstance().DisableUiUpdate();
            }

            FSLogger.Debug($"ImplNUI.SetUiUpdateEnabled done {enabled}");
        }

        public override void Show(VisibleType type)
        {
            FSLogger.Debug($"Show VisibleType {type}");

            // WINDOW touches only the window, VIEW only the view, and ALL both; any other value
            // throws.
            switch (type)
            {
                case VisibleType.WINDOW:
                    if (!ResourcePConScreen.workMode)
                    {
                        // Raise PCONScreen window, and it will probably go behind AMBS window
                        Tizen.NUI.Window.Instance.Raise();
                    }
                    break;
                // Only VIEW calls StartShow; ALL raises the window and sends SHOW_CALLBACK without
                // it.
                case VisibleType.VIEW:
                    var viewEventHandler = ViewEventHandler.GetInstance();
                    viewEventHandler.SendViewEvent(ViewEvent.SHOW_CALLBACK);
                    this.nuiApp.StartShow();
                    // Clearing keepHideState pairs with Hide, which sets it.
                    this.nuiApp.keepHideState = false;
                    break;
                case VisibleType.ALL:
                    if (!ResourcePConScreen.workMode)
                    {
                        // Raise PCONScreen window, and it will probably go behind AMBS window
                        Tizen.NUI.Window.Instance.Raise();
                    }

                    var viewEventHandler1 = ViewEventHandler.GetInstance();
                    viewEventHandler1.SendViewEvent(ViewEvent.SHOW_CALLBACK);
                    this.nuiApp.keepHideState = false;
                    break;
                default:
                    throw new Exception("Unknown VisibleType : " + type.ToString());
            }
        }

        public override void Hide(VisibleType type)
        {
            FSLogger.Debug($"Hide VisibleType {type}");

            // Mirrors Show: WINDOW lowers the window, VIEW hides the view and widgets, and ALL
            // does both except StartHide; unknown values throw.
            switch (type)
            {
                case VisibleType.WINDOW:
                    // Lower PCONScreen window, and it will go behind AMBS window under current system capability
                    // This means that it is still able to get touch event from AMBS.
                    Tizen.NUI.Window.Instance.Lower();
                    break;
                case VisibleType.VIEW:
                    // StartHide runs before HIDE_CALLBACK is sent, and widgets are hidden last.
                    this.nuiApp.StartHide();
                    var viewEventHandler = ViewEventHandler.GetInstance();
                    viewEventHandler.SendViewEvent(ViewEvent.HIDE_CALLBACK);

                    this.nuiApp.keepHideState = true;
                    Singleton.Resolve<WidgetManager>().HideWidget();
                    break;
                case VisibleType.ALL:
                    // Lower PCONScreen window, and it will go behind AMBS window under current system capability
                    // This means that it is still able to get touch event from AMBS.
                    Tizen.NUI.Window.Instance.Lower();

                    var viewEventHandler1 = ViewEventHandler.GetInstance();
                    viewEventHandler1.SendViewEvent(ViewEvent.HIDE_CALLBACK);

                    this.nuiApp.keepHideState = true;
                    Singleton.Resolve<WidgetManager>().HideWidget();
                    break;
                default:
                    throw new Exception("Unknown VisibleType : " + type.ToString());
            }
        }

        public override int WindowID()
        {
            // The NUI window's resource ID as reported by TVWindow.
            return TVWindow.GetResourceID(Tizen.NUI.Window.Instance);
        }

        public override void RegisterWidget(ExternalWidget widget)
        {
            // Widget registration is delegated to the WidgetManager registered in Create.
            Singleton.Resolve<WidgetManager>().RegisterWidget(widget);
        }

        public override void UnregisterWidget(ExternalWidget widget)
        {
            Singleton.Resolve<WidgetManager>().UnregisterWidget(widget);
        }

        public override void VisibleChange(bool visible, bool ani = true, DimType type = DimType.DEFAULT, bool keepVisible = false)
        {
            // Auto hide is on only when showing without keepVisible. visible=true with
            // keepVisible=false gives SetAutoHide(true); visible=true with keepVisible=true, or
            // visible=false, gives false.
            if (visible)
                this.nuiApp.SetAutoHide(!keepVisible);
            else
                this.nuiApp.SetAutoHide(false);

            // The view receives the new visibility and dim type through a SHOW event in every
            // case, including hiding.
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW, new ViewEventArgs(visible, type));
        }
    }

}
