using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// A page plug-in: the page of a page tile (a category) that a page DLL builds in the view the
    /// home gives it. Create makes its model (CreateViewModel) and its view (CreateView, the
    /// MainView); the home's calls on the page go to that view.
    /// </summary>
    public class ViewPluginPageBase
    {
        public ViewPluginPageBase(string classId, string instanceId)
        {
            ClassID = classId;
            InstanceID = instanceId;
        }

        public string ClassID { get; }

        public string InstanceID { get; }

        /// <summary>The page's tile (its children are the page's rows and tiles).</summary>
        public Tile RootTile { get; protected set; }

        /// <summary>The view the home gave the page.</summary>
        public FluxView MyView { get; protected set; }

        /// <summary>The page's model and view (made by CreateViewModel and CreateView).</summary>
        public ListViewModel ViewModel { get; set; }

        public PageViewBase MainView { get; set; }

        public bool Shown { get; private set; }

        public virtual void Create(FluxView myView, Tile root)
        {
            MyView = myView;
            RootTile = root;
        }

        public virtual void CreateViewModel(Tile tile)
        {
        }

        public virtual void CreateView(FluxView myView)
        {
        }

        /// <summary>The page tile has new data.</summary>
        public virtual void Update(Tile tile)
        {
            RootTile = tile;
        }

        public virtual void Start()
        {
            MainView?.Start();
        }

        public virtual void Stop(bool keepVM)
        {
            MainView?.Stop(keepVM);
        }

        public virtual void Show(bool animation)
        {
            Shown = true;
            MainView?.OnShow(animation);
        }

        public virtual void Hide()
        {
            Shown = false;
            MainView?.OnHide();
        }

        /// <summary>The home shows or hides the page (the same as Show and Hide).</summary>
        public void OnShow(bool animation)
        {
            Show(animation);
        }

        public void OnHide()
        {
            Hide();
        }

        public virtual void OnFocused(bool notifyEvent = true)
        {
        }

        public virtual void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
        }

        public virtual void OnSelected()
        {
            FSLogger.DebugC("OnSelected %s1@%s2", s1: ClassID, s2: InstanceID);
        }

        public virtual void OnStateChanged(string state, object param1 = null, object param2 = null)
        {
            MainView?.OnStateChanged(state, param1, param2);
        }

        public virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            MainView?.OnFocusTransition(oldFocus, newFocus, animate);
        }

        /// <summary>Puts the focus in the page: on the tile curr, else where the page puts it by default.</summary>
        public bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            return MainView?.SetFocus(defaultFocus, curr, withAni) ?? false;
        }

        public bool RequestMove(Tile tile, bool timeout = false)
        {
            return MainView?.RequestMove(tile, timeout) ?? false;
        }

        public bool RequestMenu(Tile tile)
        {
            return MainView?.RequestMenu(tile) ?? false;
        }

        public bool CancelMoveMode()
        {
            return MainView?.CancelMoveMode() ?? false;
        }

        public Tile GetParentTile()
        {
            return RootTile;
        }

        public FluxView GetPageLayout()
        {
            return MyView;
        }

        /// <summary>The page's view goes (the page itself stays).</summary>
        public void DestroyView()
        {
            MainView?.OnDestroy();
            MainView = null;
        }

        public virtual void Destroy()
        {
            DestroyView();
            ViewModel = null;
            RootTile = null;
        }
    }
}
