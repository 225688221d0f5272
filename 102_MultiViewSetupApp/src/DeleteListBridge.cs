/*
 * Lists the saved multi-view presets as one group in a FLUX list, turns each entry into a
 * DeleteItemCard and keeps a tick state for each entry. The preset list is read from PresetSaver
 * once, in the constructor, and the tick array is sized to it, so the two stay aligned by index
 * for the bridge's lifetime. OnBindItemView fills a card and records it in cardList at its item
 * index. GetItemSize reads sizes from that record and binds a spare measuring card for any index
 * that has no loaded view. OnDestroyItemView and Dispose clear a card's slot before disposing it,
 * so the size lookup never reaches a disposed card.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;

namespace MultiViewSetupApp
{
    class DeleteListBridge : Tizen.TV.FLUX.Component.Bridge
    {
        /// <summary>
        /// Tick state by preset index, all false at start; it is sized once from the save list and
        /// never resized.
        /// </summary>
        private bool[] isCheckedItem;
        private List<MMOSaveData> mmoSavedDataList = null;
        /// <summary>
        /// Slot i holds the card currently bound to item i, or null; the list grows with null
        /// padding up to the highest bound index.
        /// </summary>
        private List<DeleteItemCard> cardList = null;
        /// <summary>
        /// Spare card used only for measuring; it is created on first need and released in Dispose.
        /// </summary>
        private DeleteItemCard measureCard = null;

        public DeleteListBridge()
        {
            mmoSavedDataList = Singleton<PresetSaver>.GetInstance().GetSaveList();
            // A missing save list becomes an empty one, so the counts are zero and the tick array
            // is empty instead of a null dereference.
            if (mmoSavedDataList == null)
            {
                mmoSavedDataList = new List<MMOSaveData>();
            }
            cardList = new List<DeleteItemCard>();
            isCheckedItem = new bool[mmoSavedDataList.Count];
        }

        ~DeleteListBridge()
        {
            FSLogger.Error("DeleteListBridge Destruct");
        }


        public override int GetGroupCount()
        {
            return 1;
        }
        public override int GetItemCount(int groupIndex)
        {
            return mmoSavedDataList.Count;
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            // Uses the card bound at this index; an unbound index is measured with a spare card.
            if (itemIndex >= cardList.Count || cardList[itemIndex] == null)
            {
                // Binding the spare card to itemIndex also stores it in cardList[itemIndex], which
                // is what lets the return below read that slot. For example, with three presets
                // and none bound, GetItemSize(0, 2) pads cardList to [null, null, measureCard].
                if (measureCard == null)
                {
                    measureCard = new DeleteItemCard("C_DeleteItemCard");
                }
                OnBindItemView(measureCard, groupIndex, itemIndex);
            }
            return cardList[itemIndex].UnitSize;
        }


        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.Error(string.Format("OnBindItemView...itemIndex: {0}", itemIndex));
            if (itemView is DeleteItemCard target)
            {
                target.Name = "Item" + groupIndex.ToString() + "-" + itemIndex.ToString();
                target.SetMainText(mmoSavedDataList[itemIndex].name);
                target.SetSubText(MakeSubText(mmoSavedDataList[itemIndex].applist));
                target.SetChecked(isCheckedItem[itemIndex]);
                target.SetMainImage(GetThumbnailPath(mmoSavedDataList[itemIndex]));
                // Height and layout are updated after the text is set, so UnitSize reflects this
                // entry's content before GetItemSize reads it.
                target.UpdateHeight();

                target.UpdateLayout(); // For Update UnitSize;

                // cardList is kept by item index; a rebound card leaves its previous slot.
                int oldIndex = cardList.IndexOf(target);
                if (oldIndex >= 0)
                {
                    cardList[oldIndex] = null;
                }
                // Pads with nulls up to itemIndex: binding index 4 into a 2-slot list gives [a, b,
                // null, null, target].
                while (cardList.Count <= itemIndex)
                {
                    cardList.Add(null);
                }
                cardList[itemIndex] = target;
            }
            else
            {
                FSLogger.Error("something wrong");
            }
        }

        /// <summary>
        /// Joins the app names with newlines, for example A and B give "A\nB"; an empty app list
        /// gives "".
        /// </summary>
        private string MakeSubText(List<MMOSaveItem> applist)
        {
            string retVal = "";
            // Despite its name, the flag is true once a name has been written, so the separator
            // goes before every name except the first.
            bool bFirst = false;
            foreach (var item in applist)
            {
                if (bFirst)
                {
                    retVal += "\n";
                }
                else
                {
                    bFirst = true;
                }
                retVal += item.appname;
            }
            return retVal;
        }

        private string GetThumbnailPath(MMOSaveData saveData)
        {
            FSLogger.Error("GetThumbnailPath... LayoutID:" + saveData.LayoutId);
            MMOLayout layout;
            // The stored LayoutId is parsed as an MMOLayout enum name. Anything that fails to
            // parse falls back to the two-screen icon, in .png on Tizen Lite and in .svg
            // otherwise.
            if (System.Enum.TryParse(saveData.LayoutId, out layout))
            {
                return (layout.DeletePopupIconPath());
            }
            else
            {
                return (ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "popup_delete/multiview_icon_layout_2screens" + (FSSystemProperty.IsTizenLite == true ? ".png" : ".svg")));
            }
        }

        /// <summary>
        /// A new card is made on every call; viewType is only logged.
        /// </summary>
        public override Component OnCreateItemView(string viewType)
        {
            FSLogger.Error("OnCreateViewHolder... viewType: " + viewType);
            DeleteItemCard target = new DeleteItemCard("C_DeleteItemCard");
            return target;
        }
        public override void OnDestroyItemView(Component itemView)
        {
            FSLogger.Error(string.Format("OnDestroyViewHolder... viewID: {0}" , itemView?.ID));
            if (itemView != null)
            {
                // Only the slot that holds this exact card is cleared, so its index no longer
                // resolves to a disposed view.
                int index = cardList.IndexOf(itemView as DeleteItemCard);
                if (index >= 0)
                {
                    cardList[index] = null;
                }
                itemView.Dispose();
            }
        }
        /// <summary>
        /// Indexes outside the tick array read as unticked.
        /// </summary>
        public bool IsCheckedItem(int index)
        {
            if (index >= 0 && isCheckedItem.Length > index)
            {
                return isCheckedItem[index];
            }
            return false;
        }

        /// <summary>
        /// Flips the tick for index and returns the resulting state; the caller draws the card with
        /// that value.
        /// </summary>
        public bool ItemClicked(int index)
        {
            if (index >= 0 && isCheckedItem.Length > index)
            {
                isCheckedItem[index] = !isCheckedItem[index];
                FSLogger.Error(string.Format("Item[{0}] Checked : {1}", index, isCheckedItem[index]));
            }
            return isCheckedItem[index];
        }

        /// <summary>
        /// True as soon as one entry is ticked; false for an empty list.
        /// </summary>
        public bool HasCheckedItem()
        {
            foreach (var checkedItem in isCheckedItem)
            {
                if (checkedItem == true)
                {
                    return true;
                }
            }
            return false;
        }

        public void NotifyTTS(bool withGuide, int index)
        {
            FSLogger.Error(string.Format("NotifyTTS withGuide : {0} : {1}", withGuide,index));
            if (index >= 0 && index < mmoSavedDataList.Count)
            {
            }
        }
        /// <summary>
        /// Releases only the measuring card. Bound cards are disposed through OnDestroyItemView.
        /// </summary>
        public void Dispose()
        {
            FSLogger.Error("Dispose");
            if (measureCard != null)
            {
                int index = cardList.IndexOf(measureCard);
                if (index >= 0)
                {
                    cardList[index] = null;
                }
                measureCard.Dispose();
                measureCard = null;
            }
        }

    }
}
