/*
 * Gives Settings a constant, tag, equal to DEBUG_TAG_NAME.
 */
namespace VoiceMusic
{
    partial class Settings
    {
        public const string tag = DEBUG_TAG_NAME;
    }
}
