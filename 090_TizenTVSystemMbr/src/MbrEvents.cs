namespace Tizen.TV.System.Mbr
{
    /// <summary>The message code of an MBR state event (the event data's EventType).</summary>
    public enum MbrEventMessage
    {
        Unknown = 0,
    }

    /// <summary>How an MBR event changed the activities (the event data's ModifyType; -1 when absent).</summary>
    public enum ActivityModifyType
    {
        None = -1,
        Add = 0,
        Delete = 1,
        Modify = 2,
        OpticalSourceAdd = 3,
        OpticalSourceDelete = 4,
        UpdateCodeset = 5,
    }
}
