// Stand-in for the platform player's buffering times and decoded-data events (Tizen.Multimedia): the player hands
// out each decoded audio or video packet (which the receiver disposes of) and tells when the
// video stream's size changes. This player decodes nothing, so the events are never raised.
using System;

namespace Tizen.Multimedia
{
    /// <summary>The player's buffering times in milliseconds: before it plays, and after it stalls.</summary>
    public struct PlayerBufferingTime
    {
        public PlayerBufferingTime(int preBufferMillisecond, int reBufferMillisecond)
        {
            PreBufferMillisecond = preBufferMillisecond;
            ReBufferMillisecond = reBufferMillisecond;
        }

        public int PreBufferMillisecond { get; set; }

        public int ReBufferMillisecond { get; set; }
    }

    /// <summary>A decoded packet of media data.</summary>
    public class MediaPacket : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    public class AudioDataDecodedEventArgs : EventArgs
    {
        public MediaPacket Packet { get; internal set; }
    }

    public class VideoFrameDecodedEventArgs : EventArgs
    {
        public MediaPacket Packet { get; internal set; }
    }

    public class VideoStreamChangedEventArgs : EventArgs
    {
        public int Width { get; internal set; }

        public int Height { get; internal set; }
    }
}
