namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The columns of a service that ServiceData.Get reads, by the names its callers use; the values
    /// are the channel list's column numbers (ServiceData.Tag).
    /// </summary>
    public enum ServiceDataTag
    {
        SVC_DATA_SERVICE_NAME = ServiceData.Tag.ServiceName,
        // The ATSC 3.0 flag the live-TV PIG tiles (035) read: a column ServiceData does not keep,
        // so it reads null (not ATSC 3.0).
        ATSC30_SERVICE_CATEGORY = -1,
        ATSC30 = ATSC30_SERVICE_CATEGORY,
        // The ATSC 3.0 feature flag and certificate validity the home's video tile (116) reads:
        // columns ServiceData does not keep either (null: not an ATSC 3.0 service).
        FlagATSCFeatures = ATSC30_SERVICE_CATEGORY,
        ATSC30CertValid = ATSC30_SERVICE_CATEGORY,
        // The names the contents browser (055) fetches, reads and tests (CriteriaHelper.Where(uint,
        // uint)) by: each names its column in the third byte (CriteriaHelper.ConditionColumnShift).
        SERVICE_DATA_SRV_ID = (int)ServiceData.Tag.ServiceId << CriteriaHelper.ConditionColumnShift,
        SERVICE_DATA_DESCRIPTORS_RAW = (int)ServiceData.Tag.DescriptorsRaw << CriteriaHelper.ConditionColumnShift,
        SERVICE_DATA_IS_HIDDEN = (int)ServiceData.Tag.IsHidden << CriteriaHelper.ConditionColumnShift,
    }
}
