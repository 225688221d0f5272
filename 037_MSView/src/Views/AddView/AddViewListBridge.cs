/*
 * Feeds a grouped list component from a list of groups of AddViewData. GetGroupCount and
 * GetItemCount report the shape of that data. OnCreateItemView builds an AddDeleteScreenView for
 * each slot, and OnBindItemView fills it with the matching entry. ResetData swaps in a new data
 * set and notifies the base Bridge. OnSelected and PlayTTS turn an index in the first group into a
 * call on the add-button control or the TTS control. DeleteViewData is a separate read-only holder
 * of a screen position, icon path and app name.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.AddView;
using MSView.Controls.Voice;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
namespace MSView.Views.AddView
{
    internal class AddViewListBridge : Bridge
    {
        /// <summary>
        /// The outer index is the group and the inner index is the item; ResetData replaces the
        /// whole structure.
        /// </summary>
        private List<List<AddViewData>> addViewList;

        public AddViewListBridge()
        {
            addViewList = new List<List<AddViewData>>();
        }

        public override int GetGroupCount()
        {
            return addViewList.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            return addViewList[groupIndex].Count;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.Error("OnBindItemView", "OnBindItemView");
            var addViewScreenView = itemView as AddDeleteScreenView;
            // Relies on itemView having come from OnCreateItemView, which only produces
            // AddDeleteScreenView instances.
            addViewScreenView.SetData(addViewList[groupIndex][itemIndex]);
        }

        public override Component OnCreateItemView(string viewType)
        {
            FSLogger.Error("OnCreateItemView", "OnCreateItemView");
            return new AddDeleteScreenView();
        }

        public override void OnDestroyItemView(Component itemView)
        {
            if (itemView != null)
            {
                itemView.Dispose();
            }

        }

        public void ResetData(List<List<AddViewData>> datas)
        {
            addViewList.Clear();
            // The bridge keeps a reference to the caller's list, not a copy. NotifyDataReset then
            // makes the list component re-query the counts and rebind its items.
            addViewList = datas;
            NotifyDataReset();
        }

        public void OnSelected(int index)
        {
            // Only group 0 is consulted, and an out-of-range index such as -1 is ignored silently.
            if(index < 0 || index >= addViewList[0].Count)
            {
                return;
            }
            Singleton<AddScreenButtonControl>.GetInstance().OnAddButtonSelected(addViewList[0][index]);
        }

        public void PlayTTS(int index, bool isFirstEnter = false)
        {
            if (index < 0 || index >= addViewList[0].Count)
            {
                return;
            }
            // Passes the selected entry's EntityData so the TTS control can announce it;
            // isFirstEnter is forwarded unchanged.
            Singleton<TTSControl>.GetInstance().NotifyAddScreenViewSelected(addViewList[0][index].EntityData, isFirstEnter);

        }
    }

    internal class DeleteViewData
    {
        public DeleteViewData(MVScreenPosition screen, string iconPath, string appName)
        {
            Screen = screen;
            IconPath = iconPath;
            AppName = appName;
        }

        public MVScreenPosition Screen { get; private set; } = MVScreenPosition.Position1;
        public String IconPath { get; private set; } = string.Empty;
        public string AppName { get; private set; } = string.Empty;
    }
}
