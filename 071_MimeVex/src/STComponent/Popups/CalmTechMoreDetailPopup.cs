/*
 * Shows a one-button bottom popup about automatic device onboarding. On close it either
 * deactivates, or, when it was opened from a policies popup, reopens an STPoliciesPopup from the
 * saved status. CreatePopupComponent builds the PopupBottom and SetFocus puts focus on its single
 * button. The close handler hands ParentEventAction and SkipPNRequested on to the new policies
 * popup, so the caller still receives its close and skip events.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.STComponent.Popups.PNGuide;
using MimeVex.Settings.Utility;
using ZenlaLix.Common;

namespace MimeVex.STComponent.Popups
{
    class CalmTechMoreDetailPopup : STPopupBase
    {
        public EventHandler<PNEventArgs> ParentEventAction { get; set; }
        public EventHandler SkipPNRequested { get; set; }

        private PopupBottom moreDetailPopup;

        /// <summary>
        /// Saved state of the popup that opened this one. When its prevFocusedView is null, closing
        /// only deactivates this popup.
        /// </summary>
        private PrevPopupStatus prevPopupStatus;
        public CalmTechMoreDetailPopup(View currentFocusedView, PrevPopupStatus prevPopupStatus = default) : base(currentFocusedView)
        {
            this.prevPopupStatus = prevPopupStatus;
        }

        protected override void CreatePopupComponent()
        {
            moreDetailPopup = new PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "moreDetailOptionalPopup",
                UnitSize = new UnitSize(121, 80),
                TitleText = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CDEC_AUTO_DEVICE_ONBOARDING,
                MessageText = SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CDFEB_SCANS_DEVICES_AUTO_REGISTER_PATH")?.Replace("{0}", SettingsUtil.GetSTNameText())// {0} - Smartthings
                , ButtonCount = 1
            };

            moreDetailPopup.SetButtonText(0, SmartThingsAppResources.TextResources.Resources.COM_SID_CLOSE);
            moreDetailPopup.ButtonEvent += this.OnCloseButtonEvent;

            popupLayout.Add(moreDetailPopup);
            popupLayout.UpdateLayout();
        }

        private void OnCloseButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Start();

            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                if (prevPopupStatus.prevFocusedView != null)
                {
                    Deactivate(false);

                    // Rebuilds the policies popup from the saved view, type and data, and passes
                    // the same status object along to it.
                    var policiesPopup = new STPoliciesPopup(prevPopupStatus.prevFocusedView, prevPopupStatus.type, prevPopupStatus.ppDatas, prevPopupStatus);
                    if (ParentEventAction != null)
                        policiesPopup.PoliciesPopupClosed += ParentEventAction;

                    if (SkipPNRequested != null)
                        policiesPopup.SkipPNRequested += SkipPNRequested;

                    policiesPopup.Activate();
                }
                else
                {
                    Deactivate();
                }
            }
        }

        protected override void SetFocus()
        {
            this.moreDetailPopup.FocusedButtonIndex = 0;
        }
    }
}
