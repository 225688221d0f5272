/*
 * Builds and drives a music playlist list inside a parent layout, and keeps track of which entry
 * counts as playing. createList wires a ListV to an MPMusicListBridge adapter over the shared
 * Collection, hooks key, click and list events, and saves the list and adapter in
 * MPMusicPlayerUtility.Instance so that ResetInitialStatu can reattach to them later. playingIndex
 * changes through item clicks, the "UpdatePlayingItem" mediator event and SetPlayingIndex;
 * SetPlayingIndex also keeps the previous value in lastPlayingIndex, which GetCurrenPlayingIndex
 * uses. Focus updates set thumbnails, show or hide each item's left icon, and speak the item
 * title. Mediator listeners are added in the constructor and removed by DestroyView, and
 * IsIndexValid checks most indexes against Collection.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// A FluxView that owns one ListV added to the parent layout, plus the adapter and index state
    /// the handlers below share.
    /// </summary>
    public class MPMusicListView : FluxView
    {
        /// <summary>
        /// Parent layout. The list is added to it in createList and removed from it in DestroyView,
        /// and HighContrast sets its background.
        /// </summary>
        private Layout musiclistView;
        /// <summary>
        /// Null until createList or ResetInitialStatu assigns it. Most methods that use it, other
        /// than RotateChanged, checkIfScroll, FocusChange and UpdateListIcon, do not check it for
        /// null.
        /// </summary>
        public ListV listView;
        /// <summary>
        /// The same list reference is given to the adapter in createList. IsIndexValid treats its
        /// Count as the upper bound for item indexes.
        /// </summary>
        public List<object> Collection;
        public MPMusicListBridge adapter;
        /// <summary>
        /// Written only by SetPlayingIndex and ResetInitialStatu. GetCurrenPlayingIndex reads it to
        /// decide whether the player is still on the earlier item.
        /// </summary>
        public int lastPlayingIndex = 0;
        /// <summary>
        /// Index in Collection of the item marked as playing. The music list uses one group, so
        /// group 0 is assumed wherever this index is used.
        /// </summary>
        public int playingIndex = 0;

        /// <summary>
        /// Makes the first spoken focus description start with the playlist label and item count;
        /// FocusChange then sets it to false.
        /// </summary>
        private bool firstEnter = true;
        /// <summary>
        /// Focus position saved by the Info key handler and restored by setListViewFocus. A value
        /// of -1 means nothing is saved yet.
        /// </summary>
        public int lastFocusGroup = -1;
        public int lastFocusIndex = -1;

        /// <summary>
        /// Only stores the parent and registers mediator listeners. The list itself is built later
        /// by createList.
        /// </summary>
        public MPMusicListView(Layout parent)
        {
            MCLogger.E("Constructor");

            //Initialize the member
            musiclistView = parent;

            if (null == musiclistView)
            {
                // With a null parent no listener is registered and musiclistView stays null, so
                // createList and HighContrast need a non-null parent.
                MCLogger.E("contructor invalid param, return");
                return;
            }

            //Add event listener
            AddListener();
        }
        /*
        * Event listener
        */
        private void AddListener()
        {
            MCLogger.E("add listener!");
            // Four mediator events drive this view: playing-item change, high contrast change,
            // single-item icon refresh and rotation. RemoveListener removes the same four event
            // and handler pairs.
            EventMediator.On("UpdatePlayingItem", UpdatePlayingItem);
            EventMediator.On("EventTypeHighcontrastChange", onHighContrast);
            EventMediator.On("UpdateListIcon", UpdateListIcon);
            EventMediator.On("RotationChanged", RotateChanged);
        }

        private void RemoveListener()
        {
            MCLogger.E("remove listener!");
            // Mirrors AddListener pair for pair. DestroyView calls it.
            EventMediator.Remove("UpdatePlayingItem", UpdatePlayingItem);
            EventMediator.Remove("EventTypeHighcontrastChange", onHighContrast);
            EventMediator.Remove("UpdateListIcon", UpdateListIcon);
            EventMediator.Remove("RotationChanged", RotateChanged);
        }


        /**
         *  createList
         * 
         * @param dataList
         *            : list data model which contain all the musicItems
         * @param index
         *            : current playing item index
         */
        public void createList(List<object> dataList, int index)
        {
            // streamline trace - show music list view 
            StreamLineLog.Start(60u, Interop.Streamline.AnnotateColor.Red, "MusicListView.createList");

            //the function starts
            MCLogger.E("createList!");

            // A null list is only logged. Collection then becomes null, so IsIndexValid rejects
            // every index and checkIfScroll returns without scrolling.
            if (dataList == null)
            {
                MCLogger.E("input datalist is null");
            }

            Collection = dataList;
            // The index is not checked here. checkIfScroll checks it before any scroll is
            // attempted.
            playingIndex = index;
            
            MCLogger.E("create ListView start");

            //Create List view
            listView = new ListV("P_ListV_01");
            listView.Name = "musicPlayerListView";

            //Set padding
            listView.Padding = new Extents(5, 2, 0, 2);
            // The list fills the parent layout in both directions.
            listView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            listView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;

            MCLogger.E("create ListView end, listview name = [" + listView.Name + "]");

            //Set adapter 
            adapter = new MPMusicListBridge(dataList);
            // Later calls to GetData, UpdateItem and SetUnsupportIconColor all go through this
            // adapter, which is built over the same dataList reference held in Collection.
            listView.SetBridge(adapter);

            //Sets the size of the scroll bar and its gap from the contents
            listView.ScrollbarGap = getScrollbarGap();

            //press feedback
            listView.PressFeedbackEnabled = true;


            //Set whether or not the View should obtain a 'focus' to any child View removed from the View
            //Does not trigger the SetNextFocus method of View!
            listView.AutoFocusEnabled = false;

            //Add event listener
            listView.KeyEvent += OnKeyPressed;
            MCLogger.E("BounceBackEnabled = false ");
            // Turns off the list's bounce-back scrolling effect.
            listView.BounceBackEnabled = false;
            // Clicks move playingIndex. ListEvent handles focus updates: speech, thumbnail and
            // left icon.
            listView.ItemClickEvent += ListViewItemClickEvent;
            listView.ListEvent += ListViewListEvent;

            //Add listView to music list layout
            musiclistView.Add(listView);

            //Save parameters for reuse
            MPMusicPlayerUtility.Instance.listView = listView;
            // Keeping both in the singleton lets ResetInitialStatu reuse this exact ListV and
            // adapter instead of building new ones.
            MPMusicPlayerUtility.Instance.adapter = adapter;

            //Update high contrast
            HighContrast();

            //Update listView layout
            MCLogger.E("update parent musiclistView layout!");
            // The parent layout is refreshed before checkIfScroll, which asks the list for its
            // completely visible items.
            MCCommonFunction.UpdateLayout(musiclistView);
            MCLogger.E("update parent musiclistView layout end!");
            
            //Check if need to scroll
            checkIfScroll(playingIndex);

            // streamline trace - show music list view 
            StreamLineLog.End(60u);

        }


        /* 
         * Handle screen Rotate 
         * 
         */
        private void RotateChanged(object o)
        {
            // The gap depends on the root parent's unit width (see getScrollbarGap), so it is
            // recalculated whenever a rotation event arrives.
            if (listView != null)
            {
                listView.ScrollbarGap = getScrollbarGap();
                MCLogger.E(" ...... list rotate changed, gap = [" + listView.ScrollbarGap + "]");
            }
        }

        /// <summary>
        /// Returns 5 when the root parent's UnitSizeWidth is below 240, otherwise 4. For example, a
        /// width of 200 gives 5. A null root parent makes the lifted comparison false, so the
        /// result is 4.
        /// </summary>
        private int getScrollbarGap()
        {
            //Adjust scrollbar gap in Sero mode because the width of the list is increased
            if (MCLayoutControl.GetRootParent()?.UnitSizeWidth < 240)
            {
                MCLogger.E("Set scroll bar gap with 5 in Sero mode, because the width of the list is increased");
                return 5;
            }
            else
            {
                MCLogger.E("Set scroll bar gap with 4");
                return 4;
            }
        }


        /* Auto-Scroll
         * If the focus was not visible in the current size, try auto-scroll.
         * 
         * @param int : The index of the item which showld be scrolled to be displayeds
         */
        public void checkIfScroll(int idx)
        {
            // The music list has one group, so only the item indexes returned below are compared,
            // and the group index is overwritten and ignored.
            int groupIndex;
            int itemFirst = 0;
            int itemLast = 0;
            Component tpFirst = null; // first visible item
            Component tpLast = null;

            MCLogger.E(" checkIfScroll idx = [" + idx + "]");

            // Negative indexes, indexes at or past Collection.Count, and a null Collection all
            // return here without scrolling.
            if(!IsIndexValid(idx))
            {
                MCLogger.E("invalid index, return");
                return;
            }

            // Get complete visible index
            if (listView != null)
            {
                // Reads the first and last items that are completely visible. Partly visible items
                // do not count as on screen.
                listView.GetFirstCompleteVisibleItem(out groupIndex, out itemFirst, out tpFirst);
                MCLogger.E("checkIfScroll groupIndex = [" + groupIndex + "],  itemFirst = [" + itemFirst + "]");
                listView.GetLastCompleteVisibleItem(out groupIndex, out itemLast, out tpLast);
                MCLogger.E("checkIfScroll groupIndex = [" + groupIndex + "],  itemLast = [" + itemLast + "]");

                // With itemFirst 3 and itemLast 9, idx 5 returns here. idx 12 falls through to
                // ScrollTo(0, 12).
                if (idx >= itemFirst && idx <= itemLast)
                {
                    MCLogger.E(" in current page, no need to scroll");
                    return;
                }

                MCLogger.E("need to scroll to idx = [" + idx + "]");
                // Group 0 is passed because the music list holds a single group.
                listView.ScrollTo(0, idx);
            }
        }



        /*
        * Event implementation
        */
        public void ListViewListEvent(object sender, ListV.ListEventArgs e)
        {
            // Following the log labels, param entries 0 and 1 are the previous group and index,
            // and entries 2 and 3 are the new ones.
            MCLogger.E("from: group = [" + e.param[0] + "], index = [" + e.param[1] + "]");
            MCLogger.E("to: group = [" + e.param[2] + "], index = [" + e.param[3] + "]");
            MCLogger.E("event type = [" + e.EventType + "]");

            // Only focus updates are acted on; other list events are just logged.
            if (e.EventType == ListBase.ListEventType.ListEvent_Focus_Updated)
            {
                MCLogger.E(" to update item infor");
                // Uses the destination group and index, so speech and thumbnail follow the newly
                // focused item.
                FocusChange(e.param[2], e.param[3]);

                // The data field is read as an object array whose first two entries are the
                // previously and newly focused item views; updateLeftIcon hides the first and
                // shows the second.
                updateLeftIcon(((object[])(e).data)[0], ((object[])(e).data)[1]);
            }
        }


        public void ListViewItemClickEvent(object sender, ListV.ItemClickEventArgs e)
        {
            MCLogger.E("index is [" + e.ItemIndex + "]");
            MCLogger.E("groupIndex is [" + e.GroupIndex + "]");
            MCLogger.E("list view childCount is [" + this.listView.GetChildCount() + "]");
            MCLogger.E("playingIndex is [" + this.playingIndex + "]");
            // Clicking the item that is already playing keeps playingIndex. The thumbnail trigger
            // and content panel update below still run.
            if (this.playingIndex != e.ItemIndex)
            {
                // Negative group or item indexes are only logged, and playingIndex is left as it
                // was.
                if (e.GroupIndex >= 0 && e.ItemIndex >= 0)
                {
                    // This must run before playingIndex is reassigned, because ItemUpdate reads
                    // the data model at the current playingIndex. It clears the old item's playing
                    // flag and marks it available.
                    ItemUpdate(this.playingIndex, true, false);// clear last item play icon, sync with update in UpdatePlayingItem
                    this.playingIndex = e.ItemIndex;
                }
                else
                {
                    MCLogger.E("item click event error : Invalid item index");
                }
            }
            // A KPI event is logged on every click, valid or not.
            MCKpiLogger.AddEventLog("MP_SELECT_MUSIC", null);

            MCLogger.E("focused item index: [" + this.playingIndex + "]");

            //update Albumart in background
            EventMediator.Trigger("UpdateThumbnail", this.playingIndex);
            
            //UI update
            if (Collection.Count > playingIndex)
            {
                // Entries are expected to be MCContentBaseModel. Only the upper bound of
                // playingIndex is checked by the surrounding if.
                MCContentBaseModel item = (MCContentBaseModel)Collection[playingIndex];
                // When DataFlag is false, the item's data is requested through the mediator by
                // IndexInList. The ItemData read just after is whatever the model holds at that
                // moment.
                if(item.DataFlag == false){
                    MCLogger.E("item.DataFlag == false");
                    EventMediator.Trigger("MusicPlayerGetItem",item.IndexInList);
                }
                MCContentModel itemData = item.ItemData;

                // The item is flagged as played, and its metadata is sent to the content panel
                // singleton.
                item.Played = true;
                MCLogger.E("to update content panel infor");
                MPContentPanelController.GetInstance().setContentPanelMetaData(itemData);
            }
            MCLogger.E("end");
        }


        /*Focus change*/
        public void FocusChange(int group, int index)
        {
            MCLogger.E("group = [" + group + "], index = [" + index + "]");

            string strDescription = "";
            string text = "";

            // A negative group or index means no valid focus target, so nothing is updated or
            // spoken.
            if (group < 0 || index < 0)
            {
                MCLogger.E("invalid group index and focus index");
                return;
            }

            // Data comes from the adapter, not from Collection directly. A non-MCContentBaseModel
            // entry or missing ItemData stops the update.
            object obj = adapter.GetData(group, index);
            MCContentBaseModel itemBase = obj as MCContentBaseModel;

            if (itemBase == null)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }

            MCContentModel itemData = itemBase.ItemData;

            if (itemData == null)
            {
                MCLogger.E("null itemData, return");
                return;
            }

            if (null == listView)
            {
                MCLogger.E("null listView, return");
                return;
            }

            // Returns the loaded view for this position. The handler stops when it is not a
            // TextTileSingleLine, for example when the item view is not loaded.
            Component obj1 =listView.GetLoadedItemView(group, index);

            TextTileSingleLine itemView = obj1 as TextTileSingleLine;
            if (itemView == null)
            {
                MCLogger.E("itemView is null, return");
                return;
            }

            if (index >= 0)
            {
                // set thumbnail with thumbnail url or default url
                if (itemData.ThumbDone == true)
                {
                    MCLogger.E("thumbnail exist");
                    // A finished thumbnail is loaded from thumbnail storage by ThumbId.
                    itemView.MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(itemData.ThumbId, "requestDataForMusicplayer");
                }
                else
                {
                    MCLogger.E("to request thumbnail");
                    // Until a thumbnail exists, a default profile image is shown and a thumbnail
                    // request is raised for itemData.Index.
                    itemView.MainImageResourceURL = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default_38.png";
                    //Request thumbnail
                    EventMediator.Trigger("MusicPlayerRequestThumbnail", itemData.Index);
                }

                // The tile layout is refreshed after its main image URL changes.
                MCCommonFunction.UpdateLayout(itemView);
            }
            else
            {
                itemView.MainImageResourceURL = null;
            }

            // The spoken text defaults to the content title alone.
            strDescription = itemData.ContentTitle;
            if(firstEnter)
            {
                // With 12 items this yields "12," plus the plural items text; with 1 item the
                // singular text is used. The final string becomes playlist label, count, item word
                // and title joined by commas.
                text = Collection.Count.ToString() + "," + ((Collection.Count > 1) ? TextResources.TextResources.Resources.COM_TV_SID_ITEMS : TextResources.TextResources.Resources.COM_ITEM);
                strDescription = TextResources.TextResources.Resources.SID_PLAYLIST + "," + text + "," + strDescription;
                firstEnter = false;
            }
            MCLogger.E("voiceText = [" + strDescription + "]");
            // The built description is spoken through MCTts on every valid focus change.
            MCTts.Play(strDescription);
        }

        /*
        * Key event handler
        */
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            // Returns true when the key is handled by this view and false to let it go on. Wheel
            // detent keys are checked first, then key-down keys, then key-up keys.
            MCLogger.E("keyName = [" + e.Key.KeyPressedName + "]" + ", keyState = [" + e.Key.State + "], e.Key.DeviceName = [" + e.Key.DeviceName + "]");
            try
            {
                // On devices with a wheel, key-down events from the detent device are handled only
                // in this block.
                if (MCUtility.GetInstance().IsWheelSuppot())
                {
                    if (e.Key.State == Key.StateType.Down && "detent_key_device" == e.Key.DeviceName)
                    {
                        MCLogger.E(" wheel left or right event");
                        // A wheel step left while the first item (index 0) is focused is consumed,
                        // so the wheel does not move past the top of the list.
                        if (e.Key.KeyPressedName.Equals("Left"))
                        {
                            int groupIndex = -1;
                            int focusItemIndex = -1;

                            listView.GetFocusedItemIndex(out groupIndex, out focusItemIndex);
                            MCLogger.E(" infor key, groupIndex = [" + groupIndex + "], focusItemIndex = [" + focusItemIndex + "]");
                            // 0 is the first item in list view 
                            if (focusItemIndex == 0){
                                return true;
                            }
                        }
                        // Every other detent key-down returns false here and never reaches the
                        // handlers below.
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in the wheel check is logged, and the key then goes through normal
                // handling.
                MCLogger.E(" wheel behavior error : [" + ex.Message + "]");
            }
            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E("key down,keyEventHandler: [" + e.Key.KeyPressedName + "]");

                // The Info key saves the focused position for setListViewFocus and opens the info
                // popup for that item when the index is valid. It returns true even when no popup
                // is shown.
                if (e.Key.KeyPressedName == "XF86Info")//XF86Info
                {
                    int groupIndex = -1;
                    int focusItemIndex = -1;

                    listView.GetFocusedItemIndex(out groupIndex, out focusItemIndex);
                    MCLogger.E(" infor key, groupIndex = [" + groupIndex + "], focusItemIndex = [" + focusItemIndex + "]");

                    lastFocusGroup = groupIndex;
                    lastFocusIndex = focusItemIndex;
                    //Set the invoker view
                    if (IsIndexValid(focusItemIndex))
                    {
                        MCLogger.E("valid index and listView.Name = [" + listView.Name + "]");
                        MCContentBaseModel item = (MCContentBaseModel)Collection[focusItemIndex];
                        MCLogger.E("focusItemIndex = [" + focusItemIndex + "] , type = [" + item.MediaItemType + "] ");
                        MPMusicPlayerUtility.Instance.ShowInfoPopup(MCCommonDefine.PopupType.InfoPopup, null, item);
                    }
                    return true;
                }
                else if (e.Key.KeyPressedName == "Left")//Left
                {
                    // Left raises "keyLeftFromMusiclist" only when IsReversed is false; when it is
                    // true, Right raises it instead. The key that is not taken drops out of this
                    // chain and returns true at the end.
                    if (MCGlobal.GetInstance().IsReversed == false)
                    {
                        MCLogger.E("response key left event in musiclist item");
                        EventMediator.Trigger("keyLeftFromMusiclist", source);

                        return true;
                    }
                }
                else if (e.Key.KeyPressedName == "Right")//Right
                {
                    if (MCGlobal.GetInstance().IsReversed == true)
                    {
                        MCLogger.E("response key right event in musiclist item in reverse");
                        EventMediator.Trigger("keyLeftFromMusiclist", source);

                        return true;
                    }
                }
                else if (e.Key.KeyPressedName == "XF86Back")//return
                {
                    int groupIndex = -1;
                    int focusItemIndex = -1;

                    // Back hides the focused item's left icon, then returns false so the key still
                    // goes on.
                    listView.GetFocusedItemIndex(out groupIndex, out focusItemIndex);
                    MCLogger.E("return back, groupIndex = [" + groupIndex + "], focusItemIndex = [" + focusItemIndex + "]");
                    TextTileSingleLine currentItem = listView.GetLoadedItemView(groupIndex, focusItemIndex) as TextTileSingleLine;
                    updateCurrentItemLeftIcon(currentItem);
                    return false;
                }
                else
                {
                    // Any other key-down returns false.
                    MCLogger.E("not handle key!");
                    return false;
                }
            }

            if (e.Key.State == Key.StateType.Up)
            {
                MCLogger.E("key up, keyEventHandler: [" + e.Key.KeyPressedName + "]");

                // On key-up only Next and Rewind return false. Every other key-up, and any key
                // that fell through above, returns true.
                if (e.Key.KeyPressedName == "XF86AudioNext" || e.Key.KeyPressedName == "XF86AudioRewind")
                {
                    MCLogger.E("not handle XF86AudioNext/XF86AudioRewind Up!");
                    return false;
                }
            }

            MCLogger.E("to return true");
            return true;
        }


        /*Update play icon and update playingIndex to current index*/
        private void UpdatePlayingItem(object o)
        {
            // The mediator payload must be a boxed int, the new playing index.
            int index = (int)o;
            MCLogger.E("index = [" + index + "]");

            // The music list uses one group, so group 0 is used throughout.
            int groupIndex = 0; //single group in music listview
            MCLogger.E("self define groupIndex: [" + groupIndex + "]");

            //check if it is exception case
            if(index != playingIndex)
            {
                // A mismatch with playingIndex is only logged; the code continues and uses the new
                // index.
                MCLogger.E("exception case :  index = [" + index + "], playingIndex = [" + playingIndex + "]");
            }
            
            if (null == listView)
            {
                MCLogger.E("null list view");
                return;
            }

            //then update new play icon
            Component obj = listView.GetLoadedItemView(groupIndex, playingIndex);
            MCLogger.E("playingIndex: [" + playingIndex + "]");
            // The item at the old playingIndex has its Isplaying flag cleared and is refreshed
            // through the adapter, using the loaded view fetched just above.
            object obj2 = adapter.GetData(groupIndex, playingIndex);
            MCContentBaseModel itemBase = obj2 as MCContentBaseModel;
            if (itemBase == null)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }

            MCContentModel itemData = itemBase.ItemData;
            if (itemData != null)
            {
                itemData.Isplaying = false;
            }
            // obj is passed even when that row's view is not loaded.
            adapter.UpdateItem(groupIndex, playingIndex, obj);

            /* Set new index */
            MCLogger.E("index: [" + index + "]");

            //if the index is not visible, befor set new index
            playingIndex = index;
            // From here on playingIndex holds the new index, so focus and scrolling target the new
            // item.
            MCLogger.E("scroll to playingIndex = [" + playingIndex + "]");

            //ListView been Trigger SetFocusFocus , after SetIndex, so diff with onecontent
            //onecontent update focus first, then set index
            //buy playingIndex and focusindex is same usually, so can work normally
            //judge list status, forbidden focus be set up with last index when  Trigger SetFocusFocus
            string focus_name = "";
            string strCompare = "";
            // Focus only follows the new playing item when it is already inside the list. Focus on
            // other views is left alone.
            if (SAFFocusMgr.GetInstance().GetFocus() != null)
            {
                focus_name = SAFFocusMgr.GetInstance().GetFocus().Name;
                MCLogger.E("current focused view name is : [" + focus_name + "]");
                if (!string.IsNullOrEmpty(focus_name))
                {
                    // Compares the first 8 characters of the focused view's name. For "ListItem_3"
                    // the prefix is "ListItem", so focus moves; a shorter name such as "Btn" is
                    // compared whole and does not match.
                    strCompare = focus_name.Length >= 8 ? focus_name.Substring(0, 8) : focus_name;
                    MCLogger.E("check if it is focused on listItem, strItemName = " + "[" + strCompare + "]");
                    if (strCompare == "ListItem")
                    {
                        MCLogger.E("to set next focused item index = [" + playingIndex + "]");
                        SetNextFocusItem(playingIndex);
                    }
                }
            }
            
            // Streamline trace - scroll the list view
            StreamLineLog.Start(59u, Interop.Streamline.AnnotateColor.Red, "MusicListView.UpdateScrollPage");

            //Update scroll page
            checkIfScroll(playingIndex);

            // Streamline trace - scroll the list view
            StreamLineLog.End(59u);
        }

        /* Destroy all util resource*/
        public void DestroyView()
        {
            // Removes mediator listeners and list handlers and detaches the list from the parent.
            // listView and the copies in MPMusicPlayerUtility.Instance are not cleared, and
            // ResetInitialStatu later reattaches handlers to that saved list.
            MCLogger.E("DestroyView");
            RemoveListener();

            //delete the listview ui
            if (listView != null)
            {
                MCLogger.E("remove listv from listBg");
                listView.KeyEvent -= OnKeyPressed;
                listView.ItemClickEvent -= ListViewItemClickEvent;
                listView.ListEvent -= ListViewListEvent;
                musiclistView.Remove(listView);
            }

            MCLogger.E("End");
        }


        /*SetterGetter*/
        public int GetPlayingIndex()
        {
            // Returns playingIndex as stored, without checking it.
            return this.playingIndex;
        }

        public void SetPlayingIndex(int index)
        {
            // The old value moves to lastPlayingIndex before being replaced. With playingIndex 3,
            // SetPlayingIndex(7) gives lastPlayingIndex 3 and playingIndex 7.
            this.lastPlayingIndex = this.playingIndex;
            this.playingIndex = index;

            MCLogger.E("lastPlayingIndex = " + lastPlayingIndex + ", playingIndex = " + playingIndex);
        }


        /// <summary>
        /// Returns a URL string, not an index. It may also reset playingIndex and always writes the
        /// player's position and URL into MCAppControl.
        /// </summary>
        public string GetCurrenPlayingIndex()
        {
            string playPath = "";

            MCLogger.E("lastPlayingIndex = " + lastPlayingIndex + ", playingIndex = " + playingIndex);

            // The player's current position and URL are recorded first, so they are stored even
            // when the method returns an empty string.
            MCAppControl.LastMusicPlayPos  = MPMmplayerApi.GetInstance().CurValue;
            MCAppControl.LastUrl = MPMmplayerApi.GetInstance().CurUrl;
            MCLogger.E("current playing url = [" + MCAppControl.LastUrl + "], pos = [" + MCAppControl.LastMusicPlayPos + "]");

            if (Collection != null)
            {
                MCLogger.E("Collection != null");
                // nestedList[0] is Collection itself, so the lookups below index Collection
                // directly, with lastPlayingIndex and then playingIndex and no range check.
                List<List<Object>> nestedList = new List<List<Object>>() { Collection };
                MCContentBaseModel lastMusicItem = (MCContentBaseModel)nestedList[0][lastPlayingIndex];
                // As in the click handler, an item whose DataFlag is false has its data requested
                // by IndexInList before ItemData is read.
                if(lastMusicItem.DataFlag == false){
                    MCLogger.E("last item.DataFlag == false");
                    EventMediator.Trigger("MusicPlayerGetItem",lastMusicItem.IndexInList);
                }
                MCContentModel itemDataModel = lastMusicItem.ItemData;
                if (itemDataModel != null)
                {
                    // Case one: the last item's path equals the player's URL. Playback continues,
                    // playingIndex returns to lastPlayingIndex, and the URL is returned. Example:
                    // last path "a.mp3" and CurUrl "a.mp3" returns "a.mp3".
                    MCLogger.E("check lastMusicItem.FilePath = [" + itemDataModel.FilePath + "]");

                    //Firstly, check if current playing media is last plaing media (media is got from SD card)
                    if (String.IsNullOrEmpty(itemDataModel.FilePath) == false && itemDataModel.FilePath.Equals(MPMmplayerApi.GetInstance().CurUrl))
                    {
                        //continue playing the music
                        playPath = MPMmplayerApi.GetInstance().CurUrl;
                        MCLogger.E("...... last playing url = " + playPath);
                        // Restores the index of the item the player is still on.
                        playingIndex = lastPlayingIndex;

                        MCAppControl.LastMusicPlayPos = MPMmplayerApi.GetInstance().CurValue;
                        MCAppControl.LastUrl = playPath;
                        return playPath;
                    }
                    else
                    {
                        // Case two: the current item's path is non-empty and differs from the
                        // player's URL. The player's URL is returned, while LastUrl becomes the
                        // item's path and the position resets to 0.
                        MCContentBaseModel currentMusicItem =(MCContentBaseModel)nestedList[0][playingIndex];
                        if(currentMusicItem.DataFlag == false){
                            MCLogger.E("current item.DataFlag == false");
                            EventMediator.Trigger("MusicPlayerGetItem",currentMusicItem.IndexInList);
                        }
                        MCContentModel itemDataModelCurrent = currentMusicItem.ItemData;
                        if (itemDataModelCurrent != null)
                        {
                            //Secondly, if last play data is not playing(maybe last data is deleted), check current play data
                            if (String.IsNullOrEmpty(itemDataModelCurrent.FilePath) == false && itemDataModelCurrent.FilePath.Equals(MPMmplayerApi.GetInstance().CurUrl) == false)
                            {
                                playPath = MPMmplayerApi.GetInstance().CurUrl;
                                MCLogger.E("current playingIndex = [" + playingIndex + "]. current playing url = [" + playPath + "]");

                                // Example: last "a.mp3", current "b.mp3" and CurUrl "c.mp3"
                                // returns "c.mp3", with LastUrl "b.mp3" and position 0.
                                MCAppControl.LastMusicPlayPos = 0;
                                MCAppControl.LastUrl = itemDataModelCurrent.FilePath;
                                return playPath;
                            }
                        }
                    }
                }
            }

            // Reached when neither case applies, for example when the current item's path equals
            // CurUrl; the result is then an empty string.
            MCLogger.E(" return...... playPath = " + playPath);

            return playPath;
        }

        public void setListViewFocus()
        {
            // Restores the focus saved by the Info key handler. Nothing happens while the saved
            // group is negative or the saved index is outside Collection.
            MCLogger.E("lastFocusGroup = " + lastFocusGroup + ", lastFocusIndex = " + lastFocusIndex);

            if (this.lastFocusGroup < 0)
            {
                MCLogger.E("Invalid group index, failed to set focus");
                return;
            }

            if (IsIndexValid(lastFocusIndex))
            {
                MCLogger.E(" to set focus on list item");
                listView.SetFocusTo(lastFocusGroup, lastFocusIndex);
            }
        }


        /* For auto next list view auto focus for channel up/down */
        public void SetNextFocusItem(int idx)
        {
            // Moves focus into group 0 at idx, but only when IsIndexValid accepts idx.
            MCLogger.E("Set Next Focus Item idx = [" + idx + "]");

            if (IsIndexValid(idx))
            {
                MCLogger.E("valid index, to set list focus on [" + idx + "]");
                listView.SetFocusTo(0 /* group index: only one group in music playlist*/, idx);
            }
        }


        /* The popup may cover teh ListView for a while. 
         * We need to make sure all the list items have unsupport item appearence.
         * SetUnsupportIcon
         */
        public void SetUnsupportIcon(int index, Color color)
        {
            MCLogger.E("SetUnsupportIcon index = [" + index + "] Color = [" + color + "]");
            // The loaded view may be null, for example when that row is not loaded. It is passed
            // to the adapter as is.
            TextTileSingleLine item = listView.GetLoadedItemView(0, index) as TextTileSingleLine;
            if (adapter == null)
            {
                MCLogger.E("error: adapter is null");
            }
            else
            {
                adapter.SetUnsupportIconColor(item,color);
            }
        }


        public void ItemUpdate(int index, bool available, bool isplaying)
        {
            // The data model changed is the one at playingIndex, while the view refreshed is the
            // one at index. The click handler passes playingIndex, so there both refer to the same
            // item.
            MCLogger.E("index [" + index + "], available [" + available + "], isplaying [" + isplaying + "]");

            if(!IsIndexValid(index))
            {
                MCLogger.E("Invalid index, return");
                return;
            }

            int groupIndex = -1;
            int itemIndex = -1;

            // Group 0 is fixed because the music list has a single group.
            groupIndex = 0;
            itemIndex = index;

            object obj = adapter.GetData(groupIndex, playingIndex);
            MCLogger.E("playingIndex = [" + playingIndex + "]");
            MCContentBaseModel itemBase = obj as MCContentBaseModel;
            if (itemBase == null)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }
            MCContentModel item = itemBase.ItemData;
            if (item == null)
            {
                MCLogger.E("itemData is null, return");
                return;
            }
            // Availability and playing state are written to the model before the adapter redraws
            // the view from it.
            item.Available = available;
            item.Isplaying = isplaying;

            ///Update list view item icon
            TextTileSingleLine itemView = listView.GetLoadedItemView(groupIndex, index) as TextTileSingleLine;

            //Click event will trigger focus change event, so no need to update listview left icon here
            int groupFocus = -1;
            int currentFocusItemIndex = -1;
            // Reads the focused position to decide whether the updated item's left icon must be
            // shown.
            listView.GetFocusedItemIndex(out groupFocus, out currentFocusItemIndex);

            if (itemView != null)
            {
                MCLogger.E("to update item");
                adapter.UpdateItem(groupIndex, index, itemView);

                // When the updated row has focus, its MainImage is shown again after the adapter
                // redraw.
                if (currentFocusItemIndex == index)
                {
                    MCLogger.E("to show left icon if current item is focused after item is clicked");
                    if (itemView.GetElement("MainImage") != null)
                    {
                        itemView.GetElement("MainImage").Show();
                    }

                    MCCommonFunction.UpdateLayout(itemView);
                }
            }
        }

        private void UpdateListIcon(object o)
        {
            // A trace span is opened for this icon refresh.
            StreamLineLog.Start(82u, Interop.Streamline.AnnotateColor.Red, "MusicListView.UpdateListIcon");
            // The payload must be a boxed int index. Invalid indexes return before anything is
            // redrawn.
            int index = (int)o;
            MCLogger.E("index = [" + index + "]");

            if(!IsIndexValid(index))
            {
                MCLogger.E("invalid index, return");
                return;
            }

            int groupIndex = 0;
            int currentFocusItemIndex = -1;

            // With no list nothing is redrawn.
            if (listView != null)
            {
                listView.GetFocusedItemIndex(out groupIndex, out currentFocusItemIndex);
                MCLogger.E("groupIndex = [" + groupIndex + "], focusItemIndex = [" + currentFocusItemIndex + "]");

                // Every branch redraws the loaded view at index through the adapter. Focus only
                // changes the group used (the focused group, or 0 when focus is invalid) and the
                // log text.
                if (groupIndex >= 0 && currentFocusItemIndex >= 0)
                {
                    if (currentFocusItemIndex.Equals(index))
                    {
                        TextTileSingleLine itemView = listView.GetLoadedItemView(groupIndex, index) as TextTileSingleLine;
                        if (itemView != null)
                        {
                            MCLogger.E("notify bridge update listview");
                            adapter.UpdateItem(groupIndex, index, itemView);//update the current item icon
                        }
                        else
                        {
                            MCLogger.E("item is null");
                        }

                    }
                    else
                    {
                        MCLogger.E("index is not the same with focusItemIndex!!!!!");
                        
                        TextTileSingleLine itemView = listView.GetLoadedItemView(groupIndex, index) as TextTileSingleLine;
                        if (itemView != null)
                        {
                            MCLogger.E("notify bridge update listview");
                            adapter.UpdateItem(groupIndex, index, itemView);//update the current item icon
                        }
                        else
                        {
                            MCLogger.E("item is null");
                        }
                    }
                }
                else
                {
                    MCLogger.E("invalid index ");
                    TextTileSingleLine itemView = listView.GetLoadedItemView(0, index) as TextTileSingleLine;//Group always be 0 for music player
                    if (itemView != null)
                    {
                        MCLogger.E("notify bridge update listview");
                        adapter.UpdateItem(0, index, itemView);//update the current item icon
                    }
                    else
                    {
                        MCLogger.E("item is null");
                    }
                }
            }
            StreamLineLog.End(82u);
        }


        /// <summary>
        /// obj1 is the item losing focus and obj2 the item gaining it. Either may be null or a
        /// non-tile, and that side is then skipped.
        /// </summary>
        public void updateLeftIcon(object obj1,object obj2)
        {
            MCLogger.E("update item icon");
            TextTileSingleLine cItemView = obj1 as TextTileSingleLine;
            TextTileSingleLine nItemView = obj2 as TextTileSingleLine;
            //Hide the icon of the previous item
            if (cItemView != null)
            {
                MCLogger.E("... hide mainImage for previous item");
                // A disabled item that loses focus gets a white unsupported icon, and a focused
                // disabled item gets a black one.
                if(cItemView.Disabled)
                {
                    adapter.SetUnsupportIconColor(cItemView,Color.White);
                }
                if (cItemView.GetElement("MainImage") != null)
                {
                    // Only the focused row shows its MainImage; the previous row's image is
                    // hidden.
                    cItemView.GetElement("MainImage").Hide();
                }

                MCCommonFunction.UpdateLayout(cItemView);
            }

            //Make the icon of the newly focused item visible
            if (nItemView != null)
            {
                MCLogger.E("... show mainImage for current focused item");
                if (nItemView.GetElement("MainImage") != null)
                {
                    nItemView.GetElement("MainImage").Show();
                }

                if (nItemView.Disabled)
                {
                    adapter.SetUnsupportIconColor(nItemView, Color.Black);
                }
                MCCommonFunction.UpdateLayout(nItemView);
            }
        }


        /*This interface is used to hide left icon if focus is going to main menu instead of ListV
        * key left/right will trigger this event*/

        public void updateCurrentItemLeftIcon(object obj)
        {
            // Does the same as the previous-item half of updateLeftIcon. The Back key handler uses
            // it when focus leaves the list.
            MCLogger.E("");
            TextTileSingleLine currentItem = obj as TextTileSingleLine;
            if (currentItem != null)
            {
                MCLogger.E("... hide item mainImage with name = [" + currentItem.Name + "]");
                if (currentItem.Disabled)
                {
                    adapter.SetUnsupportIconColor(currentItem, Color.White);
                }
                if (currentItem.GetElement("MainImage") != null)
                {
                    currentItem.GetElement("MainImage").Hide();
                }

                MCCommonFunction.UpdateLayout(currentItem);
            }
        }
        /// <summary>
        /// Mediator callback for the high contrast event; the payload is ignored.
        /// </summary>
        public void onHighContrast(object o)
        {
            HighContrast();
        }
        public void HighContrast()
        {
            // The initial array is replaced by the value GetHighContrast returns in either branch.
            float[] rgbaf = new float[4];

            MCLogger.E("MusicList View highContrast = [" + MCCommonFunction.IsHighContrast() + "]");
            if (MCCommonFunction.IsHighContrast())
            {
                // High contrast gives an opaque #161616 background, with alpha 255.
                rgbaf = MPMusicPlayerUtility.Instance.GetHighContrast("#161616", 255);
                musiclistView.BackgroundColor = new Color(rgbaf[0], rgbaf[1], rgbaf[2], rgbaf[3]);
            }
            else
            {
                // Normally the color is black with alpha 0, so the nine-patch background image set
                // next is what shows.
                rgbaf = MPMusicPlayerUtility.Instance.GetHighContrast("#000000", 0);
                musiclistView.BackgroundColor = new Color(rgbaf[0], rgbaf[1], rgbaf[2], rgbaf[3]);
                musiclistView.BackgroundImage = MCResourceController.GetMyContentsResourcePath("player_list_bg.9.png");
            }
        }


        /* Check if an item index is valid. itemIndex must be in the range of nested list */
        public bool IsIndexValid(int itemIndex)
        {
            // An index is valid only when 0 <= itemIndex < Collection.Count. With Count 10, 9 is
            // valid while 10 and -1 are not; a null Collection rejects every index.
            bool result = false;
            MCLogger.E("IsIndexValid itemIndex = [" + itemIndex + "]");

            //Invalid index
            if (itemIndex < 0)
            {
                MCLogger.E("itemIndex is negative, invalid");
                return false;
            }

            //index is positive, is is valid only if it is smaller than the real index
            if (Collection != null)
            {
                MCLogger.E("IsIndexValid Collection.Count = [" + Collection.Count + "]");
                if (itemIndex < Collection.Count)
                {
                    MCLogger.E(" valid index");
                    return true;
                }
            }
            else
            {
                MCLogger.E("Null collection, invalid data");
            }

            MCLogger.E("invalid index return false");
            return result;
        }

        /* ResetInitialStatu for reload */
        public void ResetInitialStatu(List<object> newDatas, int curPlayIndex)
        {
            // Reuses the ListV and adapter saved by createList for a reload with new data, so
            // createList must have run before this.
            MCLogger.E("curPlayIndex = [" + curPlayIndex + "]");
            Collection = newDatas;
            playingIndex = curPlayIndex;
            // A lastPlayingIndex outside the new Collection is replaced. For example, 15 with a
            // new count of 10 becomes curPlayIndex.
            if (!IsIndexValid(lastPlayingIndex))
            {
                lastPlayingIndex = curPlayIndex;
            }

            if (Collection != null)
            {
                MCLogger.E(" item count = [" + Collection.Count + "]");
            }

            // The saved list gets the same three handlers again; DestroyView had removed them.
            listView = MPMusicPlayerUtility.Instance.listView;
            listView.KeyEvent += OnKeyPressed;
            listView.ItemClickEvent += ListViewItemClickEvent;
            listView.ListEvent += ListViewListEvent;

            // The adapter comes from the singleton as well, then its own state is reset.
            adapter = MPMusicPlayerUtility.Instance.adapter;
            /*seromusic media remove, list is new, data model is new too.
             * so list focus issue, has be at first childindex, 
             * ResetInitialStatu clear sero status clear*/
            adapter.ResetInitialStatu();
        }

        /*update adapter collection if modify happens*/
        public void updateListBridgeInReuse()
        {
            // Pushes the current Collection into the adapter after changes. Nothing happens when
            // Collection is null.
            MCLogger.E("");
            if (Collection != null)
            {
                MCLogger.E(" item count = [" + Collection.Count + "]");
                adapter.UpdateList(Collection);
            }
        }
    }
}
