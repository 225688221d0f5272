/*
 * Builds and runs a single-screen editor for a list of quick-setting items. It shows a row of
 * Reset, Save and Cancel buttons, a description text, and a preview area that is filled once
 * setting data arrives. Initialize builds the GUI and then asks the settings message port for the
 * default and current lists. Replies arrive in OnSettingsDataChanged, which stores the defaults
 * and builds the preview from the current list. Add, Replace and Remove come in through
 * PerformOperation and change the preview. Save sends the preview's class ids over the port, and a
 * success reply shows a toast whose timer then exits the app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Model;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Resource;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Views;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Text = Tizen.Tv.App.FirstScreen.HotelQuickSetting.Text;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp
{
    /// <summary>
    /// Lazily created singleton. Every view and list lives in instance fields, so Initialize must
    /// run before any handler or PerformOperation touches them, and Deinitialize releases them
    /// again.
    /// </summary>
    public class QuickEditorApp
    {
        /// <summary>
        /// Toast display time in milliseconds, passed as the interval of the NUI Timer in
        /// ShowToastMessage.
        /// </summary>
        private const uint iToastTimeout = 2000;
        /// <summary>
        /// Created on the first toast and reused by later toasts, which restart it instead of
        /// creating a new one.
        /// </summary>
        private Timer toastTimer = null;
        private PopupToast toastPopup = null;
        private static QuickEditorApp instance = null;
        Tizen.TV.FLUX.Component.RootLayout rootLayout = null;
        private Tizen.TV.FLUX.Component.Layout layout_1_1_2_1 = null;
        private Tizen.TV.FLUX.Component.Layout buttonLayout = null;
        private ButtonBasicText btnReset = null, btnSave = null, btnCancel = null;
        private Tizen.TV.FLUX.Component.Layout layout_1_1_1_1 = null;
        private Tizen.TV.FLUX.Component.Layout layout_1_1_1_2 = null;
        private Tizen.TV.FLUX.Component.TextBox descriptionText = null;       
        /// <summary>
        /// Focus position in the button row. 0, 1 and 2 are Reset, Save and Cancel in
        /// SetButtonFocus, and 3 is recorded when Down moves focus to the page list. It starts at
        /// 0, matching the initial focus on Reset.
        /// </summary>
        private int iFocusControlIndex;

        private QuickSettingAcceleratorView PageView;
        private QuickSettingItemListView currentView;
        /// <summary>
        /// Remembers whether the open picker was opened for Add or Replace, so OnPopupWindowClosed
        /// knows which change to apply. None means there is nothing to apply.
        /// </summary>
        private Operations currentOperation = Operations.None;
        /// <summary>
        /// Filled from the DefaultSettings reply. It is the pool of candidates that
        /// GetLinearViewPendingData filters against the preview.
        /// </summary>
        List<QuickSettingItemData> lstDefaultSettingItems = null;
        /// <summary>
        /// Rebuilt on every Add or Replace. The index returned by the picker points into this list,
        /// so the list must stay unchanged while the picker is open.
        /// </summary>
        List<QuickSettingItemData> lstPendingSettingItems = null;
        /// <summary>
        /// Set after a successful save so that the next toast timer tick exits the app instead of
        /// only hiding the toast. Each tick clears it.
        /// </summary>
        private bool isSaveMode = false;        

        public static QuickEditorApp Instance
        {
            get
            {
                // The object is created on first access, and every later access returns the same
                // object.
                if (instance == null)
                {
                    Common.Logger.Debug("Creating an instance of QuickEditorApp");
                    instance = new QuickEditorApp();
                }
                return instance;
            }
        }

        public void Initialize()
        {
            // The handler is registered first because replies to the requests sent later in this
            // method are delivered through it.
            SettingMessagePortHandler.Instance.RegisterEventHandler(new SettingMessagePortHandler.ChangeSettingDataHandler(OnSettingsDataChanged));

            // The root layout is placed on the window's default layer, which is where Deinitialize
            // removes it from.
            rootLayout = new RootLayout(NUI.Window.Instance.GetDefaultLayer(), LayoutTypes.VerticalLayout)
            {
                Name = "RootLayout",
                BackgroundImage = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Background),
            };

            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Align = Aligns.Fill;

            // Window-level key handler that only reacts to the Back and Exit keys, whatever view
            // has focus.
            NUI.Window.Instance.KeyEvent += OnKeyEvent;

            //Button Area
            CreateButtonView();

            // Children of the vertical root are stacked in the order they are added: the button
            // row, then the description, then the preview host and the background strip below it.
            CreateDescriptionView();

            // Empty host for the preview. CreatePreviewArea later hands it to
            // QuickSettingAcceleratorView.
            layout_1_1_1_1 = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "layout_1_1_1_1",
                UnitSizeHeight = 40
            };

            layout_1_1_1_1.LayoutParam.Rearrange = RearrangeRules.RearrangeToPrevious;
            (layout_1_1_1_1.LayoutParam as LayoutItemParam).WidthResizePolicy = ResizePolicyTypes.FillParent;
            (layout_1_1_1_1.LayoutParam as LayoutItemParam).HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            (layout_1_1_1_1.LayoutParam as LayoutItemParam).ExpandWidthToUIArea = true;
            layout_1_1_1_1.LayoutParam.ItemGap = 0;
            layout_1_1_1_1.LayoutParam.EnableRTL = false;
            layout_1_1_1_1.LayoutParam.Align = Aligns.Left;

            rootLayout.Add(layout_1_1_1_1);

            // Strip with the launcher background, added under the preview host.
            layout_1_1_1_2 = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "layout_1_1_1_2",
                UnitSizeHeight = 15,
                BackgroundImage = GUIResourceManager.GetImagePath(GUIResourceManager.Images.LauncherBackground),
            };
            layout_1_1_1_2.LayoutParam.Rearrange = RearrangeRules.RearrangeToPrevious;
            (layout_1_1_1_2.LayoutParam as LayoutItemParam).WidthResizePolicy = ResizePolicyTypes.FillParent;
            (layout_1_1_1_2.LayoutParam as LayoutItemParam).HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            (layout_1_1_1_2.LayoutParam as LayoutItemParam).ExpandWidthToUIArea = true;
            layout_1_1_1_2.LayoutParam.ItemGap = 0;
            layout_1_1_1_2.LayoutParam.EnableRTL = false;
            layout_1_1_1_2.LayoutParam.Align = Aligns.Left;

            rootLayout.Add(layout_1_1_1_2);

            //Sending messages only after creating GUI to avoid receiving callbacks before GUI is created
            SettingMessagePortHandler.Instance.SendMessage("GetDefaultSettingList", "");
            SettingMessagePortHandler.Instance.SendMessage("GetCurrentSettingList", "");

            // Initial focus goes to Reset, matching iFocusControlIndex 0. Focus moves to the page
            // list when the CurrentSettings reply builds the preview.
            btnReset.SetCurrentFocus();

            // The toast is created once and added to the default layer after the root layout so it
            // sits above it. It stays hidden until ShowToastMessage is called.
            toastPopup = new PopupToast("P_PopupToast_02")
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = NUI.ParentOrigin.Center,
                PivotPoint = NUI.PivotPoint.Center,
                UnitSize = new UnitSize(45, 10),
            };

            toastPopup.RaiseToTop();
            NUI.Window.Instance.GetDefaultLayer().Add(toastPopup);
            toastPopup.Hide();

            // Lays out the whole tree once every child has been added.
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Adds the description block to rootLayout, so rootLayout must already exist; Initialize
        /// calls this right after CreateButtonView.
        /// </summary>
        private void CreateDescriptionView()
        {
            layout_1_1_2_1 = new Layout(LayoutTypes.VerticalLayout)
            {
                Name = "layout_1_1_2_1",
            };
            layout_1_1_2_1.LayoutParam.Rearrange = RearrangeRules.RearrangeToPrevious;
            (layout_1_1_2_1.LayoutParam as LayoutItemParam).WidthResizePolicy = ResizePolicyTypes.FillParent;
            (layout_1_1_2_1.LayoutParam as LayoutItemParam).HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            (layout_1_1_2_1.LayoutParam as LayoutItemParam).ExpandWidthToUIArea = true;
            layout_1_1_2_1.LayoutParam.ItemGap = 0;
            layout_1_1_2_1.LayoutParam.EnableRTL = false;
            layout_1_1_2_1.LayoutParam.Align = Aligns.Bottom;
            layout_1_1_2_1.LayoutParam.Padding.Bottom = 16;
            rootLayout.Add(layout_1_1_2_1);

            descriptionText = new TextBox("C_TextBoxMultiLine_01")
            {
                VerticalAlign = NUI.VerticalAlignment.Center,
                HorizontalAlign = NUI.HorizontalAlignment.Center,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_500",
                UnitSize = new UnitSize(89, 14),
                OverflowOption = 3,
                Text = Text.Resources.TV_SID_HOTEL_EDIT_ITEMS_QUICK_SETTINGS_CHANGE,
                MultiLine = true
            };
            descriptionText.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            layout_1_1_2_1.Add(descriptionText);

            layout_1_1_2_1.UpdateLayout();
        }

        /// <summary>
        /// Builds the button row. The row aligns to the top right and mirrors for right-to-left
        /// languages. Each button handles Return itself, and the layout's handler moves focus
        /// between them.
        /// </summary>
        private void CreateButtonView()
        {
            buttonLayout = new Layout(LayoutTypes.HorizontalLayout)
            {
                Name = "buttonLayout",
                UnitSizeHeight = 14
            };

            buttonLayout.LayoutParam.Rearrange = RearrangeRules.RearrangeToPrevious;
            (buttonLayout.LayoutParam as LayoutItemParam).WidthResizePolicy = ResizePolicyTypes.FillParent;
            (buttonLayout.LayoutParam as LayoutItemParam).HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            (buttonLayout.LayoutParam as LayoutItemParam).ExpandWidthToUIArea = true;
            buttonLayout.LayoutParam.Padding.Top = 5;
            buttonLayout.LayoutParam.Padding.Right = 5;
            buttonLayout.LayoutParam.ItemGap = 1;
            buttonLayout.LayoutParam.EnableRTL = true;
            buttonLayout.LayoutParam.Align = Aligns.TopRight;
            rootLayout.Add(buttonLayout);

            // The buttons' handler returns false for every key except Return, leaving arrow keys
            // for this handler.
            buttonLayout.KeyEvent += OnKeyPressedButtonLayer;

            btnReset = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(29, 9),
                Name = "ResetButton",

                Text = Text.Resources.COM_SID_RESET,
                Focusable = true,
            };
            btnReset.KeyEvent += OnButtonKeyHandler;
            buttonLayout.Add(btnReset);

            btnSave = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(29, 9),
                Name = "SaveButton",
                Text = Text.Resources.COM_TV_SID_SAVE,
                Focusable = true,
            };
            btnSave.KeyEvent += OnButtonKeyHandler;
            buttonLayout.Add(btnSave);

            btnCancel = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(29, 9),
                Name = "CancelButton",
                Text = ResourceSettingHelper.Text("COM_SID_CANCEL"),
                Focusable = true,
            };
            btnCancel.KeyEvent += OnButtonKeyHandler;
            buttonLayout.Add(btnCancel);

            buttonLayout.UpdateLayout();
        }

        /// <summary>
        /// Runs from the CurrentSettings reply. Each call builds a new preview inside
        /// layout_1_1_1_1 from the given items and rewires focus between the buttons and the page
        /// list.
        /// </summary>
        private void CreatePreviewArea(List<Model.QuickSettingItemData> lstSettingData)
        {
            //Creating Preview area
            PageView = new QuickSettingAcceleratorView(layout_1_1_1_1, lstSettingData);

            //Setting up the required focus relation chain
            PageView.pagelist.UpFocusableView = btnReset;
            // Down from any of the three buttons leads to the page list, and Up from the list
            // leads back to Reset, which completes the focus chain in both directions.
            btnReset.DownFocusableView = PageView.pagelist;
            btnSave.DownFocusableView = PageView.pagelist;
            btnCancel.DownFocusableView = PageView.pagelist;

            //Settting the default Linear list view as current focus
            NUI.FocusManager.Instance.SetCurrentFocusView(PageView.pagelist);
        }

        /// <summary>
        /// Handles key-down only. Down sends focus to the page list. Left and Right cycle through
        /// the three buttons with wrap-around and are mirrored in right-to-left UI. Any other key
        /// is not consumed.
        /// </summary>
        bool OnKeyPressedButtonLayer(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (!NUI.Key.StateType.Down.Equals(e.Key.State))
            {
                return false;
            }

            Common.Logger.Debug(string.Format("OnKeyPressedButtonLayer, {0} focusedControlIndex: {1}", e.Key.KeyPressedName, iFocusControlIndex));

            if (e.Key.KeyPressedName.Equals("Down"))
            {
                if (PageView != null && PageView.pagelist != null)
                {
                    // Index 3 marks focus as being in the page list, outside the three buttons.
                    iFocusControlIndex = 3;
                    Common.Logger.Debug(string.Format("OnKeyPressedButtonLayer setting focus to: {0} focusedControlIndex: {1}", "pagelist", iFocusControlIndex));

                    NUI.FocusManager.Instance.SetCurrentFocusView(PageView.pagelist);
                }
                // Down is consumed even when no preview exists yet, so focus stays on the buttons.
                return true;
            }
            else if (e.Key.KeyPressedName.Equals("Left") || e.Key.KeyPressedName.Equals("Right"))
            {
                string eKeyName = e.Key.KeyPressedName;

                // In right-to-left UI the button row is mirrored, so the key direction is swapped
                // to keep Left meaning the visually left neighbour.
                if (SystemProperty.Instance.UIDirection.Equals(UIDirection.RTL))
                {
                    if (eKeyName.Equals("Left"))
                    {
                        eKeyName = "Right";
                    }
                    else if (eKeyName.Equals("Right"))
                    {
                        eKeyName = "Left";
                    }
                }
                if (eKeyName.Equals("Left"))
                {
                    // Wrap-around, for example: from 0 (Reset), Left gives 2 (Cancel). From 3 (the
                    // list), Left also gives 2, because any value of 0 or more takes the minus-one
                    // branch only when above 0… here 3 minus 1 gives 2.
                    iFocusControlIndex = (iFocusControlIndex <= 0) ? 2 : iFocusControlIndex - 1;
                }
                else
                {
                    // From 2 (Cancel), Right wraps to 0 (Reset). From 3, the value is at least 2,
                    // so Right also gives 0.
                    iFocusControlIndex = (iFocusControlIndex >= 2) ? 0 : iFocusControlIndex + 1;
                }

                SetButtonFocus();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves focus to the button matching iFocusControlIndex. Any value outside 0 to 2 falls
        /// back to Reset.
        /// </summary>
        private void SetButtonFocus()
        {
            switch (iFocusControlIndex)
            {
                case 0:
                    btnReset.SetCurrentFocus();
                    break;
                case 1:
                    btnSave.SetCurrentFocus();
                    break;
                case 2:
                    btnCancel.SetCurrentFocus();
                    break;
                default:
                    Common.Logger.Debug(string.Format("Default case of focusedControlIndex: {0}", iFocusControlIndex));
                    btnReset.SetCurrentFocus();
                    break;
            }
        }

        /// <summary>
        /// Acts only on a Return key-down coming from a ButtonBasicText and chooses the action by
        /// the button's Name. Only Save acts at once; Reset and Cancel first ask for confirmation.
        /// </summary>
        private bool OnButtonKeyHandler(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (!NUI.Key.StateType.Down.Equals(e.Key.State))
            {
                return false;
            }

            if (!"Return".Equals(e.Key.KeyPressedName))
            {
                return false;
            }

            var btnSource = source as ButtonBasicText;
            if (btnSource == null)
            {
                return false;
            }

            switch (btnSource.Name)
            {
                case "ResetButton":
                    if (PageView != null)
                    {
                        MessageBox confirmReset = new MessageBox(Text.Resources.COM_SID_RESET, MessageBoxButton.OKCancel,
                             new List<string>() { Text.Resources.COM_SID_RESET, ResourceSettingHelper.Text("COM_SID_CANCEL") }, Text.Resources.TV_SID_HOTEL_RESET_SCREEN_DEFAULT_SETTING);
                        // The callback puts focus back on the pressed button and disposes the
                        // dialog before acting. Only OK restores the default list and sends the
                        // reset KPI event.
                        confirmReset.SetButtonHander((btnType) =>
                        {
                            NUI.FocusManager.Instance.SetCurrentFocusView(btnSource);
                            confirmReset.Dispose();
                            if (btnType.Equals(ButtonType.OK))
                            {
                                PageView.ResetLinearViewBridge(lstDefaultSettingItems);
                                KPIUtil.SendKPI(KPIUtil.KPIEvents.Reset);
                            }
                        });
                    }
                    break;
                case "SaveButton":
                    if (PageView != null)
                    {
                        // Collects the class id of each preview item in order and skips blank ids.
                        // The list is sent as a JSON array of strings, and the outcome arrives
                        // later as a SaveSettings event in OnSettingsDataChanged.
                        List<string> lstSettings = new List<string>();
                        List<Model.QuickSettingItemData> lstCurrentSettings = PageView.GetLinearViewCurrentData();
                        foreach (Model.QuickSettingItemData data in lstCurrentSettings)
                        {
                            if (!string.IsNullOrWhiteSpace(data.ClassId))
                            {
                                lstSettings.Add(data.ClassId);
                            }
                        }

                        SettingMessagePortHandler.Instance.SendMessage("SaveCurrentSettingList", Newtonsoft.Json.JsonConvert.SerializeObject(lstSettings));
                    }
                    break;
                // Cancel asks for confirmation to discard changes. OK exits the app without
                // saving; the other choice only returns focus to the button.
                case "CancelButton":
                    MessageBox confirmCancel = new MessageBox(ResourceSettingHelper.Text("COM_SID_CANCEL"), MessageBoxButton.OKCancel,
                        new List<string>() { Text.Resources.TV_SID_HOTEL_DISCARD, ResourceSettingHelper.Text("COM_SID_CANCEL") }, Text.Resources.TV_SID_HOTEL_HOMEUI_SURE_WANT_TO_DISCARD_CHANGES);
                    confirmCancel.SetButtonHander((btnType) =>
                    {
                        NUI.FocusManager.Instance.SetCurrentFocusView(btnSource);
                        confirmCancel.Dispose();
                        if (btnType.Equals(ButtonType.OK))
                        {
                            Tizen.Applications.Application.Current.Exit();
                        }
                    });
                    break;
                default:
                    // Names not listed here are not consumed, so the key event goes on to other
                    // handlers.
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Internal entry point for list edits. Add and Replace share one path and differ only in
        /// the picker title and the operation recorded in currentOperation. Remove asks for
        /// confirmation and then changes the preview directly.
        /// </summary>
        internal void PerformOperation(Operations actionType)
        { 
            switch (actionType)
            {
                case Operations.Add:
                case Operations.Replace:
                    string title = Text.Resources.TV_SID_ADD_ITEM;
                    if (actionType.Equals(Operations.Replace))
                    {
                        title = Text.Resources.TV_SID_HOTEL_HOMEUI_REPLACE_ITEM;
                    }

                    // Recomputes the candidates from the defaults and the current preview. This
                    // relies on both lstDefaultSettingItems and PageView having been set by the
                    // two message port replies.
                    GetLinearViewPendingData();

                    // An empty result means every default item is already in the preview. An
                    // information box is shown instead of the picker, and the operation is cleared
                    // so nothing is applied later.
                    if (lstPendingSettingItems.Count == 0)
                    {
                        currentOperation = Operations.None;

                        MessageBox msgAllAlreadyAdded = new MessageBox(title, MessageBoxButton.OK,
                            new List<string>() { ResourceSettingHelper.Text("COM_SID_OK") }, Text.Resources.TV_SID_HOTEL_HOMEUI_ALL_ITEMS_BEEN_ADDED);
                        msgAllAlreadyAdded.SetButtonHander((btnType) =>
                        {
                            msgAllAlreadyAdded.Dispose();
                            NUI.FocusManager.Instance.SetCurrentFocusView(PageView.pagelist);
                        });
                    }
                    else
                    {
                        currentOperation = actionType;
                        // The picker shows lstPendingSettingItems, and closing it is handled in
                        // OnPopupWindowClosed, which reads currentOperation.
                        currentView = new QuickSettingItemListView(lstPendingSettingItems, title);
                        currentView.PopupWindowClosed += OnPopupWindowClosed;

                        if (currentView != null)
                        {
                            NUI.Window.Instance.GetDefaultLayer().Add(currentView);
                        }
                    }
                    break;
                case Operations.Remove:
                    MessageBox confirmRemove = new MessageBox(Text.Resources.UID_REMOVE, MessageBoxButton.OKCancel,
                        new List<string>() { Text.Resources.UID_REMOVE, ResourceSettingHelper.Text("COM_SID_CANCEL") }, Text.Resources.TV_SID_HOTEL_HOMEUI_WANT_TO_REMOVE_THIS_ITEM);
                    confirmRemove.SetButtonHander((btnType) =>
                    {
                        confirmRemove.Dispose();
                        NUI.FocusManager.Instance.SetCurrentFocusView(PageView.pagelist);
                        if (btnType.Equals(ButtonType.OK))
                        {
                            // Passes null as the item and leaves the choice of which entry to drop
                            // to PageView. A toast then confirms the removal.
                            PageView.UpdateLinearViewCurrentData(actionType, null);
                            ShowToastMessage(Text.Resources.COM_REMOVED_SUCCESSFULLY);
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// Returns focus to the page list and disposes the picker. The change is applied only when
        /// the picker was confirmed, an operation is recorded and the index is not negative. For
        /// example, with pending [A, B], a confirmed index of 1 under Add applies B.
        /// </summary>
        private void OnPopupWindowClosed(bool isConfirmed, int iSelectedIndex)
        {
            NUI.FocusManager.Instance.SetCurrentFocusView(PageView.pagelist);
            HidePopupWindow();

            Common.Logger.Debug(string.Format("OnPopupWindowClosed isConfirmed: {0} currentOperation: {1}", isConfirmed, currentOperation));
            if (isConfirmed && !currentOperation.Equals(Operations.None) && iSelectedIndex >= 0)
            {
                PageView.UpdateLinearViewCurrentData(currentOperation, lstPendingSettingItems[iSelectedIndex]);
            }
        }
        /// <summary>
        /// Unsubscribes before disposing so the disposed picker cannot call OnPopupWindowClosed
        /// again.
        /// </summary>
        private void HidePopupWindow()
        {
            if (currentView != null)
            {
                currentView.PopupWindowClosed -= OnPopupWindowClosed;
                currentView.Dispose();
            }
        }

        /// <summary>
        /// Detaches the message port, timer and key handlers before disposing the views, disposing
        /// children before their containing layouts and the root layout last.
        /// </summary>
        public void Deinitialize()
        {
            Common.Logger.Debug("QuickEditorApp.Deinitialize()");

            SettingMessagePortHandler.Instance.UnregisterEventHandler(new SettingMessagePortHandler.ChangeSettingDataHandler(OnSettingsDataChanged));

            if (toastPopup != null)
            {
                NUI.Window.Instance.GetDefaultLayer().Remove(toastPopup);
                toastPopup.Dispose();
                toastPopup = null;
            }

            // The timer is stopped and unhooked before anything else could use it, because its
            // tick handler calls toastPopup, which is disposed just above.
            if (toastTimer != null)
            {
                toastTimer.Tick -= OnToastTimerTick;
                toastTimer.Stop();
                toastTimer.Dispose();
                toastTimer = null;
            }


            //Buttons
            if (btnCancel != null)
            {
                btnCancel.KeyEvent -= OnButtonKeyHandler;
                QuickSettingUtil.DisposeAndErase(ref btnCancel);
            }

            if (btnSave != null)
            {
                btnSave.KeyEvent -= OnButtonKeyHandler;
                QuickSettingUtil.DisposeAndErase(ref btnSave);
            }

            if (btnReset != null)
            {
                btnReset.KeyEvent -= OnButtonKeyHandler;
                QuickSettingUtil.DisposeAndErase(ref btnReset);
            }

            // The button row is disposed only after its three buttons, followed by the description
            // and the remaining layouts.
            buttonLayout.KeyEvent -= OnKeyPressedButtonLayer;
            QuickSettingUtil.DisposeAndErase(ref buttonLayout);
            QuickSettingUtil.DisposeAndErase(ref descriptionText);
            
            QuickSettingUtil.DisposeAndErase(ref layout_1_1_1_1);
            QuickSettingUtil.DisposeAndErase(ref layout_1_1_2_1);
            QuickSettingUtil.DisposeAndErase(ref layout_1_1_1_2);

            NUI.Window.Instance.KeyEvent -= OnKeyEvent;

            if (rootLayout != null)
            {
                NUI.Window.Instance.GetDefaultLayer().Remove(rootLayout);
                rootLayout.Dispose();
                rootLayout = null;
            }
        }

        /// <summary>
        /// On key-down of Back or Exit, the app exits at once, without the discard confirmation
        /// that the Cancel button shows.
        /// </summary>
        private void OnKeyEvent(object sender, global::Tizen.NUI.Window.KeyEventArgs e)
        {
            if (e.Key.State.Equals(NUI.Key.StateType.Down))
            {
                Common.Logger.Debug("QuickEditorApp.OnKeyEvent Pressed Key: " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName.Equals("XF86Back") || e.Key.KeyPressedName.Equals("XF86Exit"))
                {
                    Tizen.Applications.Application app = Tizen.Applications.Application.Current;
                    app.Exit();
                }
            }
        }

        /// <summary>
        /// Dispatches replies from the settings message port. DefaultSettings is only stored,
        /// CurrentSettings builds the preview and takes focus, and SaveSettings reports success or
        /// failure with a toast. Other event types are ignored.
        /// </summary>
        void OnSettingsDataChanged(SettingMessagePortHandler.EventTypes eventType, string strJsonData)
        {
            Common.Logger.Info(string.Format("Event Type: {0}", eventType));

            switch (eventType)
            {
                case SettingMessagePortHandler.EventTypes.DefaultSettings:
                    //Getting Default values
                    lstDefaultSettingItems = JsonToSettingsConverter.GenerateDataList(strJsonData);
                    break;
                case SettingMessagePortHandler.EventTypes.CurrentSettings:
                    //Getting Saved values
                    List<Model.QuickSettingItemData> lstCurSettingItems = JsonToSettingsConverter.GenerateDataList(strJsonData);
                    CreatePreviewArea(lstCurSettingItems);
                    break;
                case SettingMessagePortHandler.EventTypes.SaveSettings:
                    // Failure is signalled only by the exact text "Failed". Any other payload
                    // counts as a successful save.
                    if (strJsonData.Equals("Failed"))
                    {
                        ShowToastMessage("Unable to Save properly.");
                    }
                    else
                    {
                        // The flag is set before the toast starts, so the toast's timer tick exits
                        // the app once the success message has been shown.
                        isSaveMode = true;
                        ShowToastMessage(Text.Resources.TV_SID_HOTEL_SAVED_SUCCESSFULLY);
                        KPIUtil.SendKPI(KPIUtil.KPIEvents.Save);
                    }
                    break;
            }
        }

        /// <summary>
        /// Rebuilds lstPendingSettingItems as the defaults whose ClassId is absent from the
        /// preview, keeping the defaults' order. For example, defaults [A, B, C] and a preview
        /// holding [B] give [A, C].
        /// </summary>
        void GetLinearViewPendingData()
        {
            lstPendingSettingItems = new List<Model.QuickSettingItemData>();
            List<Model.QuickSettingItemData> lstLinearData = PageView.GetLinearViewCurrentData();
            foreach (Model.QuickSettingItemData defaultData in lstDefaultSettingItems)
            {
                if (!(lstLinearData.Any(x => x.ClassId.Equals(defaultData.ClassId))))
                {
                    lstPendingSettingItems.Add(defaultData);
                }
            }
        }

        /// <summary>
        /// Shows the message and stops the window from accepting focus, which keeps keys away while
        /// the toast is visible. A second call while the toast is showing restarts the full 2000 ms
        /// count; a call at 1500 ms hides the toast at about 3500 ms.
        /// </summary>
        public void ShowToastMessage(string strMessage)
        {
            toastPopup.MessageText = strMessage;
            toastPopup.Show();
            Common.Logger.Debug("Don't receive key events.");
            NUI.Window.Instance.SetAcceptFocus(false);
            if (toastTimer == null)
            {
                Common.Logger.Debug(string.Format("Create toastTimer: {0} {1}", iToastTimeout, global::System.DateTime.Now.ToLongTimeString()));

                toastTimer = new Timer(iToastTimeout);
                toastTimer.Tick += OnToastTimerTick;
            }
            else
            {
                toastTimer.Stop();
            }
            Common.Logger.Debug("Starting toastTimer: " + global::System.DateTime.Now.ToLongTimeString());
            toastTimer.Start();
        }

        /// <summary>
        /// Returning false makes the NUI Timer fire only once per Start. After a successful save
        /// the app exits. Otherwise the toast is hidden, and the window accepts focus again and is
        /// reactivated.
        /// </summary>
        private bool OnToastTimerTick(object source, Timer.TickEventArgs e)
        {
            Common.Logger.Debug("OnToastTimerTick: " + global::System.DateTime.Now.ToLongTimeString());

            if (isSaveMode)
            {
                Tizen.Applications.Application.Current.Exit();
            }
            else
            {
                toastPopup.Hide();
                Common.Logger.Debug("Toast hiden, now receive key events.");
                NUI.Window.Instance.SetAcceptFocus(true);
                NUI.Window.Instance.Activate();
            }
            // Cleared on every tick, so only the toast that follows a successful save ends the
            // app.
            isSaveMode = false;
            return false;
        }
    }
}
