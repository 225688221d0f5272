/*
 * A bottom-aligned overlay for shrinking or growing one multiview screen, which attaches itself
 * inside that screen's view. ShowView looks up the screen view, refreshes the padding, icon
 * orientation and icon state, then adds itself; HideView removes it again. Key presses and taps on
 * the two icons both go through OnKeyEvent. It checks Left and Right against the two-step size
 * actions for currentScreen, then hides the overlay and asks ScreenSizeControl for the change;
 * Down, Back and Return request mode changes instead. UpdateView, the key checks and HideView all
 * read the currentScreen and myView fields that ShowView sets, so ShowView has to run first.
 */
using Component = Tizen.TV.FLUX.Component.Component;
using System.Collections.Generic;
using MSView.Controls.ContextualMenu;
using MSView.Controls.Layout;
using MSView.Controls.ScreenSize;
using MSView.Controls.System;
using MSView.Models.MVLayout;
using MSView.Views.MVLayout;
using MSView.Views.Setting;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Constant = Tizen.TV.FLUX.Component.Constant;
using UIModelMV = MSView.Models.Multiview;

namespace MSView.Views.Setting.ScreenSize
{
    /// <summary>
    /// Vertical layout holding two rows, each 35 units wide, added in this order: a 10-unit-high
    /// icon row and a 4-unit-high caption row.
    /// </summary>
    internal class MVScreenSizeSettingView : Layout
    {
        private Layout mainLayout;
        private Layout textLayout;
        /// <summary>
        /// Screen view this overlay is added to, set by ShowView. While it is null, UpdateView and
        /// HideView return without doing anything.
        /// </summary>
        private MVScreenView myView;
        /// <summary>
        /// Screen whose size actions are queried when the icons are refreshed and when a key is
        /// checked. ShowView stores it even when the view lookup fails.
        /// </summary>
        private MVScreenPosition currentScreen;
        private ImageBox sizeDownImage;
        private ImageBox sizeUpImage;

        /// <summary>
        /// Builds every child once at construction. Per-screen state such as padding, orientation
        /// and enabled look is applied later by UpdateView.
        /// </summary>
        public MVScreenSizeSettingView() : base(LayoutTypes.Vertical)
        {
            CreateUI();
        }

        private void CreateUI()
        {
            FSLogger.Error("CreateUI");

            Name = "MVScreenSizeSettingView";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.BottomLeft;

            CreateMainLayout();
            CreateTextLayout();

            UpdateLayout();
        }

        private void CreateMainLayout()
        {
            mainLayout = new Layout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(35, 10),
                BackgroundImage = MVScreenSizeSettingConstants.BGPath,
            };
            mainLayout.LayoutParam.Align = Aligns.BottomCenter;
            mainLayout.LayoutParam.ItemGap = 1;
            Add(mainLayout);

            AddImages();
        }

        private void AddImages()
        {
            // Two 16-unit icons with a gap of 1 fill 33 of the row's 35 units. They start with
            // landscape artwork, and UpdateImageOrientation swaps it when the rotation state
            // changes.
            sizeDownImage = new ImageBox("C_ImageBox_01")
            {
                Name = "SizeDownImage",
                UnitSize = new UnitSize(16,
                                        10),
                ResourceUrl = MVScreenSizeSettingConstants.SizeDownLandscapePath,
            };
            // Enabling touch and tap lets pointer input raise Execute. Execute routes into
            // OnKeyEvent as Left or Right, so taps pass the same availability checks as keys.
            sizeDownImage.InputEnabler["Touch"] = true;
            sizeDownImage.InputEnabler["Tap"] = true;
            sizeDownImage.PointingBehavior = PointingBehaviorMode.Blockable;
            sizeDownImage.Execute += SizeDownImageEvent;

            sizeUpImage = new ImageBox("C_ImageBox_01")
            {
                Name = "SizeUpImage",
                UnitSize = new UnitSize(16,
                                        10),
                ResourceUrl = MVScreenSizeSettingConstants.SizeUpLandscapePath,
            };
            sizeUpImage.InputEnabler["Touch"] = true;
            sizeUpImage.InputEnabler["Tap"] = true;
            sizeUpImage.PointingBehavior = PointingBehaviorMode.Blockable;
            sizeUpImage.Execute += SizeUpImageEvent;

            // Under RTL the child order is reversed. CreateTextLayout reverses its captions the
            // same way, so each caption stays paired with its icon.
            if (CheckIsUIDirectionRTL() == true)
            {
                mainLayout.Add(sizeUpImage);
                mainLayout.Add(sizeDownImage);
            }
            else
            {
                mainLayout.Add(sizeDownImage);
                mainLayout.Add(sizeUpImage);
            }
        }

        private void CreateTextLayout()
        {
            textLayout = new Layout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(35, 4),
            };
            textLayout.LayoutParam.ItemGap = 1;

