/*
 * Adapts CoBA's presentation interface (BPIBase2) to the remote by forwarding to one NUIApp and to
 * the remote's managers. Every window call (Show, Hide, Pause, SetWindowVisible, VisibleChange)
 * ends in NUIApp.Show or NUIApp.Hide. Item calls hand entities to EntityMgr, a menu request goes
 * to EventMgr, and toasts go to one of two popup views. The host registers its BPIMain and then
 * calls RunApplication, which enters NUIApp's run loop; Destroy later exits that loop. Calls this
 * presentation has no use for are empty, or return false, 0 or a default value.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// The virtual remote's presentation (VRView.dll): it runs the remote's NUIApp, whose launch
    /// requests reach AppEntry and the pads of KeyPadMgr. The items the components add go to
    /// EntityMgr (the setting items, s/setting.layer.* and s/hotel.setting.layer.*, are the
    /// setting pad's rows), their changes and order too; toasts show over the pad.
    /// </summary>
    public class ImplNUI : BPIBase2
    {
        /// <summary>
        /// Field initializers run in the constructor, so this is the id of the thread that ran
        /// Alloc; MainThreadID reports that value unchanged from then on.
        /// </summary>
        private readonly int mainThreadID = Thread.CurrentThread.ManagedThreadId;
        /// <summary>
        /// The only window owner: every show and hide in this class goes through it, and
        /// RunApplication gives it the process's run loop.
        /// </summary>
        private readonly NUIApp nuiApp = new NUIApp();
        /// <summary>
        /// Entries are weak references, so registering a listener does not keep it alive;
        /// UnregisterEvent treats an entry whose Get returns null as dead.
        /// </summary>
        private readonly List<WeakReference<OnBPIListener>> listEvent = new List<WeakReference<OnBPIListener>>();
        /// <summary>
        /// Null until the first GetLibrary call, which creates it; later calls return the same
        /// instance.
        /// </summary>
        private LibraryImpl library;

        public static ImplNUI Alloc()
        {
            CommLogger.Error("ImplNUI.Alloc");
            return new ImplNUI();
        }

        public override void RegisterEvent(OnBPIListener listener)
        {
            lock (listEvent)
            {
                listEvent.Add(new WeakReference<OnBPIListener>(listener));
            }
        }

        public override void UnregisterEvent(OnBPIListener listener)
        {
            lock (listEvent)
            {
                // Removes every entry for this listener, including duplicates (RegisterEvent adds
                // without checking), and prunes dead entries on the same pass.
                listEvent.RemoveAll(item => item.Get() == listener || item.Get() == null);
            }
        }

        public override int MainThreadID() => mainThreadID;

        public override void Create()
        {
            CommLogger.Error("ImplNUI.Create");
        }

        public override void Destroy()
        {
            CommLogger.Error("ImplNUI.Destroy");
            // Ends the loop that RunApplication started through nuiApp.Run.
            nuiApp.Exit();
        }

        public override void Start()
        {
            CommLogger.Error("ImplNUI.Start");
        }

        /// <summary>
        /// Stop leaves the window as it is; only Pause hides it.
        /// </summary>
        public override void Stop()
        {
        }

        public override void Pause()
        {
            nuiApp.Hide();
        }

        public override void SetWindowVisible(bool visible, bool keepVisible)
        {
            // keepVisible is ignored; the flag alone chooses between Show and Hide.
            if (visible)
            {
                nuiApp.Show();
            }
            else
            {
                nuiApp.Hide();
            }
        }

        public override void AddItem(Entity parent, Entity entity, object childList, bool force = false)
        {
            // A null entity, or one without an ID, is dropped. parent may be null. childList and
            // force are never used.
            if (entity?.ID == null)
            {
                return;
            }
            CommLogger.Error($"AddItem {entity.ID} parent={parent?.ID}");
            // The dictionary entry is created first, then OnStart runs for the same entity.
            EntityMgr.Instance.OnCreateDictionary(entity, parent);
            EntityMgr.Instance.OnStart(entity);
        }

        public override void UpdateItem(Entity entity, Entity replace = null)
        {
            if (entity?.ID == null)
            {
                return;
            }
            CommLogger.Error($"UpdateItem {entity.ID}");
            // When replace is given, EntityMgr gets it instead of entity, but the guard above
            // still checks entity's ID.
            EntityMgr.Instance.OnUpdate(replace ?? entity);
        }

        public override void UpdateChild(Entity entity, object childList)
        {
            // Only logs; the child list is never passed on.
            CommLogger.Error($"UpdateChild {entity?.ID}");
        }

        /// <summary>
        /// Always false, so SetFocus below always reports failure as well.
        /// </summary>
        public override bool RequestMove(Entity entity, bool timeout = false) => false;

        public override bool RequestMenu(Entity entity)
        {
            EventMgr.Instance.OnRequestMenuEvent(entity);
            // The request counts as handled as soon as EventMgr has been told.
            return true;
        }

        public override bool SetFocus(object curr) => RequestMove(curr as Entity);

        /// <summary>
        /// The argument is ignored: the result is true whenever the whole window is shown.
        /// </summary>
        public override bool IsOnScreen(object curr) => !nuiApp.Hidden;

        /// <summary>
        /// True only for an Entity whose ID matches a stored entry that is Visible; any other
        /// object gives false.
        /// </summary>
        public override bool IsVisible(object curr) => curr is Entity entity && EntityMgr.Instance.EntityDataList.Exists(d => d.entity?.ID == entity.ID && d.entity.Visible);

        public override bool ShowMenu() => false;

        public override Entity FocusedEntity() => EntityMgr.Instance.FocusedEntityId;

        public override void SetPriorityHandler(PriorityHandler handler)
        {
        }

        public override void SetRequestHandler(RequestHandler handler)
        {
        }

        public override void SetGetURLHandler(GetPathHandler handler)
        {
        }

        public override void SetCheckShowStatusHandler(CheckShowStatusHandler handler)
        {
            // The only handler this class keeps: NUIApp asks it on resume before showing the
            // window.
            nuiApp.SetCheckShowStatusHandler(handler);
        }

        public override void SetUseDoneImageHandler(UseDoneImageHandler handler)
        {
        }

        public override void SetResourceRootDir(string dir)
        {
        }

        public override void NotifyDownloadDone(string url)
        {
        }

        public override void RegisterApp(BPIMain app)
        {
            nuiApp.RegisterApp(app);
        }

        public override void RunApplication(string[] args)
        {
            nuiApp.Run(args);
        }

        public override void ShowMessageBox(MessageBox msgBox)
        {
        }

        public override void ShowToastPopup(ToastPopup toastPopup)
        {
            // Image toasts go to the image view's shared instance; every other type goes to the
            // plain toast view.
            if (toastPopup.ToastType() == ToastPopup.Type.Image)
            {
                ToastImagePopupView.Instance.Show(toastPopup);
            }
            else
            {
                ToastPopupView.Instance.Show(toastPopup);
            }
        }

        public override void ShowToastDebugPopup(ToastPopup toastPopup)
        {
        }

        /// <summary>
        /// The enum's zero value.
        /// </summary>
        public override RemoteType RemoteType() => default(RemoteType);

        public override LibraryBase GetLibrary()
        {
            if (library == null)
            {
                library = new LibraryImpl();
            }
            return library;
        }

        public override Tizen.Applications.DirectoryInfo DirInfo() => nuiApp.DirectoryInfo;

        public override ApplicationInfo AppInfo() => nuiApp.ApplicationInfo;

        public override bool IsMenuVisible() => false;

        public override bool IsMessageBoxVisible() => false;

        public override bool IsMovingMode() => false;

        public override bool RegisterViewFactory(object viewFactory) => false;

        public override bool UnregisterViewFactory(object viewFactory) => false;

        /// <summary>
        /// Dispose does nothing, so changes made inside a bulk block are applied one at a time as
        /// they happen.
        /// </summary>
        public override IDisposable NewBulkOperation() => new Bulk();

        private class Bulk : IDisposable
        {
            public void Dispose()
            {
            }
        }

        public override void Show(VisibleType type)
        {
            CommLogger.Error($"Show {type}");
            nuiApp.Show();
        }

        public override void Hide(VisibleType type)
        {
            CommLogger.Error($"Hide {type}");
            nuiApp.Hide();
        }

        /// <summary>
        /// Always 0.
        /// </summary>
        public override int WindowID() => 0;

        public override void RegisterWidget(ExternalWidget widget)
        {
        }

        public override void UnregisterWidget(ExternalWidget widget)
        {
        }

        public override void VisibleChange(bool visible, bool ani = true, DimType type = DimType.DEFAULT, bool keepVisible = false)
        {
            // ani, type and keepVisible are ignored; this behaves the same as SetWindowVisible.
            if (visible)
            {
                nuiApp.Show();
            }
            else
            {
                nuiApp.Hide();
            }
        }
    }
}
