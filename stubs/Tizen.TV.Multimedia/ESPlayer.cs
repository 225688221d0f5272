// Stand-in for the TV's elementary stream player (Tizen.TV.Multimedia.ESPlayer): it takes a video
// stream's description, is prepared and started, takes the stream's packets (counted) and shows
// the picture in a rectangle of its window. Starting, the rectangle and stopping print
// `esplayer: start <mime> <w>x<h>`, `esplayer: roi <x>,<y> <w>x<h>` and `esplayer: stop`.
using System;
using System.Threading.Tasks;
using StubHost;

namespace Tizen.TV.Multimedia
{
    public enum ESPlayerState
    {
        None,
        Idle,
        Ready,
        Playing,
        Paused,
    }

    public enum StreamType
    {
        Audio,
        Video,
    }

    public enum VideoMimeType
    {
        H263,
        H264,
        HEVC,
        MPEG1,
        MPEG2,
        MPEG4,
        VP8,
        VP9,
    }

    public enum LowLatencyMode
    {
        None,
        Audio,
        Video,
        VideoDistortionConcealment,
        DisableSync,
    }

    public enum DisplayRotation
    {
        None,
        Rotate90,
        Rotate180,
        Rotate270,
    }

    public enum SubmitStatus
    {
        NotPrepared,
        InvalidPacket,
        Success,
        Full,
    }

    public struct VideoStreamInfo
    {
        public VideoMimeType mimeType;
        public int width;
        public int height;
        public int maxWidth;
        public int maxHeight;
        public int num;
        public int den;
    }

    public struct ESPacket
    {
        public StreamType type;
        public byte[] buffer;
        public int buffer_size;
        public ulong pts;
        public ulong duration;
    }

    public class ESPlayer : IDisposable
    {
        VideoStreamInfo stream;
        bool hasStream;

        /// <summary>
        /// This stub never raises any of these events, so no end of stream, error, buffer status or
        /// resource conflict notice reaches a subscriber, while the real player raises them as
        /// playback runs.
        /// </summary>
        public event EventHandler<EventArgs> EOSEmitted;
        public event EventHandler<EventArgs> ErrorOccurred;
        public event EventHandler<EventArgs> BufferStatusChanged;
        public event EventHandler<EventArgs> ResourceConflicted;

        public ESPlayerState State { get; private set; } = ESPlayerState.None;
        public Tizen.NUI.Window Display { get; private set; }
        public bool DisplayVisible { get; private set; }
        public bool AudioMute { get; private set; }
        public DisplayRotation Rotation { get; private set; }
        public LowLatencyMode LowLatency { get; private set; }
        public int PacketCount { get; private set; }

        public ESPlayerState GetState() => State;

        public bool Open()
        {
            State = ESPlayerState.Idle;
            return true;
        }

        public bool Close()
        {
            State = ESPlayerState.None;
            return true;
        }

        public bool SetAlternativeVideoResource(uint type) => true;

        public bool SetDisplay(Tizen.NUI.Window window)
        {
            Display = window;
            return true;
        }

        public bool SetDisplayVisible(bool visible)
        {
            DisplayVisible = visible;
            return true;
        }

        public bool SetAudioMute(bool mute)
        {
            AudioMute = mute;
            return true;
        }

        public bool SetDisplayRotate(DisplayRotation rotation)
        {
            Rotation = rotation;
            return true;
        }

        public bool SetLowLatencyMode(LowLatencyMode mode)
        {
            LowLatency |= mode;
            return true;
        }

        public bool SetStream(VideoStreamInfo info)
        {
            stream = info;
            hasStream = true;
            return true;
        }

        /// <summary>Asks for each stream's first data (onReadyToPrepare), then is Ready.</summary>
        public Task<bool> PrepareAsync(Action<StreamType> onReadyToPrepare)
        {
            if (State != ESPlayerState.Idle || !hasStream)
            {
                return Task.FromResult(false);
            }
            onReadyToPrepare?.Invoke(StreamType.Video);
            State = ESPlayerState.Ready;
            return Task.FromResult(true);
        }

        public bool Start()
        {
            if (State != ESPlayerState.Ready && State != ESPlayerState.Paused)
            {
                return false;
            }
            State = ESPlayerState.Playing;
            Host.Print("esplayer", "start " + stream.mimeType + " " + stream.width + "x" + stream.height);
            return true;
        }

        public bool Stop()
        {
            if (State == ESPlayerState.Playing || State == ESPlayerState.Paused)
            {
                Host.Print("esplayer", "stop");
            }
            if (State != ESPlayerState.None)
            {
                State = ESPlayerState.Idle;
            }
            return true;
        }

        public bool SetDisplayRoi(int x, int y, int width, int height)
        {
            Host.Print("esplayer", "roi " + x + "," + y + " " + width + "x" + height);
            return true;
        }

        /// <summary>
        /// This stub never answers Full and ignores buffer_size, pts and duration, only counting
        /// packets with a buffer, while the real player answers Full when its queue has no room for
        /// the packet.
        /// </summary>
        public SubmitStatus SubmitPacket(ESPacket packet)
        {
            if (State != ESPlayerState.Ready && State != ESPlayerState.Playing)
            {
                return SubmitStatus.NotPrepared;
            }
            if (packet.buffer == null)
            {
                return SubmitStatus.InvalidPacket;
            }
            PacketCount++;
            return SubmitStatus.Success;
        }

        public void Dispose()
        {
            State = ESPlayerState.None;
        }
    }
}
