/*
 * Members are numbered by position from NetworkFail 0 to DeviceRelatedSceneAreNotWorking 11, so
 * inserting or reordering a member shifts the numbers of the members after it.
 */
namespace MimeVex.STComponent.Popups
{
    /// <summary>The error an ErrorPopup reports.</summary>
    public enum ErrorPopupType
    {
        NetworkFail,
        ConnectionFail,
        ConnectionLost,
        TimeoutError,
        InternalServerError,
        SignIn,
        TermsAndCondition,
        ControlOnlyPermission,
        ParentDeviceIsOffline,
        ParentDeviceIsTurnedOff,
        SelectWhatDeviceIsOffline,
        DeviceRelatedSceneAreNotWorking,
    }
}
