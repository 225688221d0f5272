/*
 * Builds a screen header inside a layout supplied by the caller and keeps an ordered list of
 * header buttons that drives left/right key focus movement. The constructor builds the header,
 * passes the touch handler to the buttons, and registers a callback that re-runs
 * TouchStateChangedEvent when touch availability changes while the page is resumed. Which buttons
 * exist depends on device features and touch state. The previous button is inserted at the front
 * of buttonList and the exit button is appended at its end. Focus position is shared through
 * buttonListIndex and the static ResourcePConScreen.lastButtonName and isFocusHeader, which
 * ViewFocusGained, SetFocusToHeader, MoveFocus, ResetLastButton and FocusToPage read and write.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using static Tizen.TV.FLUX.Component.ImageBox;
using static Tizen.TV.FLUX.Component.LayoutItemParam;
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.Service.ViewPlugin
{
    public class WHeader
    {
        /// <summary>
        /// Buttons in focus order as seen in left-to-right layout. When touch is enabled, index 0
        /// is the previous button, followed by whichever of the BT, account and exit buttons were
        /// created. MoveFocus and IsFocusMoveable walk this list by index.
        /// </summary>
        private List<HeaderButton> buttonList;
        private Header header = null;
        private Layout headerParam = null;
        private Layout headerAdditionalAreaLayout = null;
        private Layout ImageLayout = null;
        private Layout previousLayout = null;
        private ImageBox iconImageBox = null;

        private BTButton btButton = null;
        private AccountButton accountButton = null;
        private PreviousButton previousButton = null;
        private ExitButton exitButton = null;

        /// <summary>
        /// Position in buttonList of the button that last gained focus. ViewFocusGained and
        /// TouchStateChangedEvent set it, and MoveFocus steps it.
        /// </summary>
        private int buttonListIndex = 0;

        /// <summary>
        /// Select callback handed to every button constructor, so it must be assigned before any
        /// button is created.
        /// </summary>
        private HeaderButton.ExcuteFuntion SelectFunction = null;

        public WHeader(ref Layout headerLayout, HeaderButton.ExcuteFuntion OnSelected, EventHandlerWithReturnType<object, View.TouchEventArgs, bool> OnTouch)
        {
            buttonList = new List<HeaderButton>();

            // This must come before CreateHeader, because the button factories pass SelectFunction
            // to each new button.
            SelectFunction = OnSelected;
            CreateHeader(ref headerLayout);
            // Runs after CreateHeader so the buttons already exist.
            EnableTouch(OnTouch);

            // The callback does nothing while the page is not resumed. The user-data pointer is
            // passed as zero and not read.
            SystemConfigUtil.Instance.SetTouchStateChangedCallback((node, ud) => {
                FSLogger.Debug("SetTouchStateChangedCallback");
                if (Page.CurrentState.IsResume) {
                    FSLogger.Debug("isresume");
                    TouchStateChangedEvent();
                }
            }, global::System.IntPtr.Zero);
        }

        /// <summary>
        /// Forwards the handler to each button that exists; the null-conditional calls skip buttons
        /// that were not created. A button created later, for example by TouchStateChangedEvent,
        /// only gets the handler if this method is called again.
        /// </summary>
        public void EnableTouch(EventHandlerWithReturnType<object, View.TouchEventArgs, bool> OnTouch)
        {
            btButton?.EnableTouch(OnTouch);
            accountButton?.EnableTouch(OnTouch);
            previousButton?.EnableTouch(OnTouch);
            exitButton?.EnableTouch(OnTouch);
        }

        public void CreateHeader(ref Layout headerLayout)
        {

            // A unit size of 240 by 16 combined with fill-to-parent policies makes the header span
            // the caller's layout.
            header = new Header("C_Header_01")
            {
                UnitSize = new UnitSize(240, 16)
            };

            header.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            header.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            // The previous button is created before the other buttons, so it lands in the header's
            // main icon slot and at index 0 of buttonList.
            if (SystemConfigUtil.Instance.IsTouchEnabled())
            {
                CreatePreviousButton();
            }

            // Each template element is looked up by name and adjusted only when the lookup returns
            // the expected type.
            Layout MainHeader = header.GetElement("MainHeader") as Layout;
            if (MainHeader != null)
            {
                MainHeader.LayoutParam.ItemGap = 2;
            }
            Component MainHeaderBg = header.GetElement("MainHeaderBg") as Component;
            if (MainHeaderBg != null)
            {
                MainHeaderBg.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic210";
            }

            TextBox headerText = header.GetElement("MainText") as TextBox;
            if (headerText != null)
            {
                headerText.UnitSizeWidth = 33;
                headerText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WRAP_CONTENT;
                headerText.UnitPadding = new Extents(2, 0, 0, 0);
                headerText.UpdateLayout();
            }

            Layout AdditionalArea = header.GetElement("AdditionalArea") as Layout;
            if (AdditionalArea != null)
            {
                AdditionalArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            }

            header.ExpandBgWidthToUIArea = true;
            header.BackgroundColor = Color.Transparent;
            header.Text = ResourcePConScreen.GetAppTitle();
            // The header itself takes no focus, so key focus lands only on its buttons.
            header.Focusable = false;
            header.UpdateLayout();

            // The header is attached before its additional area is filled; the UpdateLayout calls
            // at the end recompute sizes once all buttons are in place.
            headerLayout.Add(header);

            //headerAdditionalAreaLayout
            headerAdditionalAreaLayout = new Layout(LayoutTypes.LAYOUT_HORIZONTAL)
            {
                Name = "headerAdditionalAreaLayout",
                UnitSizeHeight = 16
            };

            headerAdditionalAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            headerAdditionalAreaLayout.BackgroundColor = Color.Transparent;

            // A wrap-content column that holds the icon beside the button column inside the
            // horizontal row.
            ImageLayout = new Layout(LayoutTypes.LAYOUT_VERTICAL)
            {
                Name = "ImageLayout"
            };
            ImageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WRAP_CONTENT;
            ImageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            ImageLayout.LayoutParam.Align = Aligns.TOP;
            ImageLayout.BackgroundColor = Color.Transparent;
            headerAdditionalAreaLayout.Add(ImageLayout);

            //icon image
            iconImageBox = new ImageBox()
            {
                Name = "securebyknoxImage",
                UnitSize = new UnitSize(33, 10),
                ScaleType = ScaleTypes.FIT_CENTER
            };
            // UpdateIcon reads iconImageBox, so it can only run after the box is constructed.
            UpdateIcon();

            ImageLayout.Add(iconImageBox);
            ImageLayout.UpdateLayout();

            //headerParam
            headerParam = new Layout(LayoutTypes.LAYOUT_VERTICAL)
            {
                Name = "headerParam",
                UnitSizeHeight = 16
            };

            headerParam.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            // Weight 1 lets this column take the row width left over after the wrap-content image
            // column. Every button except the previous button is added here.
            headerParam.LayoutParam.Weight = 1;
            headerParam.LayoutParam.Align = Aligns.BOTTOM;
            headerParam.LayoutParam.ItemGap = 2;
            headerParam.BackgroundColor = Color.Transparent;

            headerParam.LayoutParam.Padding.Left = 0;
            headerParam.Focusable = false;
            headerAdditionalAreaLayout.Add(headerParam);

            // If the header exposes no component area, the row is still built but never attached.
            if (header.ComponentArea != null)
            {
                header.ComponentArea.UnitSizeHeight = 16;
                header.ComponentArea.Add(headerAdditionalAreaLayout);
            }

            //BT Button
            CreateBTButton();

            //account button
            CreateAccountButton();

            // The exit button is created last, so it ends buttonList.
            if (SystemConfigUtil.Instance.IsTouchEnabled())
            {
                CreateExitButton();
            }

            headerParam.UpdateLayout();
            headerAdditionalAreaLayout.UpdateLayout();
            headerLayout.UpdateLayout();

            header.RaiseToTop();
        }

        public void UpdateIcon()
        {
            // Any other direction value leaves the current icon resource unchanged.
            if (SystemProperty.Instance.UIDirection == UIDirection.LEFT_TO_RIGHT)
            {
                iconImageBox.ResourceUrl = ResourcePConScreen.GetImageResource("pcontv_icon_header_knox.png");
            }
            else if (SystemProperty.Instance.UIDirection == UIDirection.RIGHT_TO_LEFT)
            {
                iconImageBox.ResourceUrl = ResourcePConScreen.GetImageResource("pcontv_icon_header_knox_reverse.png");
            }
        }

        private void CreateBTButton()
        {

            // Without BT HID support btButton stays null, and SetFocusToHeader then falls back to
            // the first list entry as the default.
            if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.isBTHidSupport))
            {
                FSLogger.Error("IS_BT_HID_SUPPORT is false, do not create BT button");
                return;
            }

            btButton = new BTButton(SelectFunction);
            btButton.FocusGained += ViewFocusGained;
            headerParam.Add(btButton);
            buttonList.Add(btButton);
        }

        private void CreateAccountButton()
        {
            // On hotel or LFD devices accountButton stays null, so UpdateLoginID does nothing.
            if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.isHotelTV) ||
                SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.isSupportLFDVersion))
            {
                FSLogger.Error("HOTEL_TV or LFD, do not create account button");
                return;
            }

            accountButton = new AccountButton(SelectFunction);
            accountButton.FocusGained += ViewFocusGained;
            headerParam.Add(accountButton);
            buttonList.Add(accountButton);

        }

        private void CreatePreviousButton()
        {
            header.MainIcon = ResourcePConScreen.GetImageResource("10_10.png");
            // The button is wrapped in a 9 by 11 layout inside the MainIcon element, so
            // TouchStateChangedEvent can detach and reattach the whole wrapper.
            previousLayout = new Layout(LayoutTypes.LAYOUT_VERTICAL)
            {
                UnitSize = new UnitSize(9, 11)
            };
            previousLayout.LayoutParam.Align = Aligns.VERTICAL_CENTER;
            previousLayout.BackgroundColor = Color.Transparent;
            previousLayout.Name = "previousLayout";
            // If there is no MainIcon element, the wrapper is not attached, but the button is
            // still listed and focusable by index.
            header.GetElement("MainIcon")?.Add(previousLayout);

            previousButton = new PreviousButton(SelectFunction);
            previousButton.FocusGained += ViewFocusGained;
            previousLayout.Add(previousButton);
            previousLayout.UpdateLayout();

            // Inserting at 0 keeps the previous button first, even when TouchStateChangedEvent
            // creates it after the other buttons.
            buttonList.Insert(0, previousButton);
        }

        private void CreateExitButton()
        {
            exitButton = new ExitButton(SelectFunction);
            exitButton.FocusGained += ViewFocusGained;
            headerParam.Add(exitButton);
            buttonList.Add(exitButton);
        }

        private void ViewFocusGained(object sender, global::System.EventArgs e)
        {
            FSLogger.Debug("ViewFocusGained ");
            // The name of the focused button becomes the remembered button that later focus logic
            // matches against.
            if (sender as HeaderButton != null)
            {
                ResourcePConScreen.lastButtonName = (sender as HeaderButton).Name;
            }
            // When focus first enters the header from elsewhere, SetFocusToHeader runs. It sets
            // isFocusHeader to true and re-applies focus to the remembered button.
            if (!ResourcePConScreen.isFocusHeader)
            {
                FSLogger.Debug("[dev]ViewFocusGained SetFocusToHeader false");
                SetFocusToHeader();
            }

            // Syncs the index with the sender so the next MoveFocus step starts from this button.
            buttonListIndex = buttonList.FindIndex(x => x == (sender as HeaderButton));
            FSLogger.Debug($"[dev]ViewFocusGained buttonListIndex {buttonListIndex}");

            FSLogger.Debug("ViewFocusGained lastButtonName : " + ResourcePConScreen.lastButtonName);

            if (ResourcePConScreen.lastButtonName != null)
            {
                // SetFocusButton is applied only when the remembered name matches the button at
                // the synced index.
                if (buttonList.Count > 0 && ResourcePConScreen.lastButtonName.Equals(buttonList[buttonListIndex].Name))
                {
                    buttonList[buttonListIndex]?.SetFocusButton();
                }
            }
        }

        public void SetFocusToHeader()
        {
            FSLogger.Info("[header]SetFocusToHeader");

            ResourcePConScreen.isFocusHeader = true;
            // With no remembered button, the BT button is the default if it exists; otherwise the
            // first list entry is used, which is the previous button when touch is on.
            if (ResourcePConScreen.lastButtonName == null)
            {
                if (btButton != null)
                {
                    ResourcePConScreen.lastButtonName = btButton.Name;
                    btButton.SetFocus();
                }
                else if (buttonList.Count > 0)
                {
                    ResourcePConScreen.lastButtonName = buttonList[0]?.Name;
                    buttonList[0]?.SetFocus();
                }
            }
            else
            {
                // Kills focus on each button in list order until it reaches the remembered one,
                // which then gets focus. Buttons after it are not touched.
                foreach (var button in buttonList)
                {
                    if (button != null)
                    {
                        button?.KillFocus();
                        if (ResourcePConScreen.lastButtonName.Equals(button.Name))
                        {
                            button?.SetFocus();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the title and every listed button's text, then relayouts the header.
        /// </summary>
        public void UpdateText()
        {
            header.Text = ResourcePConScreen.GetAppTitle();

            header.UpdateLayout();

            foreach (var button in buttonList)
            {
                if (button == null)
                    continue;

                button.UpdateText();
            }
        }

        internal void UpdateLoginID()
        {
            accountButton?.UpdateLoginID();
        }

        public void UpdateHeaderLayoutUIDirectionChange()
        {
            // The icon swaps with text direction, so it is re-picked before the relayout.
            UpdateIcon();
            header?.UpdateLayout();
        }

        /// <summary>
        /// last button focus was killed when key event come from other view.
        /// the sender view must be invoke this function after move focus (header last button -> sender view button)
        /// </summary>
        public void ResetLastButton()
        {
            if (buttonList.Count > 0)
            {
                // Uses buttonListIndex as the last focused button. Clearing isFocusHeader makes
                // the next ViewFocusGained run SetFocusToHeader again.
                buttonList[buttonListIndex]?.KillFocus();
            }
            ResourcePConScreen.isFocusHeader = false;
        }

        public bool IsFocusMoveable(bool isLeft)
        {
            // Returns false when the index is already at the edge in the pressed direction.
            // Example in LTR with four buttons: index 0 with left gives false, and index 3 with
            // right gives false. In RTL the list appears mirrored, so the two edge tests swap.
            if (SystemProperty.Instance.UIDirection == UIDirection.LEFT_TO_RIGHT)
            {
                //ltr
                if ((buttonListIndex == 0 && isLeft) ||
                     (buttonListIndex == buttonList.Count - 1 && !isLeft))
                {
                    return false;
                }
            }
            else if (SystemProperty.Instance.UIDirection == UIDirection.RIGHT_TO_LEFT)
            {
                //rtl
                if ((buttonListIndex == 0 && !isLeft) ||
                     (buttonListIndex == buttonList.Count - 1 && isLeft))
                {
                    return false;
                }
            }
            return true;
        }

        public bool MoveFocus(bool isLeft)
        {
            FSLogger.Debug($"MoveFocus {buttonListIndex}, {buttonList.Count}");
            // Returns true when no move happens, either because no button is remembered or because
            // the edge was reached, and false after focus moved.
            if (ResourcePConScreen.lastButtonName == null)
            {
                return true;
            }

            //error check
            if (!IsFocusMoveable(isLeft))
            {
                FSLogger.Debug("no move");
                return true;
            }

            // Visual left in LTR and visual right in RTL both step toward index 0; for example,
            // index 2 becomes 1 and that button takes focus.
            if ((isLeft && SystemProperty.Instance.UIDirection == UIDirection.LEFT_TO_RIGHT) ||
                (!isLeft && SystemProperty.Instance.UIDirection == UIDirection.RIGHT_TO_LEFT))
            {
                //ltr left// rtl right
                FSLogger.Debug("MoveFocus left LTR");
                buttonList[buttonListIndex].KillFocus();
                if (buttonListIndex > 0)
                    buttonListIndex--;
                buttonList[buttonListIndex].SetFocus();
            }
            else if ((!isLeft && SystemProperty.Instance.UIDirection == UIDirection.LEFT_TO_RIGHT) ||
                (isLeft && SystemProperty.Instance.UIDirection == UIDirection.RIGHT_TO_LEFT))
            {
                //ltr right// rtl left
                FSLogger.Debug("MoveFocus !left LTR");
                // The opposite key steps toward the end of the list; for example, index 1 becomes
                // 2.
                buttonList[buttonListIndex].KillFocus();
                if (buttonListIndex < buttonList.Count)
                    buttonListIndex++;
                buttonList[buttonListIndex].SetFocus();
            }

            return false;
        }

        private void FocusToPage()
        {
            FSLogger.Info("Focus to windows tile");
            // Sends a focus-change event for the windows tile of the page model. Clearing
            // lastButtonName makes the next header entry fall back to the default button in
            // SetFocusToHeader.
            var WindowsTile = PageModel.GetInstance().GetTile("d/pconscreen.layer.tile@windows");
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_CHANGE, new ViewEventArgs(false, WindowsTile));
            ResourcePConScreen.lastButtonName = null;
        }

        public void TouchStateChangedEvent()
        {
            FSLogger.Info("TouchStateChangedEvent");
            // When touch turns off, the touch-only previous and exit buttons are taken out of the
            // view and out of buttonList.
            if (!SystemConfigUtil.Instance.IsTouchEnabled())
            {
                FSLogger.Info(ResourcePConScreen.lastButtonName ?? "");
                // If the remembered button is one of those being removed, focus moves to the page
                // first so it does not stay on a detached button.
                if (ResourcePConScreen.lastButtonName != null && (ResourcePConScreen.lastButtonName.Equals(exitButton?.Name) ||
                                                                  ResourcePConScreen.lastButtonName.Equals(previousButton?.Name)))
                {
                    FSLogger.Error("[dev]last button touch");
                    FocusToPage();
                }

                // The views are detached but the objects are kept, so turning touch on again can
                // reattach them without rebuilding.
                if (exitButton != null && previousButton != null)
                {
                    headerParam.Remove(exitButton);
                    header.GetElement("MainIcon").Remove(previousLayout);
                    header.MainIcon = "";
                    buttonList.Remove(previousButton);
                    buttonList.Remove(exitButton);
                }
            }
            else
            {
                // The first enable after starting without touch creates both buttons. Later
                // enables reattach the kept objects in the same places: previous at the front and
                // exit at the end.
                if (exitButton == null || previousButton == null)
                {
                    CreatePreviousButton();
                    CreateExitButton();
                }
                else
                {
                    header.GetElement("MainIcon").Add(previousLayout);
                    header.MainIcon = ResourcePConScreen.GetImageResource("10_10.png");
                    headerParam.Add(exitButton);
                    buttonList.Insert(0, previousButton);
                    buttonList.Add(exitButton);
                }
            }

            // The list changed shape, so the index is re-aligned with the remembered button.
            buttonListIndex = global::System.Math.Max(0, buttonList.FindIndex(x => x?.Name == ResourcePConScreen.lastButtonName));

            // Relayouts from the innermost container outward so the added or removed buttons are
            // reflected in the header size.
            headerParam.UpdateLayout();
            headerAdditionalAreaLayout.UpdateLayout();
            header.UpdateLayout();
        }
    }
}
