/*
 * Drives the add/delete-view panel through its visual states. UpdateViewAsStatus maps each
 * AddViewStatus to a vertical placement (show all, show half, hide) and to a matching UpdateView
 * method. That method moves the panel, swaps the button for the add/delete list, and attaches or
 * removes the tooltip. The placement is set through this layout's top padding, either directly or
 * via two FluxAnimation objects whose target positions depend on the rotation state. Those
 * animations exist only after Initialize (through UpdateOrientation), so Initialize must run
 * before any status update. The previous and current placements plus the previous status decide
 * whether an animation plays or the padding simply jumps.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Controls.AddView;
using MSView.Controls.Layout;
using MSView.Controls.System;
using MSView.Models.MVLayout;
using MSView.TextResource;
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Controls.Voice;

namespace MSView.Views.AddView
{
    class MVAddScreenButtonView : Layout
    {
        /// <summary>
        /// Vertical placement of the panel; each placement has its own top padding per orientation.
        /// </summary>
        enum PositionStatus
        {
            Invalid, //0
            ShowAll, //1
            ShowHalf, //2
            Hide //3
        }

        private AddDeleteScreenListView addDeleteScreenListView;
        private Layout addViewLayout;
        private Layout addViewButtonLayout;
        private ButtonBasicIcon addViewButton;
        private TextBox addViewText;
        private TextBox addDeleteViewMenuTitle;
        private FrameImageBox addViewButtonAnimation;
        private Tooltip unFocusedTooltip;
        
        private Layout animationLayout;
        private FluxAnimation downAnimation;
        private FluxAnimation hideAnimation;

        /// <summary>
        /// Several statuses share a placement: ShowUp and Focused sit fully up, the two UnFocused
        /// statuses sit half down, and Hidden moves out. A status missing from this map makes
        /// UpdateViewAsStatus throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<AddViewStatus, PositionStatus> PositionStatusMap = new Dictionary<AddViewStatus, PositionStatus>()
        {
            {AddViewStatus.Invalid, PositionStatus.Invalid},
            {AddViewStatus.ShowUp, PositionStatus.ShowAll},
            {AddViewStatus.Focused, PositionStatus.ShowAll},
            {AddViewStatus.UnFocused, PositionStatus.ShowHalf},
            {AddViewStatus.UnFocused_ToolTip, PositionStatus.ShowHalf},
            {AddViewStatus.Hidden, PositionStatus.Hide},
        };

        /// <summary>
        /// Updated by the Up/Down/Hide layout methods only after DownAnimation or HideAnimation
        /// have compared it with currentPositionStatus. That comparison keeps a repeated placement
        /// from replaying its animation.
        /// </summary>
        private PositionStatus previousPositionStatus = PositionStatus.Invalid;
        private PositionStatus currentPositionStatus = PositionStatus.Invalid;
        /// <summary>
        /// Recorded at the end of every UpdateViewAsStatus call. DownAddViewLayout animates only
        /// when this is ShowUp.
        /// </summary>
        private AddViewStatus previousAddViewStatus = AddViewStatus.Invalid;

        public MVAddScreenButtonView() :  base(LayoutTypes.Normal)
        {
            Name = "MVAddScreenButtonView";
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.Right;
            // Starts at the show-all offset for the rotation state at construction;
            // UpdateOrientation later corrects it.
            LayoutParam.Padding.Top = GetShowAllLayoutPadding();

            // The list view is built here but only added to addViewLayout while focused, by
            // ShowAddDeleteScreenListView.
            addDeleteScreenListView = new AddDeleteScreenListView();
            CreateUI();
        }

        /// <summary>
        /// Resetting all three trackers to Invalid makes the next placement count as a change, so
        /// its animation is not skipped.
        /// </summary>
        public void ClearData()
        {
            previousPositionStatus = PositionStatus.Invalid;
            currentPositionStatus = PositionStatus.Invalid;
            previousAddViewStatus = AddViewStatus.Invalid;
        }

        public void UpdateOrientation()
        {
            // Rebuilds both animations because their target Y values are read from the rotation
            // state when they are created.
            CreateAnimation();
            // Re-applies the padding of the current placement for the new orientation.
            LayoutParam.Padding.Top = GetCurrentStatusPadding();
        }

        private void CreateUI()
        {
            // Order matters: the text and button layout are added to addViewLayout, so it must
            // exist first.
            CreateAddViewLayout();
            CreateAddText();
            CreateAddButtonIcon();
            CreateTooltips();
            CreateAddDeleteViewMenuTitle();
        }

        private void CreateAddViewLayout()
        {
            addViewLayout = new Layout(LayoutTypes.Normal);
            addViewLayout.UnitSize = new UnitSize(MVAddScreenButtonConstants.AddViewLayoutWidth, MVAddScreenButtonConstants.AddViewLayoutHeight);
            addViewLayout.LayoutParam.Align = Aligns.Bottom;
            addViewLayout.LayoutParam.Padding.Bottom = MVAddScreenButtonConstants.AddViewLayoutDefaultPaddingBottom;
            Add(addViewLayout);
        }

        private void CreateAddText()
        {
            addViewText = new TextBox("C_TextBoxSingleLine_01");
            addViewText.UnitSize = new UnitSize(MVAddScreenButtonConstants.AddViewTextWidth, MVAddScreenButtonConstants.AddViewTextHeight);
            addViewText.Text = TextResource.TextResource.Resources.TV_SID_MVIEW_CCJUN_ADD_DEELTE_VIEW;

            addViewText.ThemeColor["OutStrokeColorInternal"].ColorChip = "CC_Basic260";
            addViewText.ThemeColor["OutStrokeColorInternal"].ColorPreset = "CP_180";
            addViewText.TextWeight = "QuavilorOneUI_600";
            addViewText.PointSize = Constant.T28;
            addViewText.HorizontalAlign = HorizontalAlignment.Center;
            addViewText.VerticalAlign = VerticalAlignment.Center;
            addViewLayout.Add(addViewText);
        }

        private void CreateAddDeleteViewMenuTitle()
        {
            // The title is not added to any layout here; ShowAddDeleteScreenListView adds it while
            // the list is shown.
            addDeleteViewMenuTitle = new TextBox("C_TextBoxMultiLine_01");
            addDeleteViewMenuTitle.Name = "AddDeleteViewMenuTitle";
            addDeleteViewMenuTitle.ThemeColor["OutStrokeColorInternal"].ColorPreset = "CP_Info1100";
            addDeleteViewMenuTitle.ThemeColor["OutStrokeColorInternal"].ColorChip = "CC_Basic260";
            addDeleteViewMenuTitle.TextWeight = "QuavilorOneUI_600";
            addDeleteViewMenuTitle.PointSize = Constant.T20;
            addDeleteViewMenuTitle.UnitSize = new UnitSize(MVAddScreenButtonConstants.AddDeleteViewMenuTitleWidth, MVAddScreenButtonConstants.AddDeleteViewMenuTitleHeight);
            addDeleteViewMenuTitle.OverflowOption = 2;
            addDeleteViewMenuTitle.HorizontalAlign = HorizontalAlignment.Center;
            addDeleteViewMenuTitle.VerticalAlign = VerticalAlignment.Bottom;
            addDeleteViewMenuTitle.Text = TextResource.TextResource.Resources.TV_SID_MVIEW_CCJUN_SELELCT_APP_SOURCE_ADD_DELETE;
        }

        private void CreateAddButtonIcon()
        {
            addViewButtonLayout = new Layout(LayoutTypes.Relative);
            addViewButtonLayout.UnitSize = new UnitSize(MVAddScreenButtonConstants.ButtonSize, MVAddScreenButtonConstants.ButtonSize);
            addViewButtonLayout.LayoutParam.Align = Aligns.Center;

            // A separate layer holding the frame-image icon, placed over the button inside the
            // relative layout.
            animationLayout = new Layout(LayoutTypes.Normal);
            animationLayout.UnitSize = new UnitSize(MVAddScreenButtonConstants.IconSize, MVAddScreenButtonConstants.IconSize);
            animationLayout.LayoutParam.Align = Aligns.Center;

            addViewButton = new ButtonBasicIcon("C_ButtonBasicIcon_01", null);
            addViewButton.UnitSize = new UnitSize(MVAddScreenButtonConstants.ButtonSize, MVAddScreenButtonConstants.ButtonSize);
            addViewButton.IconSize = new UnitSize(MVAddScreenButtonConstants.IconSize, MVAddScreenButtonConstants.IconSize);
            addViewButton.PointingBehavior = PointingBehaviorMode.NodeVisible;
            addViewButton.InputEnabler["Touch"] = true;
            addViewButton.InputEnabler["Tap"] = true;

            // The background element may be absent or of another type, so the stroke settings are
            // applied only when the cast succeeds.
            UIPlate backgroundView = addViewButton.GetElement("Background") as UIPlate;
            if(backgroundView != null)
            {
                backgroundView.BackgroundStrokeColorVisible = true;
                backgroundView.ThemeBackgroundStrokeColorChip = "CC_Basic130";
            }

            addViewButtonAnimation = new FrameImageBox();
            addViewButtonAnimation.UnitSize = new UnitSize(MVAddScreenButtonConstants.IconSize, MVAddScreenButtonConstants.IconSize);
            addViewButtonAnimation.JsonFilePath = MVLayoutConfig.AddViewButtonIcon;

            animationLayout.Add(addViewButtonAnimation);
            addViewButtonLayout.Add(addViewButton);
            addViewButtonLayout.Add(animationLayout);

            addViewLayout.Add(addViewButtonLayout);
        }

        void OnFocusGained(object sender, System.EventArgs e)
        {
            // Keeps the frame-image icon layer above the button after the button takes focus.
            animationLayout.RaiseToTop();
        }

        private void CreateTooltips()
        {
            // This tooltip is attached to the button only in the UnFocused_ToolTip status and is
            // detached again by RemoveTooltip.
            unFocusedTooltip = new Tooltip("C_TooltipMultiLine_02", TextResource.TextResource.Resources.TV_SID_MVIEW_CCJUN_PRESS_BUTTON_ADD_DELETE);
            unFocusedTooltip.MultiLineMaxWidth = MVAddScreenButtonConstants.AddDeleteScreenListViewMaxWidth;
            unFocusedTooltip.PointSize = 24;
            unFocusedTooltip.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG4100";

            TextBox tooltipLabel = unFocusedTooltip.GetElement("Label") as TextBox;
            if (tooltipLabel != null)
            {
                tooltipLabel.HorizontalAlign = HorizontalAlignment.Center;
                tooltipLabel.VerticalAlign = VerticalAlignment.Bottom;
                tooltipLabel.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
                tooltipLabel.TextWeight = "QuavilorOneUI_600";
                tooltipLabel.PointSize = Constant.T28;
            }
        }

        private void CreateAnimation()
        {
            //Add View Layout move down animation
            downAnimation = new FluxAnimation(MVAddScreenButtonConstants.AnimationDuration);
            // Animates addViewLayout's UnitPositionY to the show-half padding value.
            // OnDownAnimationFinished then settles this view's own top padding.
            downAnimation.AnimateTo(addViewLayout, "UnitPositionY", GetShowHalfLayoutPadding(), null);
            downAnimation.EndAction = Animation.EndActions.StopFinal;
            downAnimation.Finished += (s, e) => OnDownAnimationFinished();

            //HideAnimation
            hideAnimation = new FluxAnimation(MVAddScreenButtonConstants.AnimationDuration);
            // Targets the hide padding; OnHideAnimationFinished hides the whole view once it ends.
            hideAnimation.AnimateTo(addViewLayout, "UnitPositionY", GetHideLayoutPadding(), null);
            hideAnimation.EndAction = Animation.EndActions.StopFinal;
            hideAnimation.Finished += (s, e) => OnHideAnimationFinished();
        }

        public void Initialize()
        {
            // Must come before any status update, since it is what creates downAnimation and
            // hideAnimation.
            UpdateOrientation();
            RegisterCallback();
        }

        public void Terminate()
        {
            // Detaches the rotation, execute and focus handlers added by RegisterCallback; the
            // animations are left as they are.
            UnregisterCallback();
        }

        private void RegisterCallback()
        {
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;
            addViewButton.Execute += OnClick;
            addViewButton.FocusGained += OnFocusGained;
        }

        private void UnregisterCallback()
        {
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnChangeRotationState;
            addViewButton.Execute -= OnClick;
            addViewButton.FocusGained -= OnFocusGained;
        }

        private void OnChangeRotationState(Controls.System.RotationState CurrentStateSensorAPI)
        {
            // The new rotation state is not read here; every padding getter queries
            // AutoRotationControl again.
            UpdateOrientation();
        }

        private void OnDownAnimationFinished()
        {
            // Uses the placement current when the animation ends, so a status change during
            // playback still lands on the right padding.
            LayoutParam.Padding.Top = GetCurrentStatusPadding();
            FSLogger.Error($"OnDownAnimationFinished {addViewLayout.UnitPositionY}");
            UpdateLayout();
        }

        private void OnHideAnimationFinished()
        {
            // If another status arrived while the hide animation ran, the view is left visible and
            // its padding untouched.
            if(currentPositionStatus != PositionStatus.Hide)
            {
                return;
            }

            HideView();
            LayoutParam.Padding.Top = GetHideLayoutPadding();
            FSLogger.Error($"OnHideAnimationFinished {addViewLayout.UnitPositionY}");
        }

        public void UpdateViewAsStatus(AddViewStatus currentStatus)
        {
            // Example: ShowUp then UnFocused. Here current becomes ShowHalf, and DownAddViewLayout
            // sees the previous status ShowUp and plays downAnimation. DownAnimation compares
            // ShowAll, set by InitShowUpStatus, with ShowHalf and plays the icon frames. A later
            // UnFocused_ToolTip jumps the padding directly, because the previous status is no
            // longer ShowUp.
            currentPositionStatus = PositionStatusMap[currentStatus];
            FSLogger.Error($"currentStatus : {currentStatus}, prevPositionStatus : {previousPositionStatus} currentPositionStatus : {currentPositionStatus}");

            switch (currentStatus)
            {
                case AddViewStatus.ShowUp:
                    UpdateViewShowUp();
                    break;
                case AddViewStatus.Focused:
                    UpdateViewFocused();
                    break;
                case AddViewStatus.UnFocused:
                    UpdateViewUnFocused();
                    break;
                case AddViewStatus.UnFocused_ToolTip:
                    UpdateViewUnFocusedToolTip();
                    break;
                case AddViewStatus.Hidden:
                    UpdateViewHidden();
                    break;
                // Invalid changes nothing visible but is still stored as the previous status.
                default:
                    break;
            }
            previousAddViewStatus = currentStatus;
        }

        private int GetCurrentStatusPadding()
        {
            FSLogger.Error($"{currentPositionStatus}");
            switch (currentPositionStatus)
            {
                case PositionStatus.ShowAll:
                    return GetShowAllLayoutPadding();
                case PositionStatus.ShowHalf:
                    return GetShowHalfLayoutPadding();
                case PositionStatus.Hide:
                    return GetHideLayoutPadding();
                // Invalid, the initial value, falls back to the show-all offset.
                default:
                    return GetShowAllLayoutPadding();
            }
        }

        private int GetShowAllLayoutPadding()
        {
            // Portrait gives 203 and landscape gives 98.
            return Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait ? MVAddScreenButtonConstants.ShowAllPaddingPortrait : MVAddScreenButtonConstants.ShowAllPaddingLandscape;
        }

        private int GetShowHalfLayoutPadding()
        {
            return Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait ? MVAddScreenButtonConstants.ShowHalfPaddingPortrait : MVAddScreenButtonConstants.ShowHalfPaddingLandscape;
        }

        private int GetHideLayoutPadding()
        {
            return Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait ? MVAddScreenButtonConstants.HidePaddingPortrait : MVAddScreenButtonConstants.HidePaddingLandscape;
        }

        private void UpAddViewLayout()
        {
            // Cancels whichever running animation it finds, checking the down animation first. The
            // icon frames are cancelled together with the down animation that started them.
            if (downAnimation.State == Animation.States.Playing)
            {
                FSLogger.Error("DownAnimation is Playing. Stop animation");
                downAnimation.Stop(Animation.EndActions.Cancel);
                addViewButtonAnimation.Stop(FrameImageBox.EndActions.Cancel);
            }
            else if (hideAnimation.State == Animation.States.Playing)
            {
                FSLogger.Error("hideAnimation is Playing. Stop animation");
                hideAnimation.Stop(Animation.EndActions.Cancel);
            }
            // Parks the icon on its last frame while the panel is fully up.
            addViewButtonAnimation.CurrentFrameIndex = addViewButtonAnimation.TotalFrameCount - 1;
            previousPositionStatus = currentPositionStatus;
            LayoutParam.Padding.Top = GetShowAllLayoutPadding();
            addViewLayout.BackgroundImage = MVLayoutConfig.AddDeleteViewBGImg;
        }


        private void DownAddViewLayout()
        {
            // Only the transition straight from ShowUp is animated; any other source jumps to the
            // half padding immediately.
            if (previousAddViewStatus == AddViewStatus.ShowUp)
            {
                downAnimation.Play();
                DownAnimation();
            }
            else
            {
                LayoutParam.Padding.Top = GetShowHalfLayoutPadding();
            }
            
            previousPositionStatus = currentPositionStatus;
            // The background image is shown only in the focused, fully-up state set by
            // UpAddViewLayout.
            addViewLayout.BackgroundImage = string.Empty;
        }

        private void HideAddViewLayout()
        {
            // The view itself is hidden later, in OnHideAnimationFinished; skipping the animation
            // when already Hide also skips that call.
            HideAnimation();
            previousPositionStatus = currentPositionStatus;
            addViewButtonAnimation.CurrentFrameIndex = addViewButtonAnimation.TotalFrameCount - 1;
        }

        private void DownAnimation()
        {
            // The icon frames play only when the placement actually changes, such as ShowAll to
            // ShowHalf.
            if(previousPositionStatus == currentPositionStatus)
            {
                return;
            }

            addViewButtonAnimation.Play();

        }

        private void HideAnimation()
        {
            if (previousPositionStatus == currentPositionStatus)
            {
                return;
            }

            hideAnimation.Play();
        }
        private void InitShowUpStatus()
        {
            LayoutParam.Align = Aligns.Right;
            LayoutParam.Padding.Top = GetShowAllLayoutPadding();
            // Rewinds the icon to frame 0 so the next down transition plays it from the start.
            // Marking the placement as ShowAll makes that transition count as a change.
            addViewButtonAnimation.CurrentFrameIndex = 0;
            previousPositionStatus = PositionStatus.ShowAll;
            UpdateLayout();
        }

        private void ShowAddViewText()
        {
            if (!addViewText.Visibility)
            {
                addViewText.Show();
            }
        }

        private void HideAddViewText()
        {
            if (addViewText.Visibility)
            {
                addViewText.Hide();
            }
        }

        private void RemoveTooltip()
        {
            // Called in every visible state before any tooltip is reattached, so at most the one
            // attached here stays on the button.
            if (addViewButton.ButtonTooltip != null)
            {
                addViewButton.DettachTooltip(addViewButton.ButtonTooltip);
            }
        }

        private void ShowView()
        {
            Show();
            RaiseToTop();
            UpdateLayout();
        }

        private void HideView()
        {
            Hide();
        }

        private void UpdateViewShowUp()
        {
            // Cancels an outstanding hide so the panel returns to full height; the guard in
            // OnHideAnimationFinished also keeps the view from being hidden.
            if (hideAnimation.State == Animation.States.Playing)
            {
                hideAnimation.Stop(Animation.EndActions.Cancel);
            }
            InitShowUpStatus();
            ShowAddViewText();
            HideAddDeleteScreenListView();
            RemoveTooltip();
            ShowView();
        }

        private void ShowAddDeleteScreenListView()
        {
            FSLogger.Error("ShowAddDeleteScreenListView");
            addViewLayout.LayoutParam.Padding.Bottom = MVAddScreenButtonConstants.AddViewLayoutFocusedPaddingBottom;
            // Swaps the button out for the title and list, and uses the larger focused bottom
            // padding. The title asks the up button to be used when IsOneScreen reports a single
            // screen, otherwise it shows the general add/delete prompt.
            addViewLayout.Remove(addViewButtonLayout);
            addDeleteViewMenuTitle.Text = addDeleteScreenListView.IsOneScreen() ? TextResource.TextResource.Resources.TV_SID_MVIEW_CCDEC_SELELCT_ADD_APP_SOURCE_UP_BTN_SCREEN : TextResource.TextResource.Resources.TV_SID_MVIEW_CCJUN_SELELCT_APP_SOURCE_ADD_DELETE;
            addViewLayout.Add(addDeleteViewMenuTitle);
            addViewLayout.Add(addDeleteScreenListView);
        }

        private void HideAddDeleteScreenListView()
        {
            FSLogger.Error("HideAddDeleteScreenListView");
            // Reverses ShowAddDeleteScreenListView: hides and removes the list and title, puts the
            // button back and restores the default bottom padding.
            addDeleteScreenListView.HideView();
            addViewLayout.Remove(addDeleteScreenListView);
            addViewLayout.Remove(addDeleteViewMenuTitle);
            addViewLayout.Add(addViewButtonLayout);
            addViewLayout.LayoutParam.Padding.Bottom = MVAddScreenButtonConstants.AddViewLayoutDefaultPaddingBottom;
        }

        private void UpdateViewUnFocused()
        {
            HideAddViewText();
            DownAddViewLayout();
            HideAddDeleteScreenListView();
            RemoveTooltip();
            ShowView();
        }

        private void UpdateViewUnFocusedToolTip()
        {
            HideAddViewText();
            DownAddViewLayout();
            HideAddDeleteScreenListView();
            RemoveTooltip();
            // The tooltip is reattached after RemoveTooltip, and its arrow points at the button
            // from below.
            addViewButton.AttachTooltip(unFocusedTooltip, Tooltip.ArrowImagePosition.Bottom);
            addViewButton.ButtonTooltip?.Show();
            ShowView();
        }

        private void UpdateViewFocused()
        {
            HideAddViewText();
            UpAddViewLayout();
            // The list is refreshed before it is added to the layout, so it shows current data
            // when it appears.
            addDeleteScreenListView.UpdateAddDeleteScreenList();
            ShowAddDeleteScreenListView();
            RemoveTooltip();
            ShowView();
            // Focus moves last, after the list is in the layout and the view is shown.
            FocusManager.Instance.SetCurrentFocusView(addDeleteScreenListView);
        }

        private void UpdateViewHidden()
        {
            RemoveTooltip();
            // Only the tooltip is removed right away; text and list stay until another status
            // changes them, and the view is hidden after the animation.
            HideAddViewLayout();
        }

        private void OnClick(object sender, Component.ExecuteEventArgs e)
        {
            // A click only asks FocusControl to focus the button; the visual change arrives later
            // as a status passed to UpdateViewAsStatus.
            Singleton<FocusControl>.GetInstance().SetFocusToAddViewButton();
        }
    }
}
