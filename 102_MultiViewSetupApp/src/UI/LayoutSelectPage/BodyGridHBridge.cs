/*
 * Supplies the horizontal layout grid with its items: a single group of MMOLayout entries chosen
 * from the view count and the rotation state. InitData builds the list, and the count and size
 * methods answer the grid's queries from it. The create, bind and destroy overrides make, fill and
 * dispose BodyGridHItem tiles. UpdateData rebuilds the list and then signals a data reset.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using System.Linq;
using Tizen.NUI.BaseComponents;

namespace MultiViewSetupApp.UI.LayoutSelectPage
{
    class BodyGridHBridge : Bridge
    {
        /// <summary>
        /// The outer list holds groups and each inner list holds layouts. InitData only ever
        /// creates one group, so 0 is the only valid group index.
        /// </summary>
        List<List<MMOLayout>> data;

		public BodyGridHBridge()
		{
			FSLogger.Error("BodyGridHBridge()");
			InitData();
		}

        private void InitData()
        {
            // Caps the view count at the context's available items. For example, NUM_OF_VIEWS 4
            // with MaxAvailableItems 2 gives 2.
            int numOfViews = (MMOConfig.NUM_OF_VIEWS > Singleton<MMOContext>.GetInstance().MaxAvailableItems) ? Singleton<MMOContext>.GetInstance().MaxAvailableItems : MMOConfig.NUM_OF_VIEWS;
            RotationState currentRs = Singleton<AutoRotationControl>.GetInstance().GetRotationState();
            data = new List<List<MMOLayout>>();
            if (currentRs == RotationState.Portrait) {
                data.Add(MMOLayoutDataSet.GetDataSet(numOfViews, true));
            } else {
                data.Add(MMOLayoutDataSet.GetDataSet(numOfViews, false));
            }
            // With auto-rotation on, layouts for the other orientation are appended as well, so
            // both shapes are offered. Distinct then drops layouts found in both sets, using
            // MMOLayout's default equality.
            if (Singleton<AutoRotationControl>.GetInstance().IsAutoRotaionEnabled())
            {
                data[0].AddRange(MMOLayoutDataSet.GetDataSet(numOfViews, (currentRs != RotationState.Portrait)));
            }
            data[0] = data[0].Distinct().ToList();
        }

        public void UpdateData()
        {
            InitData();
            NotifyDataReset();
        }

		public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            FSLogger.Error($"GetItemSize {data[groupIndex][itemIndex]} [{groupIndex}][{itemIndex}] = {data[groupIndex][itemIndex].IsPortraitLayout()}");
            // These sizes match the units BodyGridHItem.SetMMOLayout applies to the tile: 21x33
            // for portrait and 59x33 for landscape.
            if(data[groupIndex][itemIndex].IsPortraitLayout())
            {
                return new UnitSize(21, 33);
            }

            return new UnitSize(59, 33);
        }

		public override bool IsNeedGroupDivider(int groupIndex)
        {
            return false;
        }

		public override int GetGroupCount()
        {
            return data.Count;
        }

		public override int GetItemCount(int groupIndex)
        {
            return data[groupIndex].Count;
        }

		public override void OnBindItemView(Tizen.TV.FLUX.Component.Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.Error($"OnBindItemView[{groupIndex}][{itemIndex}] - {data[groupIndex][itemIndex].ToString()}");
            if(itemView is BodyGridHItem hItem)
            {
                hItem.SetMMOLayout(data[groupIndex][itemIndex]);
                hItem.Name = "Item-" + itemIndex.ToString() + "-" + data[groupIndex][itemIndex].Name();
                hItem.MainImageResourceURL = data[groupIndex][itemIndex].ResourceUrl();
            }
            else
            {
                FSLogger.Error("something wrong");
            }
        }

		public override Tizen.TV.FLUX.Component.Component OnCreateItemView(string viewType)
        {
            // viewType is ignored, so every tile is a BodyGridHItem.
            FSLogger.Error("OnCreateItemView - viewType : " + viewType);

            return new BodyGridHItem();
        }

		public override void OnDestroyItemView(Tizen.TV.FLUX.Component.Component itemView)
        {
			FSLogger.Error("OnDestroyItemView - " + itemView.Name);
            if(itemView is BodyGridHItem hItem)
            {
                hItem.Dispose();
            }
        }

        public string GetItemName(int groupIndex, int itemIndex)
        {
            // An index past the end of the lists yields an empty string instead of throwing.
            if((data.Count > groupIndex) && (data[groupIndex].Count > itemIndex))
            {
                return data[groupIndex][itemIndex].GetTTSString();
            }
            return "";
        }
	}
}
