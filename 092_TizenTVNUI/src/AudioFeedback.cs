using Tizen.System;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The TV's UI sounds: a control asks for the sound of what just happened (a focus move, a
    /// selection, an end reached, a notification). The last pattern asked for is kept; its sound
    /// plays through the platform's feedback player while the app has the sounds enabled.
    /// </summary>
    public partial class AudioFeedback
    {
        public enum Pattern
        {
            MoveNavigation,
            Select,
            EndOfList,
            Back,
            Notification,
        }

        private readonly Feedback feedback = new Feedback();

        public static AudioFeedback Instance { get; } = new AudioFeedback();

        /// <summary>Whether the app plays its UI sounds.</summary>
        public bool StateAudioFeedbackEnable { get; set; } = false;

        public Pattern? LastPattern { get; private set; }

        /// <summary>Plays the pattern's sound; false when the sounds are off.</summary>
        public bool Play(Pattern pattern)
        {
            LastPattern = pattern;
            if (!StateAudioFeedbackEnable)
            {
                return false;
            }
            feedback.Play(FeedbackType.Sound, pattern.ToString());
            return true;
        }
    }
}
