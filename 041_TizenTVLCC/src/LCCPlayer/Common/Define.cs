/*
 * Holds static read-only constants for the player: the update-log switch, the update-log skip
 * count and the IMGCP_SCLOUD string.
 */
namespace Tizen.TV.LCC.LCCPlayer.Common
{
    public class Define
    {
        public static readonly int UPDATE_LOG_SKIP_COUNT = 300;
        public static readonly bool ENABLE_UPDATE_LOG = true;
        public static readonly string IMGCP_SCLOUD = "scloud";

        public Define()
        {
        }
    }
}
