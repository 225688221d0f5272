/*
 * Formatter that rejects every minor number, so ChannelNumberString shows the major alone with no
 * separator.
 */
using Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class ChannelInfoFactoryDVB : ChannelInfoFactoryBase
    {
        public override bool CheckValidMinor(int minor)
        {
            return false;
        }
    }
}
