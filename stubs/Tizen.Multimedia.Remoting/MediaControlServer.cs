// Stand-in for the platform's media control server (Tizen.Multimedia.Remoting.MediaControlServer):
// what the app tells the system's media panel is kept and printed (`mediacontrol: start`,
// `mediacontrol: state Playing 1200`, `mediacontrol: metadata title=... artist=...`,
// `mediacontrol: repeat On`, `mediacontrol: command <action> -> <client> k=v`). Clients send no
// commands during a run, so the command events are kept for them only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using StubHost;
using Tizen.Applications;

namespace Tizen.Multimedia.Remoting
{
    public enum MediaControlPlaybackState
    {
        None,
        Playing,
        Paused,
        Stopped,
        FastForwarding,
        Rewinding,
        MovingToNext,
        MovingToPrevious,
    }

    public enum MediaControlPlaybackCommand
    {
        Play,
        Pause,
        Stop,
        Next,
        Previous,
        FastForward,
        Rewind,
        Toggle,

        Prev = Previous,
    }

    public enum MediaControlRepeatMode
    {
        Off,
        On,
        OneMedia,
    }

    public enum MediaControlCapabilitySupport
    {
        Supported,
        NotSupported,
        NotDecided,
    }

    public enum MediaControlContentType
    {
        Image,
        Video,
        Music,
        Other,

        Audio = Music,
    }

    public class MediaControlMetadata
    {
        public string Title { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string Author { get; set; }
        public string Genre { get; set; }
        public string Duration { get; set; }
        public string Date { get; set; }
        public string Copyright { get; set; }
        public string Description { get; set; }
        public string TrackNumber { get; set; }
        public string AlbumArtPath { get; set; }
    }

    public abstract class Command
    {
    }

    public class PlaybackCommand : Command
    {
        public PlaybackCommand(MediaControlPlaybackCommand action)
        {
            Action = action;
        }

        public MediaControlPlaybackCommand Action { get; }
    }

    public class PlaybackPositionCommand : Command
    {
        public PlaybackPositionCommand(ulong position)
        {
            Position = position;
        }

        public ulong Position { get; }
    }

    public class RepeatModeCommand : Command
    {
        public RepeatModeCommand(MediaControlRepeatMode mode)
        {
            Mode = mode;
        }

        public MediaControlRepeatMode Mode { get; }
    }

    public class ShuffleModeCommand : Command
    {
        public ShuffleModeCommand(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; }
    }

    public class CustomCommand : Command
    {
        public CustomCommand(string action, Bundle bundle = null)
        {
            Action = action;
            Bundle = bundle;
        }

        public string Action { get; }
        public Bundle Bundle { get; }
    }

    public class PlaybackActionCommandReceivedEventArgs : EventArgs
    {
        public PlaybackActionCommandReceivedEventArgs(PlaybackCommand command)
        {
            Command = command;
        }

        public PlaybackCommand Command { get; }
    }

    public class PlaybackPositionCommandReceivedEventArgs : EventArgs
    {
        public PlaybackPositionCommandReceivedEventArgs(PlaybackPositionCommand command)
        {
            Command = command;
        }

        public PlaybackPositionCommand Command { get; }
    }

    public class RepeatModeCommandReceivedEventArgs : EventArgs
    {
        public RepeatModeCommandReceivedEventArgs(RepeatModeCommand command)
        {
            Command = command;
        }

        public RepeatModeCommand Command { get; }
    }

    public class ShuffleModeCommandReceivedEventArgs : EventArgs
    {
        public ShuffleModeCommandReceivedEventArgs(ShuffleModeCommand command)
        {
            Command = command;
        }

        public ShuffleModeCommand Command { get; }
    }

    public static class MediaControlServer
    {
        public static bool IsRunning { get; private set; }
        public static MediaControlPlaybackState PlaybackState { get; private set; }
        public static long PlaybackPosition { get; private set; }
        public static MediaControlMetadata Metadata { get; private set; }
        public static MediaControlRepeatMode RepeatMode { get; private set; }
        public static bool ShuffleModeEnabled { get; private set; }

        public static event EventHandler<PlaybackActionCommandReceivedEventArgs> PlaybackActionCommandReceived;
        public static event EventHandler<PlaybackPositionCommandReceivedEventArgs> PlaybackPositionCommandReceived;
        public static event EventHandler<RepeatModeCommandReceivedEventArgs> RepeatModeCommandReceived;
        public static event EventHandler<ShuffleModeCommandReceivedEventArgs> ShuffleModeCommandReceived;

        public static void Start()
        {
            IsRunning = true;
            Host.Print("mediacontrol", "start");
        }

        public static void Stop()
        {
            IsRunning = false;
            Host.Print("mediacontrol", "stop");
        }

        static void Check()
        {
            if (!IsRunning)
            {
                throw new InvalidOperationException("The server is not running.");
            }
        }

        /// <summary>
        /// There is no range check: a negative position or an undefined state is kept and printed,
        /// whereas Tizen throws for them.
        /// </summary>
        public static void SetPlaybackState(MediaControlPlaybackState state, long position)
        {
            Check();
            PlaybackState = state;
            PlaybackPosition = position;
            Host.Print("mediacontrol", "state " + state + " " + position);
        }

        public static void SetMetadata(MediaControlMetadata metadata)
        {
            Check();
            Metadata = metadata ?? throw new ArgumentNullException(nameof(metadata));
            Host.Print("mediacontrol", "metadata title=" + metadata.Title + " artist=" + metadata.Artist + " album=" + metadata.Album);
        }

        public static void SetPlaybackContentType(MediaControlContentType type)
        {
            // Only the running check is made; the content type is neither kept nor printed,
            // whereas Tizen passes it on to the media controller framework.
            Check();
        }

        public static void SetRepeatMode(MediaControlRepeatMode mode)
        {
            Check();
            RepeatMode = mode;
            Host.Print("mediacontrol", "repeat " + mode);
        }

        public static void SetShuffleModeEnabled(bool enabled)
        {
            Check();
            ShuffleModeEnabled = enabled;
            Host.Print("mediacontrol", "shuffle " + enabled);
        }

        public static void SetRepeatModeCapability(MediaControlCapabilitySupport support)
        {
            // Only the running check is made; the capability is dropped, whereas Tizen reports it
            // to controllers.
            Check();
        }

        public static void SetShuffleModeCapability(MediaControlCapabilitySupport support)
        {
            // Only the running check is made; the capability is dropped, whereas Tizen reports it
            // to controllers.
            Check();
        }

        /// <summary>Sends a command to a client; the client answers with an empty bundle.</summary>
        public static Task<(Bundle bundle, int result)> RequestCommandAsync(Command command, string clientId)
        {
            // No client is reached, even for an unknown client id, and only a CustomCommand is
            // printed; other command types pass silently. Tizen sends the command to the client
            // and completes the task on its reply.
            Check();
            if (command is CustomCommand custom)
            {
                var pairs = custom.Bundle?.Keys.Select(k => new KeyValuePair<string, string>(k, custom.Bundle.GetItem(k)?.ToString()));
                Host.Print("mediacontrol", "command " + custom.Action + " -> " + clientId + (pairs == null ? "" : Host.Format(pairs)));
            }
            return Task.FromResult((new Bundle(), 0));
        }
    }
}
