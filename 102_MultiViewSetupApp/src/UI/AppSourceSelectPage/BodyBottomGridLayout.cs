/*
 * Builds the bottom part of the app and source selection page: a text header above a horizontal
 * grid whose items come from BottomGridHBridge. It listens to the page context for context and
 * focus changes, and to the rotation control for orientation changes. It reacts by resetting the
 * bridge data, resizing the grid and moving focus. Item clicks are passed to the page context's
 * SelectItem. Clicks on already selected or unselectable items are ignored, and mobile items first
 * open a MobileSelectView popup unless the B2B option is on. focusedIndex is the shared cursor
 * that the focus, click, list and speech handlers all read and update.
 */
using MultiViewSetupApp.Controls;
using MultiViewSetupApp.Utils;
using Tizen.TV.ContextAware;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using MultiScreen.Controls;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;
using TextResources = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    internal class BodyBottomGridLayout : Layout
    {
        private BottomGridTextLayout gridText;
        private BottomGridH gridH;
        private BottomGridHBridge gridHBridge;
        /// <summary>
        /// Created on the first mobile item click and disposed and set to null whenever it closes,
        /// so null means no popup is open.
        /// </summary>
        private MobileSelectView mobileSelectPopup = null;

        /// <summary>
        /// Index of the item last focused or clicked. It is reused to restore focus after rotation,
        /// after a cancelled mobile selection, or when focus moves back into the grid.
        /// </summary>
        private int focusedIndex = 0;

        /// <summary>
        /// Title from the last focus change. When it is set, focus entering the grid goes to the
        /// item with this title instead of focusedIndex.
        /// </summary>
        private string title = null;

        public BodyBottomGridLayout() : base(LayoutTypes.Basic)
        {
            Name = "BodyBottomGridLayout";

            // The children are built before the singleton events are hooked, because
            // OnChangeRotationState uses gridH and gridHBridge without null checks.
            Initialize();
            this.UpdateLayout();

            Singleton<AppSourceSelectPageContext>.GetInstance().OnContextChange += OnContextChanged;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnFocusChange += OnFocusChange;
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;
        }

        /// <summary>
        /// Unsubscribes from the singleton events, which outlive this layout, before disposing the
        /// popup and the child views.
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            Singleton<AppSourceSelectPageContext>.GetInstance().OnContextChange -= OnContextChanged;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnFocusChange -= OnFocusChange;
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnChangeRotationState;

            if (gridH != null)
            {
                gridH.ItemClickEvent -= OnItemClickEvent;
                gridH.ListEvent -= OnListEvent;
            }
            mobileSelectPopup?.Dispose();

            EraseUtil.DisposeAndErase(ref gridText);
            EraseUtil.DisposeAndErase(ref gridH);

            base.Dispose(type);
        }

        private void Initialize()
        {
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.Bottom;
            LayoutParam.ItemGap = 0;

            gridText = new BottomGridTextLayout();
            gridH = new BottomGridH("P_GridH_01");
            gridHBridge = new BottomGridHBridge();

            // The bridge is attached before the grid is added and laid out, because the grid asks
            // it for the group count, the item count and the item views.
            gridH.SetBridge(gridHBridge);

            gridH.ItemClickEvent += OnItemClickEvent;
            gridH.ListEvent += OnListEvent;

            Add(gridText);
            Add(gridH);

            // Sets the first unit width from the current rotation, so the grid is sized correctly
            // before any rotation event arrives.
            UpdateGridLayout(Singleton<AutoRotationControl>.GetInstance().GetRotationState());
        }

        /// <summary>
        /// After a rotation the bridge reloads its list and recomputes its padding count. Focus is
        /// then restored only if this layout is visible and the current page is an
        /// AppSourceSelectPage.
        /// </summary>
        private void OnChangeRotationState(RotationState CurrentStateSensorAPI)
        {
            UpdateGridLayout(CurrentStateSensorAPI);

            gridHBridge.UpdateOrientation();

            var page = Singleton<PageControl>.GetInstance().GetCurrentPage() as AppSourceSelectPage;
            if (page != null && Visibility == true)
            {
                SetFocus(focusedIndex);
            }
        }

        private void UpdateGridLayout(RotationState rotationState)
        {
            FSLogger.Error($"UpdateGridLayout {rotationState}");

            // Portrait uses the grid's minimum unit width of 119 and landscape uses its maximum of
            // 219. These match the range set in BottomGridH and the widths BottomGridHBridge uses
            // to count its slots.
            if (rotationState == RotationState.Portrait)
            {
                gridH.UnitSizeWidth = 119;
            }
            else
            {
                gridH.UnitSizeWidth = 219;
            }

            gridH.UpdateLayout();
        }

        /// <summary>
        /// Joins the header text, the item count with the items string, and the focused item's
        /// title. The count comes from the real item list, not the padded grid count.
        /// </summary>
        public string GetFirstEnterTTSText()
        {
            string firstEnterText = gridText.GetText() + ", ";
            firstEnterText += $"{gridHBridge.GetItemDataCount()}, {TextResources.Resources.COM_LFD_SID_ITEMS_S}";
            firstEnterText += gridHBridge.GetItemName(focusedIndex);

            return firstEnterText;
        }

        /// <summary>
        /// Always focuses within group 0, because the bridge reports a single group, and then
        /// speaks the newly focused item.
        /// </summary>
        private void SetFocus(int index)
        {
            FSLogger.Error($"SetFocus {index}");
            this.focusedIndex = index;

            gridH.SetFocusTo(0, focusedIndex);
            PlayTTSCurrentItem(focusedIndex);
        }

        private void PlayTTSCurrentItem(int index)
        {
            var text = gridHBridge.GetItemName(index);

            // GetItemName returns an empty string for indexes past the list, but a null title can
            // still come through, so it is replaced before speaking.
            if (text == null)
            {
                text = "";
            }

            Singleton<TTSWraper>.GetInstance().Play(text, TTSWraper.ContentPosition.Total); 
        }
        
        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.Error($"OnItemClickEvent {e.ItemView.Name}, {e.ItemIndex}");

            // Any open mobile popup is closed first, so each click starts with no popup showing.
            if (mobileSelectPopup != null && mobileSelectPopup.IsVisibility())
            {
                mobileSelectPopup.Hide();
                mobileSelectPopup.Dispose();
                mobileSelectPopup = null;
            }

            {
                // The clicked index is kept even when the click is ignored below, so later focus
                // restores return to this item.
                this.focusedIndex = e.ItemIndex;

                var item = e.ItemView as BottomGridHItem;
                if (item != null)
                {
                    FSLogger.Error($"OnItemClickEvent[{e.ItemIndex}] {e.ItemView.Name} : {item.itemData.title}");

                    if (Singleton<AppSourceSelectPageContext>.GetInstance().IsAlreadySelectedItem(item.itemData) == true)
                    {
                        FSLogger.Error("Item is already selected, so ignore click event.");
                        return; // selected item is the same. so ignore.
                    }

                    if(item.itemData.Selectable == false)
                    {
                        FSLogger.Error("this item is not selectable. so ignore click event.");
                        return;
                    }

                    // When the B2B option is off, a mobile item is not selected directly: the
                    // popup asks for a device and OnMobileSelected finishes the selection.
                    var mobileItem = item.itemData as MobileItemData;
                    if (mobileItem != null)
                    {
                        if (MMOConfig.PRODUCT_B2B_OPTION_SUPPORT == false)
                        {
                            if (mobileSelectPopup == null)
                            {
                                mobileSelectPopup = new MobileSelectView();
                                mobileSelectPopup.OnFinish += OnMobileSelected;
                            }

                            mobileSelectPopup.Show(Singleton<AppSourceSelectPageContext>.GetInstance().GetCurrentScreen());
                            return;
                        }
                    }

                    Singleton<AppSourceSelectPageContext>.GetInstance().SelectItem(item.itemData);
                }
            }
        }

        /// <summary>
        /// Called by the popup's OnFinish. The popup is always disposed here, and the id is stored
        /// in MMOContext even when nothing was chosen. On success a new MobileItemData is selected;
        /// on cancel, focus returns to the remembered index.
        /// </summary>
        private void OnMobileSelected(bool isSelected, string mobileId)
        {
            FSLogger.Error($"OnMobileSelected {isSelected} {mobileId}");

            mobileSelectPopup.Hide();
            mobileSelectPopup.Dispose();
            mobileSelectPopup = null;

            Singleton<MMOContext>.GetInstance().SelectedMobileID = mobileId;

            if (isSelected == true)
            {
                Singleton<AppSourceSelectPageContext>.GetInstance().SelectItem(new MobileItemData());
            }
            else
            {
                SetFocus(focusedIndex);
            }
        }

        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            // The log reads param entries 0 to 3, so every event that reaches this handler must
            // carry at least four parameters.
            FSLogger.Error($"OnListEvent {e.EventType}, {e.param[0]} {e.param[1]} {e.param[2]} {e.param[3]} [{e.param.Length}]");

            if (e.EventType == ListBase.ListEventType.FocusMoveIn)
            {
                FSLogger.Error($"FocusMoveIn {focusedIndex}");

                if (string.IsNullOrEmpty(title))
                {
                    SetFocus(focusedIndex);
                }
                else
                {
                    SetFocus(gridHBridge?.GetItemIndex(title) ?? 0);
                }

                return;
            }

            if (e.EventType == ListBase.ListEventType.FocusMoveOut)
            {
                FSLogger.Error($"FocusMoveOut {focusedIndex}");

                // On leaving the grid, param[1] becomes the focused index, so re-entry without a
                // title returns to it.
                focusedIndex = e.param[1];
                return;
            }

            if (e.EventType == ListBase.ListEventType.Changed)
            {
                FSLogger.Error($"FocusChange {e.param[1]} -> {e.param[3]}");

                // A -1 on either side is skipped, so PlayTTSCurrentItem is never given -1.
                if (e.param[1] == -1 || e.param[3] == -1)
                {
                    return;
                }

                PlayTTSCurrentItem(e.param[3]);

                return;
            }
        }

        /// <summary>
        /// A screen or list change rewrites the header for that screen and asks the grid to rebind
        /// its items from the bridge.
        /// </summary>
        private void OnContextChanged(MVScreenPosition screen, ItemListType listType)
        {
            FSLogger.Error($"OnContextChanged [{screen}][{listType}]");

            gridText?.UpdateText(screen);
            gridHBridge?.NotifyDataReset();

            UpdateLayout();
        }

        /// <summary>
        /// With no title, the main screen focuses the first selectable item and other screens focus
        /// the next selectable item from focusedIndex. With a title, a button press also moves to
        /// the next selectable item; otherwise focus goes to the titled item, or to the first
        /// selectable one if no item has that title. The ?? 0 only covers a null bridge.
        /// </summary>
        private void OnFocusChange(MVScreenPosition screen, string title, bool byButton)
        {
            FSLogger.Error($"OnFocusChange [{screen}][{title}][{byButton}]");

            if (mobileSelectPopup != null && mobileSelectPopup.IsVisibility())
            {
                mobileSelectPopup.Hide();
                mobileSelectPopup.Dispose();
                mobileSelectPopup = null;
            }

            this.title = title;

            if (string.IsNullOrEmpty(title))
            {
                if (screen == MVScreenPosition.MAIN)
                {
                    SetFocus(gridHBridge?.GetFirstIndex() ?? 0);
                }
                else
                {
                    SetFocus(gridHBridge?.GetNextIndex(focusedIndex) ?? 0);
                }
            }
            else
            {
                if (byButton)
                {
                    SetFocus(gridHBridge?.GetNextIndex(focusedIndex) ?? 0);
                }
                else
                {
                    SetFocus(gridHBridge?.GetItemIndex(title) ?? 0);
                }
            }
        }
    }
}
