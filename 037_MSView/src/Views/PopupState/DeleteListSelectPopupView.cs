/*
 * Builds a right-side popup that lists the entries returned by SaveControl.GetSavedList and lets
 * the user tick entries to delete. The constructor reads the saved list and the auto-save flag
 * once, then sets the texts, then the buttons, then the custom list area. DeleteListBridge keeps
 * the check state of each row, and the Delete button is enabled only while at least one row is
 * checked. Delete opens DeleteConfirmPopupView, and a confirmed delete removes the checked entries
 * and raises OnPopupHide with SaveAndExit. The Exit-only and Cancel buttons and the Back and Exit
 * keys raise OnPopupHide directly, and the owner must call Destroy to unhook the handlers.
 */
using System.Collections.Generic;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

using NUI = Tizen.NUI;

using StringResource = MSView.TextResource.TextResource;
using MSView.Utils;
using System;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using MSView.Controls.Layout;
using MSView.Controls.Voice;

namespace MSView.Views.PopupState
{
    /// <summary>
    /// Never hides itself: every way of closing is reported through OnPopupHide, and the owner
    /// decides what happens next.
    /// </summary>
    class DeleteListSelectPopupView : PopupRight
    {
        private Layout customLayoutTitle = null;
        private TextBox customLayoutTextBox = null;
        private TextTileSingleLine customLayoutAutoSaveGuide = null;
        private Divider customLayoutAutoSaveDivider = null;
        private DeleteListBridge deleteItemListBridge = null;
        private ListV deleteItemListV = null;
        private Layout customLayout = null;

        /// <summary>
        /// Read once in the constructor, so later changes in SaveControl are not picked up. It
        /// picks the title and message, chooses between three and two buttons, and decides whether
        /// the divider and checkbox row are added.
        /// </summary>
        private bool autoSaveEnabled;
        /// <summary>
        /// Starts false, so Delete stays disabled until a row is checked. OnKeyEvent also uses it
        /// to choose which button Right focuses.
        /// </summary>
        private bool DeleteButtonEnabled;
        private DeleteConfirmPopupView confirmPopup = null;

        private ButtonBase deleteButton = null;

        /// <summary>
        /// These strings label the buttons and also identify the clicked button in OnButtonEvent,
        /// because indexes shift between layouts. For example, Cancel is index 2 with auto-save and
        /// index 1 without.
        /// </summary>
        private string ExitOnlyButtonText = StringResource.Resources.TV_SID_MULTIVIEW_CAOCT_EXIT_ONLY;
        private string DeleteButtonText = StringResource.Resources.COM_SID_DELETE;
        private string CancelButtonText = StringResource.Resources.COM_SID_CANCEL;

        public delegate void onPopupHide(PopupHideEvent with, string name = "");
        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event onPopupHide OnPopupHide = (with, name) => { };

        /// <summary>
        /// False until the first button focus change, which reads out the title and message. After
        /// that, only the focused button's text is read.
        /// </summary>
        private bool isPlayedFullTTS = false;
        List<MMOSaveData> savedDataList = null;
        public DeleteListSelectPopupView() : base("P_PopupLargeRight_01")
        {
            FSLogger.Error(nameof(DeleteListSelectPopupView));
            savedDataList = Singleton<SaveControl>.GetInstance().GetSavedList();
            autoSaveEnabled = Singleton<SaveControl>.GetInstance().IsAutoSaveEnabled();

            DeleteButtonEnabled = false;

            // InitializeButton must run before InitializeCustomUI, which ends with UpdateButton
            // and needs deleteButton to already be set.
            InitializePopup();
            InitializeButton();
            InitializeCustomUI();


            KeyEvent += OnKeyEvent;
            ButtonEvent += OnButtonEvent;
        }

        /// <summary>
        /// Only logs. Handlers and child views are released in Destroy.
        /// </summary>
        ~DeleteListSelectPopupView()
        {
            FSLogger.Error("DeleteListSelectPopup Destruct");
        }


        private void InitializePopup()
        {
            this.Name = "NewDeletePopup";
            UnitSize = new UnitSize(161, 107);
            if (autoSaveEnabled)
            {
                TitleText = StringResource.Resources.TV_SID_MULTIVIEW_CAOCT_AUTO_SAVE;
                MessageText = StringResource.Resources.TV_SID_MULTIVIEW_CAOCT_AUTO_SAVE_FAIELD_NEW;
            }
            else
            {
                TitleText = StringResource.Resources.TV_SID_MULTIVIEW_CAOCT_CANNOT_SAVE;
                MessageText = StringResource.Resources.TV_SID_MULTIVIEW_CAOCT_REACHED_MAX_ITEM_NEW;
            }
            Focusable = true;
        }

