/*
 * Sets or reads one stored preference named by the "key" extra. The "type" extra chooses between
 * preference_set and preference_get. Each path logs the key and value it handled, and nothing is
 * returned to the sender.
 */
using Tizen.Applications;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Com.Quavilor.TV.ArtApp.UI;

namespace ArtApp.src.Common.Test
{
    class PreferenceTestHandler : TestHandlerBase
    {
        private const string SetPreferenceTest = "preference_set";
        private const string GetPreferenceTest = "preference_get";

        public override void Invoke(ReceivedAppControl arg)
        {
            string type = string.Empty;
            // A null ExtraData leaves type empty, so neither branch runs.
            arg.ExtraData?.TryGet("type", out type);

            ArtLog.E("type : (" + type + ")");

            if (type == SetPreferenceTest)
            {
                SetPreference(arg);
            }
            else if (type == GetPreferenceTest)
            {
                GetPreference(arg);
            }
        }


        private static void SetPreference(ReceivedAppControl arg)
        {
            string key = string.Empty;
            string value = string.Empty;

            // If ExtraData is null, both key and value stay empty and the write below is skipped.
            arg.ExtraData?.TryGet("key", out key);
            arg.ExtraData?.TryGet("value", out value);

            // A missing or empty key skips the write, but an empty value is still stored when the
            // key is non-empty.
            if (!string.IsNullOrEmpty(key))
            {
                ArtLog.E("SetPreference (" + key + ") : " + value + " ");
                PreferenceUtil.SetPreference(key, value);
            }
        }
        private static void GetPreference(ReceivedAppControl arg)
        {
            string key = string.Empty;

            arg.ExtraData?.TryGet("key", out key);

            if (!string.IsNullOrEmpty(key))
            {
                // The value read is only written to the log.
                PreferenceUtil.GetPreference(key, out string value);
                ArtLog.E("GetPreference (" + key + ") : " + value + " ");
            }
        }
    }
}
