/*
 * Adapter between a one-group FLUX list and a list of data objects. The list type chosen at
 * construction decides which item component is created and what size each item gets, while the
 * caller fills items through a bind callback. The list asks for counts and sizes, calls
 * OnCreateItemView to build views and OnBindItemView to fill them; binding is forwarded as an
 * ItemBindData holding the view and its indexes. Callbacks set through the Set...Action methods
 * may be null, in which case the event is dropped.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;


namespace Com.Quavilor.TV.ArtApp.UI
{
    public class ListBridge : Bridge
    {
        private readonly Category currentCategory;
        /// <summary>
        /// The caller's list is kept by reference, not copied, so item counts and GetItemData read
        /// it live.
        /// </summary>
        private List<object> mDatas;

        /// <summary>
        /// Type of the owning list view; it is compared against four known list classes to pick the
        /// item kind and size.
        /// </summary>
        private readonly Type listType;
        private readonly string titleText;

        private Action<ItemBindData> itemBindAction;
        private Action<object> itemFocusGainedAction;
        private Action<object> itemFocusLostAction;

        public ListBridge(Category categoryInfo, List<object> datas, Type type, string title)
        {
            currentCategory = categoryInfo;
            mDatas = datas;
            listType = type;
            titleText = title;
        }

        public void SetItemBindAction(Action<ItemBindData> action)
        {
            ArtLog.E("SetItemBindAction");
            itemBindAction = action;
        }

        public void SetItemFocusGainedAction(Action<object> action)
        {
            itemFocusGainedAction = action;
        }

        public void SetItemFocusLostAction(Action<object> action)
        {
            itemFocusLostAction = action;
        }

        public override Component OnCreateItemView(string viewType)
        {
            ArtLog.E("OnCreateViewHolder... viewType: " + viewType);

            // Unknown list types get null here, and GetItemSize logs an error and returns a null
            // size.
            if (listType == typeof(SurveyListV))
            {
                return CreateSurveyItem();
            }
            else if (listType == typeof(CouponListV))
            {
                return CreateCouponItem();
            }
            else if (listType == typeof(AlphabetListV))
            {
                return CreateAlphabetItem();
            }
            else if (listType == typeof(ImportUSBListV))
            {
                return CreateImportUSBListItem();
            }
            return null;
        }

        /// <summary>
        /// Refreshes one row in group 0 when itemIndex is inside the data; groupIndex is only
        /// logged. Example: with 5 items, index 4 triggers NotifyDataChanged(0, 4, 1), while 5 or
        /// -1 does nothing. Any exception is logged, not rethrown.
        /// </summary>
        internal void UpdateItem(int groupIndex, int itemIndex)
        {
            try
            {
                ArtLog.I(string.Format("{0}-{1}", groupIndex, itemIndex));
                if ((itemIndex != -1) && (itemIndex < mDatas.Count))
                {
                    NotifyDataChanged(0, itemIndex, 1);
                }
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            ArtLog.E(string.Format("OnBindItemView... groupIndex: {0}, itemIndex: {1}", groupIndex, itemIndex));
            // The bind callback gets the view and its indexes and must fill the view itself;
            // without a callback the view stays as created.
            itemBindAction?.Invoke(new ItemBindData(itemView, groupIndex, itemIndex));
        }

        private void OnItemFocusGained(object sender, EventArgs e)
        {
            ArtLog.E("List item focus gained");
            // The sender is the item component that gained focus.
            itemFocusGainedAction?.Invoke(sender);
        }

        private void OnItemFocusLost(object sender, EventArgs e)
        {
            ArtLog.E("List item focus lost");
            itemFocusLostAction?.Invoke(sender);
        }

        public override void OnDestroyItemView(Component itemView)
        {
            if (itemView != null)
            {
                // Handlers are removed before Dispose so the disposed view keeps no reference to
                // this bridge; removing a handler that was never added does nothing.
                itemView.FocusGained -= OnItemFocusGained;
                itemView.FocusLost -= OnItemFocusLost;
                itemView.Dispose();
                itemView = null;
            }
        }

        public override int GetGroupCount()
        {
            // All data sits in a single group 0.
            return 1;
        }

        public override int GetItemCount(int groupIndex)
        {
            return mDatas.Count;
        }

        /// <summary>
        /// Size ignores the indexes and state: every item of one list has the same size, picked by
        /// list type.
        /// </summary>
        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            if (listType == typeof(SurveyListV))
            {
                return GUIDefines.SurveyCardItemSize;
            }
            else if (listType == typeof(CouponListV))
            {
                return GUIDefines.CouponCardItemSize;
            }
            else if (listType == typeof(AlphabetListV))
            {
                return GUIDefines.AlphabetCardItemSize;
            }
            else if (listType == typeof(ImportUSBListV))
            {
                return GUIDefines.ImportUSBCardItemSize;
            }
            ArtLog.E(string.Format("not define listType: {0}. need to check!",listType));
            return null;
        }

        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            // With no title text, the property map is left untouched.
            if (!string.IsNullOrEmpty(titleText))
            {
                // Dictionary.Add throws if the map already holds these keys.
                propertyMap.Add("Text", titleText);
                propertyMap.Add("ThemeTextColorChip", "CC_Basic2100");
            }
        }

        protected bool IsValidItemIndex(int index)
        {
            // The valid range is 0 to Count-1; with 3 items, 0 to 2 pass and -1 or 3 fail.
            if ((index >= 0) && (index < mDatas.Count))
            {
                return true;
            }
            return false;
        }

        public object GetItemData(int itemIndex)
        {
            if (!IsValidItemIndex(itemIndex))
            {
                // Out-of-range indexes return null after logging instead of throwing.
                ArtLog.E(string.Format("invalid index error! itemIndex({0})", itemIndex));
                return null;
            }
            return mDatas[itemIndex];
        }

        /// <summary>
        /// Thumbnail tile whose text part is made invisible and whose background is transparent in
        /// the normal, selected and disabled states; it subscribes both focus handlers, which
        /// OnDestroyItemView removes.
        /// </summary>
        private Component CreateSmallThumbItem()
        {
            ArtLog.E("CreateSmallThumbItem");

            Component item = new ImageTileBottom("C_ImageTileBottom_05");

            item.FocusGained += OnItemFocusGained;
            item.FocusLost += OnItemFocusLost;

            Component textTile = item.GetElement("TextTile") as Component;
            if (textTile != null)
            {
                textTile.Opacity = 0f;
            }

            item.UpdateStateProperty(StateUtility.Normal, "BackgroundColor", Tizen.NUI.Color.Transparent);
            item.UpdateStateProperty(StateUtility.Selected, "BackgroundColor", Tizen.NUI.Color.Transparent);
            item.UpdateStateProperty(StateUtility.Disabled, "BackgroundColor", Tizen.NUI.Color.Transparent);

            return item;
        }

        private Component CreateSurveyItem()
        {
            TextTileSingleLine item = new TextTileSingleLine("C_TextTileSingleLine_02");
            item.Name = "CreateSurveyItem";
            // Survey rows show a check box and one main line; the image and the second text are
            // hidden.
            item.CheckBoxVisibility = true;
            item.Focusable = true;
            item.UnitSize = GUIDefines.SurveyCardItemSize;

            TextBox main = item.GetElement("MainText") as TextBox;
            if (main != null)
            {
                main.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
                main.PointSize = Constant.T28;
                main.TextWeight = "QuavilorOneUI_600";
                main.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            }

            item.GetElement("MainImage").Hide();
            item.GetElement("SubText1").Hide();
            return item;
        }

        private Component CreateCouponItem()
        {
            TextTileDoubleLine item = new TextTileDoubleLine("C_TextTileDoubleLine_03");
            item.Name = "CreateCouponItem";
            item.CheckBoxVisibility = true;
            item.Focusable = true;
            item.UnitSize = GUIDefines.CouponCardItemSize;
            // SubText2 is hidden only if present, and a missing MainImage returns the item with
            // the image step skipped.
            item.GetElement("SubText2")?.Hide();
            ComponentBase MainImage = item.GetElement("MainImage");
            if (MainImage == null)
            {
                return item;
            }
            MainImage.Hide();
            return item;
        }

        private Component CreateAlphabetItem()
        {
            // Alphabet rows use the dedicated AlphabetCard, which applies its own size and focus
            // scale.
            return new AlphabetCard();
        }

        private Component CreateImportUSBListItem()
        {
            TextTileSingleLine item = new TextTileSingleLine("C_TextTileSingleLine_03");
            item.Focusable = true;
            item.UnitSize = GUIDefines.ImportUSBCardItemSize;
            return item;
        }

        /// <summary>
        /// Carries one bind request from OnBindItemView to the callback set by SetItemBindAction.
        /// </summary>
        public class ItemBindData
        {
            public Component ItemView { get; set; }
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }

            public ItemBindData(Component itemView, int groupIndex, int itemIndex)
            {
                ItemView = itemView;
                GroupIndex = groupIndex;
                ItemIndex = itemIndex;
            }
        }
    }
}
