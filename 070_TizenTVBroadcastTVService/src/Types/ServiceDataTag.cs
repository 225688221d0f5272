namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The columns of a service that ServiceData.Get reads, by the names its callers use; the values
    /// are the channel list's column numbers (ServiceData.Tag).
    /// </summary>
    public enum ServiceDataTag
    {
        SVC_DATA_SERVICE_NAME = ServiceData.Tag.ServiceName,
    }
}
