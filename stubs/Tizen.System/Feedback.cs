// Stand-in for the platform's feedback player (Tizen.System.Feedback): a sound or vibration pattern
// played prints `feedback: <type> <pattern>`; nothing sounds.
using StubHost;

namespace Tizen.System
{
    public enum FeedbackType
    {
        All = 0,
        Sound = 1,
        Vibration = 2,
    }

    public class Feedback
    {
        public bool IsSupportedPattern(FeedbackType type, string pattern) => !string.IsNullOrEmpty(pattern);

        public void Play(FeedbackType type, string pattern)
        {
            Host.Print("feedback", type + " " + pattern);
        }

        public void Stop()
        {
        }
    }
}
