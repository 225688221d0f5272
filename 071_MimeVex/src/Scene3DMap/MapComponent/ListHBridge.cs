/*
 * Feeds grouped device items to a ListH list component, which asks for group and item counts and a
 * view type per item, and creates, binds and destroys MoreDeviceItemView instances through these
 * overrides. Each public mutator changes the nested list first and then sends the matching
 * notification. Binding picks tooltip text and arrow position from the stored item. The focus
 * handler recomputes the arrow from the item's place among the visible items and writes it back
 * into TooltipDirection, so a later bind of that item keeps the same arrow. Several members read
 * only group 0.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using ZenlaLix.MapData;

namespace MimeVex.Scene3DMap.MapComponent
{
    public class ListHBridge : Bridge
    {
        /// <summary>
        /// The outer list holds the groups and each inner list holds the items of one group. With
        /// the one-argument constructor this is the caller's own list, so Clear in ClearData or
        /// ResetData also empties the caller's copy.
        /// </summary>
        private List<List<MoreDeviceItemInfo>> moreDeviceItemDatas;
        /// <summary>
        /// Only the two-argument constructor sets this; OnFocusGained asks it for the focused
        /// item's index and for the visible range.
        /// </summary>
        private ListH  moreDeviceItemList;

        public ListHBridge(List<List<MoreDeviceItemInfo>> datas)
        {
            moreDeviceItemDatas = datas;
        }

        public ListHBridge(List<MoreDeviceItemInfo> datas, ListH listH)
        {
            moreDeviceItemDatas = new List<List<MoreDeviceItemInfo>>() { datas };
            moreDeviceItemList = listH;
        }

        public void AddData(int groupIndex, MoreDeviceItemInfo data)
        {
            ZenlaLix.Common.Logger.StartTag(Scene3DOption.LogTag);
            DeviceGeometry geo = null;
            // If the manager instance is null, the comparison is null == false, which is false, so
            // the item is still added; only an explicit false from IsFilterIn skips it.
            if (Scene3DMapManager.GetInstance()?.IsFilterIn(data.DeviceGeo.DeviceId, out geo) == false)
            {
                ZenlaLix.Common.Logger.InfoTag(Scene3DOption.LogTag, "Skip to add in more device popup " + (geo?.Name ?? "no name"));
                return;
            }

            moreDeviceItemDatas[groupIndex].Add(data);
            this.NotifyDataAdded(groupIndex, 1);
        }

        public void AddDatas(int groupIndex, List<MoreDeviceItemInfo> datas)
        {
            ZenlaLix.Common.Logger.StartTag(Scene3DOption.LogTag);
            moreDeviceItemDatas[groupIndex].AddRange(datas);
            this.NotifyDataAdded(groupIndex, datas.Count);
        }

        public void RemoveData(int groupIndex, int fromIndex, int removeNum)
        {
            ZenlaLix.Common.Logger.StartTag(Scene3DOption.LogTag);
            // Checked against the current group size: with 5 items, fromIndex 3 and removeNum 3
            // gives 6 > 5, so nothing is removed.
            if (fromIndex < 0 || fromIndex + removeNum > this.GetItemCount(groupIndex)) return;

            moreDeviceItemDatas[groupIndex].RemoveRange(fromIndex, removeNum);
            this.NotifyDataRemoved(groupIndex, fromIndex, removeNum);
        }

        public void UpdateAll()
        {
            // Sends one change notice per item, and only for group 0.
            for (int i = 0; i < moreDeviceItemDatas[0].Count; ++i)
            {
                NotifyDataChanged(0, i, 1);
            }
        }

        public void MoveData(int groupIndex, int fromIndex, int toIndex)
        {
            ZenlaLix.Common.Logger.StartTag(Scene3DOption.LogTag);
            MoreDeviceItemInfo tmpData = moreDeviceItemDatas[groupIndex][fromIndex];
            // toIndex counts positions after the removal: moving index 0 to 2 in [A, B, C] first
            // gives [B, C] and then [B, C, A].
            moreDeviceItemDatas[groupIndex].RemoveAt(fromIndex);
            moreDeviceItemDatas[groupIndex].Insert(toIndex, tmpData);
            this.NotifyDataMoved(groupIndex, fromIndex, toIndex);
        }

        public void UpdateData(int groupIndex, int index, MoreDeviceItemInfo data)
        {
            ZenlaLix.Common.Logger.StartTag(Scene3DOption.LogTag);
            if (index < 0 || index >= GetItemCount(groupIndex)) return;

            moreDeviceItemDatas[groupIndex][index] = data;
            this.NotifyDataChanged(groupIndex, index, 1);
        }

        public void ClearData()
        {
            ZenlaLix.Common.Logger.StartTag(Scene3DOption.LogTag);
            // Removes every group, so GetGroupCount returns 0 afterwards.
            moreDeviceItemDatas.Clear();
            this.NotifyDataReset();
        }

        public void ResetData(List<MoreDeviceItemInfo> datas)
        {
            ZenlaLix.Common.Logger.StartTag(Scene3DOption.LogTag);
            // The outer list is cleared in place and the given items become the only group, group
            // 0.
            moreDeviceItemDatas.Clear();
            moreDeviceItemDatas.Add(datas);
            this.NotifyDataReset();
        }

        public void ResetData(List<List<MoreDeviceItemInfo>> datas)
        {
            ZenlaLix.Common.Logger.StartTag(Scene3DOption.LogTag);
            // Clearing is skipped when the same outer list is passed in, since clearing it would
            // empty the new data before it is stored.
            if (!ReferenceEquals(moreDeviceItemDatas, datas)) moreDeviceItemDatas.Clear();
            moreDeviceItemDatas = datas;
            this.NotifyDataReset();
        }

        public void ResetData(List<List<MoreDeviceItemInfo>> datas, int groupIndex, int itemIndex, int offset)
        {
            ZenlaLix.Common.Logger.StartTag(Scene3DOption.LogTag);
            if (!ReferenceEquals(moreDeviceItemDatas, datas)) moreDeviceItemDatas.Clear();
            moreDeviceItemDatas = datas;
            // The group, item and offset are passed along with the reset notice.
            this.NotifyDataReset(groupIndex, itemIndex, offset);
        }

        public override Component OnCreateItemView(string viewType)
        {
            Logger.Info("OnCreateViewHolder... viewType: " + viewType + " ");
            // viewType is the item's IconPath from GetItemViewType, so each view is built for one
            // icon path.
            Component itemView = new MoreDeviceItemView(viewType);
            // This subscription is removed in OnDestroyItemView before the view is disposed.
            itemView.FocusGained += OnFocusGained;
            return itemView;
        }

        public override void OnDestroyItemView(Component itemView)
        {
            Logger.Info(string.Format("OnDestroyItemView... viewType: {0} ", itemView));

            MoreDeviceItemView moreDeviceItemView = itemView as MoreDeviceItemView;
            if (moreDeviceItemView != null)
            {
                Logger.Info(string.Format("OnDestroyItemView... {0} ", moreDeviceItemView));
                moreDeviceItemView.FocusGained -= OnFocusGained;
                moreDeviceItemView.Dispose();
            }
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            try
            {
                Logger.InfoTag(Scene3DOption.LogTag, string.Format("OnBindItemView... {0} groupIndex: {1}, itemIndex: {2}", itemView, groupIndex, itemIndex));
                MoreDeviceItemView moreDeviceItemView = itemView as MoreDeviceItemView;
                if (moreDeviceItemView != null)
                {
                    // Reads the item from the group being bound.
                    MoreDeviceItemInfo data = moreDeviceItemDatas[groupIndex][itemIndex];
                    TooltipDirectionType tooltipDirection = data.TooltipDirection;
                    string tooltipText = string.Empty;
                    // In energy filter mode the device's consumed energy text is shown when it is
                    // non-empty; otherwise the item's own tooltip text is used. OnFocusGained
                    // applies the same rule.
                    if (Scene3DMapManager.GetInstance()?.CurrentMapFilterOption == MapFilterOption.Energy && !string.IsNullOrEmpty(data.DeviceGeo.ConsumedEnergyString))
                    {
                        tooltipText = data.DeviceGeo.ConsumedEnergyString;
                    }
                    else
                    {
                        tooltipText = data.TooltipText();
                    }

                    switch (tooltipDirection)
                    {
                        // None falls through to Left, so an item whose direction was never set by
                        // a focus gets the leftmost arrow.
                        case TooltipDirectionType.None:
                        case TooltipDirectionType.Left:
                            moreDeviceItemView.AlignTooltip(Tooltip.ArrowImagePosition.Leftmost, tooltipText);
                            break;
                        case TooltipDirectionType.Center:
                            moreDeviceItemView.AlignTooltip(Tooltip.ArrowImagePosition.Center, tooltipText);
                            break;
                        case TooltipDirectionType.Right:
                            moreDeviceItemView.AlignTooltip(Tooltip.ArrowImagePosition.Rightmost, tooltipText);
                            break;
                    }

                    if (data.DeviceGeo.IsIR)
                    {
                        Logger.InfoTag(Scene3DOption.LogTag, $"{data.DeviceGeo.Name} : IsIR={data.DeviceGeo.IsIR}");
                        moreDeviceItemView.CreateIconBadge();
                    }

                    moreDeviceItemView.PlayDeviceAnimation(data.DeviceGeo);
                    moreDeviceItemView.UpdateLayout();

                    // Only the view that currently has focus keeps its tooltip visible after
                    // binding.
                    if (FocusManager.Instance.GetCurrentFocusView() != moreDeviceItemView)
                    {
                        moreDeviceItemView.Tooltip.Hide();
                    }
                }
            }
            catch (Exception e)
            {
                // Bind errors are logged and the exception does not leave this method.
                Logger.Error(Scene3DOption.LogTag, e.ToString());
            }
        }

        public override void OnUnBindItemView(string itemViewType, Component itemView)
        {
            Logger.InfoTag(Scene3DOption.LogTag, string.Format("OnUnBindItemView... {0} {1}", itemViewType, itemView));
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            try
            {
                Logger.InfoTag(Scene3DOption.LogTag, "focus gained on moredevice item");
                MoreDeviceItemView moreDeviceItemView = sender as MoreDeviceItemView;
                if (moreDeviceItemView == null)
                {
                    Logger.ErrorTag(Scene3DOption.LogTag, "object sender is NOT MoreDeviceItem");
                    return;
                }

                // These queries report -1 when the view or a visible item is not found, which the
                // check below tests before any tooltip work.
                moreDeviceItemList.GetChildIndex(moreDeviceItemView, out int groupIndex, out int ItemIndex);
                moreDeviceItemList.GetFirstVisibleItem(out int firstVisiableGroupIndex, out int firstVisiableItemIndex, out Component _);
                moreDeviceItemList.GetLastVisibleItem(out int lastVisiableGroupIndex, out int lastVisiableItemIndex, out Component _);
                Logger.InfoTag(Scene3DOption.LogTag, string.Format("current idx:{0}, first item idx:{1}, last item index:{2}", ItemIndex, firstVisiableItemIndex, lastVisiableItemIndex));

                MoreDeviceItemInfo data = moreDeviceItemDatas[groupIndex][ItemIndex];
                if (groupIndex == -1 || ItemIndex == -1 || firstVisiableItemIndex == -1 || lastVisiableItemIndex == -1)
                {
                    Logger.InfoTag(Scene3DOption.LogTag, "This item is not in list component");
                    return;
                }

                string toolText = string.Empty;
                if (Scene3DMapManager.GetInstance()?.CurrentMapFilterOption == MapFilterOption.Energy && !string.IsNullOrEmpty(data.DeviceGeo.ConsumedEnergyString))
                {
                    toolText = data.DeviceGeo.ConsumedEnergyString;
                }
                else
                {
                    toolText = data.TooltipText();
                }

                // Speech always reads TooltipText, even when the tooltip shows energy text.
                MimeVex.ExtraService.TtsService.Instance.Play(data.TooltipText() ?? "");

                // On right to left, align tooltip inversely
                bool isRtL = System.Globalization.CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;

                // A single item in group 0 is anchored at the starting edge: leftmost arrow, or
                // rightmost under right-to-left.
                if (moreDeviceItemDatas[0].Count == 1)
                {
                    Logger.InfoTag(Scene3DOption.LogTag, "only one item");
                    if (isRtL)
                    {
                        moreDeviceItemView.AlignTooltip(Tooltip.ArrowImagePosition.Rightmost, toolText);
                        moreDeviceItemDatas[groupIndex][ItemIndex].TooltipDirection = TooltipDirectionType.Right;
                    }
                    else
                    {
                        moreDeviceItemView.AlignTooltip(Tooltip.ArrowImagePosition.Leftmost, toolText);
                        moreDeviceItemDatas[groupIndex][ItemIndex].TooltipDirection = TooltipDirectionType.Left;
                    }
                }
                else if (Math.Abs(ItemIndex - firstVisiableItemIndex) <= 1)
                {
                    // Items within one position of the first visible item count as first. This
                    // branch is tested before the last-item branch, so with first visible 0 and
                    // last visible 1, focusing item 1 gets the first-item arrow.
                    Logger.InfoTag(Scene3DOption.LogTag, "focus gained on first item.");
                    if (isRtL)
                    {
                        moreDeviceItemView.AlignTooltip(Tooltip.ArrowImagePosition.Rightmost, toolText);
                        moreDeviceItemDatas[groupIndex][ItemIndex].TooltipDirection = TooltipDirectionType.Right;
                    }
                    else
                    {
                        moreDeviceItemView.AlignTooltip(Tooltip.ArrowImagePosition.Leftmost, toolText);
                        moreDeviceItemDatas[groupIndex][ItemIndex].TooltipDirection = TooltipDirectionType.Left;
                    }
                }
                else if (Math.Abs(ItemIndex - lastVisiableItemIndex) <= 1)
                {
                    // Same rule at the other end: with last visible 7, item 6 or 7 gets the
                    // end-side arrow unless the first-item branch already matched. The arrow is
                    // mirrored under right-to-left.
                    Logger.InfoTag(Scene3DOption.LogTag, "focus gained on last item.");
                    if (isRtL)
                    {
                        moreDeviceItemView.AlignTooltip(Tooltip.ArrowImagePosition.Leftmost, toolText);
                        moreDeviceItemDatas[groupIndex][ItemIndex].TooltipDirection = TooltipDirectionType.Left;
                    }
                    else
                    {
                        moreDeviceItemView.AlignTooltip(Tooltip.ArrowImagePosition.Rightmost, toolText);
                        moreDeviceItemDatas[groupIndex][ItemIndex].TooltipDirection = TooltipDirectionType.Right;
                    }
                }
                else
                {
                    // Middle items get a centred arrow in either text direction.
                    Logger.InfoTag(Scene3DOption.LogTag, "focus gained on middle items.");
                    moreDeviceItemView.AlignTooltip(Tooltip.ArrowImagePosition.Center, toolText);
                    moreDeviceItemDatas[groupIndex][ItemIndex].TooltipDirection = TooltipDirectionType.Center;
                }
                // Layout is refreshed after the tooltip arrow and text change.
                moreDeviceItemView.UpdateLayout();
            }
            catch (Exception ex)
            {
                Logger.Error(Scene3DOption.LogTag, ex.ToString());
            }
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            // Items that share an icon path share a view type, so the list can reuse a view made
            // for the same icon.
            return moreDeviceItemDatas[groupIndex][itemIndex].IconPath;
        }

        public override void OnViewAttachedToWindow(Component itemView)
        {
            Logger.InfoTag(Scene3DOption.LogTag, "+++++++++++++++++++itemView: " + itemView?.Name);
        }

        public override void OnViewDetachedFromWindow(Component itemView)
        {
            Logger.InfoTag(Scene3DOption.LogTag, "------------------itemView: " + itemView?.Name);
        }

        // Required
        public override int GetGroupCount()
        {
            return moreDeviceItemDatas.Count;
        }

        /// <summary>
        /// Reads from group 0 only.
        /// </summary>
        public MoreDeviceItemInfo GetItem(int itemIndex)
        {
            return moreDeviceItemDatas[0][itemIndex];
        }

        public int GetIndex(string deviceId)
        {
            // Returns -1 when there is no data or no group, matching the -1 that FindIndex returns
            // when no item in group 0 has the device id.
            if (moreDeviceItemDatas == null)
            {
                return -1;
            }

            if (moreDeviceItemDatas.Count == 0)
            {
                return -1;
            }

            return moreDeviceItemDatas[0].FindIndex(data => data.DeviceGeo.DeviceId == deviceId);
        }

        public override int GetItemCount(int groupIndex)
        {
            return moreDeviceItemDatas[groupIndex].Count;
        }

        // Optional
        public override string GetTitleText(int groupIndex)
        {
            // A title appears only when there is more than one group, e.g. "Group1" for index 1;
            // null means no title.
            if (moreDeviceItemDatas.Count > 1)
            {
                return "Group" + groupIndex.ToString();
            }

            return null;
        }

        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            // No divider is drawn between any items.
            return false;
        }
    }
}
