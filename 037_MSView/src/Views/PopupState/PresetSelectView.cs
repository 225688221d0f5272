/*
 * Owns the preset popup and its PresetSelectControl and places the popup in the popup window
 * layer, anchored right-bottom. Show subscribes to popup and controller events, fills the popup
 * from the controller's filtered list and shows it. Hide removes both subscriptions and hides it,
 * so events flow only while the popup is shown. Popup events map to hiding, exiting multiview,
 * saving the shortcut and then hiding, or tuning the clicked channel. Any controller event refills
 * the popup. Terminate stops the controller and hides. Only explicit disposal removes and frees
 * the UI.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using MSView.Models;
using MSView.Utils;
using MSView.Controls.StateChange;
using MSView.Models.Multiview;

namespace MSView.Views.PopupState
{
    internal class PresetSelectView
    {
        public delegate void PopupHideDelegate();
        /// <summary>
        /// Raised on skip and after saving the shortcut; the subscriber decides what hiding the
        /// popup means.
        /// </summary>
        public event PopupHideDelegate OnPopupHide;

        private RootLayout rootLayout = null;
        private PresetSelectPopup popupView = null;

        PresetSelectControl viewControl = null;

        public PresetSelectView()
        {
            FSLogger.Error("PresetSelectView Create");

            CreateUI();
            viewControl = new PresetSelectControl();
        }

        public void Initialize()
        {
            FSLogger.Error("Initialize");
            viewControl.Initialize();
        }

        public void Terminate()
        {
            FSLogger.Error("Terminate");
            viewControl.Terminate();
            Hide();
        }

        /// <summary>
        /// Other dispose types leave the layer, popup and layout untouched.
        /// </summary>
        public void DisposeAll(DisposeTypes type)
        {
            FSLogger.Error("Dispose");
            if (type == DisposeTypes.Explicit)
            {
                Singleton<MSWindowLayer>.GetInstance().GetLayer(MSWindowLayer.MSLayerType.Popup).Remove(rootLayout);
                EraseUtil.DisposeAndErase(ref popupView);
                EraseUtil.DisposeAndErase(ref rootLayout);
            }
        }

        public void Show()
        {
            FSLogger.Error("Show");
            // Focus is moved to the popup before it is filled and shown.
            FocusManager.Instance.SetCurrentFocusView(popupView);
            ShowChannelSelectPopup();
            rootLayout.UpdateLayout();
        }

        public void Hide()
        {
            FSLogger.Error("Hide");
            HideChannelSelectPopup();
            rootLayout.UpdateLayout();
        }

        void CreateUI()
        {
            FSLogger.Error("CreateBaseLayout");
            // The layout is given the popup layer; DisposeAll removes it from that same layer.
            rootLayout = new RootLayout(Singleton<MSWindowLayer>.GetInstance().GetLayer(MSWindowLayer.MSLayerType.Popup), LayoutTypes.FlexboxLayout)
            {
                Name = "PresetSelectView",
                Focusable = true
            };

            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Priority = 1;
            rootLayout.LayoutParam.Align = Aligns.RightBottom;

            popupView = new PresetSelectPopup();
            // Starts hidden; only ShowChannelSelectPopup makes it visible.
            popupView.Hide();
            popupView.UpdateLayout();
            rootLayout.Add(popupView);
            rootLayout.UpdateLayout();
        }

        private void ShowChannelSelectPopup()
        {
            // Each Show adds one handler per event that a single Hide removes; a second Show
            // without a Hide would deliver each event twice.
            viewControl.OnControlEvent += OnControlEvent;
            popupView.OnPopupViewEvent += OnViewEvent;
            popupView.UpdateBridge(viewControl.GetFilteredList());

            popupView.Show();
        }

        private void HideChannelSelectPopup()
        {
            viewControl.OnControlEvent -= OnControlEvent;
            popupView.OnPopupViewEvent -= OnViewEvent;
            popupView.Hide();
        }

        private void TuneChannel(int index)
        {
            viewControl.TuneChannel(index);
        }

        /// <summary>
        /// The shortcut is saved before OnPopupHide is raised.
        /// </summary>
        private void SaveShortcut()
        {
            viewControl.SaveShortcut();     //데이터 정제후
            OnPopupHide?.Invoke();          //팝업 나가기
        }

        #region ViewEvent
        private void OnViewEvent(PresetSelectPopupViewEvent viewEvent, int index)
        {
            FSLogger.Error("OnViewEvent " + viewEvent);
            switch (viewEvent)
            {
                case PresetSelectPopupViewEvent.SkipSelection:
                    OnPopupHide?.Invoke();  // 프리셋 선택 OFF
                    break;
                case PresetSelectPopupViewEvent.ExitMultiview:
                    Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.RETURN_KEY, false); //Request exit
                    break;
                case PresetSelectPopupViewEvent.SelectedItem:   //Save Shortcut
                    SaveShortcut();
                    break;
                case PresetSelectPopupViewEvent.FocusedItem:    //Tune Channel
                    TuneChannel(index);
                    break;
            }
        }

        #endregion

        #region ControlEvent
        /// <summary>
        /// The event kind is ignored. Any control event refills the popup from GetChannelDataList,
        /// not from the filtered list that Show uses.
        /// </summary>
        private void OnControlEvent(PresetSelectControlEvent controlEvent)
        {
            popupView.UpdateBridge(viewControl.GetChannelDataList());
        }

        #endregion
    }
}
