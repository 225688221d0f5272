// Stand-in for the platform's media player (Tizen.Multimedia.Player): it keeps its state
// (Idle -> Ready after PrepareAsync -> Playing/Paused), prints what it is told to play
// (`player: start <uri>`, `player: pause`, `player: stop`, `player: seek <ms>`), and counts the
// position in real time while playing. A source that is a local file which does not exist fails
// to prepare. Nothing is decoded: a stream lasts `player.duration=<ms>` from the run's settings
// (default 180000), after which PlaybackCompleted is raised on the main loop (a looping player
// starts again from the beginning instead). Buffering completes (BufferingProgressChanged, 100)
// on the main loop after PrepareAsync.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using StubHost;

namespace Tizen.Multimedia
{
    public enum PlayerState
    {
        Idle = 1,
        Ready = 2,
        Playing = 3,
        Paused = 4,
        Preparing = 5,
        // names the art UI (067) uses
        Destroyed = 6,
    }

    public enum PlayerError
    {
        None = 0,
        OutOfMemory = -12,
        InvalidArgument = -22,
        NoSuchFile = -2,
        InvalidOperation = -38,
        NoSpaceOnDevice = -28,
        SeekFailed = 0x10001,
        InvalidState = 0x10002,
        NotSupportedFile = 0x10003,
        InvalidUri = 0x10004,
        ConnectionFailed = 0x10006,
        DrmExpired = 0x10008,
        DrmNoLicense = 0x10009,
        DrmFutureUse = 0x1000a,
        DrmNotPermitted = 0x1000b,
        ResourceLimit = 0x1000c,
        PermissionDenied = -13,
        ServiceDisconnected = 0x1000d,
        BufferSpace = 0x1000e,
        NotSupportedAudioCodec = 0x1000f,
        NotSupportedVideoCodec = 0x10010,
        NotSupportedSubtitle = 0x10011,
    }

    public enum PlaybackInterruptionReason
    {
        ResourceConflict = 0,
    }

    public abstract class MediaSource
    {
    }

    public class MediaUriSource : MediaSource
    {
        public MediaUriSource(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
    }

    public class PlayerErrorOccurredEventArgs : EventArgs
    {
        public PlayerErrorOccurredEventArgs(PlayerError error)
        {
            Error = error;
        }

        public PlayerError Error { get; }
    }

    public class PlaybackInterruptedEventArgs : EventArgs
    {
        public PlaybackInterruptedEventArgs(PlaybackInterruptionReason reason)
        {
            Reason = reason;
        }

        public PlaybackInterruptionReason Reason { get; }
    }

    public class BufferingProgressChangedEventArgs : EventArgs
    {
        public BufferingProgressChangedEventArgs(int percent)
        {
            Percent = percent;
        }

        public int Percent { get; }
    }

    public class StreamInfo
    {
        readonly Player player;

        internal StreamInfo(Player player)
        {
            this.player = player;
        }

        public int GetDuration() => player.Duration;

        /// <summary>The video stream's properties: its size is the setting player.videosize=WxH (default 1920x1080).</summary>
        public VideoStreamProperties GetVideoProperties()
        {
            var parts = Host.Setting("player.videosize", "1920x1080").Split('x');
            int width = parts.Length == 2 && int.TryParse(parts[0], out int w) ? w : 1920;
            int height = parts.Length == 2 && int.TryParse(parts[1], out int h) ? h : 1080;
            return new VideoStreamProperties(new Size(width, height));
        }
    }

    public class Player : IDisposable
    {
        MediaUriSource source;
        readonly Stopwatch clock = new Stopwatch();
        int startPosition;
        long completion = -1;

        public Player()
        {
            StreamInfo = new StreamInfo(this);
        }

        public PlayerState State { get; private set; } = PlayerState.Idle;

        public StreamInfo StreamInfo { get; }

        public bool IsSeekAvailable => State != PlayerState.Idle;

        /// <summary>Playing on from the start at the end instead of completing.</summary>
        public bool IsLooping { get; set; }

        /// <summary>How long the player buffers before it starts and after it stalls (kept).</summary>
        public PlayerBufferingTime BufferingTime { get; set; }

        /// <summary>The playback volume, 0 to 1 (kept).</summary>
        public float Volume { get; set; } = 1f;

        /// <summary>Whether the sound is off (kept).</summary>
        public bool Muted { get; set; }

        /// <summary>Where the picture is shown (kept).</summary>
        public Display Display { get; set; }

        /// <summary>The player's streams (the audio stream can be switched off).</summary>
        public StreamControl StreamControl { get; } = new StreamControl();

        internal int Duration => int.TryParse(Host.Setting("player.duration", "180000"), out int d) ? d : 180000;

        /// <summary>The native player handle (none here).</summary>
        public IntPtr Handle => IntPtr.Zero;

