// Stand-in for the platform's media controller side (Tizen.Multimedia.Remoting.MediaControllerManager,
// MediaController): the music apps (content providers) whose media control servers run, with
// their catalogues, come from a JSON file the run names in its settings,
//   mediacontrol.catalogue=<file>   {"<server app id>": [{"title": "...", "artist": "...",
//                                     "album": "...", "genre": "...", "mood": "...",
//                                     "duration": <seconds>, "albumart": "..."}, ...], ...}
// ("mood" is matched by the Tpo search category.) Every app of the file runs a server from the
// start (GetActiveControllers). A request to a server prints `mediacontrol: request <app>
// <command> k=v ...`; the server answers as a music app does, on the main loop: a search (each
// condition's keyword found in its field) gets a bundle with search_response_id, then a custom command
// "searchresponseevent" (search_result success_searchitem or error_searchitem); a found track is
// played: its metadata (MetadataUpdated), state Playing (PlaybackStateUpdated) and the custom
// command "customevent" ui_event=player_gui_show. Play, Pause, Stop change the state; Next and
// Prev move along the tracks found (metadata, then Playing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using StubHost;
using Tizen.Applications;

namespace Tizen.Multimedia.Remoting
{
    public enum MediaControlSearchCategory
    {
        All,
        Title,
        Artist,
        Album,
        Genre,
        Tpo,
    }

    public class MediaControlSearchCondition
    {
        public MediaControlSearchCondition(MediaControlContentType type, MediaControlSearchCategory category, string keyword)
        {
            ContentType = type;
            Category = category;
            Keyword = keyword;
        }

        public MediaControlContentType ContentType { get; }
        public MediaControlSearchCategory Category { get; }
        public string Keyword { get; }
    }

    public class SearchCommand : Command
    {
        public SearchCommand(List<MediaControlSearchCondition> conditions)
        {
            Conditions = conditions ?? throw new ArgumentNullException(nameof(conditions));
        }

        public IEnumerable<MediaControlSearchCondition> Conditions { get; }
    }

    public class MediaControlServerStartedEventArgs : EventArgs
    {
        public MediaControlServerStartedEventArgs(MediaController controller)
        {
            Controller = controller;
        }

        public MediaController Controller { get; }
    }

    public class MediaControlServerStoppedEventArgs : EventArgs
    {
        public MediaControlServerStoppedEventArgs(string serverAppId)
        {
            ServerAppId = serverAppId;
        }

        public string ServerAppId { get; }
    }

    public class PlaybackStateUpdatedEventArgs : EventArgs
    {
        public PlaybackStateUpdatedEventArgs(MediaControlPlaybackState state, long position)
        {
            State = state;
            Position = position;
        }

        public MediaControlPlaybackState State { get; }
        public long Position { get; }
    }

    public class MetadataUpdatedEventArgs : EventArgs
    {
        public MetadataUpdatedEventArgs(MediaControlMetadata metadata)
        {
            Metadata = metadata;
        }

        public MediaControlMetadata Metadata { get; }
    }

    public class PlaylistUpdatedEventArgs : EventArgs
    {
    }

    public class PlaybackCapabilityUpdatedEventArgs : EventArgs
    {
    }

    public class CustomCommandReceivedEventArgs : EventArgs
    {
        public CustomCommandReceivedEventArgs(CustomCommand command)
        {
            Command = command;
        }

        public CustomCommand Command { get; }
    }

    public class MediaControllerManager : IDisposable
    {
        public MediaControllerManager()
        {
        }

        /// <summary>
        /// Neither event is ever raised in this stub, since no server starts or stops during a run.
        /// </summary>
        public event EventHandler<MediaControlServerStartedEventArgs> ServerStarted;
        public event EventHandler<MediaControlServerStoppedEventArgs> ServerStopped;

        /// <summary>The servers of the catalogue's apps, all running.</summary>
        public IEnumerable<MediaController> GetActiveControllers()
        {
            return MediaController.Catalogue().Keys.Select(MediaController.Of).ToList();
        }

