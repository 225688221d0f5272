/*
 * Shows a scrollable grid of art items and keeps their thumbnails loaded. SetData copies the
 * items, builds a table from each content ID to every index where it appears, and hands the list
 * to an ArtGridBridge. Most other calls do nothing until that bridge exists. Each focus move
 * restarts a 300 ms timer; when it fires, visible art-store items that lack a small thumbnail are
 * queued with DownloadManager on a background task. Finished downloads come back through
 * OnDownload, which redraws every cell showing that content. Focus, focus loss and clicks are
 * re-raised as ComponentEventArgs through GridEventHandler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using Com.Quavilor.TV.ArtApp.DataManagement;
namespace Com.Quavilor.TV.ArtApp.UI
{
	/// <summary>
	/// Grid of Art
	/// </summary>
	class ArtGridV : GridV
	{
		/// <summary>
		/// Raised with ItemFocused, CompFocusGained, CompFocusLost and ItemPressed events.
		/// </summary>
		public EventHandler<ComponentEventArgs> GridEventHandler;
		public EventHandler ItemCheckBoxVisibilityChangedHandler;
		public EventHandler ItemCheckedHandler;

		public bool CheckBoxVisibility { get; private set; }

		/// <summary>
		/// Works as a debounce: every focus move restarts it, so thumbnails are requested only
		/// after focus has stayed put for 300 ms.
		/// </summary>
		private Timer itemThumbnailDownloadTimer = new Timer(300); // 300 milliseconds
		/// <summary>
		/// Lets OnDownload find every cell that shows a downloaded content ID; for items [A, B, A]
		/// it holds A → [0, 2] and B → [1].
		/// </summary>
		private Dictionary<string, List<int>> idItemIDTable = new Dictionary<string, List<int>>(); // key : content ID, value ; list of index of item for updating
		/// <summary>
		/// SetData fills this with the same content-ID-to-indices mapping as idItemIDTable.
		/// </summary>
		private Dictionary<string, List<int>> idItemPathTable = new Dictionary<string, List<int>>(); // key : content ID, value : list of index of item
		/// <summary>
		/// Holds a copy of the last list given to SetData; SetInitialFocusItem searches it by
		/// content ID.
		/// </summary>
		private List<ArtGridItem> gridItems = new List<ArtGridItem>();

		public ArtGridV() : base("P_GridV_01")
		{
			this.Name = "ArtGridV";
			// Padding
			UnitSize = new UnitSize(230, 90);
			MaximumUnitSize = new UnitSize(230, 180);
			MinimumUnitSize = new UnitSize(125, 90);
			LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
			LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
			ColumnGap = 6;
			RowGap = 6;
			ScrollbarGap = 9;
			Padding = new Extents(10, 0, 4, 10);
			ExpandingClippingArea = new ClippingArea
			{
				ExpandingType = "Fixed",
				ClippingUnitArea = new Extents(4, 4, 2, 0)
			};

			Focusable = true;
			ScrollBarEnable = true;
			BounceBackEnabled = false;
			// Every handler attached here is detached in Dispose.
			ListEvent += OnGridEvent;
			ItemClickEvent += OnGridItemClicked;
			itemThumbnailDownloadTimer.Tick += OnItemThumbnailDownloadTimerTicked;
			DownloadManager.Instance.DownloadEventHandler += OnDownload;
		}

		/// <summary>
		/// The Disposed check makes a second call a no-op; handlers are detached only on explicit
		/// disposal.
		/// </summary>
		protected override void Dispose(DisposeTypes type)
		{
			if (Disposed)
			{
				return;
			}
			if (type == DisposeTypes.Explicit)
			{
				ArtLog.E("Dipose Grid", "Dispose");
				if (itemThumbnailDownloadTimer != null)
				{
					itemThumbnailDownloadTimer.Tick -= OnItemThumbnailDownloadTimerTicked;
					UIUtil.DisposeAndEraseTimer(ref itemThumbnailDownloadTimer);
				}
				// DownloadManager is a singleton that outlives the grid; without this removal it
				// would keep the grid alive and call OnDownload on a disposed view.
				DownloadManager.Instance.DownloadEventHandler -= OnDownload;
				ListEvent -= OnGridEvent;
				ItemClickEvent -= OnGridItemClicked;
			}
			base.Dispose(type);
		}

		public void SetData(List<ArtGridItem> items)
		{
			ArtLog.I($"SetData list count : { items.Count } +", "SetData");
			// Set model
			idItemIDTable.Clear();
			idItemPathTable.Clear();
			// A fresh list is made rather than calling Clear, so the list the bridge already holds
			// is not emptied before ResetData replaces it.
			gridItems = new List<ArtGridItem>();
			for (int i = 0; i < items.Count; ++i)
			{
				ArtGridItem item = items[i];
				gridItems.Add(item);

				// idItemIDTable(for update item when download event is raised)
				if (idItemIDTable.ContainsKey(item.ContentID) && idItemIDTable.TryGetValue(item.ContentID, out List<int> list))
				{
					// overlapped content id
					list.Add(i);
					idItemIDTable[item.ContentID] = list;
				}
				else
				{
					// The first time a content ID appears, it starts its own index list.
					List<int> newList = new List<int>() { i };
					idItemIDTable[item.ContentID] = newList;
				}
				if (idItemPathTable.ContainsKey(item.ContentID) && idItemPathTable.TryGetValue(item.ContentID, out List<int> valueList))
				{
					// overlapped content id
					valueList.Add(i);
					idItemPathTable[item.ContentID] = valueList;
				}
				else
				{
					List<int> newList = new List<int>() { i };
					idItemPathTable[item.ContentID] = newList;
				}
			}
			// Starting the timer here loads the first screen's thumbnails 300 ms after the data
			// arrives, even if focus never moves.
			if (gridItems.Count > 0)
			{
				itemThumbnailDownloadTimer.Start();
			}
			// Set bridge
			ArtGridBridge bridge = GetBridge() as ArtGridBridge;
			// An existing bridge is reset in place; only the first SetData creates one.
			if (bridge != null)
			{
				bridge.ResetData(gridItems);
			}
			else
			{
				SetBridge(new ArtGridBridge(gridItems));
			}
		}

		/// <summary>
		/// Set the index of focused to index of focusItem.
		/// </summary>
		/// <param name="focusItem"></param>
		public void SetInitialFocusItem(Content focusItem, out bool isFocusChanged)
		{
			// The group index is always 0, so focus is set as if the grid has a single group.
			int groupIndex = 0;
			int itemIndex = 0;
			isFocusChanged = false;
			// Exceptions from the focus calls are logged and swallowed; isFocusChanged becomes
			// true only after SetFocusTo returns.
			try
			{
				if (focusItem == null)
				{
					ArtLog.E("focusItem is null");
				}
				else
				{
					int findIndex = gridItems.FindIndex(x => x.ContentID == focusItem.ContentID);
					// Both a null focusItem and an ID that is not in the list fall back to index
					// 0.
					itemIndex = findIndex >= 0 ? findIndex : 0;
				}
				GetFocusedItemIndex(out int curGroupIndex, out int curItemIndex);
				// Focus is moved only when it differs, so the caller can tell from isFocusChanged
				// whether anything happened.
				if (curGroupIndex != groupIndex || curItemIndex != itemIndex)
				{
					SetFocusTo(groupIndex, itemIndex);
					isFocusChanged = true;
				}
			}
			catch (Exception e)
			{
				ArtLog.E(e.ToString());
			}
		}

		/// <summary>
		/// Remove the item of contentID
		/// </summary>
		/// <param name="contentID"></param>
		public void RemoveItem(string contentID)
		{
			ArtGridBridge bridge = GetBridge() as ArtGridBridge;
			if (bridge != null)
			{
				bridge.RemoveItem(contentID);
			}
		}

		/// <summary>
		/// Returns false when no bridge exists; otherwise it returns the bridge's result.
		/// </summary>
		public bool RemoveCheckedItems()
		{
			ArtGridBridge bridge = GetBridge() as ArtGridBridge;
			if (bridge != null)
			{
				return bridge.RemoveCheckedItems();
			}
			return false;
		}

		/// <summary>
		/// Set wheter checkBox of each item is visible or not.
		/// </summary>
		/// <param name="checkBoxVisibility"></param>
		public void SetCheckBoxVisibility(bool checkBoxVisibility)
		{
			// The property and the visibility event change only when a bridge exists, so they stay
			// in step with what the bridge shows.
			ArtGridBridge bridge = GetBridge() as ArtGridBridge;
			if (bridge != null)
			{
				bridge.SetCheckBoxVisibility(checkBoxVisibility);
				CheckBoxVisibility = checkBoxVisibility;
				ItemCheckBoxVisibilityChangedHandler?.Invoke(this, EventArgs.Empty);
			}
		}
		public void SetChecked(int itemIndex)
		{
			ArtGridBridge bridge = GetBridge() as ArtGridBridge;
			if (bridge != null)
			{
				bridge.SetChecked(itemIndex);
				// Listeners are notified after the bridge has changed, so GetCheckedCount already
				// reflects the new state.
				ItemCheckedHandler.Invoke(this, EventArgs.Empty);
			}
		}

		public void SetAllChecked(bool isChecked)
		{
			ArtGridBridge bridge = GetBridge() as ArtGridBridge;
			if (bridge != null)
			{
				bridge.SetAllChecked(isChecked);
				ItemCheckedHandler.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Update the item if the item exist.
		/// </summary>
		/// <param name="item"></param>
		public void UpdateItem(ArtGridItem item)
		{
			ArtGridBridge bridge = GetBridge() as ArtGridBridge;
			// The index comes from the bridge rather than gridItems, so it reflects items removed
			// since SetData.
			if (bridge != null && bridge.GetItemIndex(item, out int itemIndex))
			{
				ArtLog.I($"Update item. [{itemIndex}] {item.ContentID}");
				bridge.UpdateItem(itemIndex, item);
			}
			else
			{
				ArtLog.I("Fail to update item(" + item.ContentID + ") because cannot find it.");
			}
		}

		/// <summary>
		/// Update the visibile items
		/// </summary>
		public void UpdateVisibleItem()
		{
			ArtGridBridge bridge = GetBridge() as ArtGridBridge;
			if (bridge != null)
			{
				// 1. set the update range (1 row top ~ 1 row bottom)
				GetFirstVisibleItem(out int groupIndex, out int itemIndex, out _);
				GetLastVisibleItem(out int groupIndex2, out int itemIndex2, out _);
				// Widens the visible range by one row on each side. With SpanCount 4, visible
				// items 10–21 and 30 items in the group, the range is 6–25. A first visible item
				// of 2 clamps the top to 0.
				int visibleupdateRange_1row_top = itemIndex - SpanCount < 0 ? 0 : itemIndex - SpanCount;  
				// This is the last valid index in the last visible group, used to clamp the
				// bottom.
				int itemCount = bridge.GetItemCount(groupIndex2) - 1;
				int visibleupdateRange_1row_bottom = itemIndex2 + SpanCount > itemCount ? itemCount : itemIndex2 + SpanCount;
				ArtLog.I($"UpdateVisibleItem {groupIndex} {groupIndex2} {visibleupdateRange_1row_top} {visibleupdateRange_1row_bottom}");

				// When one group holds the whole range, each index from top to bottom is notified
				// one at a time.
				if (groupIndex == groupIndex2)
				{
					for (int i = visibleupdateRange_1row_top; i <= visibleupdateRange_1row_bottom; i++)
					{
						bridge.NotifyDataChanged(groupIndex, i, 1);
					}
				}
				else
				{
					// 2. update items in first visible groupIndex
					int count = 0;
					count = bridge.GetItemCount(groupIndex);
					// The first group is notified from the widened top down to its end.
					for (int i = visibleupdateRange_1row_top; i < count; i++)
					{
						bridge.NotifyDataChanged(groupIndex, i, 1);
					}
					// 3. update items between groupIndex 1 ~ groupIndex 2
					for (int j = groupIndex + 1; j < groupIndex2; j++)
					{
						// Groups lying wholly between the first and the last visible group are
						// notified in full.
						int count2 = bridge.GetItemCount(j);
						for (int i = 0; i < count2; i++)
						{
							bridge.NotifyDataChanged(j, i, 1);
						}
					}
					// 4. update items in last visible groupIndex
					for (int i = 0; i <= visibleupdateRange_1row_bottom; i++)
					{
						// The last group is notified from its start up to the widened bottom.
						bridge.NotifyDataChanged(groupIndex2, i, 1);
					}
				}
			}
		}

		/// <summary>
		/// Sets list to null when no bridge exists, so callers must check for null.
		/// </summary>
		internal void GetCheckedContent(out List<string> list)
		{
			ArtGridBridge bridge = GetBridge() as ArtGridBridge;
			if (bridge != null)
			{
				bridge.GetCheckedContent(out list);
			}
			else
			{
				ArtLog.I("GetBridge is invalid");
				list = null;
			}
		}

		/// <summary>
		/// Returns 0 both when there is no bridge and when nothing is checked.
		/// </summary>
		internal int GetCheckedCount()
		{
			GetCheckedContent(out List<string> checkedContentIDList);
			if (checkedContentIDList != null)
			{
				return checkedContentIDList.Count;
			}
			return 0;
		}

		public void SetDisableNotSlidableContent(bool value)
		{
			ArtGridBridge bridge = GetBridge() as ArtGridBridge;
			if (bridge != null)
			{
				bridge.SetDisableNotSlidableContent(value);
			}
		}

		private void OnDownload(object sender, DownloadManager.DownloadEventHandlerArgs e)
		{
			// Reacts only to successful small-thumbnail downloads whose content is in the current
			// data.
			if (e.Result && e.DownloadedType == DownloadManager.ImageType.SmallThumbnail && idItemIDTable.ContainsKey(e.DownloadedContentID))
			{
				// Update all item of the list if the content has the same content id
				foreach (int index in idItemIDTable[e.DownloadedContentID])
				{
					ArtLog.E($"update {e.DownloadedContentID} : {index}");
					// Group 0 is used because the table's indices are flat positions from SetData;
					// the null-conditional makes this a no-op before any bridge is set.
					GetBridge()?.NotifyDataChanged(0, index, 1);
				}
			}
		}

		private void OnGridEvent(object sender, ListEventArgs e)
		{
			ArtLog.E("Event type : " + e.EventType.ToString());

			if (e.EventType == ListEventType.ItemFocused)
			{
				// For ItemFocused, param holds the previous group, previous item, current group
				// and current item in that order. data[0] and data[1] hold the previous and
				// current views.
				int prevGroupIndex = e.param[0];
				int prevItemIndex = e.param[1];
				int currGroupIndex = e.param[2];
				int currItemIndex = e.param[3];
				ArtLog.E($"*******************  from:  {prevGroupIndex}, {prevItemIndex} {(e.data[0] as Component)?.Name} to: {currGroupIndex}, {currItemIndex} {(e.data[1] as Component)?.Name}....");
					
				Component curFocusItem = e.data[1] as Component;

				// The event is forwarded only when neither item index is -1 and the current view
				// is a Component.
				if (prevItemIndex != -1 && currItemIndex != -1 && curFocusItem != null)
				{
					ArtGridBridge bridge = GetBridge() as ArtGridBridge;
					if (bridge != null)
					{
						var content = bridge.GetItem(currItemIndex)?.ContentInfo;
						// The arguments go in the order current item, current group, previous
						// item, previous group.
						GridEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.ItemFocused, content, currItemIndex, currGroupIndex, prevItemIndex, prevGroupIndex));
					}
				}

				// Load thumbnails of the visible items after itemThumbnailDownloadTimer.Interval.
				itemThumbnailDownloadTimer.Stop();
				itemThumbnailDownloadTimer.Start();
			}
			else if (e.EventType == ListEventType.FocusGained)
			{
				int itemIndex = e.param[0];
				int groupIndex = e.param[1];
				ArtLog.E($"******************* {itemIndex}, {groupIndex} {(e.data[0] as Component)?.Name}....");

				ArtGridBridge bridge = GetBridge() as ArtGridBridge;
				if (bridge != null)
				{
					var content = bridge.GetItem(groupIndex)?.ContentInfo;
					GridEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.CompFocusGained, content, groupIndex, itemIndex, -1, -1));
				}
			}
			else if (e.EventType == ListEventType.FocusLost)
			{
				// Focus loss carries no content and -1 for every index.
				GridEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.CompFocusLost, null, -1, -1, -1, -1));
			}
		}

		private void OnGridItemClicked(object sender, ItemClickEventArgs e)
		{
			ArtLog.E($"GridItem clicked index group : [{e.GroupIndex}], item : [{e.ItemIndex}]");
			ArtGridBridge bridge = GetBridge() as ArtGridBridge;
			if (bridge != null)
			{
				ArtGridItem focusedItem = bridge.GetItem(e.ItemIndex);
				ArtLog.E("focused item : " + focusedItem?.ContentID);

				// Raises ItemPressed with the clicked item's content, or null if the bridge has no
				// item at that index.
				GridEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.ItemPressed, focusedItem?.ContentInfo, e.ItemIndex, e.GroupIndex, -1, -1));
			}
		}

		private bool OnItemThumbnailDownloadTimerTicked(object source, Timer.TickEventArgs e)
		{
			List<Content> visibleItems = new List<Content>();
			// 1. Find the items that are visible in the current screen
			GetFirstVisibleItem(out int currentGroupIndex, out int currentItemIndex, out _);
			GetLastVisibleItem(out int lastGroupIndex, out int lastItemIndex, out _);
			ArtGridBridge bridge = GetBridge() as ArtGridBridge;
			if (bridge != null)
			{
				// Only item indices from first to last visible are scanned, and only art-store
				// content is kept for download.
				for (int i = currentItemIndex; i <= lastItemIndex; i++)
				{
					var content = bridge.GetItem(i)?.ContentInfo;
					if (content != null && content.IsArtStoreContentType())
					{
						visibleItems.Add(content);
					}
				}
			}

			// 2. Load thumbnails of the items that are visible in the current screen. 
			ArtLog.E($"Visible items. range : {currentItemIndex} ~ {lastItemIndex} , num of items : {visibleItems.Count}");
			// The download checks and requests run on a thread-pool task, so they stay off the UI
			// thread. visibleItems is complete before the task starts.
			Task.Run(() =>
			{
				foreach (Content val in visibleItems)
				{
					if (!DownloadManager.Instance.CheckDownloaded(val.SmallThumbnailUrl, val.SmallThumbnailPath, val.PreInstalled))
					{
						DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(val, DownloadManager.ImageType.SmallThumbnail));
					}
				}
			});
			// Returning false stops the timer after a single tick; it fires again only when it is
			// restarted.
			return false;
		}
	}
}
