namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The client profiles of the TV service; each interface object works for one.
    /// </summary>
    public enum Profile
    {
        Main = 0,
        LIVETV,
        PROFILE_SINGLE = Main
    }

    public enum AntennaMode
    {
        Undefined = 0,
        Air,
        Cable,
        Satellite
    }

    public enum ServiceMode
    {
        Unknown = 0,
        ATSC,
        TV,
        Tv = TV
    }

    public enum ChannelType
    {
        ChannelTypeAll = 0,
        ChannelTypeAtv,
        ChannelTypeDtv,
        ChannelTypeCableAtv,
        ChannelTypeCableDtv,
        ChannelTypeVirtualChannel,
        ATSC_T,
        ATSC_C
    }

    public enum ServiceListType
    {
        Displayable = 0
    }

    public enum ServiceChangeDirection
    {
        None = 0
    }

    /// <summary>
    /// The service operators that GetBroadcaster tells apart.
    /// </summary>
    public enum BroadCaster
    {
        Unknown = -1,
        None = 0,
        Ziggo
    }
}