        /// <summary>
        /// Does nothing, so the manager stays usable afterwards; Tizen releases its native handle
        /// here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class MediaController
    {
        static readonly Dictionary<string, MediaController> controllers = new Dictionary<string, MediaController>();
        static Dictionary<string, List<MediaControlMetadata>> catalogue;

        readonly List<MediaControlMetadata> found = new List<MediaControlMetadata>();
        int current = -1;
        int searchCount;
        MediaControlPlaybackState state = MediaControlPlaybackState.None;

        MediaController(string serverAppId)
        {
            ServerAppId = serverAppId;
        }

        internal static MediaController Of(string serverAppId)
        {
            lock (controllers)
            {
                if (!controllers.TryGetValue(serverAppId, out var controller))
                {
                    controllers[serverAppId] = controller = new MediaController(serverAppId);
                }
                return controller;
            }
        }

        /// <summary>The catalogue file of the run's settings, read once: app id to its tracks.</summary>
        internal static Dictionary<string, List<MediaControlMetadata>> Catalogue()
        {
            if (catalogue != null)
            {
                return catalogue;
            }
            catalogue = new Dictionary<string, List<MediaControlMetadata>>();
            string file = Host.Setting("mediacontrol.catalogue");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return catalogue;
            }
            using var json = JsonDocument.Parse(File.ReadAllText(file));
            foreach (var app in json.RootElement.EnumerateObject())
            {
                var tracks = new List<MediaControlMetadata>();
                foreach (var track in app.Value.EnumerateArray())
                {
                    tracks.Add(new MediaControlMetadata
                    {
                        Title = Text(track, "title"),
                        Artist = Text(track, "artist"),
                        Album = Text(track, "album"),
                        Genre = Text(track, "genre"),
                        Description = Text(track, "mood"),
                        Duration = Text(track, "duration"),
                        AlbumArtPath = Text(track, "albumart"),
                    });
                }
                catalogue[app.Name] = tracks;
            }
            return catalogue;
        }

        static string Text(JsonElement track, string name)
            => track.TryGetProperty(name, out var value) ? (value.ValueKind == JsonValueKind.String ? value.GetString() : value.ToString()) : null;

        public string ServerAppId { get; }

        /// <summary>
        /// Always false for the controllers of GetActiveControllers, since their ids come from the
        /// catalogue, which is read only once.
        /// </summary>
        public bool IsStopped => !Catalogue().ContainsKey(ServerAppId);

        public event EventHandler<PlaybackStateUpdatedEventArgs> PlaybackStateUpdated;
        /// <summary>
        /// Never raised in this stub.
        /// </summary>
        public event EventHandler<PlaylistUpdatedEventArgs> PlaylistUpdated;
        public event EventHandler<MetadataUpdatedEventArgs> MetadataUpdated;
        public event EventHandler<CustomCommandReceivedEventArgs> CustomCommandReceived;
        /// <summary>
        /// Never raised in this stub.
        /// </summary>
        public event EventHandler<PlaybackCapabilityUpdatedEventArgs> PlaybackCapabilityUpdated;

        public MediaControlPlaybackState GetPlaybackState() => state;

        /// <summary>
        /// Always 0, and every state update also carries position 0, whereas Tizen gives the
        /// position the server last reported.
        /// </summary>
        public long GetPlaybackPosition() => 0;

        public MediaControlMetadata GetMetadata() => current >= 0 ? found[current] : new MediaControlMetadata();

        public Task<(Bundle bundle, int result)> RequestCommandAsync(Command command)
        {
            if (command is SearchCommand search)
            {
                return Task.FromResult((Search(search), 0));
            }
            if (command is PlaybackCommand playback)
            {
                Host.Print("mediacontrol", "request " + ServerAppId + " " + playback.Action);
                Host.Loop.Post(() => Playback(playback.Action));
                return Task.FromResult(((Bundle)null, 0));
            }
            // Commands other than search and playback are only printed. Like playback commands,
            // they are answered at once with a null bundle and result 0, whereas Tizen forwards
            // them to the server and completes on its reply.
            Host.Print("mediacontrol", "request " + ServerAppId + " " + command?.GetType().Name);
            return Task.FromResult(((Bundle)null, 0));
        }

