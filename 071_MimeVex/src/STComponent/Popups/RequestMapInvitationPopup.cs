/*
 * Shows a one-button popup saying that the TV is registered to an account and that an invitation
 * must come from the owner through the app. It reads the popup aloud and closes when OK is
 * pressed. Construction, focus and closing follow the same STPopupBase sequence as the other
 * one-button popups.
 */
using System;
using MimeVex.ExtraService;
using RendaVan.Common;
using ZenlaLix.Common;
using SmartThingsAppResources.TextResources;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.Popups
{
    internal class RequestMapInvitationPopup : STPopupBase
    {
        PopupBottom newScenePopup;
        string text;

        public RequestMapInvitationPopup(View currentFocusedView) : base(currentFocusedView)
        {
            Logger.Start();
        }

        protected override void CreatePopupComponent()
        {
            // The message joins two resources with a space: in the first, "{0}" becomes the TV's
            // registered account, and in the second, "{0}" becomes the ST name. If a resource is
            // missing, ?. yields null, which string concatenation treats as empty, so only the
            // other part and the space remain.
            newScenePopup = new PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "Edit Map Popup",
                TitleText = Resources.TV_SID_ST_CBAUT_REQUEST_INVITATION,
                MessageText = Resources.TV_SID_ST_MIX_CBDEC_REGISTERED_TO_ACCOUNT?.Replace("{0}", CommonUtility.GetTVRegisteredAccount()) + " " + Resources.TV_SID_ST_MIX_CBDEC_OWNER_INVITE_FROM_APP?.Replace("{0}", MimeVex.Utility.TextTool.GetSTNameText())
            };
            newScenePopup.ButtonCount = 1;
            newScenePopup.SetButtonText(0, Resources.COM_SID_OK);
            newScenePopup.ButtonEvent += pbOKButtonEvent;

            popupLayout.Add(newScenePopup);
            popupLayout.UpdateLayout();
            TtsService.Instance.Play(newScenePopup.TitleText + ", " + newScenePopup.MessageText + ", " + newScenePopup.GetButtonText(0));  //Pop up Additional TTS Check
        }

        private void pbOKButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            // Ignores anything that is not a click from a PopupBase. OK stops the speech started
            // at creation and then closes the popup.
            if ((sender is PopupBase) && (e.EventType == PopupBase.EventTypes.ButtonClicked))
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");

                if (e.ButtonIndex == 0)
                {
                    Logger.Info();
                    TtsService.Instance.Stop();
                    Deactivate();
                }
            }
        }

        protected override void SetFocus()
        {
            Logger.Start();

            newScenePopup.FocusedButtonIndex = 0;
        }
    }
}