        private void InitializeButton()
        {
            // With auto-save there are three buttons (Delete, Exit only, Cancel); without it there
            // are two (Delete, Cancel).
            if (autoSaveEnabled)
            {
                ButtonCount = 3;
                SetButtonText(0, DeleteButtonText);
                SetButtonText(1, ExitOnlyButtonText);
                SetButtonText(2, CancelButtonText);

            }
            else
            {
                ButtonCount = 2;
                SetButtonText(0, DeleteButtonText);
                SetButtonText(1, CancelButtonText);

            }

            // If no element named "Button1" is found, deleteButton stays null and UpdateButton
            // changes nothing.
            ButtonBase button1 = GetElement("Button1") as ButtonBase;
            if (button1 != null)
            {
                deleteButton = button1;

            }
        }

        /// <summary>
        /// Clears Focusable along with setting Disabled, so focus navigation skips Delete while
        /// nothing is checked.
        /// </summary>
        public void UpdateButton()
        {
            if (deleteButton != null)
            {
                deleteButton.Disabled = !DeleteButtonEnabled;
                deleteButton.Focusable = DeleteButtonEnabled;
            }
        }

        /// <summary>
        /// Stacks the guide-text row, the list and, when auto-save is on, a divider and checkbox
        /// row into one column. The column is 62 units high and is placed in the popup's custom
        /// area.
        /// </summary>
        private void InitializeCustomUI()
        {
            //-------------------Custom UI  start--------------------

            //Title **********************************************************************
            customLayoutTitle = new Layout(LayoutTypes.Linear)
            {
                Name = "customLayoutTextBox",
                UnitSizeHeight = 8,
            };
            customLayoutTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customLayoutTitle.LayoutParam.Align = Aligns.Full;

            //Guide Text
            customLayoutTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "customLayoutTextBox",
                UnitSizeHeight = 5,
                UnitPadding = new NUI.Extents(4, 4, 0, 0),
                OverflowOption = TextBox.Overflow.OverflowSingleLineMarquee,
                PointSize = Constant.T24,
                Text = StringResource.Resources.TV_SID_MULTIVIEW_CAJAN_SELECT_ITEM_DEL,
                HorizontalAlign = NUI.HorizontalAlignment.Begin,
            };
            customLayoutTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customLayoutTextBox.UpdateLayout();
            customLayoutTitle.Add(customLayoutTextBox);
            //Title end
            //List Contents **********************************************************************

            deleteItemListV = new ListV("P_ListV_01")
            {
                Name = "deleteItemListV",
                UnitSizeHeight = 54,
                PressFeedbackEnabled = true,
                Focusable = true,
                BounceBackEnabled = false,
                RowGap = 2,
                Padding = new NUI.Extents(5, 5, 0, 0),
            };
            deleteItemListV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            deleteItemListV.UpdateLayout();

            // The bridge feeds savedDataList to the list and keeps the checked state of each row,
            // which OnItemClicked and OnConfrim query later.
            deleteItemListBridge = new DeleteListBridge(savedDataList);
            deleteItemListV.SetBridge(deleteItemListBridge);
            // Starts focus on the first row, so the first focus change and TTS come from the list.
            deleteItemListV.SetFocusTo(0, 0);

            deleteItemListV.ListEvent += OnListEvent;
            deleteItemListV.ItemClickEvent += OnItemClicked;
            deleteItemListV.UpdateLayout();




            //List contents end

            //AutoSave Item
            customLayoutAutoSaveDivider = new Divider("I_DividerH_Top")
            {
                Name = "customLayoutAutoSaveDivider",
                UnitSizeHeight = 1,
                Opacity = 0.3f,
                Focusable = false,
            };
            customLayoutAutoSaveDivider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customLayoutAutoSaveDivider.UpdateLayout();

            customLayoutAutoSaveGuide = new TextTileSingleLine("C_TextTileSingleLine_01", true)
            {
                Name = "customLayoutAutoSaveGuide",
                UnitSizeHeight = 10,
                MainText = string.Format(StringResource.Resources.TV_SID_MULTIVIEW_MIX_CAOCT_ALWAYS_AUTO_SAVE_EXITING, StringResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE),
                CheckBoxVisibility = true,
                Checked = true,
                Focusable = true,
            };
            TextBox mainText = customLayoutAutoSaveGuide.GetElement("MainText") as TextBox;
            if (mainText != null)
            {
                mainText.HorizontalAlign = NUI.HorizontalAlignment.Begin;
            }
            customLayoutAutoSaveGuide.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customLayoutAutoSaveGuide.GetElement("MainImage")?.Hide();
            customLayoutAutoSaveGuide.GetElement("SubText1")?.Hide();

