/*
 * Builds a top banner view plugin: a background layout holds an absolute content frame, which
 * holds a banner with a centred title and a keyboard and mouse guide line, topped by a header row
 * driven by WHeader. Create registers with the PSEventManager singleton, builds the layouts, then
 * sizes and fills the view. Destroy unregisters and disposes the layout tree. Left and Right, from
 * keys or from PS events, move focus inside the header, and Down hands focus to the page. The size
 * switches between two unit sizes by portrait mode, and touches on header buttons write shared
 * static fields on ResourcePConScreen.
 */
using System;
using Tizen.TV.FLUX;
using ELM = Tizen.NUI.BaseComponents;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
//using NUIPoint = Tizen.NUI.Point; // (no part or host stand-in declares Tizen.NUI.Point, and the file uses nothing of it)
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
//using Tizen.TV.Service.CoBA.Common.FocusPlugIn; // (not declared by any part, and the file uses nothing of it)
//using Tizen.TV.FLUX.Common.LayoutEngine; // (not declared by any part, and the file uses nothing of it)
using Tizen.TV.Service.ViewPlugin;
using Newtonsoft.Json.Linq;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Implements IPSEventChanged so that PSEventManager can call OnPSEventChanged once Create has
    /// registered this instance.
    /// </summary>
    internal class VPTopBannerTV : ViewPluginBase, IPSEventChanged
    {
        public static readonly string CLASS_ID = "TopBannerTV";
        public static readonly string DOXYGEN_TOPBANNER_TV =
            "This ViewPlugin is used to display preview for setup(ex: SmartThings setup).\n" +
            "@Required Item : unfocused_bg_icon, title, subtitle\n" +
            "@Extension : btn_text";

        /// <summary>
        /// Landscape and portrait sizes share the height of 46 and differ only in width, 240
        /// against 135.
        /// </summary>
        private readonly UnitSize totalSize = new UnitSize(240, 46);
        private readonly UnitSize totalSize_Portrait = new UnitSize(135, 46);
        /// <summary>
        /// Last mode applied by UpdateSize. It starts false, but Create forces the first update
        /// anyway.
        /// </summary>
        private bool currentPortraitMode = false;

        /// <summary>
        /// Root of every layout this plugin builds; disposing it in Destroy releases contentFrame,
        /// the banner and the header row with it.
        /// </summary>
        private Layout bgLayout = null;

        /// <summary>
        /// Stays null until CreateHeader runs and is nulled again in Destroy, which is why every
        /// use goes through the null-conditional operator.
        /// </summary>
        private WHeader header = null;
        private TextBox subText = null;
        private Layout contentFrame = null;

        public VPTopBannerTV(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        /// <summary>
        /// Factory that always tags the new instance with CLASS_ID, so only the instance id varies
        /// between allocations.
        /// </summary>
        static public ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPTopBannerTV(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN_TOPBANNER_TV;
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, entity);

            // Paired with the unregister call in Destroy. From here on OnPSEventChanged can be
            // called, even before the layouts below exist.
            Singleton<PSEventManager>.GetInstance().RegisterPSEventListener(this);

            UpdateByRotation = true;

            // Must run first, because CreateBanner and CreateHeader both add into contentFrame,
            // which this call creates.
            CreateHeaderBgLayout(ref myView);
            CreateBanner();
            CreateHeader();
            bgLayout.UpdateLayout();

            // Forced, because currentPortraitMode may already equal PortraitMode and the size
            // would otherwise never be applied.
            UpdateSize(true);
            UpdateView(entity);
        }

        private void CreateHeaderBgLayout(ref FluxView myView)
        {
            bgLayout = new Layout(LayoutTypes.LAYOUT_TYPE_LINEAR_VERTICAL)
            {
                Name = "headerBgLayout",
                UnitSize = new UnitSize(totalSize.Width, totalSize.Height),
                BackgroundImage = ResourcePConScreen.GetImageResource("pcontv_main_bannerbg.png")
            };
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FILL_PARENT;
            bgLayout.LayoutParam.ItemGap = 0;
            bgLayout.DispatchParentGestureEvents = false;
            myView.Add(bgLayout);
            // Any touch on the whole view raises the shared background-click flag and is consumed
            // by returning true.
            myView.TouchEvent += (object source, ELM.View.TouchEventArgs e) =>
            {
                FSLogger.Debug("[tbn] myView.TouchEvent ONTouched");
                ResourcePConScreen.isTopbannerBgClick = true;
                return true;
            };

            // Absolute frame at the full 46-unit height; the banner and header are both placed
            // inside it, so they overlap instead of stacking.
            contentFrame = new Layout(LayoutTypes.LAYOUT_TYPE_ABSOLUTE)
            {
                Name = "headerLayerBGFrame",
                UnitSizeHeight = totalSize.Height,
                BackgroundImage = ResourcePConScreen.GetImageResource("pcontv_main_bannerbg.png")
            };
            contentFrame.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FILL_PARENT;
            contentFrame.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FORCE_FOLLOW;
            // Arrow keys reach the plugin through this frame, not through the root view.
            contentFrame.KeyEvent += OnKeyEvent;
            contentFrame.RaiseToTop();
            contentFrame.UpdateLayout();
            bgLayout.Add(contentFrame);
        }

        /// <summary>
        /// Sends focus back to the page, then clears the header's remembered button so the next
        /// entry into the header starts fresh.
        /// </summary>
        void FocusToPage()
        {
            Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.PS_EVENT_TAB_CHANGE_FOCUS_TO_PAGE);
            header?.ResetLastButton();
        }

        bool OnTouch(object source, ELM.View.TouchEventArgs e)
        {
            FSLogger.Debug("[tbn] ONTouched");
            // Only the Down state of the first touch point acts; every other state is still
            // consumed by returning true.
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                // Remembers which header button was pressed, in shared static state.
                if (source as HeaderButton != null)
                {
                    ResourcePConScreen.lastButtonName = (source as HeaderButton).Name;
                    FSLogger.Debug("[tbn] ONTouched ResourcePConScreen.lastButtonName " + ResourcePConScreen.lastButtonName);
                }

                // While the header holds focus, a touch only refocuses it; otherwise the profile
                // PIN event is sent with this plugin's entity.
                if (ResourcePConScreen.isFocusHeader)
                {
                    header?.SetFocusToHeader();
                    return true;
                }

                Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.PS_EVENT_PROFILE_PIN, MyEntity);
            }
            return true;
        }

        private bool OnKeyEvent(object sender, ELM.View.KeyEventArgs e)
        {
            // A null key or a non-Down state falls through to false, leaving the event to other
            // handlers.
            if (e.Key != null)
            {
                FSLogger.Info("[hdr]Header key event : " + e.Key.KeyPressedName);
                if (e.Key.State == Key.StateType.Down)
                {
                    switch (e.Key.KeyPressedName)
                    {
                        // Up is consumed with no action, so focus cannot leave the banner upward.
                        case "Up":
                            return true;

                        case "Down":
                            FSLogger.Info("[hdr]Header key event DOWN ");
                            FocusToPage();
                            return true;

                        // Returns whatever MoveFocus reports. With no header, this breaks out and
                        // returns false.
                        case "Left":
                            {
                                if (header != null)
                                {
                                    return header.MoveFocus(true);
                                }
                            }
                            break;
                        case "Right":
                            {
                                if (header != null)
                                {
                                    return header.MoveFocus(false);
                                }
                            }
                            break;
                    }
                }
            }
            return false;
        }

        private void CreateHeader()
        {
            // Header row 16 units high with 10 units of side padding; the banner's top padding of
            // 16 keeps the text below it.
            Layout lay = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.LAYOUT_TYPE_LINEAR_VERTICAL)
            {
                UnitSize = new UnitSize(240, 16),
                BackgroundColor = Color.Transparent,
            };
            lay.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FILL_PARENT;
            lay.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FORCE_FOLLOW;
            lay.UIDirectionChangedEvent += HeaderLayoutUIDirectionChangedEvent;
            lay.LayoutParam.Padding.Left = lay.LayoutParam.Padding.Right = 10;
            contentFrame.Add(lay);

            header = new WHeader(ref lay, OnSelected, OnTouch);
        }

        private void HeaderLayoutUIDirectionChangedEvent(object sender, FluxView.DirectionChangedEventArgs e)
        {
            header?.UpdateHeaderLayoutUIDirectionChange();
        }

        /// <summary>
        /// Layout budget: a 16 top padding plus a 30 text area fills the 46 height. Inside that
        /// area, a title of up to 14, a gap of 1 and a subtext of up to 12 take 27 units.
        /// </summary>
        private void CreateBanner()
        {
            Layout bannerLayout = new Layout(LayoutTypes.LAYOUT_TYPE_LINEAR_VERTICAL)
            {
                UnitSize = new UnitSize(240, 46),
            };
            bannerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FILL_PARENT;
            bannerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FILL_PARENT;
            bannerLayout.LayoutParam.Padding.Top = 16;
            bannerLayout.UpdateLayout();
            contentFrame.Add(bannerLayout);

            Layout subTextLayout = new Layout(LayoutTypes.LAYOUT_TYPE_LINEAR_VERTICAL)
            {
                UnitSize = new UnitSize(240, 30),
            };

            subTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FILL_PARENT;
            subTextLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FORCE_FOLLOW;
            subTextLayout.LayoutParam.Padding.Left = 10;
            subTextLayout.LayoutParam.Padding.Right = 10;
            subTextLayout.LayoutParam.Align = Aligns.CENTER;
            subTextLayout.LayoutParam.ItemGap = 1;
            bannerLayout.Add(subTextLayout);

            // Bottom-aligned, while the subtext below is top-aligned, so the two lines meet at the
            // 1-unit item gap.
            TextBox title = new TextBox("C_TextBoxMultiLine_01")
            {
                MultiLine = true,
                MinimumUnitSize = new UnitSize(119, 7),
                MaximumUnitSize = new UnitSize(204, 14),
                UnitSize = new UnitSize(204, 14),
                OverflowOption = TextBox.Overflow.ELLIPSIS_END,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Bottom,
                TextWeight = "QuavilorOneUI_400",
                PointSize = Constant.T40,
                TranslatableText = "COM_SID_RMACCESS_CBMAY_PC_MAC_MOBILE_WORK_RESOURCES",
            };
            subTextLayout.Add(title);

            // Kept in a field because UpdateText rewrites this text on every update.
            subText = new TextBox("C_TextBoxMultiLine_01")
            {
                MultiLine = true,
                MinimumUnitSize = new UnitSize(119, 6),
                MaximumUnitSize = new UnitSize(204, 12),
                UnitSize = new UnitSize(204, 12),
                OverflowOption = TextBox.Overflow.ELLIPSIS_END,
                TextWeight = "QuavilorOneUI_400",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Top,
                PointSize = Constant.T28,
                Text = ResourcePConScreen.GetKeyBoradMouseGuide()
            };
            subTextLayout.Add(subText);

            subTextLayout.UpdateLayout();
        }

        #region ==============override============
        /// <summary>
        /// Unregisters before disposing, so no PS event reaches the layouts once they are gone.
        /// header is nulled so later null-conditional calls become no-ops.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            Singleton<PSEventManager>.GetInstance().UnRegisterPSEventListener(this);

            header = null;
            EraseUtil.DisposeAndErase(ref bgLayout);
            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            // Speech is off while the banner holds focus and is switched back on in OnUnfocused.
            CurrentState.TtsEnabled = false;
            base.OnFocused(notifyEvent);
            header?.SetFocusToHeader();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            CurrentState.TtsEnabled = true;
            base.OnUnfocused(selected, notifyEvent);
            header?.ResetLastButton();
        }

        /// <summary>
        /// Example: currentPortraitMode false and PortraitMode true gives a width of 135 on both
        /// the view and bgLayout. A second call in the same mode changes nothing unless forced.
        /// </summary>
        private void UpdateSize(bool forced = false)
        {
            FSLogger.Debug(string.Format("UpdateSize VPTopBannerTV currentPortraitMode : {0} PortraitMode : {1}", currentPortraitMode, PortraitMode));

            if (forced || currentPortraitMode != PortraitMode)
            {
                header?.UpdateLoginID();
                currentPortraitMode = PortraitMode;
                // Both need the size, because bgLayout carries its own explicit unit size rather
                // than following the view.
                MyFluxView.UnitSize = currentPortraitMode ? totalSize_Portrait : totalSize;
                bgLayout.UnitSize = currentPortraitMode ? totalSize_Portrait : totalSize;
                header?.UpdateLoginID();
                bgLayout.UpdateLayout();
            }
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Re-checks the orientation, then refreshes the header and subtext. A non-empty UIJson
        /// that is not valid JSON makes JObject.Parse throw.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            UpdateSize();
            UpdateText();
            JObject uiData = string.IsNullOrEmpty(entity?.CurrentElement?.UIJson) ? null : JObject.Parse(entity.CurrentElement.UIJson);
            NoScale = true;
            bgLayout.UpdateLayout();
        }

        /// <summary>
        /// The unfocused size is whatever size UpdateSize last applied to the view.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            return MyFluxView.UnitSize;
        }
        #endregion =============override============

        #region ====IPSEventChanged====

        /// <summary>
        /// Returns true for each event listed here, including the two that do nothing, and false
        /// for all others.
        /// </summary>
        public bool OnPSEventChanged(PSEvent e, PSEventArgs args)
        {
            FSLogger.Debug(string.Format("OnPSEventChanged event = {0}", e));

            bool ret = true;
            switch (e)
            {
                case PSEvent.PS_EVENT_UPDATE_FOCUS_FROM_KEY:
                    {
                        // param1 is cast to string, so the event must carry the direction as text;
                        // any other value other than "Right" or "Left" is ignored.
                        if (!string.IsNullOrEmpty(((string)args.param1)))
                        {
                            string direction = ((string)args.param1);
                            if (direction.Equals("Right"))
                            {
                                header?.MoveFocus(false);
                            }
                            else if (direction.Equals("Left"))
                            {
                                header?.MoveFocus(true);
                            }
                        }
                        break;
                    }
                case PSEvent.PS_EVENT_HEADER_CHANGE_FOCUS_MOUSE_EVENT_ABLE:
                    {
                        SetMouseAbleHeader(true);
                        break;
                    }
                case PSEvent.PS_EVENT_HEADER_CHANGE_FOCUS_MOUSE_EVENT_DISABLE:
                    {
                        SetMouseAbleHeader(false);
                        break;
                    }
                case PSEvent.PS_EVENT_GUIDE_INFOMATION_DISPLAYED:
                    {
                        // When the guide appears, the login id is refreshed and the header is
                        // again made touchable and focusable.
                        header?.UpdateLoginID();
                        SetMouseAbleHeader(true);
                        break;
                    }
                case PSEvent.PS_EVENT_GUIDE_INFOMATION_HIDDEN:
                    {
                        break;
                    }
                case PSEvent.PS_EVENT_GUIDE_INFOMATION_LAST_FOCUS:
                    {
                        break;
                    }
                case PSEvent.PS_EVENT_UPDATE_SIGNIN_STATUS:
                    {
                        header?.UpdateLoginID();
                        break;
                    }
                default:
                    {
                        ret = false;
                        break;
                    }
            }

            FSLogger.Debug(string.Format("ret = {0}", ret));
            return ret;
        }

        /// <summary>
        /// The bgLayout check turns this into a no-op after Destroy has disposed it. It switches
        /// the whole view, not only the header row.
        /// </summary>
        public void SetMouseAbleHeader(bool isAble)
        {
            FSLogger.Debug("SetMouseAbleHeader!!");
            if (bgLayout != null)
            {
                MyFluxView.Sensitive = isAble;
                MyFluxView.Focusable = isAble;
            }
        }

        /// <summary>
        /// Called from UpdateView and re-reads the guide text on each call. subText must exist, so
        /// this is valid only after CreateBanner.
        /// </summary>
        public void UpdateText()
        {
            header?.UpdateText();
            subText.Text = ResourcePConScreen.GetKeyBoradMouseGuide();
        }
        #endregion ====IPSEventChanged====
    }
}
