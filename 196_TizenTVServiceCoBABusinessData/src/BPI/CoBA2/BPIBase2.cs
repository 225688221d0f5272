using System;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.TV.Service.CoBA2.BPI
{
    public enum RequestType
    {
        AddRequest,
        AddRequestUrgent,
        DestroyRequest,
        CancelReqyest,
        // The name the page plug-in (130) uses.
        Cancel = CancelReqyest,
    }

    /// <summary>The presentation asks the core to create (or destroy, or cancel) component id under parent.</summary>
    public delegate void RequestHandler(RequestType type, string id, object parent, bool sync = false);

    /// <summary>The focus priority of a component (0: it does not want the focus).</summary>
    public delegate int PriorityHandler(object obj);

    /// <summary>
    /// A presentation plug-in of the second generation: it takes the core's entities themselves
    /// (with the ids of their cached children) instead of nodes, and asks the core for the
    /// components it needs (SetRequestHandler). It is a BPIBase too, so CoBA loads and starts it as
    /// any plug-in; BPIFactory2.GetInstance() gives it.
    /// </summary>
    public abstract class BPIBase2 : BPIBase
    {
        public abstract void RegisterEvent(OnBPIListener listener);

        public abstract void UnregisterEvent(OnBPIListener listener);

        public abstract int MainThreadID();

        public abstract void Create();

        public abstract void Destroy();

        public abstract void Start();

        public abstract void Stop();

        public abstract void Pause();

        public abstract void SetWindowVisible(bool visible, bool keepVisible);

        /// <summary>Adds entity under parent (null: the root) with the ids of its children, as far as known.</summary>
        public abstract void AddItem(Entity parent, Entity entity, object childList, bool force = false);

        /// <summary>Updates entity, or puts replace in its place.</summary>
        public abstract void UpdateItem(Entity entity, Entity replace = null);

        public abstract void UpdateChild(Entity entity, object childList);

        public abstract bool RequestMove(Entity entity, bool timeout = false);

        public abstract bool RequestMenu(Entity entity);

        /// <summary>Brings the page of entity on screen; a plug-in without pages ignores it.</summary>
        public virtual void RequestLoadPage(Entity entity)
        {
        }

        public abstract bool SetFocus(object curr);

        public abstract bool IsOnScreen(object curr);

        public abstract bool IsVisible(object curr);

        public abstract bool ShowMenu();

        public abstract Entity FocusedEntity();

        public abstract void SetPriorityHandler(PriorityHandler handler);

        public abstract void SetRequestHandler(RequestHandler handler);

        public abstract void SetGetURLHandler(GetPathHandler handler);

        public abstract void SetCheckShowStatusHandler(CheckShowStatusHandler handler);

        public abstract void SetUseDoneImageHandler(UseDoneImageHandler handler);

        public abstract void SetResourceRootDir(string dir);

        public abstract void NotifyDownloadDone(string url);

        public abstract void RegisterApp(BPIMain app);

        public abstract void RunApplication(string[] args);

        public abstract void ShowMessageBox(MessageBox msgBox);

        public abstract void ShowToastPopup(ToastPopup toastPopup);

        public abstract void ShowToastDebugPopup(ToastPopup toastPopup);

        public abstract RemoteType RemoteType();

        public abstract LibraryBase GetLibrary();

        public abstract DirectoryInfo DirInfo();

        public abstract ApplicationInfo AppInfo();

        public abstract bool IsMenuVisible();

        public abstract bool IsMessageBoxVisible();

        public abstract bool IsMovingMode();

        public abstract bool RegisterViewFactory(object viewFactory);

        public abstract bool UnregisterViewFactory(object viewFactory);

        public abstract IDisposable NewBulkOperation();

        public abstract void Show(VisibleType type);

        public abstract void Hide(VisibleType type);

        public abstract int WindowID();

        public abstract void RegisterWidget(ExternalWidget widget);

        public abstract void UnregisterWidget(ExternalWidget widget);

        public abstract void VisibleChange(bool visible, bool ani = true, DimType type = DimType.DEFAULT, bool keepVisible = false);

        // The node-based calls of BPIBase: here an entity is its own node.
        object BPIBase.AddItem(object parent, Entity entity)
        {
            AddItem(parent as Entity, entity, null);
            return entity;
        }

        object BPIBase.InsertItem(object parent, object previous, Entity entity)
        {
            AddItem(parent as Entity, entity, null);
            return entity;
        }

        bool BPIBase.UpdateItem(object curr, Entity entity)
        {
            UpdateItem(entity);
            return true;
        }

        bool BPIBase.RemoveItem(object curr)
        {
            return false;
        }

        bool BPIBase.MoveItem(object parent, object previous, object curr)
        {
            return false;
        }

        bool BPIBase.RequestMove(object obj, bool timeout)
        {
            return RequestMove(obj as Entity, timeout);
        }
    }

    /// <summary>
    /// The process's presentation plug-in as a BPIBase2: the plug-in itself when it is one, else a
    /// bridge to the first-generation plug-in (BPIBase2Bridge); null before a plug-in is loaded.
    /// </summary>
    public class BPIFactory2
    {
        private static BPIBase2Bridge bridge = null;

        public static BPIBase2 GetInstance()
        {
            BPIBase bpi = BPIFactory.GetInstance();
            if (bpi == null || bpi is BPIBase2)
            {
                return bpi as BPIBase2;
            }
            if (bridge?.Target != bpi)
            {
                bridge = new BPIBase2Bridge(bpi);
            }
            return bridge;
        }
    }
}
