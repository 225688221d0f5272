namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// The commands the home sends to a BP app over its IPC proxy; each name is the command string
    /// that the BP app's IPC service (147's IPCService) registers a handler for.
    /// </summary>
    public enum IPCEvent
    {
        OnShow,
        OnHide,
        OnFocused,
        OnUnfocused,
        OnSelected,
        OnMenuSelected,
        OnMove,
        OnBPIEvent,
        InvokeReplyCB,
        InvokeMsgBoxButtonCB,
        StoredCompEvents,
        CommonEvent,
    }
}
