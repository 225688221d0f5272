/*
 * Reads the "type" extra and runs the hotel clone backup or restore test through TestAPI; any
 * other value is only logged.
 */
using Tizen.Applications;

using Com.Quavilor.TV.ArtApp.UI;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace ArtApp.src.Common.Test
{
    class HotelCloneTestHandler : TestHandlerBase
    {
        private const string BackUp = "hotelclone_backup";
        private const string Restore = "hotelclone_restore";

        public override void Invoke(ReceivedAppControl arg)
        {
            string type = string.Empty;
            // If ExtraData is null, type stays empty and matches neither constant.
            arg.ExtraData?.TryGet("type", out type);

            ArtLog.E("type : (" + type + ")");

            if (type == BackUp)
            {
                TestAPI.TestHotelCloneBackUp();
            }
            else if (type == Restore)
            {
                TestAPI.TestHotelCloneRestore();
            }
        }
    }
}