        public event EventHandler<EventArgs> PlaybackCompleted;
        /// <summary>
        /// AudioDataDecoded, VideoFrameDecoded, VideoStreamChanged, ErrorOccurred and
        /// PlaybackInterrupted are never raised by this stub, unlike the real player, which raises
        /// them from the native player.
        /// </summary>
        public event EventHandler<AudioDataDecodedEventArgs> AudioDataDecoded;
        public event EventHandler<VideoFrameDecodedEventArgs> VideoFrameDecoded;
        public event EventHandler<VideoStreamChangedEventArgs> VideoStreamChanged;
        public event EventHandler<PlayerErrorOccurredEventArgs> ErrorOccurred;
        public event EventHandler<PlaybackInterruptedEventArgs> PlaybackInterrupted;
        public event EventHandler<BufferingProgressChangedEventArgs> BufferingProgressChanged;

        public void SetSource(MediaSource source)
        {
            if (State != PlayerState.Idle)
            {
                throw new InvalidOperationException("The player is not in a valid state: " + State);
            }
            // A source that is not a MediaUriSource is kept as null in this stub, so PrepareAsync
            // then fails as for an empty uri, while the real player also accepts its other source
            // types.
            this.source = source as MediaUriSource;
        }

        /// <summary>
        /// The task returned here is already complete when the method returns, while the real
        /// player completes it only once native preparation has finished.
        /// </summary>
        public Task PrepareAsync()
        {
            if (State != PlayerState.Idle)
            {
                throw new InvalidOperationException("The player is not in a valid state: " + State);
            }
            string uri = source?.Uri ?? "";
            bool local = !uri.Contains("://") || uri.StartsWith("file://");
            if (uri.Length == 0 || local && !File.Exists(uri.StartsWith("file://") ? uri.Substring(7) : uri))
            {
                throw new FileNotFoundException("No such file: " + uri);
            }
            State = PlayerState.Ready;
            startPosition = 0;
            clock.Reset();
            // The whole file is at hand: buffering is complete at once.
            Host.Loop.Post(() => BufferingProgressChanged?.Invoke(this, new BufferingProgressChangedEventArgs(100)));
            return Task.CompletedTask;
        }

        public void Start()
        {
            if (State != PlayerState.Ready && State != PlayerState.Paused)
            {
                throw new InvalidOperationException("The player is not in a valid state: " + State);
            }
            State = PlayerState.Playing;
            clock.Start();
            Host.Print("player", "start " + source?.Uri);
            ScheduleCompletion();
        }

        public void Pause()
        {
            if (State != PlayerState.Playing)
            {
                throw new InvalidOperationException("The player is not in a valid state: " + State);
            }
            clock.Stop();
            State = PlayerState.Paused;
            CancelCompletion();
            Host.Print("player", "pause " + source?.Uri);
        }

        public void Stop()
        {
            if (State != PlayerState.Playing && State != PlayerState.Paused)
            {
                throw new InvalidOperationException("The player is not in a valid state: " + State);
            }
            clock.Reset();
            startPosition = 0;
            State = PlayerState.Ready;
            CancelCompletion();
            Host.Print("player", "stop " + source?.Uri);
        }

        public void Unprepare()
        {
            if (State == PlayerState.Idle)
            {
                return;
            }
            CancelCompletion();
            clock.Reset();
            State = PlayerState.Idle;
        }

        public int GetPlayPosition()
        {
            if (State == PlayerState.Idle)
            {
                throw new InvalidOperationException("The player is not in a valid state: " + State);
            }
            return (int)Math.Min(Duration, startPosition + clock.ElapsedMilliseconds);
        }

        /// <summary>
        /// The accurate argument is ignored in this stub and the task is complete on return, while
        /// the real player uses accurate to choose between an exact seek and a faster seek to a
        /// nearby key frame.
        /// </summary>
        public Task SetPlayPositionAsync(int position, bool accurate)
        {
            if (State == PlayerState.Idle)
            {
                throw new InvalidOperationException("The player is not in a valid state: " + State);
            }
            startPosition = Math.Max(0, Math.Min(position, Duration));
            bool running = clock.IsRunning;
            clock.Reset();
            if (running)
            {
                clock.Start();
                ScheduleCompletion();
            }
            Host.Print("player", "seek " + startPosition);
            return Task.CompletedTask;
        }

        void ScheduleCompletion()
        {
            CancelCompletion();
            long left = Math.Max(0, Duration - GetPlayPosition());
            completion = Host.Loop.PostDelayed(left, () =>
            {
                completion = -1;
                if (State == PlayerState.Playing && IsLooping)
                {
                    startPosition = 0;
                    clock.Restart();
                    ScheduleCompletion();
                }
                else if (State == PlayerState.Playing)
                {
                    clock.Stop();
                    PlaybackCompleted?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        void CancelCompletion()
        {
            if (completion >= 0)
            {
                Host.Loop.Cancel(completion);
                completion = -1;
            }
        }

        /// <summary>
        /// No disposed flag is kept, so this stub can be prepared and played again after Dispose,
        /// unlike the real player, which throws ObjectDisposedException once disposed.
        /// </summary>
        public void Dispose()
        {
            CancelCompletion();
            State = PlayerState.Idle;
        }
    }
}