            // Replaces the initializer's true with the current setting. The row is added only when
            // auto-save is on, so it normally shows checked.
            customLayoutAutoSaveGuide.Checked = Singleton<SaveControl>.GetInstance().IsAutoSaveEnabled();
            customLayoutAutoSaveGuide.UpdateLayout();

            //-------------------Custom UI  end--------------------



            customLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "CustomLayout",
                UnitSizeHeight = 62
            };
            customLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customLayout.LayoutParam.ItemGap = 0;
            customLayout.LayoutParam.Align = Aligns.Top;
            customLayout.Add(customLayoutTitle);
            customLayout.Add(deleteItemListV);

            // Shrinks the list from 54 to 42 units so that title 8 + list 42 + divider 1 +
            // checkbox row 10 = 61 still fits in 62. Without auto-save the parts add up to 8 + 54
            // = 62.
            if (autoSaveEnabled)
            {
                deleteItemListV.UnitSizeHeight = 42;
                customLayout.Add(customLayoutAutoSaveDivider);
                customLayout.Add(customLayoutAutoSaveGuide);
            }
            customLayout.UpdateLayout();

            AddToCustom(customLayout);
            CustomHeight = 62;
            UpdateButton();
            UpdateLayout();

        }

        /// <summary>
        /// Handles FocusChanged only. A negative param[3] is skipped; otherwise param[3] goes to
        /// NotifyTTS as the row, and the flag passed is true when param[1] is negative.
        /// </summary>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            FSLogger.Error($"OnListEvent : {e.EventType} : {e.param[1]} : {e.param[3]}");
            if (e.EventType == ListBase.ListEventType.FocusChanged )
            {
                if (e.param[3] < 0) return;
                if (e.param[1] < 0)
                {
                    deleteItemListBridge.NotifyTTS(true, e.param[3]);
                }
                else
                {
                    deleteItemListBridge.NotifyTTS(false, e.param[3]);
                }
                   
            }

        }
        /// <summary>
        /// Uses the view that currently has focus instead of e.ItemView. The click is ignored
        /// unless that view is a TextTileDoubleLine with non-empty MainText.
        /// </summary>
        private void OnItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.Error($"ItemClicked {sender} : {e.ItemIndex} : {e.ItemView.ToString()} !");
            TextTileDoubleLine focusView = NUI.FocusManager.Instance.GetCurrentFocusView() as TextTileDoubleLine;
            if (focusView != null)
            {
                FSLogger.Error($"{focusView.Name} is clicked !");
                if (focusView.MainText == "")
                {
                    FSLogger.Error("something wrong");
                    return;
                }
                // The bridge toggles the row and returns its new state, which is copied onto the
                // tile.
                focusView.Checked = deleteItemListBridge.ItemClicked(e.ItemIndex);
                focusView.UpdateLayout();
                // Recomputed from every row after each click. Checking one row enables Delete;
                // unchecking the last checked row disables it again and makes it unfocusable.
                DeleteButtonEnabled = deleteItemListBridge.HasCheckedItem();
                UpdateButton();
                deleteItemListBridge.NotifyTTS(false, e.ItemIndex);
            }
            else
            {
                FSLogger.Error("something wrong");
            }
        }

        private void OnButtonEvent(object sender, ButtonEventArgs e)
        {
            if (e.EventType == PopupBase.EventTypes.EventClicked)
            {
                FSLogger.Error($"ButtonClicked Index : {e.ButtonIndex}, e : {e}");
                // Compares the clicked button's text, not its index, so the same handler serves
                // both the two-button and three-button layouts.
                string text = GetButtonText(e.ButtonIndex);

                if (text == DeleteButtonText)
                {
                    if (DeleteButtonEnabled)
                    {
                        FSLogger.Error("DeleteConfirmPopup show");

                        //Handle auto save item toggle
                        if (autoSaveEnabled)
                        {
                            Singleton<SaveControl>.GetInstance().SetAutoSaveValue(customLayoutAutoSaveGuide.Checked);
                        }

                        // The confirm popup reports back through OnConfrim. It is kept in
                        // confirmPopup so Destroy can unhook and dispose it.
                        confirmPopup = new DeleteConfirmPopupView();
                        confirmPopup.OnCompleted += OnConfrim;
                        confirmPopup.Show();
                    }
                    FSLogger.Error("DeleteButton Disabled!!");
                }
                else if (text == ExitOnlyButtonText)
                {
                    OnPopupHide(PopupHideEvent.ExitOnly);
                }
                else if (text == CancelButtonText)
                {
                    OnPopupHide(PopupHideEvent.Cancel);
                }
                else
                {
                    FSLogger.Error("Invalid case");
                }
            }
            // The first button focus change reads the whole popup (title and message); every later
            // change reads only the focused button's text.
            if (e.EventType == PopupBase.EventTypes.EventFocusChanged)
            {
                if (isPlayedFullTTS == true)
                {
                    Singleton<TTSControl>.GetInstance().NotifyButtonFocusChanged(GetButtonText(e.ButtonIndex));
                }
                else
                {
                    Singleton<TTSControl>.GetInstance().NotifyShowDeletePopup(TitleText, MessageText);
                    isPlayedFullTTS = true;
                }
            }
        }
        /// <summary>
        /// Always returns false, so every key still reaches the popup's default handling after
        /// these checks.
        /// </summary>
        private bool OnKeyEvent(object source, NUI.BaseComponents.View.KeyEventArgs e)
        {
            FSLogger.Error($"OnKeyEvent({e.Key.State}) [Current]:{NUI.FocusManager.Instance.GetCurrentFocusView()?.Name} [KeyPressedName]:{e.Key.KeyPressedName}");

            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    // Right moves focus to the button row: to Delete (index 0) when enabled,
                    // otherwise to index 1, which is Exit only with auto-save and Cancel without.
                    case NUI.DALIKeys.Right:
                        if (DeleteButtonEnabled)
                        {
                            FocusedButtonIndex = 0;
                        }
                        else
                        {
                            FocusedButtonIndex = 1;
                        }
                        break;
                    case NUI.DALIKeys.XF86Back:
                        OnPopupHide(PopupHideEvent.Cancel);
                        break;
                    case NUI.DALIKeys.XF86Exit:
                        OnPopupHide(PopupHideEvent.ExitOnly);
                        break;
                    default:
                        break;
                }
            }
            // Return is handled on key-up. When focus is on the checkbox row, found by comparing
            // names, the row's checked state is flipped and redrawn.
            if (e.Key.State == Tizen.NUI.Key.StateType.Up)
            {
                if (e.Key.KeyPressedName == NUI.DALIKeys.Return)
                {
                    if (NUI.FocusManager.Instance.GetCurrentFocusView()?.Name == customLayoutAutoSaveGuide.Name)
                    {
                        customLayoutAutoSaveGuide.Checked = !customLayoutAutoSaveGuide.Checked;
                        customLayoutAutoSaveGuide.UpdateLayout();
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Called by the confirm popup. True deletes the entries at the bridge's checked indexes
        /// and reports SaveAndExit; false puts focus back on button 0, which is Delete.
        /// </summary>
        private void OnConfrim(bool delete)
        {
            FSLogger.Error($"onConfrim {delete}");

            if (delete)
            {
                Singleton<SaveControl>.GetInstance().DeleteSavedData(deleteItemListBridge.GetCheckedItemIndex());
                OnPopupHide(PopupHideEvent.SaveAndExit);
            }
            else
            {
                FocusedButtonIndex = 0;
            }
        }

        /// <summary>
        /// Unhooks every handler before disposal so that no callbacks reach disposed views. Called
        /// by the owner on the UI thread, not from the finalizer.
        /// </summary>
        public void Destroy()
        {
            KeyEvent -= OnKeyEvent;
            ButtonEvent -= OnButtonEvent;
            if (deleteItemListV != null)
            {
                deleteItemListV.ItemClickEvent -= OnItemClicked;
                deleteItemListV.ListEvent -= OnListEvent;
                // The list's Padding extents are disposed while the list still exists, before
                // DisposeAndErase releases the list itself.
                deleteItemListV.Padding?.Dispose();
            }
            if (deleteItemListBridge != null)
            {
                deleteItemListBridge.Dispose();
                // Set to null so a second Destroy call skips the bridge.
                deleteItemListBridge = null;
            }
            if (confirmPopup != null)
            {
                confirmPopup.OnCompleted -= OnConfrim;
                confirmPopup.Dispose();
            }
            // The text box's padding extents are disposed first, because after DisposeAndErase the
            // field no longer references the text box.
            customLayoutTextBox?.UnitPadding?.Dispose();
            EraseUtil.DisposeAndErase(ref customLayoutTextBox);
            EraseUtil.DisposeAndErase(ref customLayoutAutoSaveGuide);
            EraseUtil.DisposeAndErase(ref deleteItemListV);
            EraseUtil.DisposeAndErase(ref customLayout);

        }

    }
}
