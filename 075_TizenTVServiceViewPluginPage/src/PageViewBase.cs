namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The view of a page (its rows of tiles): it builds its views in the page's view
    /// (CreateViews), is shown, hidden, focused and torn down by its page plug-in.
    /// </summary>
    public class PageViewBase
    {
        private static int lastSerial;

        public PageViewBase()
        {
            Serial = ++lastSerial;
        }

        /// <summary>The number of the view (for its log tag).</summary>
        public int Serial { get; }

        public string LogTag { get; set; } = "";

        public bool IsShown { get; private set; }

        /// <summary>Its view model tells it what changed (ListViewModel.AddObserver).</summary>
        public virtual void OnNotify(PageViewModelEventArgs args)
        {
        }

        public virtual void CreateViews(object parent)
        {
        }

        public virtual void OnShow(bool withAni)
        {
            IsShown = true;
        }

        public virtual void OnHide()
        {
            IsShown = false;
        }

        public virtual Tile GetFocusedTile()
        {
            return null;
        }

        public virtual void Start()
        {
        }

        public virtual void Stop(bool keepVM)
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
        }

        public virtual bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            return false;
        }

        public virtual void OnStateChanged(string state, object param1, object param2 = null)
        {
        }

        public virtual bool RequestMove(Tile tile, bool timeout = false)
        {
            return false;
        }

        public virtual bool RequestMenu(Tile tile)
        {
            return false;
        }

        public virtual bool CancelMoveMode()
        {
            return false;
        }
    }
}
