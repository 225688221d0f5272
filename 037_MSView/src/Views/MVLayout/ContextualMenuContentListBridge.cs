/*
 * Feeds a grouped list component with contextual-menu items drawn from one of two models, entity
 * data or content data, and EntityDataState selects which. The content ResetData switches to
 * content mode. The entity ResetData switches back through CheckIfNeedToResetData and replaces the
 * list only when group 0 changed. The entity insert, add, remove and update calls do nothing in
 * content mode. Each of them changes the held list and then sends the matching Notify call so the
 * list component refreshes. Item views are created for the current mode, and on binding their
 * touch events are forwarded through the bridge's own events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MSView.Models.CoBAComponent;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MultiScreen.Views;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.FLUX.Component.Tooltip;
using MSView.Models.MVLayout;

namespace MSView.Views.MVLayout
{
    internal class ContextualMenuContentListBridge : Bridge
    {
        public delegate void DelegateContentTouchEvent(ContentData contentData);

        public delegate void DelegateEntityTouchEvent(EntityData entityData);

        /// <summary>
        /// The outer list holds groups and the inner lists hold items. Both reset methods replace
        /// the reference with the caller's list, so later edits through this bridge change the
        /// caller's list too.
        /// </summary>
        private List<List<EntityData>> entityDataList;

        /// <summary>
        /// Used only when binding entity items; kept between resets so that rebinding uses the last
        /// direction given.
        /// </summary>
        private ArrowImagePosition tooltipDirection = ArrowImagePosition.Left;
        private List<List<ContentData>> contentDataList;

        public event DelegateEntityTouchEvent OnEntityTouchEvent;
        public event DelegateContentTouchEvent OnContentTouchEvent;

        /// <summary>
        /// Set to true only inside CheckIfNeedToResetData and to false by the content ResetData;
        /// group counts, item counts and binding all read it.
        /// </summary>
        public bool EntityDataState { get; set; }

        public ContextualMenuContentListBridge()
        {
            entityDataList = new List<List<EntityData>>();
            contentDataList = new List<List<ContentData>>();;
        }    

        /// <summary>
        /// groupIndex must name an existing group, or the list indexer throws. An index at or past
        /// the end appends instead: with 3 items and itemIndex 5, the item is added as the 4th and
        /// reported as an add of one. With itemIndex 1 it is inserted at 1 and later items shift
        /// down by one.
        /// </summary>
        public void InsertData(int groupIndex, int itemIndex, EntityData data)
        {
            if (!EntityDataState)
            {
                return;
            }

            // item.count > itemIndex >= 0 이면, Insert 만약에서 아니면 Add해줘야 함.
            if (entityDataList[groupIndex].Count <= itemIndex)
            {
                FSLogger.Info($"Need to Add !!! : {entityDataList[groupIndex].Count}, {itemIndex}");
                entityDataList[groupIndex].Add(data);
                base.NotifyDataAdded(groupIndex, 1);
            }
            else
            {
                entityDataList[groupIndex].Insert(itemIndex, data);
                base.NotifyDataInserted(groupIndex, itemIndex, 1);
            }
        }

        public void AddData(int groupIndex, EntityData data)
        {
            if (!EntityDataState)
            {
                return;
            }

            entityDataList[groupIndex].Add(data);
            base.NotifyDataAdded(groupIndex, 1);
        }

        /// <summary>
        /// An empty list still sends NotifyDataAdded, with a count of 0.
        /// </summary>
        public void AddData(int groupIndex, List<EntityData> datas)
        {
            if (!EntityDataState)
            {
                return;
            }

            entityDataList[groupIndex].AddRange(datas);
            base.NotifyDataAdded(groupIndex, datas.Count);
        }

        /// <summary>
        /// Finds the first item for which == holds with data. When nothing matches, nothing is
        /// removed or notified.
        /// </summary>
        public void RemoveData(int groupIndex, EntityData data)
        {
            if (!EntityDataState)
            {
                return;
            }

            int index = entityDataList[groupIndex].FindIndex(item => item == data);
            if (index < 0 || index >= GetItemCount(groupIndex))
            {
                return;
            }

            entityDataList[groupIndex].Remove(data);
            base.NotifyDataRemoved(groupIndex, index, 1);
        }

        /// <summary>
        /// Matches by Entity.ID rather than by reference, so a new object with the same ID replaces
        /// the old one in place and only that one slot is reported as changed. An unknown ID is
        /// ignored and never added.
        /// </summary>
        public void UpdateData(int groupIndex, EntityData data)
        {
            if (!EntityDataState)
            {
                return;
            }

            int index = entityDataList[groupIndex].FindIndex(item => item.Entity.ID.Equals(data.Entity.ID));
            if (index < 0 || index >= GetItemCount(groupIndex))
            {
                return;
            }

            entityDataList[groupIndex][index] = data;
            base.NotifyDataChanged(groupIndex, index, 1);
        }

        public void ResetData(List<List<EntityData>> datas, ArrowImagePosition tooltipDirection)
        {
            // Stored even when the reset is skipped, but views already bound keep their old
            // direction until they are bound again.
            this.tooltipDirection = tooltipDirection;

            if (!CheckIfNeedToResetData(datas))
            {
                return;
            }

            // Clears the previously held list object before replacing it, so a caller that still
            // holds that list sees it emptied.
            entityDataList.Clear();
            entityDataList = datas;

            base.NotifyDataReset();
        }

        public void ResetData(List<List<ContentData>> datas)
        {
            FSLogger.Error("ResetDataList", "ResetData");

            // EntityDataState 인 경우, CheckIfNeedToResetData에서 해줌.
            EntityDataState = false;

            contentDataList.Clear();
            contentDataList = datas;

            base.NotifyDataReset();
        }

        /// <summary>
        /// Decides whether an entity reset is needed, comparing only group 0. Changes in other
        /// groups, or in entity fields other than InstanceID, do not trigger a reset. If
        /// entityDatas is empty, a reset is needed.
        /// </summary>
        private bool CheckIfNeedToResetData(List<List<EntityData>> entityDatas)
        {
            // Side effect: coming from content mode, this call itself switches the bridge into
            // entity mode.
            if (!EntityDataState)
            {
                FSLogger.Error("should reset entity data", "CheckIfNeedToResetData");
                EntityDataState = true;
                return true;
            }

            if (entityDataList.Count == 0)
            {
                FSLogger.Error("it's first time.", "CheckIfNeedToResetData");
                return true;
            }

            if (entityDatas.Count == 0 || entityDataList[0].Count != entityDatas[0].Count)
            {
                FSLogger.Error("count is different.", "CheckIfNeedToResetData");
                return true;
            }

            // Compares InstanceIDs by position. Held [A, B] against new [B, A] differ at index 0
            // and force a reset, even though the same entities are present.
            foreach (var item in entityDataList[0].Select((data, index) => new { Data = data, Index = index }))
            {
                EntityData data = entityDatas[0][item.Index];
                if (item.Data.Entity.InstanceID != data.Entity.InstanceID)
                {
                    FSLogger.Error("updated " + data.Entity.InstanceID, "CheckIfNeedToResetData");
                    return true;
                }
            }

            FSLogger.Error("no need to reset data.", "CheckIfNeedToResetData");
            return false;
        }

        public override Component OnCreateItemView(string viewType)
        {
            /* itemview 안에 자식 element 들의 viewWidth, viewHeight 값을 설정해주지 않으면, 에러 로그가 난다. 참고 : FLUX.Logs.Logger.E("Please set ViewWidth and ViewHeight of CheckButton"); */
            Component infoViewCell = new ContextualMenuContentView(EntityDataState);

            return infoViewCell;
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            // Every item gets the same fixed size, whatever its group, index or state.
            return new UnitSize(ViewDefine.CATEGORY_MENU_W, ViewDefine.CATEGORY_MENU_H);
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            ContextualMenuContentView view = itemView as ContextualMenuContentView;

            if (view != null)
            {
                if (EntityDataState)
                {
                    // Indices come from the list component and are assumed to be within the counts
                    // returned below.
                    view.SetData(entityDataList[groupIndex][itemIndex], tooltipDirection);
                    // Any earlier handler is removed before adding, so a view bound several
                    // times raises each event once.
                    view.OnEntityTouchEvent -= OnEntityTouchClickEvent;
                    view.OnEntityTouchEvent += OnEntityTouchClickEvent;
                }
                else
                {
                    view.SetData(contentDataList[groupIndex][itemIndex]);
                    view.OnContentTouchEvent -= OnContentTouchClickEvent;
                    view.OnContentTouchEvent += OnContentTouchClickEvent;
                }
            }
        }

        public override void OnDestroyItemView(Component contentView)
        {
            if (contentView != null)
            {
                ContextualMenuContentView contextualMenuContentView = contentView as ContextualMenuContentView;

                if (contextualMenuContentView == null)
                {
                    contentView.Dispose();
                    return;
                }

                // Only the event of the current mode is unsubscribed, so the mode should not
                // change while views are still alive.
                if (EntityDataState)
                {
                    contextualMenuContentView.OnEntityTouchEvent -= OnEntityTouchClickEvent;
                }
                else
                {
                    contextualMenuContentView.OnContentTouchEvent -= OnContentTouchClickEvent;
                }

                contentView.Dispose();
            }
        }

        private void OnEntityTouchClickEvent(EntityData entityData)
        {
            this.OnEntityTouchEvent?.Invoke(entityData);
        }

        private void OnContentTouchClickEvent(ContentData contentData)
        {
            this.OnContentTouchEvent?.Invoke(contentData);
        }

        public override int GetGroupCount()
        {
            if (EntityDataState)
            {
                return entityDataList.Count;
            }
            else
            {
                return contentDataList.Count;
            }
        }

        public override int GetItemCount(int groupIndex)
        {
            // Returns 0 for a group past the end but does not check negative indices; IsOutOfIndex
            // checks those before calling here.
            if (GetGroupCount() <= groupIndex)
            {
                FSLogger.Error($"GetGroupCount out of index, group : {groupIndex}");
                return 0;
            }

            if (EntityDataState)
            {
                return entityDataList[groupIndex].Count;
            }
            else
            {
                return contentDataList[groupIndex].Count;
            }
        }

        public int GetItemIndex(int groupIndex, EntityData data)
        {
            if (EntityDataState)
            {
                // Matched by Entity.ID. Returns -1 when the ID is absent, and also always in
                // content mode.
                return entityDataList[groupIndex].FindIndex(item => item.Entity.ID.Equals(data.Entity.ID));
            }

            return -1;
        }

        private bool IsOutOfIndex(int groupIndex, int itemIndex)
        {
            // The || evaluates left to right and stops at the first true test, so GetItemCount is
            // reached only with a group index that exists.
            return groupIndex < 0 || itemIndex < 0 || GetGroupCount() <= groupIndex || GetItemCount(groupIndex) <= itemIndex;
        }

        public EntityData GetEntityData(int groupIndex, int itemIndex)
        {
            if (IsOutOfIndex(groupIndex, itemIndex))
            {
                FSLogger.Error($"GetEntityData out of index, group : {groupIndex}, itemIndex: {itemIndex}");
                return null;
            }

            if (EntityDataState)
            {
                return entityDataList[groupIndex][itemIndex];
            }

            // Indices within range but content mode active also give null.
            return null;
        }

        public ContentData GetContentData(int groupIndex, int itemIndex)
        {
            if (IsOutOfIndex(groupIndex, itemIndex))
            {
                FSLogger.Error($"GetContentData out of index, group : {groupIndex}, itemIndex: {itemIndex}");
                return null;
            }

            return contentDataList[groupIndex][itemIndex];
        }

        /// <summary>
        /// Both lists are set to null, so any later call on the bridge throws; this must be the
        /// last call made on it.
        /// </summary>
        public void Dispose()
        {
            entityDataList.Clear();
            contentDataList.Clear();

            entityDataList = null;
            contentDataList = null;
        }
    }
}
