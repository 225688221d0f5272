/*
 * Hosts one view-plugin page inside a frame layout that is added to the supplied content layout.
 * It forwards key, focus, state, move and menu requests to that page. Init stores the selected
 * tile in the view model, and LoadPage then has the page manager create, start and show a page for
 * that tile. Forwarding methods that return a value return false when no page exists. OnDestroy
 * destroys the page through the manager, clears the manager reference and disposes the frame
 * layout.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.FLUX;  //SystemProperty
using Tizen.TV.FLUX.Component;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    class ContentViewController
    {
        /// <summary>
        /// Supplies the current tile that LoadPage builds the page from.
        /// </summary>
        private FullViewModel parentVM = null;
        protected ViewPluginPageManager vpPageManager = null;

        protected ViewPluginPageBase  currentPage = null;
        Layout backGroundLayout = null;
        Layout layout = null;
        public ContentViewController(FullViewModel vm, Layout contentLayout)
        {
            this.vpPageManager = Singleton<ViewPluginPageManager>.GetInstance();

            parentVM = vm;
            backGroundLayout = contentLayout;
            backGroundLayout.KeyEvent += OnKeyEvent;

            // The page is created inside this frame, not in the background layout directly. The
            // frame's unit size is the content area: window width minus the folded sidebar width.
            this.layout = new Layout(LayoutTypes.FrameLayoutType) { Name = "bgFrame" };
            this.layout.UnitSize = GUIDef.DEFAULT_CONTENT_VIEW_UNITSIZE;
            this.layout.LayoutParam.ItemGap = 0;
            this.layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            this.layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.layout.LayoutParam.Align = Aligns.CenterCenter;

            this.backGroundLayout.Add(this.layout);
        }

        /// <summary>
        /// Handles key-down only. Right is not consumed and falls through to return false, even
        /// after sending events. Left, Up and Down are consumed. For example, outside work mode
        /// with the header focused, Right sends PS_EVENT_CHANGE_CONTENT "Right" and then returns
        /// false, so the key keeps propagating.
        /// </summary>
        bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key != null)
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    FSLogger.Debug("OnKeyEvent.ContentView Key : " + e.Key.KeyPressedName);

                    switch (e.Key.KeyPressedName)
                    {
                        case "Right":
                            {
                                // MULTIMODE equals work mode. The return value of FocustoSideBar
                                // is ignored here.
                                if (GUIDef.MULTIMODE)
                                {
                                    FocustoSideBar(e.Key.KeyPressedName);
                                }

                                if(!ResourcePConScreen.workMode)
                                {
                                    FSLogger.Debug($"CurrentState.IsFocused(FocusType.ExternalPage) : {CurrentState.IsFocused(FocusType.ExternalPage)}");
                                    FSLogger.Debug($"CurrentState {CurrentState.FocusedState}");

                                    // Content switching by Left or Right happens only while the
                                    // header holds focus.
                                    if (ResourcePConScreen.isFocusHeader)
                                    {
                                        Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.PS_EVENT_CHANGE_CONTENT, "Right");
                                    }
                                }
                            }
                            break;
                        case "Left":
                            {
                                if (GUIDef.MULTIMODE)
                                {
                                    FocustoSideBar(e.Key.KeyPressedName);
                                }

                                if (!ResourcePConScreen.workMode)
                                {
                                    if (ResourcePConScreen.isFocusHeader)
                                    {
                                        Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.PS_EVENT_CHANGE_CONTENT, "Left");
                                    }
                                }
                                return true;
                            }
                        case "Up":
                            {
                                return true;
                            }
                        case "Down":
                            {
                                return true;
                            }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The sidebar sits on the left in left-to-right layouts and on the right in right-to-left
        /// layouts, so only the key pointing toward it moves focus there. Moving focus means the
        /// window stops accepting focus, a sidebar-focus view event is sent, and a focus-move
        /// message goes to CSFS_APP_ID.
        /// </summary>
        private bool FocustoSideBar(string key)
        {
            if (!GUIDef.MULTIMODE)
            {
                return false;
            }

            bool isLTR = (SystemProperty.Instance.UIDirection == UIDirection.LeftToRight);
            bool isRTL = (SystemProperty.Instance.UIDirection == UIDirection.RightToLeft);

            if ((isLTR && key == "Left") || (isRTL && key == "Right"))
            {
                Window.Instance.SetAcceptFocus(false);

                ViewEventHandler.GetInstance().SendViewEvent((ViewEvent)ViewEventHandler.PPEvent.PP_EVENT_SET_FOCUS_SIDEBAR, null);
                Singleton.Resolve<FocusMessageManager>().SendMessage(GUIDef.CSFS_APP_ID, FocusMessageManager.MessageType.FocusMove, "");
            }
            return true; // swallow all Left & Right key
        }

        /// <summary>
        /// Reads the tile from the view model, so SetCurrentTile must run first. A null tile leaves
        /// currentPage unchanged.
        /// </summary>
        internal void LoadPage()
        {
            Tile viewData = parentVM.GetCurrentTile();
            if (viewData == null)
            {
                FSLogger.Debug($"ViewModel is null");
                return;
            }
            FSLogger.Debug($"Switch to {viewData.CurrentElement?.Title} id = {viewData.ID}, keep_view =" + viewData.CurrentElement?.KeepView);
            // Create may return null, in which case the page is neither started nor shown.
            currentPage = vpPageManager.Create(layout, viewData);

            if (currentPage != null)
            {
                currentPage.Start();
                currentPage.Show(true);
            }
        }

        /// <summary>
        /// The page is destroyed only while both the manager and the page exist. The manager
        /// reference is cleared afterwards either way.
        /// </summary>
        internal void OnDestroy()
        {
            if (vpPageManager != null)
            {
                if(currentPage != null)
                {
                    vpPageManager.Destroy(currentPage);
                }
            }
            vpPageManager = null;

            EraseUtil.DisposeAndErase(ref layout);
        }

        /// <summary>
        /// The tile must be set before LoadPage, which reads it. ShowFinishedInvoke runs only after
        /// the page has been started and shown.
        /// </summary>
        internal void Init(Tile selected)
        {
            parentVM.SetCurrentTile(selected);

            LoadPage();

            CurrentState.ShowFinishedInvoke();
        }

        /// <summary>
        /// First asks the page to focus focusLayer, or its default when focusLayer is null. If that
        /// fails and work mode is off, it retries with default focus and returns that result. In
        /// work mode, focus goes to the sidebar and the method returns false. For example, if tile
        /// X cannot take focus outside work mode, SetFocus(true, null, withAni) decides the result.
        /// </summary>
        internal bool AutoFocus(Tile focusLayer = null, bool withAni = true)
        {
            // A missing page counts as a failure through the ?? false.
            if (!(currentPage?.SetFocus(focusLayer == null, focusLayer, withAni) ?? false))
            {
                if(!ResourcePConScreen.workMode)
                {
                    FSLogger.Debug("AutoFocus is false >> set default focuse start");

                    bool result = currentPage?.SetFocus(true, null, withAni) ?? false;

                    FSLogger.Debug($"AutoFocus is false >> set default focuse result : {result}");

                    return result;
                }
                else
                {
                    ViewEventHandler.GetInstance().SendViewEvent((ViewEvent)ViewEventHandler.PPEvent.PP_EVENT_SET_FOCUS_SIDEBAR, null);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The move, menu and cancel requests return false when no page is loaded.
        /// </summary>
        internal bool RequestMove(Tile tile, bool timeout = false)
        {
            return currentPage?.RequestMove(tile, timeout) ?? false;
        }

        internal bool RequestMenu(Tile tile)
        {
            return currentPage?.RequestMenu(tile) ?? false;
        }

        internal bool CancelMoveMode()
        {
            return currentPage?.CancelMoveMode() ?? false;
        }

        /// <summary>
        /// State changes reach the page as string names through OnStateChanged.
        /// </summary>
        internal void OnHighContrastChanged()
        {
            currentPage?.OnStateChanged("OnHighcontrastChanged", null, null);
        }
        internal void OnEnlargeChanged()
        {
            currentPage?.OnStateChanged("OnEnlargeChanged", null, null);
        }

        internal void InitState()
        {
            currentPage?.OnStateChanged("InitState");
        }

        /// <summary>
        /// DEFAULT_CONTENT_VIEW_UNITSIZE is rebuilt on every read, so the page receives the size
        /// computed from the current cached window size and mode.
        /// </summary>
        internal void OnAngleChanged()
        {
            currentPage?.OnStateChanged("OnAngleChanged", GUIDef.DEFAULT_CONTENT_VIEW_UNITSIZE);
        }


        internal void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            currentPage?.OnFocusTransition(oldFocus, newFocus, animate);
        }

        internal void SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            currentPage?.SetFocus(defaultFocus, curr, withAni);
        }
        internal void CancelMenuMode()
        {
            currentPage?.OnStateChanged("CancelMenuMode");
        }

        internal void OnDimStateChanged(bool isDim)
        {
            currentPage?.OnStateChanged("OnDimStateChanged", isDim, null);
        }
    }
}
