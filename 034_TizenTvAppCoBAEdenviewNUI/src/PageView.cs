/*
 * Wraps one page plug-in taken from ViewPluginPageManager and passes the view's lifecycle, focus,
 * move-mode and display calls on to it. CreateView must come first. Before that, after
 * DestroyView, or when no plug-in was made, every call does nothing, the bool queries return false
 * and the tile and layout getters return null.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// One page of the home (a category's content or the partial UI): the page plug-in of the
    /// page tile's type (ViewPluginPageManager), made in the given layout. The view's changes
    /// reach the plug-in as OnStateChanged(name of the change, value).
    /// </summary>
    internal class PageView
    {
        /// <summary>
        /// Every member below reaches the plug-in through ?. so that calls made while this is null
        /// are harmless.
        /// </summary>
        private ViewPluginPageBase page = null;

        /// <summary>False when no page plug-in draws the tile's type (or it failed to build).</summary>
        internal bool CreateView(View parent, Tile tile)
        {
            page = ViewPluginPageManager.GetInstance().Create(parent, tile);
            return page != null;
        }

        internal void DestroyView()
        {
            ViewPluginPageManager.GetInstance().Destroy(page);
            // Clearing the reference after Destroy means the page is no longer driven by later
            // calls.
            page = null;
        }

        internal Tile GetParentTile()
        {
            return page?.GetParentTile();
        }

        internal FluxView GetPageLayout()
        {
            return page?.GetPageLayout();
        }

        internal void Update(Tile tile)
        {
            page?.Update(tile);
        }

        internal void Start()
        {
            page?.Start();
        }

        internal void Stop(bool keepVM)
        {
            page?.Stop(keepVM);
        }

        internal void OnShow(bool withAni)
        {
            page?.OnShow(withAni);
        }

        /// <summary>withAni: the page goes with an animation (none drawn here).</summary>
        internal void OnHide(bool withAni)
        {
            // The plug-in's OnHide takes no argument, so withAni stops here.
            page?.OnHide();
        }

        internal bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            // With no plug-in, a focus request reports false, just as when a plug-in declines it;
            // RequestMove, RequestMenu and CancelMoveMode below follow the same rule.
            return page?.SetFocus(defaultFocus, curr, withAni) ?? false;
        }

        internal bool RequestMove(Tile tile, bool timeout = false)
        {
            return page?.RequestMove(tile, timeout) ?? false;
        }

        internal bool RequestMenu(Tile tile)
        {
            return page?.RequestMenu(tile) ?? false;
        }

        internal bool CancelMoveMode()
        {
            return page?.CancelMoveMode() ?? false;
        }

        internal void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            page?.OnFocusTransition(oldFocus, newFocus, animate);
        }

        internal void InitState()
        {
            // InitState is the only state change sent with no value.
            page?.OnStateChanged("InitState");
        }

        internal void LowMemory(bool lowMemory)
        {
            page?.OnStateChanged("LowMemory", lowMemory);
        }

        internal void OnHighContrastChanged()
        {
            // The value is read from SystemProperty at call time, not passed in by the caller;
            // OnEnlargeChanged does the same.
            page?.OnStateChanged("OnHighContrastChanged", SystemProperty.Instance.HighContrast);
        }

        internal void OnEnlargeChanged()
        {
            page?.OnStateChanged("OnEnlargeChanged", SystemProperty.Instance.Enlarge);
        }

        internal void OnAngleChanged(UnitSize size)
        {
            // Unlike the other display changes, the angle change forwards the caller's UnitSize.
            page?.OnStateChanged("OnAngleChanged", size);
        }

        internal void OnMoveModeChanged(bool start)
        {
            page?.OnStateChanged("OnMoveModeChanged", start);
        }

        internal void OnDimStateChanged(bool isDim)
        {
            page?.OnStateChanged("OnDimStateChanged", isDim);
        }

        internal void OnPartialChanged(bool partial)
        {
            // For example, entering the partial UI sends ("OnPartialChanged", true).
            page?.OnStateChanged("OnPartialChanged", partial);
        }
    }
}
