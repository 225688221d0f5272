// Stand-in for the platform's text-to-speech states (Tizen.Uix.Tts): where a TTS client is.
namespace Tizen.Uix.Tts
{
    public enum State
    {
        Created = 0,
        Ready = 1,
        Playing = 2,
        Paused = 3,
        Unavailable = 4,
        Synthesizing = 5,
    }
}
