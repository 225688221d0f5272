/*
 * Plays a background music file through a Tizen TV player and reports START and END to listeners
 * through UtilEventHandler. Playback starts either at once (RequestAudioPlay) or with a fade-in
 * (PlayWithVolumeIncrease). Either way the player is built, prepared and started on a thread-pool
 * task. Stopping is either immediate (RequestAudioStop) or a fade-out (StopWithVolumeDecrease),
 * whose timer disposes the player when the volume runs out. The player, its source and the
 * isPlayerCreated flag are static, so every instance shares one player. PlayWithVolumeIncrease
 * reuses the path and looping choice stored by an earlier RequestAudioPlay, so that call must come
 * first.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Tizen.Multimedia;
using Tizen.TV.System;

using System.Timers;

namespace Tizen.TV.Service.Ambient.Util
{
    /// <summary>
    /// bg music
    /// </summary>
    internal class BGMusicUtil
    {
        public enum E_BG_MUSIC_STATUS
        {
            E_BG_MUSIC_STOP,
            E_BG_MUSIC_PLAY,
            E_BG_MUSIC_REQUEST_STOP,
            E_BG_MUSIC_REQUEST_PLAY,
        }
        /// <summary>
        /// Static fields: every BGMusicUtil instance sees the same source and player, and each play
        /// request overwrites both.
        /// </summary>
        private static MediaUriSource uriSoruce;
        private static Tizen.TV.Multimedia.Player player;

        /// <summary>
        /// Set by RequestAudioPlay even when MusicFeasibility refuses playback, read again by
        /// PlayWithVolumeIncrease, and cleared by RequestAudioStop.
        /// </summary>
        private string audioPath = null;
        /// <summary>
        /// Copied from RequestAudioPlay's argument only once the file check inside its task has
        /// passed; PlayWithVolumeIncrease applies the stored value to its new player.
        /// </summary>
        private bool isLooping = false;
        public delegate void MusicPlaybackCompleteHandler();
        /// <summary>
        /// Receives E_EVENT_BG_MUSIC_START after a player starts, and E_EVENT_BG_MUSIC_END on every
        /// call of DisposePlayer, whether or not a player existed.
        /// </summary>
        public event global::System.EventHandler<ContentAppEventArgs> UtilEventHandler;
        /// <summary>
        /// Forwarded without arguments from the player's PlaybackCompleted event.
        /// </summary>
        public event MusicPlaybackCompleteHandler MusicPlaybackCompleted;
        /// <summary>
        /// Checked only by RequestAudioPlay; it defaults to false, so it must be set true before
        /// that method plays anything.
        /// </summary>
        public bool MusicFeasibility { get; set; }

        /// <summary>
        /// Created fresh for each fade; the matching Cancel method stops, disposes and nulls it.
        /// </summary>
        private global::System.Timers.Timer startPlayTimer;
        private global::System.Timers.Timer endPlayTimer;
        /// <summary>
        /// Fades move the volume by 0.1 every 100 ms. A fade-in from 0.1 to 1, or a fade-out from 1
        /// down to 0, therefore takes about nine or ten ticks, roughly one second.
        /// </summary>
        private const float startVolume = 0.1f;
        private const int timeInterval = 100;
        private const float volumeInterval = 0.1f;
        /// <summary>
        /// Records the volume a fade-in started at; the timer handlers only log it.
        /// </summary>
        private float currentVolume;


        /// <summary>
        /// Returns at once, before the player exists. START arrives later from the task, or on any
        /// failure DisposePlayer sends END instead.
        /// </summary>
        internal void RequestAudioPlay(string bgMusicPath, bool isLooping)
        {
            audioPath = bgMusicPath;
            if (MusicFeasibility == false)
            {
                SerialLog.E("MusicFeasibility == false");
                return;
            }
            // Exceptions inside the task never reach the caller; the catch logs them and disposes
            // the player.
            Task.Run(async() => {

                try
                {
                    SerialLog.E(String.Format("audioPath : {0} , looping : {1}", audioPath, isLooping));
                    // A missing file, or a null path, for which File.Exists returns false, throws
                    // into the catch below.
                    if (!File.Exists(audioPath))
                    {
                        throw new Exception("Invalid Sound file Path (" + audioPath + ")");
                    }

                    this.isLooping = isLooping;

                    uriSoruce = new MediaUriSource(audioPath);
                    player = await CreatePreparedPlayerAsync(uriSoruce);


                    player.IsLooping = this.isLooping;
                    // Detached again in DisposePlayer before the player is disposed.
                    player.PlaybackCompleted += OnPlaybackCompleted;
                    player.Start();

                    SendBGMusicPlaybackStatus(true);

                }
                catch (Exception err)
                {
                    SerialLog.E(err.ToString());
                    DisposePlayer();
                }
            });
        }

        /// <summary>
        /// Stops with no fade and sends END. Because the path is cleared, a later
        /// PlayWithVolumeIncrease fails its file check and only disposes.
        /// </summary>
        internal void RequestAudioStop()
        {
            audioPath = null;

            DisposePlayer();
        }

        /// <summary>
        /// Starts the player, then sets the volume to 0.1 and starts the fade-in timer.
        /// OnPlayBgMusic raises the volume on each tick.
        /// </summary>
        internal void PlayWithVolumeIncrease()
        {
            Task.Run(async() => {
                try
                {
                    if (!File.Exists(audioPath))
                    {
                        throw new Exception(" audio Path is Invalid !!! return !!! ");
                    }
                    SerialLog.E(" Audio Path : " + audioPath);
                    uriSoruce = new MediaUriSource(audioPath);
                    player = await CreatePreparedPlayerAsync(uriSoruce);

                    player.IsLooping = isLooping;
                    player.PlaybackCompleted += OnPlaybackCompleted;
                    player.Start();
                    SendBGMusicPlaybackStatus(true);


                    // The volume is lowered only after Start and the START event.
                    player.Volume = startVolume;
                    currentVolume = player.Volume;
                    startPlayTimer = new global::System.Timers.Timer(timeInterval);
                    startPlayTimer.Elapsed += OnPlayBgMusic;
                    startPlayTimer.Start();
                }
                catch (Exception err)
                {
                    SerialLog.E(err.ToString());
                    DisposePlayer();
                }
            });

        }

        /// <summary>
        /// Only starts the timer; OnStopBgMusic lowers the volume on timer threads and disposes the
        /// player at the end.
        /// </summary>
        internal void StopWithVolumeDecrease()
        {
            try
            {
                endPlayTimer = new global::System.Timers.Timer(timeInterval);
                endPlayTimer.Elapsed += OnStopBgMusic;
                endPlayTimer.Start();
            }
            catch (Exception e)
            {
                SerialLog.E(e.StackTrace);
                DisposePlayer();
            }
        }

        /// <summary>
        /// Listens to ErrorOccurred while PrepareAsync runs. If preparing throws and the player
        /// reported an error, the new exception names that PlayerError; otherwise the original
        /// exception is rethrown unchanged. The handler is detached in every case.
        /// </summary>
        private static async Task PreparePlayerAsync(Tizen.TV.Multimedia.Player player)
        {
            PlayerError? error = null;

            EventHandler<PlayerErrorOccurredEventArgs> errorHandler = (s, e) =>
            {
                error = e.Error;
            };

            player.ErrorOccurred += errorHandler;

            try
            {
                await player.PrepareAsync();
            }
            catch
            {
                if (error.HasValue)
                {
                    string msg = string.Format("Failed to prepare the player. Error : {0}.", error);
                    throw new Exception(msg);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                player.ErrorOccurred -= errorHandler;
            }
        }

        /// <summary>
        /// Sets isPlayerCreated under lockObj as soon as the player object exists, before SetSource
        /// and preparing. The caller stores the returned player in the static field.
        /// </summary>
        private static async Task<Tizen.TV.Multimedia.Player> CreatePreparedPlayerAsync(MediaSource source)
        {
            SerialLog.E("start preparing");
            Tizen.TV.Multimedia.Player player = new Tizen.TV.Multimedia.Player();

            SerialLog.E("player creation done");

            lock (lockObj)
            {
                isPlayerCreated = true;
            }

            player.SetSource(source);
            SerialLog.E("set source done");
            await PreparePlayerAsync(player);

            SerialLog.E("player prepare done");
            return player;
        }

        /// <summary>
        /// E_EVENT_BG_MUSIC_END is always sent, even when there is nothing to dispose. A playing
        /// or paused player is stopped first; in every state it is then unprepared and disposed.
        /// </summary>
        private void DisposePlayer()
        {
            lock (lockObj)
            {
                if (!isPlayerCreated)
                {
                    SerialLog.E("Player is already disposed");
                    SendBGMusicPlaybackStatus(false);
                    return;
                }
            }
            SerialLog.E("Start dispose player");
            try
            {
                if (player != null)
                {
                    if (player.State == PlayerState.Playing || player.State == PlayerState.Paused)
                    {
                        player.Stop();
                    }
                    player.PlaybackCompleted -= OnPlaybackCompleted;

                    player.Unprepare();
                    player.Dispose();
                    player = null;

                    lock (lockObj)
                    {
                        // Cleared only when a non-null player was stopped, unprepared and disposed
                        // without throwing.
                        isPlayerCreated = false;
                    }
                }
            }
            catch (Exception ck)
            {
                // A failure while stopping or disposing is only logged; END is still sent below.
                SerialLog.E(ck.Message);
            }

            SerialLog.E("End dispose player");
            SendBGMusicPlaybackStatus(false);
        }

        /// <summary>
        /// Runs on a timer thread every 100 ms. It adds 0.1 while the sum stays at or below 1;
        /// otherwise it stops the timer and sets exactly 1. Example: at 0.95 the next step would be
        /// 1.05, so the volume becomes 1 and the fade ends.
        /// </summary>
        private void OnPlayBgMusic(Object source, ElapsedEventArgs e)
        {

            try
            {

                // If the player was disposed mid-fade, the timer stops itself instead of touching
                // a null player.
                if (player == null)
                {
                    SerialLog.E(" Player is null !!! Stop timer !!! ");
                    CancelStartPlayTimer();
                    return;
                }
                
                SerialLog.E(" start volume : " + currentVolume.ToString()
                    + " volume : " + player.Volume.ToString());

                if (player.Volume + volumeInterval <= 1)
                {
                    player.Volume = player.Volume + volumeInterval;
                }
                else
                {
                    CancelStartPlayTimer();
                    player.Volume = 1;
                }
            }
            catch (Exception err)
            {
                // Errors are only logged and the timer keeps ticking.
                SerialLog.E(err.ToString());
            }
        }

        /// <summary>
        /// Does nothing when the timer is already null, so a second call has no effect.
        /// </summary>
        private void CancelStartPlayTimer()
        {
            SerialLog.E("Remove Start Play Timer");
            if (startPlayTimer != null)
            {
                startPlayTimer.Stop();
                startPlayTimer.Dispose();
                startPlayTimer = null;
            }
        }

        /// <summary>
        /// Lowers the volume by 0.1 per tick while the result stays above 0. When the next step
        /// would reach 0 or below, or the player is null or not Playing, it stops the timer and
        /// disposes, which sends END. Example: from 1.0 the volume reaches about 0.1 after nine
        /// ticks, and the next tick disposes.
        /// </summary>
        private void OnStopBgMusic(object source, ElapsedEventArgs e)
        {
            try
            {

                if (player == null)
                {
                    SerialLog.E(" Player is null !!! Stop timer !!! ");
                    CancelEndPlayTimer();
                    DisposePlayer();
                    return;
                }
                
                SerialLog.E(" Start volume : " + currentVolume.ToString()
                    + " volume : " + player.Volume.ToString());

                if (player.State != PlayerState.Playing)
                {
                    SerialLog.E(" bg is not playing state");
                    CancelEndPlayTimer();
                    DisposePlayer();
                    return;
                }

                if (player.Volume - volumeInterval > 0)
                {
                    player.Volume = player.Volume - volumeInterval;
                }
                else
                {
                    SerialLog.E(" Stop Timer");
                    CancelEndPlayTimer();
                    DisposePlayer();
                }
            }
            catch (Exception err)
            {
                SerialLog.E(err.ToString());
            }
        }

        /// <summary>
        /// Does nothing when the timer is already null.
        /// </summary>
        private void CancelEndPlayTimer()
        {
            SerialLog.E("Remove End Play Timer");
            if (endPlayTimer != null)
            {
                endPlayTimer.Stop();
                endPlayTimer.Dispose();
                endPlayTimer = null;
            }
        }

        private void OnPlaybackCompleted(object sender, EventArgs e)
        {
            if (MusicPlaybackCompleted != null)
            {
                MusicPlaybackCompleted();
            }
        }

        /// <summary>
        /// true maps to E_EVENT_BG_MUSIC_START and false to E_EVENT_BG_MUSIC_END; with no
        /// subscribers nothing is raised, but the log line still runs.
        /// </summary>
        private void SendBGMusicPlaybackStatus(bool playbackStatus)
        {
            EContentAppEvent eventType = playbackStatus == true ? EContentAppEvent.E_EVENT_BG_MUSIC_START : EContentAppEvent.E_EVENT_BG_MUSIC_END;
            ContentAppEventArgs eventArgs = new ContentAppEventArgs();
            eventArgs.eventType = eventType;
            UtilEventHandler?.Invoke(this, eventArgs);
            SerialLog.E(String.Format("Send [{0}] done", eventType));
        }

        /// <summary>
        /// Static, so all instances share it; it guards only the reads and writes of
        /// isPlayerCreated.
        /// </summary>
        private static readonly object lockObj = new object();
        private static bool isPlayerCreated = false;
    }
}
