// Stand-in for the platform's voice control client (Tizen.Uix.VoiceControl): the languages the
// voice service supports come from the run's settings, voice.languages=en_US,ko_KR,... (default
// en_US).
using System;
using System.Collections.Generic;
using StubHost;

namespace Tizen.Uix.VoiceControl
{
    public enum State
    {
        Unavailable = 0,
        Initialized = 1,
        Ready = 2,
    }

    public static class VoiceControlClient
    {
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
