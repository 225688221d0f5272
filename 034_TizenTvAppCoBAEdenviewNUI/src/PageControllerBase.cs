using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// A controller of one area of the full view (the sidebar with its category pages, the
    /// partial UI): it builds its layouts under the given parents and is told the view's
    /// show/hide, focus and display changes.
    /// </summary>
    internal abstract class PageControllerBase
    {
        internal abstract void CreateController(ListViewModel vm, object parent, object secendParent = null);

        internal virtual bool AutoFocus(Tile focusLayer = null, bool withAni = true)
        {
            return false;
        }

        internal virtual bool RequestMove(Tile tile, bool timeout = false)
        {
            return false;
        }

        internal virtual bool RequestMenu(Tile tile)
        {
            return false;
        }

        internal virtual bool CancelMoveMode()
        {
            return false;
        }

        internal virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
        }

        internal virtual void OnShow(bool withAni = true, bool init = false)
        {
        }

        internal virtual void OnHide()
        {
        }

        internal virtual void LowMemory(bool lowMemory)
        {
        }

        internal virtual void OnHighContrastChanged()
        {
        }

        internal virtual void OnEnlargeChanged()
        {
        }

        internal virtual void OnAngleChanged()
        {
        }

        internal virtual void OnMoveModeChanged(bool start)
        {
        }

        internal virtual void OnDimStateChanged(bool isDim)
        {
        }

        internal virtual void OnDestroy()
        {
        }
    }
}
