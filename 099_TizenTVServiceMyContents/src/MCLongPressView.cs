/*
 * Shows a long-press option popup for the focused tile in the My Contents grid. RenderView reads
 * the item from the navigation parameter and picks the options: a PVR item that is not recording
 * gets Information and Delete, and any other item gets only Information. It then draws a dim layer
 * and a full-screen box on the popup parent and places the option list beside the tile. Key, focus
 * and click handlers drive speech output, an inactivity timer and router navigation. DestroyView
 * undoes what RenderView and createList set up.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.TV;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Network;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Broadcast.Pvr;
using LitJson;
using Tizen.TV.Service.Settings;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;


namespace Tizen.TV.Service.MyContents
{

    /// <summary>
    /// Implements the view lifecycle that the router calls: RenderView, then ShowView, HideView and
    /// DestroyView, with empty Pause and Resume.
    /// </summary>
    public class MCLongPressView : IBaseView
    {
        /// <summary>
        /// Gives access to the grid that holds the long-pressed tile, which is used for placing the
        /// list and for toggling the grid's selected state.
        /// </summary>
        private BrowserView mainView; // page of this popup
        /// <summary>
        /// A full-screen container on the popup parent that hosts the option list; createBg reuses
        /// it if it already exists.
        /// </summary>
        ImageBox listBgBox = null;
        ImageTileBottom imageItem;

        private ListOption longPressOptList;

        /// <summary>
        /// fileName and voiceText feed the spoken text, and firstEnter makes only the first focus
        /// change speak the item name and option count.
        /// </summary>
        private string fileName = "";
        private string voiceText = "";
        private bool firstEnter = true;
        /// <summary>
        /// The list width in layout units, used both for the list's UnitSize and for deciding
        /// whether the list fits beside the tile.
        /// </summary>
        private readonly int LISTWIDTH = 50;

        /// <summary>
        /// The order matters: createList shows the first listItemCount entries, and the click
        /// handler treats index 0 as Information and any other index as Delete.
        /// </summary>
        private string[] listItemText = {
                                          TextResources.TextResources.Resources.COM_TEXT_INFORMATION_P,
                                          TextResources.TextResources.Resources.COM_SID_DELETE
                                      };
        /// <summary>
        /// Set to 1 or 2 in RenderView, and used as the upper bound for focus indices in
        /// onOptionListEvent.
        /// </summary>
        private int listItemCount = 0;
        /// <summary>
        /// Kept so that the click handler can read the same navigation parameter again when
        /// Information is chosen.
        /// </summary>
        private ViewInfo viewSave;

        public bool deleteFlag;
        private Timer timer;

        public void RenderView(ViewInfo viewInfo)
        {
            if (viewInfo == null)
            {
                MCLogger.E("viewInfo is null, return");
                return;
            }

            // These subscriptions are made before the item checks below, so they are also in place
            // after an early return; DestroyView removes them.
            EventMediator.On("HidePopup", onHidePopup);
            EventMediator.On("RotationChanged", RotateChanged);

            MCLogger.E("");

            MCContentBaseModel itemBase = null;
            if (viewInfo.navigateViewInfo.Parameter != null)
            {
                itemBase = viewInfo.navigateViewInfo.Parameter as MCContentBaseModel;
            }

            if (itemBase == null)
            {
                MCLogger.E(" RenderView! itemBase is null, return");
                return;
            }

            MCContentModel item = itemBase.ItemData;
            if (item == null)
            {
                MCLogger.E("content model item is null, return");
                return;
            }

            fileName = item.DisplayName;

            MCLogger.E("item.DisplayName: " + item.DisplayName);

            viewSave = viewInfo;

            // Example: a finished PVR recording gets two options and deleteFlag true; a recording
            // in progress or any non-PVR item gets one option.
            if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPvr && item.IsRecording == false)
            {
                deleteFlag = true;
                listItemCount = 2;
            }
            else
            {
                deleteFlag = false;
                listItemCount = 1;
            }

            // mainView must be set before createList runs, because createList reads it without a
            // null check.
            mainView = MCGlobal.GetInstance().MainViewInstance;

            /* Render FullDim */
            MCDimView.Instance.RenderDim(MCCommonDefine.DimType.eDimLongPressPopup);

            // createBg must run first, because createList adds the option list to listBgBox.
            createBg();
            createList();

            ShowView(viewInfo);

            MCLayoutControl.GetPopupParent().RaiseToTop();
        }

        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("[LongPressView ShowView!]");
            listBgBox.Show();
        }
        
        /// <summary>
        /// Calling this again replaces the running timer, so each key release pushes the auto-close
        /// back by another 10000 ms (10 s) by default.
        /// </summary>
        public void StartTimer(uint millisecond = 10000u)
        {
            StopTimer();

            MCLogger.E("Start new timer");

            timer = new Timer(millisecond);
            timer.Tick += LongPressTimer_Tick;
            timer.Start();
        }

        private void StopTimer()
        {
            MCLogger.E("Stop long press view Timer");
            if (timer != null)
            {
                MCLogger.E("StopTimer dispose timer");
                timer.Stop();
                timer.Tick -= LongPressTimer_Tick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Tears the timer down before navigating back. Returning false tells the NUI timer not to
        /// fire again.
        /// </summary>
        private bool LongPressTimer_Tick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E("timer Callback LongPressViewTimer_Tick");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= LongPressTimer_Tick;
                timer.Dispose();
                timer = null;

                MCLogger.E(" to return back");
                MCRouter.GetInstance().Back();
            }

            MCLogger.E(" end");
            return false;
        }

        /// <summary>
        /// The timer is stopped here so that it cannot navigate back while the popup is hidden.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            StopTimer();

            listBgBox.Hide();
        }

        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            // Clears the grid selection that createList turned on, so the tile no longer looks
            // selected after the popup closes.
            if (mainView != null && mainView.GetContentView() != null
                 && mainView.GetContentView().GetGridList() != null)
            {
                GridH gridView = mainView.GetContentView().GetGridList().GetList();

                // set Unselected after exit longpress
                if (null != gridView)
                {
                    gridView.StateSelectEnabled = false;
                }
            }

            StopTimer();

            MCLogger.Log(" destroy longpress view dim");
            MCDimView.Instance.DestroyDim();

            EventMediator.Remove("HidePopup", onHidePopup);
            EventMediator.Remove("RotationChanged", RotateChanged);
            // The list is detached and disposed before its container is removed from the popup
            // parent and disposed.
            if (listBgBox)
            {
                listBgBox.Remove(longPressOptList);
            }

            if (longPressOptList != null)
            {
                longPressOptList.Dispose();
                longPressOptList = null;
            }

            if (MCLayoutControl.GetPopupParent() != null)
            {
                MCLayoutControl.GetPopupParent().Remove(listBgBox);
            }

            if (listBgBox)
            {
                listBgBox.Dispose();
                listBgBox = null;
            }
        }

        /// <summary>
        /// The list position is derived from the tile's screen position, so a rotation closes the
        /// popup instead of moving it.
        /// </summary>
        public void RotateChanged(object o)
        {
            MCLogger.E(" RotateChanged destory");
            MCRouter.GetInstance().Back();
        }

        private void createBg()
        {
            MCLogger.E("CreateBG");
            if (listBgBox )
            {
                MCLogger.E("exist base bg layout");
                return;
            }
            listBgBox = new ImageBox();
            listBgBox.Name = "listBgBox";
            listBgBox.BackgroundColor = Color.Transparent;
            listBgBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            listBgBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            listBgBox.ThemeBackgroundColorChip = "CC_Dim50";
            listBgBox.LayoutParam.ExpandWidthToUIArea = true;
            MCLayoutControl.GetPopupParent().Add(listBgBox);
        }

        /// <summary>
        /// Places the option list next to the focused tile, fills it with the chosen options and
        /// wires up its events. It returns early without creating the list if the grid cannot be
        /// reached.
        /// </summary>
        private void createList()
        {
            MCLogger.E(" createList ");

            int listPositionX = 0;
            float listPositionY = 0.0f;
            int firIndex = 0;
            int secIndex = 0;
            GridH gridView = null;
            if (mainView.GetContentView() == null || mainView.GetContentView().GetGridList() == null)
            {
                MCLogger.E("createList gridList is null, return");
                return;
            }
            else
            {
                gridView = mainView.GetContentView().GetGridList().GetList();
            }
            if (gridView == null)
            {
                MCLogger.E(" createList gridView is null, return");
                return;
            }

            // set grid selected when popup displayed
            gridView.StateSelectEnabled = true;

            gridView.GetFocusedItemIndex(out firIndex, out secIndex);

            imageItem = (ImageTileBottom)gridView.GetLoadedItemView(firIndex, secIndex);

            // itemWidth is only logged. Without a tile or a scale, imageScaleX stays 0, which
            // makes offsetX equal to minus BROWSER_ITEM_WIDTH times SCALE_RATIO.
            int itemWidth = -1;
            float imageScaleX = 0.0f;
            if (imageItem != null)
            {
                itemWidth = imageItem.UnitSizeWidth;
                if (imageItem.Scale != null)
                {
                    imageScaleX = imageItem.Scale.X;
                }
            }

            MCLogger.E(string.Format("itemWidth = [{0}]", itemWidth));

            Vector2 itemPosition = gridView.GetItemScreenPosition2D(firIndex, secIndex);

            // offsetX is the extra width the focus scale adds to the tile. Half of it is added for
            // the right edge and subtracted for the left edge. Example: with a scale of 1.1, each
            // edge moves out by 0.05 times BROWSER_ITEM_WIDTH times SCALE_RATIO pixels.
            float offsetX = MCOSDDefines.BROWSER_ITEM_WIDTH * MCOSDDefines.SCALE_RATIO * (imageScaleX - 1);
            MCLogger.Log(string.Format("offsetX : [{0}]", offsetX));

            int unitXR = 0;
            if (itemPosition != null)
            {
                unitXR = MCCommonFunction.GetUnitValue(itemPosition.X + (offsetX / 2));
                MCLogger.Log(string.Format("unitXR = [{0}]", unitXR));
            }

            int unitXL = 0;
            if (itemPosition != null)
            {
                unitXL = MCCommonFunction.GetUnitValue(itemPosition.X - (offsetX / 2));
                MCLogger.Log(string.Format("unitXL = [{0}]", unitXL));
            }

            // In reversed layout the list normally goes left of the tile, at unitXL minus 50. If
            // unitXR is 50 or less, there is no room, so it goes right of the tile at unitXR plus
            // BROWSER_ITEM_WIDTH. The normal layout prefers the right side while the list still
            // fits within Multi_SCREEN_W.
            if (MCGlobal.GetInstance().IsReversed)
            {
                listPositionX = unitXR < (LISTWIDTH + 1) ? (unitXR + MCOSDDefines.BROWSER_ITEM_WIDTH) : (unitXL - LISTWIDTH);
            }
            else
            {
                MCLogger.E(string.Format("MCOSDDefines.Multi_SCREEN_W = [{0}]", MCOSDDefines.Multi_SCREEN_W));
                listPositionX = unitXR <= MCOSDDefines.Multi_SCREEN_W - LISTWIDTH - MCOSDDefines.BROWSER_ITEM_WIDTH - 1
                                        ? (unitXR + MCOSDDefines.BROWSER_ITEM_WIDTH) : (unitXL - LISTWIDTH);
            }

            if (itemPosition != null && imageItem != null)
            {
                float imageScaleY = 0.0f;
                if (imageItem.Scale != null)
                {
                    imageScaleY = imageItem.Scale.Y;
                }

                // Half of the extra height from scaling is subtracted so that the list lines up
                // with the top edge of the enlarged tile.
                float offsetY = MCOSDDefines.BROWSER_ITEM_HEIGHT * MCOSDDefines.SCALE_RATIO * (imageScaleY - 1);
                listPositionY = itemPosition.Y - (offsetY / 2);
            }

            MCLogger.E(string.Format("listPositionX = [{0}], listPositionY = [{1}]", listPositionX, listPositionY));

            longPressOptList = new ListOption("P_ListOption_01");
            longPressOptList.Name = "LongPressOptionList";
            longPressOptList.ItemHeight = 10;

            // X is in layout units and is converted back to pixels with SCALE_RATIO. Y is already
            // in pixels and gets a 15-pixel drop.
            longPressOptList.Position2D = new Position2D(listPositionX * MCOSDDefines.SCALE_RATIO, Convert.ToInt32(listPositionY) + 15);

            // The list height is 29 units for two rows and 20 units for one row.
            if (deleteFlag)
            {
                longPressOptList.UnitSize = new UnitSize(LISTWIDTH, 29);
                List<ListOption.ItemData> data = new List<ListOption.ItemData>();
                for (int i = 0; i < 2; i++)
                {
                    ListOption.ItemData temp = new ListOption.ItemData() { MainText = listItemText[i] };
                    data.Add(temp);

                }
                longPressOptList.AddData(data);
            }
            else
            {
                longPressOptList.UnitSize = new UnitSize(LISTWIDTH, 20);
                List<ListOption.ItemData> data = new List<ListOption.ItemData>();
                for (int i = 0; i < 1; i++)
                {
                    ListOption.ItemData temp = new ListOption.ItemData() { MainText = listItemText[i] };
                    data.Add(temp);

                }
                longPressOptList.AddData(data);
            }
            
            listBgBox.Add(longPressOptList);
            longPressOptList.Show();
            longPressOptList.Focusable = true;
            MCCommonFunction.UpdateLayout(longPressOptList);

            // ListEvent is attached before SetFocusTo(0), so that focusing the first row can
            // already reach onOptionListEvent.
            longPressOptList.ListEvent += onOptionListEvent;
            longPressOptList.SetFocusTo(0);
            longPressOptList.ItemClickEvent += onOptionListItemClick;
            longPressOptList.KeyEvent += onKeyPressedEvent;
            longPressOptList.RaiseToTop();
        }


        /// <summary>
        /// The Back key closes the popup at once. Any other key release restarts the inactivity
        /// timer. Every key is reported as handled, so none reaches the views behind the popup.
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            MCLogger.E("e.KeyPressedName = " + e.Key.KeyPressedName + " e.Key.State = " + e.Key.State);

            if (e.Key.KeyPressedName.Equals("XF86Back"))
            {
                MCRouter.GetInstance().Back();
                return true;
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                if (e.Key.KeyPressedName != "XF86Back")
                {
                    this.StartTimer();
                    return true;
                }
            }
            return true;

        }

        private void onOptionListEvent(object o, ListBase.ListEventArgs e)
        {
            MCLogger.E("OnOptionListEvent e.EventType = " + e.EventType);
            switch (e.EventType)
            {
                case Tizen.TV.FLUX.Component.ListBase.ListEventType.FocusChanged:
                    {
                        MCLogger.E("focus changed from item " + e.param[1] + " to item " + e.param[3]);

                        // param[3] holds the newly focused index. Indices outside 0 to
                        // listItemCount - 1 are ignored, so listItemText is never indexed past the
                        // shown options.
                        int index = e.param[3];

                        if (index >= listItemCount || e.param[3] < 0)
                        {
                            MCLogger.E(" index is out of listItemCount");
                            return;
                        }

                        voiceText = listItemText[index];
                        //if firstEnter 
                        if (firstEnter)
                        {
                            firstEnter = false;
                            if (deleteFlag)
                            {
                                voiceText = fileName + ", " + listItemCount + ", " + TextResources.TextResources.Resources.COM_TV_SID_ITEMS
                                +", " + listItemText[index];
                            }
                            else
                            {
                                voiceText = fileName + ", " + listItemCount + ", " + TextResources.TextResources.Resources.COM_ITEM
                                + ", " + listItemText[index];
                            }

                        }

                        MCTts.Play(voiceText, false);
                        MCLogger.E("voiceText" + voiceText);
                    }
                    break;
            }
        }
        private void onOptionListItemClick(object sender, ListBase.ItemClickEventArgs e)
        {
            MCLogger.E("clicked item = " + e.ItemIndex);

            int index = e.ItemIndex;

            MCLogger.E("clicked item = " + index);

            // Navigates back first so that the long-press popup is closed before the next popup
            // opens. viewSave stays readable because it is a field.
            MCRouter.GetInstance().Back();

            if (index == 0)
            {
                MCKpiLogger.AddEventLog("SELECT_INFO", null);

                // Info needs the content model, so the popup returns without showing anything if
                // the parameter is no longer an MCContentBaseModel.
                MCContentBaseModel itemBase = viewSave.navigateViewInfo.Parameter as MCContentBaseModel;
                if (itemBase == null)
                    return;

                PopupController.ShowPopup(MCCommonDefine.PopupType.InfoPopup, null, null, itemBase);
            }
            else
            {
                MCKpiLogger.AddEventLog("SELECT_DELETE", null);

                MCLogger.E("show delete confirm popup");

                // The delete confirmation is requested as a message box described only by these
                // JSON values; no item is passed to it.
                JsonData json = new JsonData();
                json["msgBoxType"] = 4;
                json["delType"] = 0;

                PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, json, null);
            }
        }

        /// <summary>
        /// Navigates back only when the option list exists, meaning createList ran past its early
        /// returns.
        /// </summary>
        private void onHidePopup(object o)
        {
            MCLogger.E("to hide popup");

            if (longPressOptList != null)
            {
                MCRouter.GetInstance().Back();
            }
        }

        public void ResumeView(ViewInfo viewInfo = null)
        {
            /* not implement */
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
            /* not implement */
        }
    }
}
