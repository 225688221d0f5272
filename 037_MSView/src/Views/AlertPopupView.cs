/*
 * Enums for alert popups: which message text to show, about configuration or speaker support, and
 * whether the popup has one button or two.
 */
using MSView.Controls.ExternalRequest;
using MSView.Models.AppInfo;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Multiview;
using MSView.Views.MVLayout;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Views
{
    public enum PopupTextType
    {
        CompletingConfiguration,
        NotSupported,
        SpeakerCombinationNotSupported,
        AvailableOnlySameSpeaker,
        ChangedToTVSpeaker
    }

    public enum AlertType
    {
        OneButton,
        TwoButton,
    }
}
