/*
 * Members are numbered by position from SignIn 0 to MicrophoneTurendOff 7, so reordering them
 * changes their values.
 */
namespace MimeVex.Settings.SettingsComponent.Popup
{
    /// <summary>What an InfoPopup tells.</summary>
    public enum InfoPopupType
    {
        SignIn,
        SettingsNotiOff,
        HubReset,
        HubSetupLater,
        CouldNotLocateDevice,
        ControlOnlyPermission,
        TermsAndCondition,
        MicrophoneTurendOff,
    }
}
