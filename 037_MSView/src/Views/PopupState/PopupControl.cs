/*
 * Keeps at most one popup on screen and routes app events to it. Each Show method builds a new
 * popup view and hands it to ShowPopup, which first tears down the current popup, then subscribes
 * to the new one's OnFinish and shows it. Teardown goes through DestroyCurrentPopup, which
 * unsubscribes, hides, destroys and then clears the field. Screen-list changes are forwarded to
 * the current popup. Mode changes can open the connect-mobile popup or close whatever popup is
 * showing. Initialize and Terminate attach and detach these two handlers.
 */
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.Layout;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Models;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Models.VirtualScreeen.VSInfo;
using MVScreenPosition = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition;

namespace MSView.Views.PopupState
{
    internal class PopupControl : Singleton<PopupControl>
    {
        IPopupViewControl currentPopup;

        public void Initialize()
        {
            // Clears any popup left over from an earlier run before the handlers are attached.
            this.DestroyCurrentPopup();

            Singleton<ScreenListManager>.GetInstance().OnEdenAndFullOSDVSChange += this.OnEdenVSChange;
            Singleton<ModeControl>.GetInstance().OnChangeMode += this.OnChangeMode;
        }

        public void Terminate()
        {
            this.DestroyCurrentPopup();
            Singleton<ScreenListManager>.GetInstance().OnEdenAndFullOSDVSChange -= this.OnEdenVSChange;
            Singleton<ModeControl>.GetInstance().OnChangeMode -= this.OnChangeMode;
        }

        public PopupType GetCurrentPopupType()
        {
            if(currentPopup != null)
            {
                return currentPopup.PopupType;
            }
            else
            {
                // None means that no popup is being shown.
                return PopupType.None;
            }
        }

        public void HideCurrentPopup()
        {
            FSLogger.Error("HideCurrentPopup");
            this.DestroyCurrentPopup();
        }

        public void ShowDeletePopup(MMOSaveData saveData)
        {
            FSLogger.Error("ShowDeletePopup");
            this.ShowPopup(new DeletePopupView(saveData));
        }

        public void ShowExitPopup()
        {
            FSLogger.Error("ShowExitPopup");
            this.ShowPopup(new ExitPopupView());
        }

        public void ShowPresetChannelSelectPopup()
        {
            FSLogger.Error("ShowPresetChannelSelectPopup");
            this.ShowPopup(new PresetChannelSelectPopupView());
        }

        public void ShowConnectMobilePopup()
        {
            FSLogger.Error("ShowConnectMobilePopup");
            this.ShowPopup(new ConnectMobilePopupView());
        }

        private void ShowPopup(IPopupViewControl popup)
        {
            this.DestroyCurrentPopup();
            this.currentPopup = popup;
            this.currentPopup.OnFinish += this.OnFinish;
            this.currentPopup.Show();
        }

        private void DestroyCurrentPopup()
        {
            if (this.currentPopup != null)
            {
                FSLogger.Error($"DestroyCurrentPopup : {currentPopup.PopupType}");
                // Unsubscribing before Hide and Destroy keeps a finishing popup from calling back
                // into this controller while it is being torn down.
                this.currentPopup.OnFinish -= this.OnFinish;
                this.currentPopup.Hide();
                this.currentPopup.Destroy();
                this.currentPopup = null;
            }
        }

        private void OnFinish(PopupType popupType)
        {
            FSLogger.Error($"OnFinish {currentPopup.PopupType}");
            // A finish reported for a popup type other than the current one is ignored, and the
            // current popup and the mode are left unchanged.
            if (this.currentPopup.PopupType != popupType)
            {
                FSLogger.Error("SomeThing wrong!");
                return;
            }

            // The popup is destroyed before the mode request, so any mode-change callback raised
            // by that request finds no popup to hide.
            this.DestroyCurrentPopup();
            Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing, null, MVScreenPosition.SCREEN_1);
        }

        private void OnEdenVSChange(int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            FSLogger.Error($"OnEdenVSChange[{preCount} -> {curCount}] : [{preTopApp.AppID} -> {curTopApp.AppID}]");
            this.currentPopup?.EdenVSUpdate(preCount, curCount, preTopApp.AppID, curTopApp.AppID);
        }

        private void OnChangeMode(MVMode pre, MVMode cur, MVState curState, MVScreenPosition curZone, MVScreenPosition soundDistributionPos)
        {
            FSLogger.Error($"OnChangeMode[{pre}->{cur}] state:{curState} zone:{curZone}");
            // A repeated mode is ignored, and the current popup is left alone.
            if (pre == cur)
            {
                FSLogger.Error("Do nothing.");
                return;
            }

            // The checks run in order. Leaving ReversedMirroring closes only a ConnectMobile
            // popup, entering Edit closes any popup, and entering ReversedMirroring opens
            // ConnectMobile. For example, going from ReversedMirroring to Edit with a
            // ConnectMobile popup takes the first branch, and going from Viewing to
            // ReversedMirroring shows a new ConnectMobile popup.
            if (pre == MVMode.ReversedMirroring && this.GetCurrentPopupType() == PopupType.ConnectMobile)
            {
                this.HideCurrentPopup();
            }
            else if (cur == MVMode.Edit)
            {
                this.HideCurrentPopup();
            }
            else if (cur == MVMode.ReversedMirroring)
            {
                this.ShowConnectMobilePopup();
            }
        }
    }
}
