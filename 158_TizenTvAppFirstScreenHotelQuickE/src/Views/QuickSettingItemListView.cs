/*
 * A right-side popup that lists the titles of the given items, plus one Cancel button. Its outcome
 * is reported through PopupWindowClosed: (true, index) when a row is clicked, and (false, -1) when
 * a button closes the popup or Back is pressed. The list is built in CreateContentArea. Focus-move
 * events keep iFocusedIndex current, so focus returns to the last focused row whenever the list or
 * content view regains focus.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Model;
using System.Collections.Generic;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common;
using Tizen.NUI;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Views
{
    class QuickSettingItemListView : PopupWindow
    {
        public delegate void PopupWindowClosedHandler(bool isConfirmed, int iSelectedIndex);
        public event PopupWindowClosedHandler PopupWindowClosed;

        private ListOption listView;
        /// <summary>
        /// This list is enumerated in CreateContentArea, and its order sets the row indices
        /// reported to listeners.
        /// </summary>
        private readonly List<QuickSettingItemData> lstLanguages = null;
        /// <summary>
        /// This is the row that gets focus again when the list or content view regains focus. It
        /// starts at 0 and is updated by focus moves and clicks.
        /// </summary>
        int iFocusedIndex = 0;
        /// <summary>
        /// Class to Add and display the Popup window for Language selection.
        /// </summary>
        /// <param name="data">Items to list</param>
        /// <param name="strTitle">Window Title</param>
        public QuickSettingItemListView(List<QuickSettingItemData> data, string strTitle)
            : base("P_PopupBasicRight_01", strTitle, MessageBoxButton.Cancel, new List<string> { Resource.ResourceSettingHelper.Text("COM_SID_CANCEL") })
        {
            lstLanguages = data;
            Focusable = true;
            iFocusedIndex = 0;

            // Every button close, whatever its type, is reported as a cancel with index -1.
            PopupWindowClosing += OnPopupWindowClosing;
        }

        private void OnPopupWindowClosing(ButtonType btnType)
        {
            PopupWindowClosed?.Invoke(false, -1);
        }

        protected override void Dispose(DisposeTypes type)
        {
            PopupWindowClosing -= OnPopupWindowClosing;
            // listView is only created in CreateContentArea, so this check skips the handler
            // cleanup if that method never ran.
            if (listView)
            {
                listView.FocusGained -= ListViewFocusGained;
                listView.ListEvent -= ListEventHandler;
                listView.ItemClickEvent -= OnItemClickEvent;
                listView.KeyEvent -= OnKeyEvent;
                QuickSettingUtil.DisposeAndErase(ref listView);

            }
            base.Dispose(type);
        }

        protected override void CreateContentArea()
        {
            Logger.Error("CreateContentArea of QuickSettingItemLIstView ....");
            base.CreateContentArea();

            listView = new ListOption("P_ListOption_02")
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
                PivotPoint = Tizen.NUI.PivotPoint.TopLeft,
                ItemHeight = 10,
                RowGap = 0,
                Focusable = true
            }
            ;
            // The list takes the content area's full size.
            listView.UnitSize = ContentView.UnitSize;
            List<ListOption.ItemData> listitem = new List<ListOption.ItemData>();
            // Each data item becomes one row in the same order, so a clicked row index matches the
            // index in the caller's list.
            foreach (QuickSettingItemData itemData in lstLanguages)
            {
                ListOption.ItemData languageitem = new ListOption.ItemData
                {
                    MainText = itemData.Title
                };
                listitem.Add(languageitem);
            }
            listView.AddData(listitem);
            //// update
            listView.UpdateLayout();
            listView.KeyEvent += OnKeyEvent;
            listView.FocusGained += ListViewFocusGained;
            listView.ListEvent += ListEventHandler;
            listView.ItemClickEvent += OnItemClickEvent;
            ContentView.Add(listView);
            ContentView.Focusable = true;

            // Focus arriving on the content view is forwarded to the remembered row of the list.
            ContentView.FocusGained += (s, args) => {
                listView.SetFocusTo(iFocusedIndex);
            };
        }

        private void ListViewFocusGained(object sender, EventArgs e)
        {
            listView.SetFocusTo(iFocusedIndex);
        }

        private void ListEventHandler(object source, ListBase.ListEventArgs e)
        {
            Logger.Error(string.Format("ListEventHandler.EventType: {0}", e.EventType));
            if (e.EventType == ListBase.ListEventType.FocusMove)
            {
                Logger.Info(string.Format("ListEventHandler e.param[3] : {0}", e.param[3]));
                // e.param[3] is read as the newly focused row. It is kept only if it lies in
                // 0..ChildCount-1 (for example 0..4 when ChildCount is 5).
                if (e.param[3] >= 0 && e.param[3] <= listView.ChildCount - 1)
                {
                    iFocusedIndex = e.param[3];
                }
            }
        }

        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            // The clicked row becomes both the remembered focus and the selected item, then it is
            // reported as a confirmed choice.
            iFocusedIndex = e.ItemIndex;
            listView.SelectItemIndex = e.ItemIndex;
            listView.UpdateLayout();
            PopupWindowClosed?.Invoke(true, iFocusedIndex);
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            bool result = false;
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Debug("QuickSettingItemListView.OnKeyPressed Pressed Key: " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    // Right moves focus onto the popup itself, and Back reports a cancel. Both
                    // consume the key; all other keys return false.
                    case "Right":
                        FocusManager.Instance.SetCurrentFocusView(this);
                        result = true;
                        break;
                    case "XF86Back":
                        PopupWindowClosed?.Invoke(false, -1);
                        result = true;
                        break;
                }
            }
            return result;
        }
    }
}
