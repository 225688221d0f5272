/*
 * Formatter for ATSC numbering; its only change from the base is a minor check that depends on the
 * channel type stored by Reset.
 */
using Tizen.TV.Broadcast.TVService;
using Types = Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class ChannelInfoFactoryATSC : ChannelInfoFactoryBase
    {
        public override bool CheckValidMinor(int minor)
        {
            FSLogger.Debug("currentChannelType: " + currentChannelType + ", minor: " + minor);

            // ATSC terrestrial and cable accept any minor below 1000, including 0 and negatives;
            // other types need 1 to 999.
            if(currentChannelType == Types.ChannelType.ATSC_T || currentChannelType == Types.ChannelType.ATSC_C)
            {
                if (minor < 1000) { return true; }
            }
            else
            {
                if (minor > 0 && minor < 1000) { return true; }
            }
            return false;
        }
    }
}
