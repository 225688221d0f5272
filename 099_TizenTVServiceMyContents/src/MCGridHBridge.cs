/*
 * Supplies a FLUX grid with grouped content data, group titles and thumbnail tile views for a
 * content browser. The grid asks the bridge for group and item counts, item sizes and titles. It
 * creates tiles through OnCreateItemView, fills each one from the nested data list in
 * OnBindItemView, and frees it in OnDestroyItemView; focus handlers are attached at creation and
 * removed at destruction. The data list, title list, view type, sort type and edit flags are
 * shared by all these calls, and ResetData replaces them together before asking the grid to reset.
 * Single-tile refreshes go through UpdateData or UpdateThumbnailAfterRequest.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using TextResources;
using global::System.Threading;


namespace Tizen.TV.Service.MyContents
{
    public class MCGridHBridge : FLUX.Component.Bridge
    {
        // data
        private List<List<Object>> mDatas;
        private MCCommonDefine.ContentViewType viewType;
        /// <summary>
        /// Indexed by the same group index as mDatas; entries are cast to MCContentGroupModel when
        /// a title is built.
        /// </summary>
        private  List<Object> groupTitleList;

        /// <summary>
        /// Only the exact string "CATEGORY-FOLDER-CHANNEL_NUM" gives channel-style titles; any
        /// other value makes GetTitleText parse the title as a date.
        /// </summary>
        private string sortType;

        /// <summary>
        /// When true, every group title is a single space.
        /// </summary>
        private bool isSingleGroup;

        /// <summary>
        /// These two edit values are passed to each tile on bind and on thumbnail update.
        /// </summary>
        private bool editMode = false;
        private MCCommonDefine.EditType editModeType = MCCommonDefine.EditType.EDIT_TYPE_NONE;

        /// <summary>
        /// The lists are kept by reference, not copied, so the caller's later changes show up on
        /// the grid's next query.
        /// </summary>
        public MCGridHBridge(List<List<Object>> datas, List<Object> groupTitle, MCCommonDefine.ContentViewType viewType, string sortType, bool isInEdit, MCCommonDefine.EditType editType, bool singleGroupFlag, int GirdHeight)
        {
            this.mDatas = datas;
            this.viewType = viewType;
            this.editMode = isInEdit;
            this.editModeType = editType;
            this.isSingleGroup = singleGroupFlag;
            this.groupTitleList = groupTitle;

            this.sortType = sortType;
            MCLogger.E("new GridListDataBridge");
        }




        /// <summary>
        /// Setting this does not notify the grid; the new value reaches tiles only on their next
        /// bind or thumbnail update.
        /// </summary>
        public bool EditMode
        {
            get
            {
                return this.editMode;
            }
            set
            {
                this.editMode = value;
            }
        }
        public MCCommonDefine.EditType EditModeType { get => this.editModeType; set => this.editModeType = value; }

        /// <summary>
        /// Indexes outside 0 to count minus one are ignored; otherwise the grid is told that
        /// exactly one item changed, so it rebinds that tile. groupIndex must be a valid group,
        /// because GetItemCount does not check it.
        /// </summary>
        public void UpdateData(int groupIndex, int index)
        {
            MCLogger.E("UpdateData with notify");
            if ((index < 0) || (index >= this.GetItemCount(groupIndex)))
                return;
            NotifyDataChanged(groupIndex, index, 1);
        }


        /// <summary>
        /// Folder items are rebound through the grid, while other items update the given tile in
        /// place. Nothing happens if obj is not an MCThumbnailView or if there is no model at that
        /// position.
        /// </summary>
        public void UpdateThumbnailAfterRequest(Component obj, int groupIndex, int index)
        {
            MCLogger.E(" ");
            if ((index < 0) || (index >= this.GetItemCount(groupIndex)))
                return;

            if(null==obj)
            {
                return;
            }
            MCThumbnailView itemView = obj as MCThumbnailView;
            if (null==itemView)
               return;

            MCLogger.E(String.Format("update groupIndex = [{0}] , index = [{1}] ", groupIndex, index));
            MCContentBaseModel itemBase = GetData(index, groupIndex);

            if (null == itemBase)
            {
                return;
            }
            MCLogger.E(String.Format("item type :  [{0}]  ", itemBase.MediaItemType ));
            if (itemBase.MediaItemType == MCCommonDefine.ContentItemType.eItemFolder)
            {
                MCLogger.E("to update folder item");
                NotifyDataChanged(groupIndex, index, 1);
            }
            else
            {
                MCLogger.E("to update thumbnail");
                itemView.UpdateItemThumbnailInfor(itemBase,groupIndex, index,this.editModeType,this.editMode);
            }
        }

        /// <summary>
        /// Sets the same state as the constructor, then NotifyDataReset makes the grid query counts
        /// and titles again and rebind its tiles.
        /// </summary>
        public void ResetData(List<List<Object>> datas, List<Object> groupTitle, MCCommonDefine.ContentViewType viewType, string sortType, bool isInEdit, MCCommonDefine.EditType editType, bool singleGroupFlag, int GirdHeight)
        {
            MCLogger.E(" ");
            this.mDatas = datas;
            this.viewType = viewType;
            this.editMode = isInEdit;
            this.editModeType = editType;
            this.isSingleGroup = singleGroupFlag;
            this.groupTitleList = groupTitle;

            this.sortType = sortType;
            NotifyDataReset(true); 
        }



        /// <summary>
        /// mDatas must be non-null here, unlike in GetData, which checks for null.
        /// </summary>
        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        /// <summary>
        /// Indexes mDatas directly, so groupIndex must be within 0 to GetGroupCount minus one.
        /// </summary>
        public override int GetItemCount(int groupIndex)
        {
            return mDatas[groupIndex].Count;
        }

        /// <summary>
        /// Every tile has the same fixed size, whatever its group, index or state.
        /// </summary>
        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            MCLogger.E(String.Format("groupIndex: [{0}], itemIndex: {1}, state: {2}", groupIndex, itemIndex, state));
            return new UnitSize(MCOSDDefines.BROWSER_ITEM_WIDTH, MCOSDDefines.BROWSER_ITEM_HEIGHT);
        }


        /// <summary>
        /// Returns a single space for a single group, a missing or empty title list, an index past
        /// the list, or an empty title. If a date title cannot be parsed, the exception is caught
        /// and an empty string is returned instead.
        /// </summary>
        public override string GetTitleText(int groupIndex)
        {
            string strText = " ";
            if (isSingleGroup)
                return strText;

            DateTime dtTime = new DateTime();
            string titleStr = null;

            int groupCount = 0;
            if(null==groupTitleList)
            {
                MCLogger.E("GetGroupTitleView  groupTitleList is null, return");
                return strText;
            }
            groupCount = groupTitleList.Count;
            MCLogger.E("GetGroupTitleView  groupCount:" + groupCount.ToString());
            if (groupCount <= 0)
            {
                return strText;
            }
            if (groupIndex >= groupCount)
            {
                MCLogger.E("GetGroupTitleView  groupIndex >= groupTitleList.Count, return");
                return strText;
            }
            MCLogger.E("GetGroupTitleView  groupIndex:" + groupIndex.ToString());
            MCContentGroupModel itemModel = (MCContentGroupModel)groupTitleList[groupIndex];
            try
            {
                // With title "11", the result is the channel resource string, a space, then "11".
                if (sortType == "CATEGORY-FOLDER-CHANNEL_NUM")
                {
                    MCLogger.E("getGroups itemModel.Title: " + groupIndex.ToString() + itemModel.Title + "title");
                    titleStr = itemModel.Title;
                    if (titleStr == "")
                        strText = " ";
                    else
                    {
                        titleStr = TextResources.TextResources.Resources.COM_TV_SID_CH_CAPITAL + " " + titleStr;
                        MCLogger.E("addGroupTitle add CH str = " + titleStr);
                        strText = titleStr;
                    }
                    return strText;
                }
                else
                {
                    MCLogger.E("getGroups groupIndex: " + groupIndex.ToString() + " Title: " + itemModel.Title);
                    titleStr = itemModel.Title;
                    if (titleStr == "")
                        strText = " ";
                    else
                    {
                        // Expects exactly eight digits in year, month, day order; anything else
                        // throws FormatException, which the catch below turns into "".
                        dtTime = DateTime.ParseExact(titleStr, "yyyyMMdd", CultureInfo.CurrentCulture);
                        strText = MCUtility.GetInstance().GetDateText(dtTime);
                        MCLogger.E("[GridListView] Text = " + strText);
                    }
                    return strText;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("getGroups time error: " + e.Message);
                return "";
            }
        }
        /// <summary>
        /// Takes the item index first and the group index second, unlike the other methods here. It
        /// returns null for negative or out-of-range indexes, a null list, or an entry that is not
        /// an MCContentBaseModel.
        /// </summary>
        public MCContentBaseModel GetData(int itemIndex, int groupIndex)
        {
            if ((itemIndex < 0) || (groupIndex < 0))
            {
                MCLogger.E("itemIndex or groupIndex is invalid, return");
                return null;
            }
            if (null == mDatas)
            {
                MCLogger.E("mDatas empty");
                return null;
            }
            if (groupIndex >= mDatas.Count)
            { 
                MCLogger.E(string.Format("groupIndex out range, groupIndex: [{0}], mDatas.Count: [{1}]", groupIndex, mDatas.Count));
                return null;
            }
            if (itemIndex >= mDatas[groupIndex].Count)
            { 
                MCLogger.E(string.Format("itemIndex out range, itemIndex: [{0}], GetData mDatas groupIndex Count: [{1}]", itemIndex, mDatas[groupIndex].Count));
                return null;
            }
            MCContentBaseModel itemBase = mDatas[groupIndex][itemIndex] as MCContentBaseModel;
            return itemBase;
        }


        /// <summary>
        /// Restores the unfocused overlay chip. The folder icon is switched only when the view type
        /// is not ALL.
        /// </summary>
        private void focusLost(object sender, EventArgs e)
        {
            MCLogger.E("item focusLost");
            Component itemView = sender as Component;
            if (null==itemView)
                return;
            MCThumbnailView thumbnailView = itemView as MCThumbnailView;
            if (null==thumbnailView)
                return;
            thumbnailView.MainImg.ThemeOverlayColorChip = "CC_Basic1100";
            if(MCCommonDefine.ContentViewType.ALL != viewType)
            {
                thumbnailView.updatefoldericon(false);
            }
        }
        private void focusGained(object sender, EventArgs e)
        {
            MCLogger.E("item FocusGained");
            Component itemView = sender as Component;
            if (null == itemView)
                return;
            MCThumbnailView thumbnailView = itemView as MCThumbnailView;
            if (null == thumbnailView)
                return;
            // MainImg is created on demand when focus arrives. focusLost has no such step and uses
            // MainImg as it is.
            if (null == thumbnailView.MainImg)
                thumbnailView.CreateCenterImage();
            thumbnailView.MainImg.ThemeOverlayColorChip = "CC_Basic290";
            if (MCCommonDefine.ContentViewType.ALL != viewType)
            {
                thumbnailView.updatefoldericon(true);
            }
        }



        /// <summary>
        /// The viewType argument is only logged; the tile class is chosen from the bridge's own
        /// viewType field. ALL gets an MCAllContentThumbnailView, the five media types get an
        /// MCThumbnailView, and any other value returns null.
        /// </summary>
        public override Component OnCreateItemView(string viewType)
       {
            StreamLineLog.Start(200, Interop.Streamline.AnnotateColor.Red, "GridListDataBridge.OnCreateItemView");
            MCLogger.E("new OnCreateItemView viewType : [" + viewType + "]");

            Component itemView = null;
            switch (this.viewType)
            {
                case MCCommonDefine.ContentViewType.ALL:
                    MCLogger.E("create ALL itemView");
                    itemView = new MCAllContentThumbnailView("C_ImageTileBotton_01_Custom");
                    break;
                case MCCommonDefine.ContentViewType.VIDEO:
                case MCCommonDefine.ContentViewType.PHOTO:
                case MCCommonDefine.ContentViewType.MUSIC:
                case MCCommonDefine.ContentViewType.RECORD:
                case MCCommonDefine.ContentViewType.DOCUMENT:
                    itemView = new MCThumbnailView("C_ImageTileBotton_01_Custom");
                    break;
                default:
                    break;
            }
            StreamLineLog.End(200);

            if (null == itemView)
            {
                MCLogger.E("fail to create obj");
                return null;
            }


            // These subscriptions are removed in OnDestroyItemView, and the two places must stay
            // paired.
            itemView.FocusGained += focusGained;
            itemView.FocusLost += focusLost;


            MCLogger.E("OnCreateItemView end");
            return itemView;
        }
        /// <summary>
        /// Names the tile "Item", then the group, a dash and the item, so group 1 item 4 becomes
        /// "Item1-4". The model is read by direct indexing, so both indexes must be in range. A
        /// tile that is not an MCThumbnailView, or an entry that is not a model, is left unbound.
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            StreamLineLog.Start(201, Interop.Streamline.AnnotateColor.Red, "GridListDataBridge.OnBindItemView");
            MCLogger.E(string.Format("OnBindItemView groupIndex = [{0}] itemIndex = [{1}]", groupIndex, itemIndex) );
            
            MCThumbnailView thumbnailView = itemView as MCThumbnailView;
            if (null == thumbnailView)
            {
                MCLogger.E("thumnailView is null, return");
                return;
            }
            thumbnailView.Name = "Item"+ groupIndex + "-" + itemIndex;
            thumbnailView.Focusable = true;

            thumbnailView.UnitSizeWidth = MCOSDDefines.BROWSER_ITEM_WIDTH;
            thumbnailView.UnitSizeHeight = MCOSDDefines.BROWSER_ITEM_HEIGHT;

            MCContentBaseModel itemBase = mDatas[groupIndex][itemIndex] as MCContentBaseModel;

            if (null == itemBase)
            {
                MCLogger.E("GetItemView itemBase is null return");
                return;
            }

           thumbnailView.UpdateItem(itemBase, groupIndex, itemIndex,editModeType,editMode);
            MCLogger.E("OnBindItemView end");
            StreamLineLog.End(201);
        }

        /// <summary>
        /// For each non-null tile, frees its image resources when it is an MCThumbnailView,
        /// detaches the focus handlers added at creation, and then disposes it. A null tile is only
        /// logged.
        /// </summary>
        public override void OnDestroyItemView(Component tile)
        {
            MCLogger.E("OnDestroyItemView... ");
            if (tile != null)
            {
                MCThumbnailView itemView = tile as MCThumbnailView;
                MCLogger.E("to unload image box created in thumnail view... ");
                if (itemView != null)
                {
                    itemView.UnloadItem();
                }

                tile.FocusGained -=focusGained;
                tile.FocusLost -= focusLost;


                tile.Dispose();
            }
            MCLogger.E("OnDestroyItemView item... end");
        }
    }
}