            // Each caption is 17 units wide, and 17 + 1 + 17 fills the 35-unit row exactly.
            // Overflow is set to None and the text is centred under each icon.
            var shrinkTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "ShrinkTextBox",
                UnitSize = new UnitSize(17,
                                        4),
                Text = TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_LEN_LIMIT_SHIRINK,
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T20,
                OverflowOption = TextBox.TextOverflowOptions.None,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
            };
            shrinkTextBox.ThemeColor["OutStrokeColorInternal"].ColorPreset = "CP_Info1100";
            shrinkTextBox.ThemeColor["OutStrokeColorInternal"].ColorChip = "CC_Basic260";
            shrinkTextBox.OutStrokeWidth = 2.0f;

            var expandTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "ExpandTextBox",
                UnitSize = new UnitSize(17,
                                        4),
                Text = TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_LEN_LIMIT_EXPAND,
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T20,
                OverflowOption = TextBox.TextOverflowOptions.None,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
            };
            expandTextBox.ThemeColor["OutStrokeColorInternal"].ColorPreset = "CP_Info1100";
            expandTextBox.ThemeColor["OutStrokeColorInternal"].ColorChip = "CC_Basic260";
            expandTextBox.OutStrokeWidth = 2.0f;

            // Same RTL ordering as the icon row: shrink text pairs with the size-down icon and
            // expand text with the size-up icon.
            if (CheckIsUIDirectionRTL() == true)
            {
                textLayout.Add(expandTextBox);
                textLayout.Add(shrinkTextBox);
            }
            else
            {
                textLayout.Add(shrinkTextBox);
                textLayout.Add(expandTextBox);
            }
            Add(textLayout);
        }

        /// <summary>
        /// Screens with a unit height of 26 or less get no bottom padding, and taller ones get 12.
        /// For example, a height of 26 gives 0 and 27 gives 12.
        /// </summary>
        private void UpdateBottomPadding(int screenHeight)
        {
            if (screenHeight <= 26)
            {
                this.LayoutParam.Padding.Bottom = 0;
            }
            else
            {
                this.LayoutParam.Padding.Bottom = 12;
            }
        }

        public void ShowView(MVScreenPosition screen)
        {
            FSLogger.Error($"ShowView {screen}");
            currentScreen = screen;

            // The position is cast to ScreenInfo to look up the view. A null result leaves the
            // overlay detached, but currentScreen is already updated.
            myView = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)screen);

            if (myView is null)
            {
                return;
            }

            // Looks for a child with this overlay's Name, which is "MVScreenSizeSettingView", so a
            // second ShowView does not add it twice.
            if ((BaseHandle)myView.FindChildByName(Name) != null)
            {
                FSLogger.Error("already exist.");
                return;
            }

            // State is refreshed before Add so the overlay is attached already showing the correct
            // padding, artwork and enabled look.
            UpdateView();

            myView.Add(this);
            myView.UpdateLayout();
        }

        public void HideView()
        {
            if (myView is null)
            {
                return;
            }

            // Returns when the overlay is not attached. This makes the HideView calls in
            // OnKeyEvent harmless when the overlay is already hidden.
            if ((BaseHandle)myView.FindChildByName(Name) == null)
            {
                FSLogger.Error("no view to remove.");
                return;
            }

            myView.Remove(this);
            myView.UpdateLayout();
        }

        public void UpdateView()
        {
            if (myView is null)
            {
                return;
            }

            // Padding follows the attached screen's unit height, then the artwork is chosen for
            // the current rotation, then the icons are enabled or disabled.
            UpdateBottomPadding(myView.UnitSizeHeight);
            UpdateImageOrientation();
            UpdateImages();
        }

        private void UpdateImageOrientation()
        {
            // Portrait rotation selects the portrait artwork for both icons; any other state falls
            // back to the landscape artwork.
            if (AutoRotationControl.GetInstance().GetRotationState() == RotationState.Portrait)
            {
                ChangeImage(ref sizeUpImage, MVScreenSizeSettingConstants.SizeUpPortraitPath);
                ChangeImage(ref sizeDownImage, MVScreenSizeSettingConstants.SizeDownPortraitPath);
            }
            else
            {
                ChangeImage(ref sizeUpImage, MVScreenSizeSettingConstants.SizeUpLandscapePath);
                ChangeImage(ref sizeDownImage, MVScreenSizeSettingConstants.SizeDownLandscapePath);
            }
        }

        /// <summary>
        /// Returns without assigning when the path already matches, so an icon whose artwork is
        /// unchanged is not reassigned.
        /// </summary>
        private void ChangeImage(ref ImageBox image, string path)
        {
            if (image.ResourceUrl == path)
            {
                return;
            }
            image.ResourceUrl = path;
        }

        private void UpdateImages()
        {
            // This is the same query the key checks use, so an icon looks enabled exactly when its
            // key would be accepted. If the query fails, both icons are disabled.
            if (!ContentActionListControl.GetInstance().GetTwoStepScreenSizeActions(currentScreen,
                                                                            out ScreenSizeAction upScreenAction,
                                                                            out ScreenSizeAction downScreenAction))
            {
                DisableImage(ref sizeUpImage);
                DisableImage(ref sizeDownImage);
                return;
            }

            // When the query succeeds, each icon is decided on its own. For example, an UpInvalid
            // up-action with a valid down-action dims only the size-up icon.
            if (upScreenAction == ScreenSizeAction.UpInvalid)
            {
                DisableImage(ref sizeUpImage);
            }
            else
            {
                ActivateImage(ref sizeUpImage);
            }

            if (downScreenAction == ScreenSizeAction.DownInvalid)
            {

                DisableImage(ref sizeDownImage);
            }
            else
            {
                ActivateImage(ref sizeDownImage);
            }
        }

        /// <summary>
        /// Enabled and disabled icons differ only in their overlay colour chip. A tap on a dimmed
        /// icon still raises Execute, but OnKeyEvent then ignores it.
        /// </summary>
        private void ActivateImage(ref ImageBox image)
        {
            image.ThemeColor["OverlayColor"].ColorChip = "CC_Basic1100";

        }

        private void DisableImage(ref ImageBox image)
        {
            image.ThemeColor["OverlayColor"].ColorChip = "CC_Basic120";
        }

        private bool CheckIsUIDirectionRTL()
        {
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles both remote keys and icon taps. Keys rejected by CheckKeyIgnoreCase are logged
        /// and dropped before any action runs.
        /// </summary>
        public void OnKeyEvent(string pressedName)
        {
            FSLogger.Error($"OnKeyEvent key:[{pressedName}]");

            if (CheckKeyIgnoreCase(pressedName) == true)
            {
                FSLogger.Error("Ignore this key event.");
                return;
            }

            switch (pressedName)
            {
                // Left shrinks and Right grows the screen. The overlay is removed before the size
                // change is requested.
                case "Left":
                {
                    HideView();
                    ScreenSizeControl.GetInstance().ScreenSizeChange(ScreenSizeEvent.SizeDown);
                    break;
                }
                case "Right":
                {
                    HideView();
                    ScreenSizeControl.GetInstance().ScreenSizeChange(ScreenSizeEvent.SizeUp);
                    break;
                }
                // Down switches to Edit mode, and Back or Return switch to Viewing mode. In these
                // cases the overlay is not removed here.
                case "Down":
                {
                    ModeControl.GetInstance().RequestChangeMode(UIModelMV.MVMode.Edit);
                    break;
                }
                case "XF86Back":
                case "Return":
                {
                    ModeControl.GetInstance().RequestChangeMode(UIModelMV.MVMode.Viewing);
                    break;
                }
            }
        }

        /// <summary>
        /// A true result means the key is dropped. Unlisted keys are always dropped, while Down,
        /// Back and Return are always kept. Left and Right are kept only when their size action is
        /// valid.
        /// </summary>
        private bool CheckKeyIgnoreCase(string pressedName)
        {
            switch (pressedName)
            {
                case "Left":
                {
                    return !CheckLeftKeyAvailable();
                }
                case "Right":
                {
                    return !CheckRightKeyAvailable();
                }
                case "Down":
                case "XF86Back":
                case "Return":
                {
                    return false;
                }
                default:
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Left is available only when the action query succeeds and the down action is not
        /// DownInvalid. A failed query makes it unavailable.
        /// </summary>
        private bool CheckLeftKeyAvailable()
        {
            if (!ContentActionListControl.GetInstance().GetTwoStepScreenSizeActions(currentScreen,
                                                                            out ScreenSizeAction upScreenAction,
                                                                            out ScreenSizeAction downScreenAction))
            {
                return false;
            }

            return downScreenAction != ScreenSizeAction.DownInvalid;
        }

        /// <summary>
        /// Right mirrors Left, but checks the up action against UpInvalid instead.
        /// </summary>
        private bool CheckRightKeyAvailable()
        {
            if (!ContentActionListControl.GetInstance().GetTwoStepScreenSizeActions(currentScreen,
                                                                            out ScreenSizeAction upScreenAction,
                                                                            out ScreenSizeAction downScreenAction))
            {
                return false;
            }

            return upScreenAction != ScreenSizeAction.UpInvalid;
        }

        /// <summary>
        /// A tap on the size-down icon is handled exactly like the Left key, and a tap on the
        /// size-up icon like the Right key.
        /// </summary>
        private void SizeDownImageEvent(object sender, Component.ExecuteEventArgs e)
        {
            OnKeyEvent("Left");
        }

        private void SizeUpImageEvent(object sender, Component.ExecuteEventArgs e)
        {
            OnKeyEvent("Right");
        }
    }
}
