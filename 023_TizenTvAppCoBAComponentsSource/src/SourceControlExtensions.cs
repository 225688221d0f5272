using System;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Service.CoBA.Common;
using TVSource = Tizen.TV.Broadcast.TVService.Types.Source;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>The result of a TV service call as the source change reads it (the service answers 0 on success).</summary>
    public enum ErrorCode
    {
        SUCCESS = 0,
        FAILED = -1,
    }

    /// <summary>
    /// The source change sets CoBA's source (SourceChangeViaTVService): the TV service's source
    /// control takes its own numbering of the inputs.
    /// </summary>
    public static class SourceControlExtensions
    {
        public static ErrorCode SetSource(this ISourceControl control, SourceType sourceType, string appID)
        {
            return (ErrorCode)control.SetSource(ToTVServiceSource(sourceType), appID);
        }

        /// <summary>The TV service's input for a CoBA source (Undefined when it has none).</summary>
        public static TVSource ToTVServiceSource(SourceType sourceType)
        {
            switch (sourceType)
            {
                case SourceType.TV: return TVSource.DtvMain;
                case SourceType.AV1: return TVSource.AV;
                case SourceType.AV2: return TVSource.AV2;
                case SourceType.AV3: return TVSource.AV3;
                case SourceType.COMP1: return TVSource.Component;
                case SourceType.COMP2: return TVSource.Component2;
                case SourceType.COMP3: return TVSource.Component3;
                case SourceType.HDMI1: return TVSource.Port1HDMI;
                case SourceType.HDMI2: return TVSource.Port2HDMI;
                case SourceType.HDMI3: return TVSource.Port3HDMI;
                case SourceType.HDMI4: return TVSource.Port4HDMI;
                case SourceType.DVI1: return TVSource.Dvi;
                case SourceType.DVI2: return TVSource.Dvi2;
                case SourceType.DVI3: return TVSource.Dvi3;
                default:
                    return Enum.TryParse(sourceType.ToString(), true, out TVSource source) ? source : TVSource.Undefined;
            }
        }
    }
}
