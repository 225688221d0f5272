/*
 * Shows a right-side popup listing the saved presets with tick boxes and deletes the ticked ones
 * after a confirmation popup. The constructor registers the card preset, sets up the title,
 * message and two buttons, then builds a custom area: a caption plus a ListV fed by
 * DeleteListBridge. Ticking a card toggles its state in the bridge, and whether anything is ticked
 * enables or disables the Delete button. Delete opens DeleteConfirmPopup; confirming removes the
 * ticked entries through PresetSaver and reports the outcome through OnPopupHide, while Cancel and
 * the Back key report false. Destroy unhooks the handlers and disposes the owned views, and the
 * finalizer calls it too.
 */
using MultiViewSetupApp.Utils;
using System.Collections.Generic;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    class DeleteListSelectPopup : PopupRight
    {
        /// <summary>
        /// The argument is true when the ticked presets were removed and false when the popup
        /// closes without deleting.
        /// </summary>
        public delegate void onPopupHide(bool deleted);

        /// <summary>
        /// An empty default handler lets OnPopupHide be raised without a null check.
        /// </summary>
        public event onPopupHide OnPopupHide = (deleted) =>
        {
        };

        private Layout customLayoutTitle = null;
        private TextBox customLayoutTextBox = null;

        private DeleteListBridge deleteItemListBridge = null;
        private ListV deleteItemListV = null;
        private Layout customLayout = null;
        private DeleteConfirmPopup confirmPopup = null;
        private ButtonBase deleteButton = null;
        /// <summary>
        /// Mirrors whether the bridge has any ticked item and starts false, so Delete is disabled
        /// until something is ticked.
        /// </summary>
        private bool DeleteButtonEnabled;

        /// <summary>
        /// The button texts are kept in fields because OnButtonEvent identifies the pressed button
        /// by comparing its text with them.
        /// </summary>
        private string DeleteButtonText = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.COM_SID_DELETE;
        private string CancelButtonText = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.COM_SID_CANCEL_KR_DIVX;
        private bool isPlayedFullTTS = false;

        public DeleteListSelectPopup() : base("P_PopupLargeRight_01")
        {
            FSLogger.Error("DeleteListSelectPopupView", ".ctor");
            DeleteButtonEnabled = false;

            // The card preset is registered under the name the bridge uses when it creates cards,
            // before the list is built. InitializeButton runs before InitializeCustomUI because
            // that method ends with UpdateButton, which needs deleteButton.
            InitializePreset();
            InitializePopup();
            InitializeButton();
            InitializeCustomUI();

            KeyEvent += OnKeyEvent;
            ButtonEvent += OnButtonEvent;

            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;
        }

        ~DeleteListSelectPopup()
        {
            FSLogger.Error("DeleteListSelectPopup Destruct");
            Destroy();
        }

        private void InitializePreset()
        {
            PresetManager.RegisterPreset("C_DeleteItemCard", typeof(DeleteItemCardPreset));
        }

        private void InitializePopup()
        {
            FSLogger.Error("InitializePopup");
            Name = "NewDeletePopup";
            UnitSize = new UnitSize(161, 107);
            TitleText = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.COM_SID_DELETE;
            MessageText = string.Format(Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_UV_REACHED_MAX_MORE_DEL_FROM_SAVED,
                Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE);

            //Let the naviframe can get key events started from pop-up initial state
            Focusable = true;
        }

        private void InitializeButton()
        {
            FSLogger.Error("InitializeButton");
            ButtonCount = 2;
            SetButtonText(0, DeleteButtonText);
            SetButtonText(1, CancelButtonText);

            // The element named "Button1" is kept as deleteButton; if it is not a ButtonBase, the
            // field stays null and UpdateButton does nothing.
            if ((GetElement("Button1") as ButtonBase) is ButtonBase button)
            {
                deleteButton = button;
            }
        }

        /// <summary>
        /// While nothing is ticked, the Delete button is greyed and also unfocusable, so key
        /// navigation cannot land on it.
        /// </summary>
        public void UpdateButton()
        {
            if (deleteButton != null)
            {
                deleteButton.Disabled = (DeleteButtonEnabled == false);
                deleteButton.Focusable = DeleteButtonEnabled;
            }
        }

        private void InitializeCustomUI()
        {
            FSLogger.Error("InitializeCustomUI");

            customLayoutTitle = new Layout(LayoutTypes.VERTICAL)
            {
                Name = "customLayoutTextBox",
                UnitSizeHeight = 13
            };
            customLayoutTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            customLayoutTitle.LayoutParam.Align = Aligns.BOTTOM;

            customLayoutTextBox = new TextBox(@"C_TextBoxMultiLine_01")
            {
                Name = "customLayoutTextBox",
                UnitSizeHeight = 10,
                UnitPadding = new Extents(4, 4, 0, 0),
                OverflowOption = 2,
                PointSize = Constant.T24,
                Text = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MULTIVIEW_CAJAN_SELECT_ITEM_DEL,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin
            };
            customLayoutTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            customLayoutTextBox.UpdateLayout();
            customLayoutTitle.Add(customLayoutTextBox);

            deleteItemListV = new ListV(@"P_ListV_01")
            {
                Name = "deleteItemListV",
                UnitSizeHeight = 39,
                PressFeedbackEnabled = true,
                Focusable = true,
                BounceBackEnabled = false,
                RowGap = 2,
                Padding = new Extents(5, 5, 0, 1),
                ScrollBarEnable = false
            };
            deleteItemListV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            deleteItemListV.UpdateLayout();

            // The bridge takes its snapshot of the saved list here, so the list shows the presets
            // as they were when the popup opened.
            deleteItemListBridge = new DeleteListBridge();
            deleteItemListV.SetBridge(deleteItemListBridge);
            // Initial focus goes to the first item of the single group.
            deleteItemListV.SetFocusTo(0, 0);
            deleteItemListV.ListEvent += OnListEvent;
            deleteItemListV.ItemClickEvent += OnItemClicked;
            deleteItemListV.UpdateLayout();

            customLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.VERTICAL)
            {
                Name = "CustomLayout",
                UnitSizeHeight = 52// listview height + 13
            };
            customLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            customLayout.LayoutParam.ItemGap = 0;
            customLayout.LayoutParam.Align = Aligns.CENTER;

            customLayout.Add(customLayoutTitle);
            customLayout.Add(deleteItemListV);

            customLayout.UpdateLayout();

            AddToCustom(customLayout);
            // Matches the 52-unit height of customLayout: the 13-unit caption plus the 39-unit
            // list.
            CustomHeight = 52;

            UpdateButton();

            this.UpdateLayout();
        }

        private void OnChangeRotationState(RotationState CurrentStateSensorAPI)
        {
            UpdateListUI();
        }
        private void UpdateListUI()
        {
            FSLogger.Error("UpdateListUI");
            // Removing and restoring focus on the focused item refreshes its focus display after a
            // rotation change; if that item has no loaded view, nothing happens.
            deleteItemListV.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            Component view = deleteItemListV.GetLoadedItemView(groupIndex, itemIndex);
            view?.KillFocus();
            view?.SetFocus();
        }

        /// <summary>
        /// Re-reads the saved list and collects the entries at the ticked indexes, then removes
        /// them in one RemoveDataFromFile call and shows a success toast. The indexes come from the
        /// bridge's snapshot, so they match only while the save list keeps its order. Returns false
        /// only when the save list cannot be loaded, and in that case no removal is attempted.
        /// </summary>
        private bool m_delete()
        {
            List<MMOSaveData> usedSaveList = new List<MMOSaveData>();
            List<MMOSaveData> tempSavedList = Singleton<PresetSaver>.GetInstance().GetSaveList();

            if (tempSavedList != null)
            {
                // Ticked items are taken from the bridge's tick states, whether or not their views
                // are loaded.
                for (int i = 0; i < deleteItemListBridge.GetItemCount(0); i++)
                {
                    if (deleteItemListBridge.IsCheckedItem(i) && tempSavedList[i] != null)
                    {
                        FSLogger.Error(string.Format("DeleteGridItem [ItemIndex] : {0}", i));
                        usedSaveList.Add(tempSavedList[i]);
                    }
                }
                Singleton<PresetSaver>.GetInstance().RemoveDataFromFile(usedSaveList);
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.COM_TV_SID_DELETED_SUCCESSFULLY_KR_ED, 3);
                return true;
            }
            else
            {
                FSLogger.Error("SavedDataList load fail.");
                return false;
            }
        }

        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            FSLogger.Error(string.Format("OnListEvent {0} : {1} : {2} : {3}", sender,
                e.EventType, e.param[1], e.param[3]));
            // e.param[3] is used as the item index and negative values are ignored; the sign of
            // e.param[1] decides the withGuide argument passed to NotifyTTS.
            if (e.param[3] >= 0)
            {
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

        private void OnItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.Error(string.Format("ItemClicked {0} : {1}!", sender, e.ItemIndex));
            if (e.ItemView is DeleteItemCard target)
            {
                FSLogger.Error(target.Name + " is clicked !");
                // The bridge is the source of the tick state; the card is drawn with the toggled
                // value the bridge returns. The Delete button state is then recomputed from all
                // ticks, not just this one.
                target.SetChecked(deleteItemListBridge.ItemClicked(e.ItemIndex));
                target.UpdateLayout();
                DeleteButtonEnabled = deleteItemListBridge.HasCheckedItem();
                UpdateButton();
                deleteItemListBridge.NotifyTTS(false, e.ItemIndex);
            }
            else
            {
                FSLogger.Error("something wrong");
            }
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            if (e.EventType == PopupBase.EventTypes.BUTTON_CLICKED)
            {
                FSLogger.Error(string.Format("ButtonClicked Index : {0}, e : {1}",
                    e.ButtonIndex, e));
                // Buttons are matched by their text rather than by index, so a click on a button
                // with any other text falls into the invalid case.
                var ButtonText = GetButtonText(e.ButtonIndex);
                if (ButtonText == DeleteButtonText)
                {
                    // Each enabled Delete press creates a new confirm popup, and OnConfrim is its
                    // only completion handler.
                    if (DeleteButtonEnabled == true)
                    {
                        FSLogger.Error("DeleteConfirmPopup show");
                        confirmPopup = new DeleteConfirmPopup();
                        confirmPopup.OnCompleted += OnConfrim;
                        confirmPopup.ShowPopup();
                    }
                    FSLogger.Error("DeleteButton Disabled!!");
                }
                else if (ButtonText == CancelButtonText)
                {
                    OnPopupHide(false);
                }
                else
                {
                    FSLogger.Error("Invalid case");
                }
            }

            if (e.EventType == PopupBase.EventTypes.DISMISS)
            {
                if (isPlayedFullTTS == true)
                {
                }
            }
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Error(string.Format("OnKeyEvent({0}) [Current]:{1} [KeyPressedName]:{2}", e.Key.State,
                FocusManager.Instance.GetCurrentFocusView()?.Name, e.Key.KeyPressedName));
            if (e.Key.State == Key.StateType.Down)
            {
                // The Right key moves button focus to Delete (index 0) when it is enabled,
                // otherwise to Cancel (index 1), because a disabled Delete button cannot take
                // focus.
                if (e.Key.KeyPressedName == "Right")
                {
                    if (DeleteButtonEnabled == true)
                    {
                        FocusedButtonIndex = 0;
                    }
                    else
                    {
                        FocusedButtonIndex = 1;
                    }
                }
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    OnPopupHide(false);
                }
            }
            // Always returns false, leaving the key unconsumed for other handlers.
            return false;
        }

        private void OnConfrim(bool delete)
        {
            FSLogger.Error(string.Format("onConfrim {0}", delete));
            // The confirm popup is unhooked, hidden and disposed before any deletion, so a later
            // completion cannot re-enter this handler.
            if (confirmPopup != null)
            {
                confirmPopup.OnCompleted -= OnConfrim;
                confirmPopup.HidePopup();
                confirmPopup.Dispose();
                confirmPopup = null;
            }
            if (delete == true)
            {
                // The popup closes with the result of m_delete: true after removal, false if the
                // save list could not be loaded.
                OnPopupHide(m_delete());
            }
            else
            {
                // When the deletion is declined, focus returns to the Delete button at index 0.
                FocusedButtonIndex = 0;
            }
        }

        private void NotifyTTSFullText()
        {
            // Only sets the flag that the DISMISS branch in OnButtonEvent tests.
            isPlayedFullTTS = true;
        }

        /// <summary>
        /// Event handlers are removed first, so no list, key, button or rotation callback reaches
        /// views that are being disposed. The bridge is then disposed, which frees only its
        /// measuring card. The list's Padding and the caption's UnitPadding Extents are disposed
        /// explicitly before their owners.
        /// </summary>
        public void Destroy()
        {
            KeyEvent -= OnKeyEvent;
            ButtonEvent -= OnButtonEvent;
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnChangeRotationState;
            if (deleteItemListV != null)
            {
                deleteItemListV.ItemClickEvent -= OnItemClicked;
                deleteItemListV.ListEvent -= OnListEvent;
                deleteItemListV.Padding?.Dispose();
            }
            if (deleteItemListBridge != null)
            {
                deleteItemListBridge.Dispose();
                deleteItemListBridge = null;
            }
            if (confirmPopup != null)
            {
                confirmPopup.OnCompleted -= OnConfrim;
                confirmPopup.Dispose();
            }
            customLayoutTextBox?.UnitPadding?.Dispose();
            EraseUtil.DisposeAndErase(ref customLayoutTextBox);
            EraseUtil.DisposeAndErase(ref deleteItemListV);
            EraseUtil.DisposeAndErase(ref customLayout);
        }
    }
}
