// Stand-in for the platform's voice control client (Tizen.Uix.VoiceControl): the languages the
// voice service supports come from the run's settings, voice.languages=en_US,ko_KR,... (default
// en_US); the current voice language from voice.language=ko_KR (default the first supported one).
using System;
using System.Collections.Generic;
using System.Linq;
using StubHost;

namespace Tizen.Uix.VoiceControl
{
    public enum State
    {
        Unavailable = 0,
        Initialized = 1,
        Ready = 2,
    }

    public class CurrentLanguageChangedEventArgs : EventArgs
    {
        public CurrentLanguageChangedEventArgs(string previous, string current)
        {
            PreviousLanguage = previous;
            CurrentLanguage = current;
        }

        public string PreviousLanguage { get; }
        public string CurrentLanguage { get; }
    }

    public static class VoiceControlClient
    {
        /// <summary>The voice language; no one changes it during a run, so CurrentLanguageChanged stays quiet.</summary>
        public static string CurrentLanguage => Host.Setting("voice.language") ?? GetSupportedLanguages().First();

        public static event EventHandler<CurrentLanguageChangedEventArgs> CurrentLanguageChanged;

        public static State State { get; private set; } = State.Unavailable;

        public static void Initialize()
        {
            State = State.Initialized;
        }

        public static void Deinitialize()
        {
            State = State.Unavailable;
        }

        public static IEnumerable<string> GetSupportedLanguages()
        {
            return Host.Setting("voice.languages", "en_US").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }
    }
}
