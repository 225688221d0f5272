namespace MimeVex.STComponent.AnimationIcon
{
    /// <summary>The animation an action icon plays: ready, running, done or failed.</summary>
    public enum ActionIconState
    {
        READY,
        PROGRESS,
        SUCCESS,
        FAIL,
    }
}
