/*
 * Shows a two-button popup asking the user to set up the voice assistant before a feature can be
 * used. The constructor sets the title, message and button labels and routes button events to the
 * click handler. The first button closes the popup and starts the onboarding pages moving forward,
 * and the second exits the program.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.VoiceAppConfig;
using Tizen.NUI.BaseComponents;

namespace com.quavilor.tv.VoiceInstant.PopUp
{
    internal class PerAccountVoiceSetup : PopupBase
    {
        public PerAccountVoiceSetup(string popupID) : base (popupID)
        {
            Title = VoiceInstantTextResources.TextResources.Resources.TV_SID_SETTINGS_SETUP_VOICE_ASSISTANT;
            Message = VoiceInstantTextResources.TextResources.Resources.TV_SID_SETTINGS_USE_FFEATURE_NEED_SETUP_NOW;

            ButtonEvent = (object sender, PopupBottom.ButtonEventArgs e)=> { PerAccountVoiceSetupClickEvent(sender, e); };
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_SETUP_NOW);    // index 0
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_SID_CANCEL);            // index 1
        }

        public void PerAccountVoiceSetupClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.E("PerAccountVoiceSetupClickEvent: type : " + e.EventType + ", index : " + e.ButtonIndex);
            if (e.EventType == PopupBottom.EventTypes.OnButtonClicked)
            {
                // Indexes follow the order of the AddButtonText calls, so reordering them swaps
                // the actions. Other event types and indexes do nothing.
                if(e.ButtonIndex == 0)
                {
                    PopUpController.Instance.DestroyPopup("PerAccountVoiceSetup");
                    VoiceInstant.Onboarding.PageController.Instance.Initialize("ONBOARDING", VoiceInstant.Onboarding.EPAGE_MOVE_DIRECTION.PAGE_MOVE_NEXT);
                }
                else if(e.ButtonIndex == 1)
                {
                    VoiceInstant.Control.ProgramControl.ExitProgram();
                }
            }
        }
    }
}
