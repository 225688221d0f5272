/*
 * Builds and drives the home's full-screen view. CreateViews must run first: it puts a free root
 * layout on the window's default layer with three full-size area layouts, then hands the content
 * and sidebar areas to a HomeController and the partial area to a PartialUIController. Every later
 * call forwards to one or both controllers through null-conditional calls, so calls made before
 * CreateViews or after OnDestroy do nothing. Move and menu requests go to the partial UI first
 * when it holds a system page, then fall back to the home controller.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The home's full-screen view: a root layout on the window with the content area (category
    /// pages), the sidebar (HomeController, which owns the CategoryController of the pages) and
    /// the partial UI (PartialUIController) over them. ViewController hands it the home's shows,
    /// hides, focus requests and display changes; the view model tells it when the groups change.
    /// </summary>
    internal class FullView : PageViewBase
    {
        private readonly FullViewModel viewModel;
        /// <summary>
        /// Null until CreateViews runs and again after OnDestroy; it is the parent of the three
        /// area layouts.
        /// </summary>
        private RootLayout rootLayout = null;
        private Layout contentBGLayout = null;
        private Layout sidebarBGLayout = null;
        private Layout partialBGLayout = null;
        /// <summary>
        /// Both controllers are null outside the span from CreateViews to OnDestroy, which is why
        /// every use below goes through ?.
        /// </summary>
        private HomeController homeController = null;
        private PartialUIController partialUIController = null;

        internal FullView(FullViewModel viewModel)
        {
            this.viewModel = viewModel;
            LogTag = "FullView";
        }

        internal void CreateViews()
        {
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.FREE)
            {
                Name = "fullViewRootLayout"
            };

            // Areas are added in this order (content, sidebar, partial), so later ones stack above
            // earlier ones.
            contentBGLayout = NewAreaLayout("contentBGLayout");
            sidebarBGLayout = NewAreaLayout("sidebarBGLayout");
            partialBGLayout = NewAreaLayout("partialBGLayout");

            homeController = new HomeController();
            // The home controller gets both the content and sidebar areas; the partial controller
            // gets only its own area, with null as the second.
            homeController.CreateController(viewModel, contentBGLayout, sidebarBGLayout);
            // The sidebar's focused item is the home's focused tile (auto-hide restarts on its change).
            homeController.ListFocusChanged += (group, item) => CurrentState.FocusedTile = viewModel.GetTileViewModel(group, item)?.Tile;

            partialUIController = new PartialUIController();
            partialUIController.CreateController(viewModel, partialBGLayout, null);
        }

        private Layout NewAreaLayout(string name)
        {
            var layout = new Layout(LayoutTypes.FREE)
            {
                Name = name,
                UnitSize = new Tizen.TV.FLUX.UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT)
            };
            // Each area fills the root, so all three overlap at full window size; UnitSize sets
            // the grid in window units.
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            rootLayout.Add(layout);
            return layout;
        }

        /// <summary>The groups changed: the sidebar lists them again.</summary>
        public override void OnNotify(PageViewModelEventArgs args)
        {
            homeController?.ResetViews();
        }

        public override void OnDestroy()
        {
            // Controllers are torn down before the root layout is removed, while their layouts
            // still exist.
            partialUIController?.OnDestroy();
            homeController?.OnDestroy();
            partialUIController = null;
            homeController = null;
            if (rootLayout != null)
            {
                // Unparent takes the root off the window layer before Dispose; the fields are
                // nulled, so a second OnDestroy does nothing.
                rootLayout.Unparent();
                rootLayout.Dispose();
                rootLayout = null;
            }
        }

        internal void OnShow()
        {
            base.OnShow(true);
            homeController?.OnShow();
            // The partial UI shows only in RIGHT_HALF mode; in any other mode, only the home side
            // appears.
            if (CurrentState.CurrentMode == ShowMode.RIGHT_HALF)
            {
                partialUIController?.OnShow();
            }
        }

        public override void OnHide()
        {
            base.OnHide();
            homeController?.OnHide();
            partialUIController?.OnHide();
        }

        /// <summary>Shows the page of the entry point's tile (the default tile when it is not in the list).</summary>
        internal void SwitchPage(string entryPoint, bool immediate, bool callByResume)
        {
            // immediate and callByResume are only logged; the page switch does not depend on them.
            FSLogger.InfoC("entryPoint = %s1, immediate = %s2, callByResume = %s3", entryPoint, immediate ? "T" : "F", callByResume ? "T" : "F");
            homeController?.SwitchPage(viewModel.GetTile(entryPoint));
        }

        internal void SetFocusToPage(bool defaultFocus = false, string tileId = null, bool withAni = true)
        {
            // Focus is first moved to the page without default focus. AutoFocus then receives the
            // tile, or null when defaultFocus is set or no tile has that id; withAni affects only
            // AutoFocus.
            homeController?.SetFocusToPage(false);
            homeController?.AutoFocus(defaultFocus ? null : FindTile(viewModel.GetRoot(), tileId), withAni);
        }

        /// <summary>
        /// Depth-first search that checks a tile before its children and returns the first ID
        /// match. A null tile or an empty id returns null without walking. Example: a root R with
        /// children A (holding B) and C, searched for "C", visits R, A, B, then C.
        /// </summary>
        private static Tile FindTile(Tile tile, string id)
        {
            if (tile == null || string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (tile.ID == id)
            {
                return tile;
            }
            foreach (var child in tile.Children)
            {
                Tile found = FindTile(child, id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal void SetFocusToSideBar(string focusTile, bool withAni = true)
        {
            homeController?.SetFocusToSideBar(focusTile);
        }

        internal void SetFocusToSystem(bool defaultFocus, Tile tile = null, bool withAni = true)
        {
            homeController?.AutoFocus(defaultFocus ? null : tile, withAni);
        }

        internal void SetFocusToPartialUI(bool defaultFocus, Tile tile = null, bool withAni = true)
        {
            partialUIController?.FocusTo(defaultFocus, tile);
        }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            homeController?.OnFocusTransition(oldFocus, newFocus, animate);
            partialUIController?.OnFocusTransition(oldFocus, newFocus, animate);
        }

        internal void OnHighContrastChanged()
        {
            homeController?.OnHighContrastChanged();
            partialUIController?.OnHighContrastChanged();
        }

        internal void OnEnlargeChanged()
        {
            homeController?.OnEnlargeChanged();
            partialUIController?.OnEnlargeChanged();
        }

        internal void OnDimStateChanged(bool isDim)
        {
            homeController?.OnDimStateChanged(isDim);
            partialUIController?.OnDimStateChanged(isDim);
        }

        internal void OnMoveModeChanged(bool start)
        {
            homeController?.OnMoveModeChanged(start);
            partialUIController?.OnMoveModeChanged(start);
        }

        public override bool RequestMove(Tile tile, bool timeout = false)
        {
            // The partial UI is asked only when it has a system page; if it returns false, the
            // home controller is asked. The result is true if either one handled it, and a null
            // controller counts as false.
            return (partialUIController?.HasSystemPage() == true ? partialUIController.RequestMove(tile, timeout) : false)
                || (homeController?.RequestMove(tile, timeout) ?? false);
        }

        public override bool RequestMenu(Tile tile)
        {
            return (partialUIController?.HasSystemPage() == true ? partialUIController.RequestMenu(tile) : false)
                || (homeController?.RequestMenu(tile) ?? false);
        }

        public override bool CancelMoveMode()
        {
            // Stored first so both controllers always cancel; placed after the || it would be
            // skipped whenever the home controller returns true.
            bool partial = partialUIController?.CancelMoveMode() ?? false;
            return (homeController?.CancelMoveMode() ?? false) || partial;
        }

        internal void PageInitState()
        {
            homeController?.InitState();
            partialUIController?.InitState();
        }

        /// <summary>Page preloading is the pages' own business (no page preloads here).</summary>
        internal void RequestPreloading(bool start, bool forced)
        {
            FSLogger.DebugC("RequestPreloading %s1 %s2", start ? "T" : "F", forced ? "T" : "F");
        }

        /// <summary>The partial UI's key: its page is shown in the given mode.</summary>
        internal void HandlePartialKey(string entryPoint, ShowMode mode)
        {
            FSLogger.InfoC("entryPoint = %s1, mode = %s2", entryPoint, mode.ToString());
            // The mode is recorded in CurrentState before showing, and the partial UI is shown
            // here in every mode, unlike OnShow, which requires RIGHT_HALF.
            CurrentState.CurrentMode = mode;
            partialUIController?.OnShow();
        }

        internal void ShowOnSelectLoading(Tile tile)
        {
            // The loading view belongs to the sidebar's category controller, which shows it
            // itself when a page loads.
            FSLogger.DebugC("ShowOnSelectLoading %s1", tile?.ID);
        }

        internal void HideOnSelectLoading()
        {
            homeController?.HidePageLoading();
        }

        /// <summary>The shown page tells its colour chip, selected icon and system colour preset.</summary>
        internal void PageChanged(JObject info)
        {
            // A null info, or a missing key, gives null for that value; each JSON token is cast to
            // string.
            homeController?.PageChanged((string)info?["colorChip"], (string)info?["selectedIcon"], (string)info?["systemColorPreset"]);
        }

        internal void HideSideBar()
        {
            homeController?.Hide();
        }
    }
}
