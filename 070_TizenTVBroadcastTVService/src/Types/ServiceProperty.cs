namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The properties of a service a caller fetches with its list (CriteriaHelper.Fetch), by the
    /// channel list's column numbers (those of ServiceData.Tag). Poweron, Enabled and Ecm (whether
    /// the TV starts on it, whether it is switched on, whether it is scrambled) are columns
    /// ServiceData does not keep.
    /// </summary>
    public enum ServiceProperty
    {
        ChannelType = ServiceData.Tag.ChannelType,
        Svcid = ServiceData.Tag.ServiceId,
        Major = ServiceData.Tag.Major,
        Minor = ServiceData.Tag.Minor,
        Name = ServiceData.Tag.ServiceName,
        Poweron = 30,
        Enabled = 31,
        Ecm = 32,
    }
}
