/*
 * Shows a "topbanner" layer as a single horizontal list. CreateLayerView calls base and creates
 * the background, then builds a ListH with zero gaps and padding, most list motions off and the
 * bridge attached. It adds the list to layerBg and attaches a visibility tracker once.
 * SetLayerProperty syncs the list height with StyleData.LayerHeight after base applies the tile's
 * properties. The remaining overrides only pass through to base.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin.Page
{
	internal class TopBannerLayerView : ListBaseLayerView
	{
		/// <summary>
		/// Returned by GetLayerType; it does not start with "system", so the bridge does not apply
		/// the fixed 18-unit divider height to this layer.
		/// </summary>
		public static readonly string TYPE = "topbanner";

		protected override bool UpdateItemsByRotation => true;

		public TopBannerLayerView(MultiLayerViewModel vm) : base(vm)
		{
			tag = "TopBannerLayerView";
		}

		/// <summary>
		/// Factory entry point; the description argument is not used.
		/// </summary>
		public static LayerView Alloc(MultiLayerViewModel vm, Description description)
		{
			FSLogger.Debug("Alloc");
			return new TopBannerLayerView(vm);
		}

		protected override void CreateLayerView()
		{
            using (new CheckTime("Create TopBannerLayerView", "CreateLayerView"))
            {
                base.CreateLayerView();
                // Must run before the list is built, since the list is added to layerBg.
                CreateLayerBG();
				
                baseList = new ListH(isSelectable: false, "P_ListH_01");
                baseList.Name = "baseList";
                baseList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Expandable;
				// The height comes from the style and is checked again in SetLayerProperty when
				// the style changes.
				baseList.UnitSizeHeight = StyleData.LayerHeight;
				baseList.ItemClickEvent += OnItemClickEvent;
                baseList.ListEvent += OnListEvent;
                baseList.GroupGap = 0;
                baseList.ColumnGap = 0;
                baseList.ScrollbarGap = 0;
                baseList.TitleGap = 0;
                baseList.RowGap = 0;
                // The bridge is attached before the first UpdateLayout, so layout runs with the
                // data in place.
                baseList.SetBridge(bridge);
                baseList.StateSelectEnabled = true;
                baseList.AutoFocusEnabled = false;
                baseList.BounceBackEnabled = false;
                baseList.ScrollBarEnable = false;
                baseList.PushedBackEnabled = false;
                baseList.RemindEnabled = false;
                baseList.LongPressMotionEnabled = false;
                baseList.IsItemForFastScroll = true;
                baseList.Padding = new Tizen.NUI.Extents(0, 0, 0, 0);
                baseList.UpdateLayout();
                layerBg.Add(baseList);
				// Created only once, so calling this again does not subscribe
				// TileVisibilityChanged twice.
				if (listVisibilityTracker == null)
                {
                    listVisibilityTracker = new FluxListVisibilityTracker(baseList);
                    listVisibilityTracker.ItemVisibilityChanged += TileVisibilityChanged;
                }
                // The parent is relaid out after the list is added, so the new list height is
                // taken into account.
                parentLayout.UpdateLayout();
            }
        }

        public override void SetLayerProperty(Tile parentTile)
		{
			base.SetLayerProperty(parentTile);
			// Relayout happens only when the style height actually changed.
			if(baseList.UnitSizeHeight != StyleData.LayerHeight)
			{
				baseList.UnitSizeHeight = StyleData.LayerHeight;
				baseList.UpdateLayout();
			}
		}

		internal override string GetLayerType()
        {
            return TYPE;
        }

        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            base.ResetViews(needDefaultFocus, defaultFocus);
        }

        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            base.OnInsertTile(groupIndex, itemIndex, tile);
        }

        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            base.OnRemoveItem(groupIndex, itemIndex);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
		}

        internal override void ListFocusChange(int groupIndex, int itemIndex)
        {
            base.ListFocusChange(groupIndex, itemIndex);
        }
    }
}
