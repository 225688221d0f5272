/*
 * Adapts a first-generation BPIBase to the BPIBase2 interface by wrapping it and forwarding each
 * call. Calls that take an Entity first go through NodeOf, which swaps the entity for the node it
 * carries through IEntityNode, and only then reach the wrapped plug-in. Menu requests and page
 * loads go to BPIFactory.GetExtInstance() rather than to the wrapped object, and do nothing when
 * that returns null. The child-list, priority and request-handler calls have no counterpart, so
 * they are accepted and dropped. Everything else passes through unchanged.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.TV.Service.CoBA2.BPI
{
    /// <summary>
    /// An entity that a first-generation presentation shows: the node the plug-in gave it when it
    /// was added (the core's components).
    /// </summary>
    public interface IEntityNode
    {
        object Node { get; }
    }

    /// <summary>
    /// BPIFactory2.GetInstance() in a process whose presentation plug-in is a first-generation
    /// BPIBase (the view DB): the calls that take entities reach the plug-in with the entities'
    /// nodes, the page loads and menus through its extension. What only the second generation has
    /// (the child lists, the request and priority handlers) the plug-in does not take.
    /// </summary>
    internal class BPIBase2Bridge : BPIBase2
    {
        /// <summary>
        /// The wrapped plug-in; set once in the constructor and never replaced.
        /// </summary>
        private readonly BPIBase bpi;

        internal BPIBase2Bridge(BPIBase bpi)
        {
            this.bpi = bpi;
        }

        /// <summary>
        /// Gives callers the wrapped first-generation object itself.
        /// </summary>
        internal BPIBase Target => bpi;

        private static object NodeOf(Entity entity)
        {
            // Yields null both for a null entity and for one that does not implement IEntityNode,
            // and that null is what the plug-in then receives.
            return (entity as IEntityNode)?.Node;
        }

        public override void RegisterEvent(OnBPIListener listener) => bpi.RegisterEvent(listener);

        public override void UnregisterEvent(OnBPIListener listener) => bpi.UnregisterEvent(listener);

        public override int MainThreadID() => bpi.MainThreadID();

        public override void Create() => bpi.Create();

        public override void Destroy() => bpi.Destroy();

        public override void Start() => bpi.Start();

        public override void Stop() => bpi.Stop();

        public override void Pause() => bpi.Pause();

        public override void SetWindowVisible(bool visible, bool keepVisible) => bpi.SetWindowVisible(visible, keepVisible);

        public override void AddItem(Entity parent, Entity entity, object childList, bool force = false)
        {
            // The parent goes over as its node, but the added entity is passed as itself;
            // childList and force are not used. A null parent stays null.
            bpi.AddItem(parent == null ? null : NodeOf(parent), entity);
        }

        public override void UpdateItem(Entity entity, Entity replace = null)
        {
            // The item is found by the original entity's node, while the content passed is replace
            // when given, else the entity itself: UpdateItem(e) refreshes e in place, and
            // UpdateItem(e, r) puts r's data at e's node.
            bpi.UpdateItem(NodeOf(entity), replace ?? entity);
        }

        /// <summary>
        /// Child lists have no counterpart in the wrapped plug-in, so this call has no effect.
        /// </summary>
        public override void UpdateChild(Entity entity, object childList)
        {
        }

        public override bool RequestMove(Entity entity, bool timeout = false) => bpi.RequestMove(NodeOf(entity), timeout);

        /// <summary>
        /// Returns false both when there is no extension instance and when the extension declines.
        /// </summary>
        public override bool RequestMenu(Entity entity) => BPIFactory.GetExtInstance()?.RequestMenu(NodeOf(entity)) ?? false;

        public override void RequestLoadPage(Entity entity)
        {
            BPIFactory.GetExtInstance()?.RequestLoadPage(NodeOf(entity));
        }

        /// <summary>
        /// An Entity is turned into its node; any other object is taken to be a node already and
        /// passed as is. IsOnScreen and IsVisible below do the same.
        /// </summary>
        public override bool SetFocus(object curr) => bpi.SetFocus(curr is Entity entity ? NodeOf(entity) : curr);

        public override bool IsOnScreen(object curr) => bpi.IsOnScreen(curr is Entity entity ? NodeOf(entity) : curr);

        public override bool IsVisible(object curr) => bpi.IsVisible(curr is Entity entity ? NodeOf(entity) : curr);

        public override bool ShowMenu() => bpi.ShowMenu();

        public override Entity FocusedEntity() => bpi.FocusedEntity();

        /// <summary>
        /// Priority and request handlers are not kept, so they are never called through this
        /// bridge.
        /// </summary>
        public override void SetPriorityHandler(PriorityHandler handler)
        {
        }

        public override void SetRequestHandler(RequestHandler handler)
        {
        }

        public override void SetGetURLHandler(GetPathHandler handler) => bpi.SetGetURLHandler(handler);

        public override void SetCheckShowStatusHandler(CheckShowStatusHandler handler) => bpi.SetCheckShowStatusHandler(handler);

        public override void SetUseDoneImageHandler(UseDoneImageHandler handler) => bpi.SetUseDoneImageHandler(handler);

        public override void SetResourceRootDir(string dir) => bpi.SetResourceRootDir(dir);

        public override void NotifyDownloadDone(string url) => bpi.NotifyDownloadDone(url);

        public override void RegisterApp(BPIMain app) => bpi.RegisterApp(app);

        public override void RunApplication(string[] args) => bpi.RunApplication(args);

        public override void ShowMessageBox(MessageBox msgBox) => bpi.ShowMessageBox(msgBox);

        public override void ShowToastPopup(ToastPopup toastPopup) => bpi.ShowToastPopup(toastPopup);

        public override void ShowToastDebugPopup(ToastPopup toastPopup) => bpi.ShowToastDebugPopup(toastPopup);

        public override RemoteType RemoteType() => bpi.RemoteType();

        public override LibraryBase GetLibrary() => bpi.GetLibrary();

        public override DirectoryInfo DirInfo() => bpi.DirInfo();

        public override ApplicationInfo AppInfo() => bpi.AppInfo();

        public override bool IsMenuVisible() => bpi.IsMenuVisible();

        public override bool IsMessageBoxVisible() => bpi.IsMessageBoxVisible();

        public override bool IsMovingMode() => bpi.IsMovingMode();

        public override bool RegisterViewFactory(object viewFactory) => bpi.RegisterViewFactory(viewFactory);

        public override bool UnregisterViewFactory(object viewFactory) => bpi.UnregisterViewFactory(viewFactory);

        public override IDisposable NewBulkOperation() => bpi.NewBulkOperation();

        public override void Show(VisibleType type) => bpi.Show(type);

        public override void Hide(VisibleType type) => bpi.Hide(type);

        public override int WindowID() => bpi.WindowID();

        public override void RegisterWidget(ExternalWidget widget) => bpi.RegisterWidget(widget);

        public override void UnregisterWidget(ExternalWidget widget) => bpi.UnregisterWidget(widget);

        public override void VisibleChange(bool visible, bool ani = true, DimType type = DimType.DEFAULT, bool keepVisible = false) => bpi.VisibleChange(visible, ani, type, keepVisible);
    }
}
