namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The kind of device connected to a source, as the source list reports it
    /// (SourceList.GetSourceDeviceType; the same numbers as the CoBA core's DeviceType).
    /// </summary>
    public enum SourceDeviceType
    {
        Undefined = 0,
        TV,
        VCR,
        STB,
        CableSTB,
        SatiSTB,
        PVRSTB,
        DVD,
        BluRay,
        HDDVD,
        BDDVR,
        Game,
        PC,
        DVI,
        DVIPC,
        DVIDevices,
        HTS,
        AVRCV,
        Cam,
        IPTV,
        OTT,
        HDBT,
    }
}