        Bundle Search(SearchCommand search)
        {
            var conditions = search.Conditions.ToList();
            Host.Print("mediacontrol", "request " + ServerAppId + " search" + Host.Format(conditions.Select(c => new KeyValuePair<string, string>(c.Category.ToString().ToLowerInvariant(), c.Keyword))));
            Catalogue().TryGetValue(ServerAppId, out var tracks);
            found.Clear();
            found.AddRange((tracks ?? new List<MediaControlMetadata>()).Where(t => conditions.All(c => Matches(t, c))));
            string id = ServerAppId + "#" + (++searchCount);
            var answer = new Bundle();
            answer.AddItem("search_response_id", id);
            Host.Loop.Post(() =>
            {
                var response = new Bundle();
                response.AddItem("search_response_id", id);
                response.AddItem("search_result", found.Count > 0 ? "success_searchitem" : "error_searchitem");
                CustomCommandReceived?.Invoke(this, new CustomCommandReceivedEventArgs(new CustomCommand("searchresponseevent", response)));
                if (found.Count > 0)
                {
                    current = 0;
                    PlayCurrent();
                    var show = new Bundle();
                    show.AddItem("ui_event", "player_gui_show");
                    CustomCommandReceived?.Invoke(this, new CustomCommandReceivedEventArgs(new CustomCommand("customevent", show)));
                }
            });
            return answer;
        }

        static bool Matches(MediaControlMetadata track, MediaControlSearchCondition condition)
        {
            string field = condition.Category switch
            {
                MediaControlSearchCategory.Title => track.Title,
                MediaControlSearchCategory.Artist => track.Artist,
                MediaControlSearchCategory.Album => track.Album,
                MediaControlSearchCategory.Genre => track.Genre,
                MediaControlSearchCategory.Tpo => track.Description,
                _ => string.Join(" ", track.Title, track.Artist, track.Album, track.Genre, track.Description),
            };
            return string.IsNullOrEmpty(condition.Keyword)
                || (field != null && field.IndexOf(condition.Keyword, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        void PlayCurrent()
        {
            var track = found[current];
            Host.Print("mediacontrol", "play " + ServerAppId + " title=" + track.Title + " artist=" + track.Artist + " album=" + track.Album);
            MetadataUpdated?.Invoke(this, new MetadataUpdatedEventArgs(track));
            SetState(MediaControlPlaybackState.Playing);
        }

        void SetState(MediaControlPlaybackState next)
        {
            state = next;
            PlaybackStateUpdated?.Invoke(this, new PlaybackStateUpdatedEventArgs(state, 0));
        }

        void Playback(MediaControlPlaybackCommand action)
        {
            // What the server does here is decided by the stub. FastForward, Toggle and
            // MovingTo-style actions are ignored. Play and Pause act only once a track has been
            // played. Stop always applies. Rewind replays the current track, raising its metadata
            // again.
            switch (action)
            {
                case MediaControlPlaybackCommand.Play:
                    if (current >= 0)
                    {
                        SetState(MediaControlPlaybackState.Playing);
                    }
                    break;
                case MediaControlPlaybackCommand.Pause:
                    if (current >= 0)
                    {
                        SetState(MediaControlPlaybackState.Paused);
                    }
                    break;
                case MediaControlPlaybackCommand.Stop:
                    SetState(MediaControlPlaybackState.Stopped);
                    break;
                case MediaControlPlaybackCommand.Next:
                case MediaControlPlaybackCommand.Previous:
                    if (found.Count > 0)
                    {
                        // The index wraps around the found tracks. With 3 found and current 2,
                        // Next gives (2+1)%3=0. With current 0, Prev adds Count-1, giving
                        // (0+2)%3=2.
                        current = (current + (action == MediaControlPlaybackCommand.Next ? 1 : found.Count - 1)) % found.Count;
                        PlayCurrent();
                    }
                    break;
                case MediaControlPlaybackCommand.Rewind:
                    if (current >= 0)
                    {
                        PlayCurrent();
                    }
                    break;
            }
        }
    }
}
