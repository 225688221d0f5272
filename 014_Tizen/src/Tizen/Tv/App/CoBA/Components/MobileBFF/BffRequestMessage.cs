/*
 * Declares the six enums used by mobile request messages: channel service, action type, function
 * service, parameter source, default channel type and function. Each one sets Unknown to 99, well
 * above its counted members.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;


#pragma warning disable 1591

namespace Tizen.Tv.App.CoBA.Components.MobileBFF
{
    public enum ChannelService
    {
        PdbLiveTV,
        ContextAware,
        PdbTVPlus,
        Unknown = 99
    };

    public enum ActionType
    {
        TunnerRequest, 
        MbrRequest,
        HttpRequest,
        RvuRequest,
        TvKeyRequest,
        MultiviewRequest,

        Unknown = 99
    }

    public enum FuncService
    {
        TvApp,
        Mbr,
        Http,
        Rvu,
        TvKey,

        Unknown = 99
    }

    public enum ParamSource
    {
        RF,
        TVPlus,
        HDMI,
        RVU,
        AV,
        COMP,
        // An operator's TV key profile (s/livetv@TVKEY/<uuid>: the live-TV launcher tile, 035).
        TVKey,

        Unknown = 99
    }

    public enum ParamDefChType
    {
        Default,
        MostWatched,
        Recent,

        Unknown = 99
    }

    public enum ParamFunction
    {
        EPG,
        ChannelList,
        SchedManager,
        Recording,
        Home,
        /// <summary>
        /// Explicit values leave 5 and 7 unassigned. DataServiceList is 6 and Power is 8, and the
        /// members after Power count up from there, so Stop is 9 and AntennaType is 15.
        /// </summary>
        DataServiceList = 6,
        Power = 8,
        Stop,
        Record,
        Info,
        PreviousChannel,
        Teletext,
        Option,
        AntennaType,
        Unknown = 99
    }
}
