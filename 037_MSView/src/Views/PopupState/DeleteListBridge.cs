/*
 * Feeds a list of saved multiview layouts to a FLUX list as checkable double-line tiles, and
 * tracks which ones the user has marked for deletion. The list control calls GetGroupCount,
 * GetItemCount and GetItemSize, then OnCreateItemView and OnBindItemView to build and fill tiles,
 * and OnDestroyItemView to release them. Check state lives in a bool array that runs parallel to
 * the saved list by index. It is toggled through ItemClicked, and the caller reads it through
 * IsCheckedItem, HasCheckedItem and GetCheckedItemIndex. NotifyTTS reads the focused entry's name
 * and check state aloud, with an optional guide text before them.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using MSView.Common;
using MSView.Controls.StateChange;
using MSView.Models;
using MSView.Models.Multiview;
using MSView.Utils;
using MSView.Controls;
using MSView.Controls.Voice;
using MSView.TextResource;
using MSView.Views.PopupState;

namespace MSView.Views.PopupState
{
    internal class DeleteListBridge : Bridge
    {
        /// <summary>
        /// One flag per saved entry, sharing its index with mmoSavedDataList. Its length is fixed
        /// from the list's count at construction.
        /// </summary>
        private bool[] isCheckedItem;

        /// <summary>
        /// A size in layout units, returned for every item regardless of group, index or state.
        /// </summary>
        private const int TEXT_TILE_DOUBLE_LINE_WIDTH = 49;
        private const int TEXT_TILE_DOUBLE_LINE_HEIGHT = 16;

        private List<MMOSaveData> mmoSavedDataList = null;

        /// <summary>
        /// The list itself is kept and not copied, and each check flag starts false.
        /// </summary>
        public DeleteListBridge(List<MMOSaveData> savedList)
        {
            this.mmoSavedDataList = savedList;
            if(this.mmoSavedDataList != null)
            {
                this.isCheckedItem = new bool[this.mmoSavedDataList.Count];
            }
        }
        
        ~DeleteListBridge()
        {
            FSLogger.Error($"DeleteListBridge Destruct");
        }

        /// <summary>
        /// All saved entries belong to a single group, so the groupIndex arguments elsewhere are
        /// always 0 in practice.
        /// </summary>
        public override int GetGroupCount()
        {
            return 1;
        }

        public override int GetItemCount(int groupIndex)
        {
            return this.mmoSavedDataList.Count;
        }

        public override UnitSize GetItemSize( int groupIndex, int itemIndex, string state )
        {
            return new UnitSize( TEXT_TILE_DOUBLE_LINE_WIDTH, TEXT_TILE_DOUBLE_LINE_HEIGHT );
        }

        /// <summary>
        /// Fills a tile from the entry at itemIndex. The Checked property is always set from the
        /// array, so a tile shows the stored state rather than whatever it displayed before.
        /// </summary>
        public override void OnBindItemView(Tizen.TV.FLUX.Component.Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.Info($"OnBindItemView...itemIndex: {itemIndex}");
            var textTile = itemView as TextTileDoubleLine;
            if(textTile != null)
            {
                // For example, group 0 and item 3 give the name "Item0-3".
                textTile.Name = "Item" + groupIndex.ToString() + "-" + itemIndex.ToString();
                textTile.MainText = this.mmoSavedDataList[itemIndex].name;
                // The sub-line lists the app names saved in this layout.
                textTile.SubText1 = MakeSubText(this.mmoSavedDataList[itemIndex].applist);
                textTile.Checked = this.isCheckedItem[itemIndex];
                textTile.MainImageResourceURL = GetThumbnailPath(this.mmoSavedDataList[itemIndex]);
                textTile.UpdateLayout();
            }
            else
            {
                FSLogger.Error($"something wrong");
            }


        
        }

        /// <summary>
        /// Joins the app names with ", " and then cuts at the last comma. For example, names A and
        /// B build "A, B, ", the last comma is at index 4, and Remove(4) leaves "A, B". An empty
        /// app list returns "".
        /// </summary>
        private string MakeSubText(List<MMOSaveItem> applist)
        {
            string subText = "";
            
            foreach(var item in applist)
            {
                subText += item.appname;
                subText += ", ";
            }

            int index = subText.LastIndexOf(',');
            if( index == -1)
            {
                return subText;
            }
         
            return subText.Remove(index);
        }

        /// <summary>
        /// The layout style is matched first. Only when it has no case here is the MLED style
        /// checked, and if neither matches, the two-screen icon is returned. The file uses .png on
        /// Tizen Lite and .svg otherwise.
        /// </summary>
        private string GetThumbnailPath(MMOSaveData saveData)
        {
            FSLogger.Error($"GetThumbnailPath... Style:{saveData.style}, mLedStyle:{saveData.mledStyle}");
            switch(saveData.style)
            {
                case MMOStyle.DualCupTTV:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_2screen{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MMOStyle.TriCupTRV:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_1screen_mobile{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MMOStyle.Pip:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_pip{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MMOStyle.TriCupTTV:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_3screen{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MMOStyle.QuadCupTTV:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_2screen_mobile{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MMOStyle.FourCupMled:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_4screen_mled{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MMOStyle.FiveCupTTV:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_4screen{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MMOStyle.SixCupTRV:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_3screen_mobile{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MMOStyle.SevenCupTTV:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_5screen{(FSSystemProperty.IsTizenLite?".png":".svg")}");
            }
            
            // Several MLED styles share one icon; for example, DualCupTTV, QuadCupTTV and
            // QuadCupMled all map to the two-screen icon.
            switch(saveData.mledStyle)
            {
                case MLEDStyle.DualCupTTV:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_2screen{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MLEDStyle.TriCupTRVI:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_3screen{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MLEDStyle.TriCupMled:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_3screen_mled{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MLEDStyle.FourCupTTV:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_4screen{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MLEDStyle.QuadCupTTV:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_2screen{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MLEDStyle.QuadCupMled:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_2screen{(FSSystemProperty.IsTizenLite?".png":".svg")}");
                case MLEDStyle.QuadCupTRVI:
                    return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_4screen_mled{(FSSystemProperty.IsTizenLite?".png":".svg")}");
            }

            return ResourceUtility.GetResourcePath( "com.quavilor.tv.multiscreen", $"multiview_icon_layout_2screen{(FSSystemProperty.IsTizenLite?".png":".svg")}");
        }

        /// <summary>
        /// Every tile is created unchecked with a visible checkbox, whatever the viewType;
        /// OnBindItemView later sets the real text, image and check state.
        /// </summary>
        public override Tizen.TV.FLUX.Component.Component OnCreateItemView(string viewType)
        {
            var view = new TextTileDoubleLine("C_TextTileDoubleLine_02", true);
            FSLogger.Info($"OnCreateViewHolder... viewType: {viewType}");

            view.UnitSizeHeight = 14;
            view.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToFlexBoth;
            view.CheckBoxVisibility = true;
            view.Checked = false;

            view.Focusable = true;

            return view;
        }

        /// <summary>
        /// A null view is only logged and skipped.
        /// </summary>
        public override void OnDestroyItemView(Tizen.TV.FLUX.Component.Component itemView)
        {
            FSLogger.Info($"OnDestroyViewHolder... viewID: {itemView?.ID}");
            if(itemView != null)
            {
                itemView.Dispose();
            }
        }

        /// <summary>
        /// An index outside the array reports false instead of throwing.
        /// </summary>
        public bool IsCheckedItem(int index)
        {
            if( index >= 0 && this.isCheckedItem.Length > index)
            {
                return this.isCheckedItem[index];
            }

            return false;
        }

        /// <summary>
        /// Flips the flag and returns its new value, so a first click on an item returns true and a
        /// second returns false. An out-of-range index changes nothing and returns false.
        /// </summary>
        public bool ItemClicked(int index)
        {

            if( index >= 0 && this.isCheckedItem.Length > index)
            {
                isCheckedItem[index] = !isCheckedItem[index];
                FSLogger.Error($"Item[{index}] Checked : {isCheckedItem[index]}");
            }

            return IsCheckedItem(index);
        }

        /// <summary>
        /// Stops at the first checked flag; an empty array gives false.
        /// </summary>
        public bool HasCheckedItem()
        {
            foreach( var item in this.isCheckedItem)
            {
                if( item == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Indices come back in ascending order; for example, flags [false, true, true] give [1,
        /// 2].
        /// </summary>
        public List<int> GetCheckedItemIndex()
        {
            var retList = new List<int>();
            for( int idx = 0; idx < isCheckedItem.Length; idx++ )
            {
                FSLogger.Error($"GetCheckedItemIndex[{idx}] : {isCheckedItem[idx]}");
                if(isCheckedItem[idx] == true)
                {
                    retList.Add(idx);
                }
            }

            return retList;
        }
        
        /// <summary>
        /// The index is checked against the saved list's count, and an out-of-range index announces
        /// nothing.
        /// </summary>
        public void NotifyTTS( bool withGuide, int index )
        {
            FSLogger.Error($"NotifyTTS withGuide : {withGuide} : {index}");
            if( index >= 0 && index < mmoSavedDataList.Count )
            {
                // With withGuide, the selection instruction and the maximum saved-item count come
                // before the item; without it, only the item's checked state and name are read.
                var guideText = withGuide ? $"{TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_SELECT_ITEM_DEL}, {Common.MVConfig.MAX_SAVED_ITEM_COUNT} {TextResource.TextResource.Resources.COM_LFD_SID_ITEMS_S}" : string.Empty;
                Singleton<TTSControl>.GetInstance().NotifyFocusedOnCheckBox( guideText, isCheckedItem[index] , mmoSavedDataList[index].name);
            }
        }

        public void Dispose()
        {
            FSLogger.Error($"Dispose");

        }

    }
}
