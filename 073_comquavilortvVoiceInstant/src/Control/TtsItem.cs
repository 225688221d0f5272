/*
 * Plain data holder that pairs a text string with a language string.
 */
namespace com.quavilor.tv.VoiceInstant.Control
{
    internal class TtsItem
    {
        public string Text;
        public string Language;
    }
}
