using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Tv.App.CoBA.Edenview.Library;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The home's own presentation interface (BPIFactory's instance in the home's process): the
    /// CoBA core of this process (SourceManager ...) and the widgets (112, 138, 145) reach the
    /// home through it: BPI events to its listeners (GUIDef.SendBpiEvent), widgets, message boxes
    /// and toasts through the WidgetManager, the window through NUIApp, timers on the main loop.
    /// The core's items join the home's entity model, beside those of the view databases
    /// (PresentationData). A CoBA host that loads it as its presentation
    /// (ImplNUI.dll, e.g. 031's hotel first screen) starts the home through RunApplication; the
    /// programs it registers get the home's lifecycle.
    /// </summary>
    public class ImplNUI : BPIBase
    {
        // The process's: the home's start (ServiceManager.Start) sets a new instance.
        private static readonly List<OnBPIListener> listeners = new List<OnBPIListener>();
        private static readonly List<BPIMain> apps = new List<BPIMain>();
        private readonly LibraryBase library = new TimerLibrary();
        private GetPathHandler getPathHandler;
        private CheckShowStatusHandler checkShowStatusHandler;
        private UseDoneImageHandler useDoneImageHandler;

        public void RegisterEvent(OnBPIListener listener)
        {
            lock (listeners)
            {
                if (listener != null && !listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
        }

        public void UnregisterEvent(OnBPIListener listener)
        {
            lock (listeners)
            {
                listeners.Remove(listener);
            }
        }

        /// <summary>Tells every registered listener the event.</summary>
        internal void InvokeBPIEvent(BPIEvent e)
        {
            OnBPIListener[] current;
            lock (listeners)
            {
                current = listeners.ToArray();
            }
            foreach (OnBPIListener listener in current)
            {
                try
                {
                    listener.OnBPIEvent(e);
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
            }
            // The home is shown, or has hidden (its window hider's end of hiding).
            if (e == BPIEvent.LauncherHiddenToShown)
            {
                ForEachApp(app => app.OnShow());
            }
            else if (e == BPIEvent.FSHome)
            {
                ForEachApp(app => app.OnHide());
            }
        }

        private static void ForEachApp(Action<BPIMain> call)
        {
            BPIMain[] current;
            lock (apps)
            {
                current = apps.ToArray();
            }
            foreach (BPIMain app in current)
            {
                call(app);
            }
        }

        public int MainThreadID() => CurrentState.MainThreadId;
        public void Create() { }
        public void Destroy() { }
        public void Start() { }
        public void Stop() { }
        public void Pause() => GUIDef.SelfHide?.Invoke(true);

        public void SetWindowVisible(bool visible, bool keepVisible)
        {
            (Tizen.Applications.Application.Current as NUIApp)?.SetWindowVisible(visible, keepVisible);
        }

        /// <summary>
        /// An entity of the CoBA core in this process goes into the home's entity model as the
        /// view databases' entities do (EntityManager.AddEntity): linked under its parent (only
        /// the root s/firstscreen has none) and given its view model at once; it is its own node.
        /// </summary>
        public object AddItem(object parent, Entity entity)
        {
            EntityManager entities = EntityManager.GetInstance();
            if (parent != null)
            {
                entities.AddEntityChildrenMap(parent as Entity, entity);
                entities.AddViewModel(parent as Entity, entity);
                return entity;
            }
            if (entity?.ID != GUIDef.ROOT_ID)
            {
                return null;
            }
            entities.RootEntity = entity;
            entities.AddViewModel(null, entity);
            entities.SetRoot();
            return entity;
        }

        public object InsertItem(object parent, object previous, Entity entity)
        {
            EntityManager.GetInstance().AddEntityChildrenMap(parent as Entity, entity);
            Place(entity, previous);
            EntityManager.GetInstance().AddViewModel(parent as Entity, entity);
            return entity;
        }

        public bool UpdateItem(object curr, Entity entity)
        {
            EntityManager.GetInstance().UpdateItem(entity, null, true);
            return true;
        }

        public bool RemoveItem(object curr)
        {
            EntityManager.GetInstance().RemoveItem(null, (curr as Component)?.Parent, curr as Entity, true);
            return true;
        }

        public bool MoveItem(object parent, object previous, object curr)
        {
            Entity parentEntity = Place(curr as Entity, previous);
            Singleton<PageModelManager>.GetInstance().UpdateTileMap(parentEntity, EntityManager.GetInstance().GetChildren(parentEntity));
            EntityManager.GetInstance().TryNotifyDataChanged(parentEntity);
            return true;
        }

        /// <summary>Puts the entity after previous (first without one) among its parent's children; gives the parent.</summary>
        private static Entity Place(Entity entity, object previous)
        {
            Entity parent = (entity as Component)?.Parent;
            List<Entity> children = EntityManager.GetInstance().GetChildren(parent);
            children.Remove(entity);
            children.Insert(children.IndexOf(previous as Entity) + 1, entity);
            return parent;
        }

        // As the view databases' requests reach the view controller (PresentationData.RequestMove, SetFocus).
        public bool RequestMove(object obj, bool timeout = false) => Singleton.Resolve<ViewController>()?.RequestMove(obj as Entity, timeout) ?? false;

        public bool SetFocus(object curr)
        {
            Singleton.Resolve<ViewController>()?.SetFocus(EntityManager.GetInstance().GetTile(curr as Entity));
            return true;
        }

        public bool IsOnScreen(object curr) => false;
        public bool IsVisible(object curr) => false;
        public bool ShowMenu() => false;
        public Entity FocusedEntity() => CurrentState.FocusedTile?.ViewPluginEntity;
        public void SetGetURLHandler(GetPathHandler handler) => getPathHandler = handler;
        public void SetCheckShowStatusHandler(CheckShowStatusHandler handler) => checkShowStatusHandler = handler;
        public void SetUseDoneImageHandler(UseDoneImageHandler handler) => useDoneImageHandler = handler;
        public void SetResourceRootDir(string dir) { }
        public void NotifyDownloadDone(string url) { }
        public void RegisterApp(BPIMain app)
        {
            lock (apps)
            {
                apps.Add(app);
            }
        }

        /// <summary>
        /// Runs the home as its Main does (the profile is the host's); the registered programs follow
        /// its lifecycle, and the home shows and hides as they decide (SetWindowVisible, Pause).
        /// </summary>
        public void RunApplication(string[] args)
        {
            NUIApp.WaitForWmReady();
            using (var app = new NUIApp { ShowDecidedByHost = true })
            {
                app.Created += (s, e) => ForEachApp(a => a.OnCreate());
                app.AppControlReceived += (s, e) =>
                {
                    var control = new Dictionary<string, string>();
                    foreach (string key in e.ReceivedAppControl.ExtraData.GetKeys())
                    {
                        e.ReceivedAppControl.ExtraData.TryGet(key, out string value);
                        control[key] = value;
                    }
                    var arg = new Tizen.TV.Service.CoBA.BPI.AppControlEventArgs
                    {
                        control = control,
                        CallerAppId = e.ReceivedAppControl.CallerApplicationId,
                        receivedApp = e.ReceivedAppControl
                    };
                    ForEachApp(a => a.OnAppControlReceived(arg));
                };
                app.Resumed += (s, e) => ForEachApp(a => a.OnResume());
                app.Paused += (s, e) => ForEachApp(a => a.OnPause());
                app.LowMemory += (s, e) => ForEachApp(a => a.OnLowMemory());
                app.LocaleChanged += (s, e) => ForEachApp(a => a.OnLocaleChanged(e.Locale));
                app.Terminated += (s, e) => ForEachApp(a => a.OnTerminate());
                app.Run(args);
            }
        }
        public bool IsMovingMode() => CurrentState.MovingState;
        public bool RegisterViewFactory(object viewFactory) => false;
        public bool UnregisterViewFactory(object viewFactory) => false;
        public IDisposable NewBulkOperation() => null;
        public void Show(VisibleType type) => SetWindowVisible(true, false);
        public void Hide(VisibleType type) => SetWindowVisible(false, false);
        public void RegisterWidget(ExternalWidget widget) => Widgets?.RegisterWidget(widget);
        public void UnregisterWidget(ExternalWidget widget) => Widgets?.UnregisterWidget(widget);
        public void VisibleChange(bool visible, bool ani = true, DimType type = DimType.DEFAULT, bool keepVisible = false) => Widgets?.ChangeVisible(visible, type);
        public Tizen.Applications.DirectoryInfo DirInfo() => Tizen.Applications.Application.Current.DirectoryInfo;
        public ApplicationInfo AppInfo() => Tizen.Applications.Application.Current.ApplicationInfo;
        public void ShowMessageBox(MessageBox msgBox) => Widgets?.ShowMessageBox(msgBox);
        public void ShowToastPopup(ToastPopup toastPopup) => Widgets?.ShowToastPopup(toastPopup);
        public void ShowToastDebugPopup(ToastPopup toastPopup) => Widgets?.ShowToastDebugPopup(toastPopup);
        public bool IsMenuVisible() => CurrentState.MenuDisplayed;
        public bool IsMessageBoxVisible() => MessageBoxView.Instance.IsVisible();
        public RemoteType RemoteType() => Tizen.TV.Service.CoBA.BPI.RemoteType.Standard;
        public LibraryBase GetLibrary() => library;
        public int WindowID() => 0;

        private static WidgetManager Widgets => Singleton.Resolve<WidgetManager>();

        /// <summary>Timers on the main loop.</summary>
        private class TimerLibrary : LibraryBase
        {
            public override CSTimer GetTimer(uint ms) => new CSTimerImpl(ms);
        }
    }
}
