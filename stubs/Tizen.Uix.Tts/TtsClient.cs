// Stand-in for the platform's text-to-speech client (Tizen.Uix.Tts.TtsClient): Prepare makes it
// Ready (StateChanged is raised from the main loop, as the service answers later), AddText queues
// text, Play speaks the queue (one printed line `tts: <text>` each) and stays Playing until Stop;
// each utterance's UtteranceStarted and UtteranceCompleted follow on the main loop.
using System;
using System.Collections.Generic;
using StubHost;

namespace Tizen.Uix.Tts
{
    public enum Mode
    {
        Default = 0,
        Notification = 1,
        ScreenReader = 2,
        Screenreader = ScreenReader,
        Accessibility_Struct = 3,
    }

    public class StateChangedEventArgs : EventArgs
    {
        public State Previous { get; internal set; }
        public State Current { get; internal set; }
    }

    public class ErrorOccurredEventArgs : EventArgs
    {
        public int UtteranceId { get; internal set; }
        public string ErrorMessage { get; internal set; }
        public int ErrorValue { get; internal set; }
    }

    public class UtteranceEventArgs : EventArgs
    {
        public int UtteranceId { get; internal set; }
    }

    public class TtsClient : IDisposable
    {
        readonly List<string> queue = new List<string>();
        readonly List<int> queueIds = new List<int>();
        int nextId = 1;

        public State CurrentState { get; private set; } = State.Created;
        public Mode CurrentMode { get; set; } = Mode.Default;
        public uint MaxTextSize => 2000;

        /// <summary>Whether the TV's screen reader (voice guide) is on: setting tts.screenreader=on (default off).</summary>
        public bool IsScreenReaderOn => Host.Setting("tts.screenreader", "off") == "on";

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;
        public event EventHandler<UtteranceEventArgs> UtteranceStarted;
        public event EventHandler<UtteranceEventArgs> UtteranceCompleted;

        void Move(State next)
        {
            var previous = CurrentState;
            CurrentState = next;
            var args = new StateChangedEventArgs { Previous = previous, Current = next };
            if (Host.Loop.IsRunning)
            {
                Host.Loop.Post(() => StateChanged?.Invoke(this, args));
            }
            else
            {
                StateChanged?.Invoke(this, args);
            }
        }

        public void Prepare()
        {
            if (CurrentState == State.Created)
            {
                Move(State.Ready);
            }
        }

        public void Unprepare()
        {
            queue.Clear();
            queueIds.Clear();
            Move(State.Created);
        }

        /// <summary>
        /// Language, voice type and speed are ignored, and text is queued in any state. The
        /// platform client rejects AddText while still in the Created state.
        /// </summary>
        public int AddText(string text, string language, int voiceType, int speed)
        {
            queue.Add(text);
            queueIds.Add(nextId);
            return nextId++;
        }

        /// <summary>
        /// Play runs in any state here, while the platform client throws InvalidOperationException
        /// unless it is Ready or Paused.
        /// </summary>
        public void Play()
        {
            foreach (var text in queue)
            {
                Host.Print("tts", text);
            }
            var spoken = new List<int>(queueIds);
            queue.Clear();
            queueIds.Clear();
            Move(State.Playing);
            foreach (int id in spoken)
            {
                Host.Loop.Post(() => UtteranceStarted?.Invoke(this, new UtteranceEventArgs { UtteranceId = id }));
                Host.Loop.Post(() => UtteranceCompleted?.Invoke(this, new UtteranceEventArgs { UtteranceId = id }));
            }
        }

        public void Pause()
        {
            Move(State.Paused);
        }

        public void Stop()
        {
            queue.Clear();
            queueIds.Clear();
            Move(State.Ready);
        }

        public void Dispose()
        {
        }
    }
}
