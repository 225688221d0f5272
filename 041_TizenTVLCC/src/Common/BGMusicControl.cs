/*
 * Plays one background music file at a time through a TV media player kept in a static field. Each
 * play or stop request bumps a shared generation counter. Playback setup runs on a worker task
 * that disposes the current player, prepares a new one for the file and application id, and
 * installs it only if no newer request arrived in the meantime. All reads and writes of the shared
 * player happen under one lock, so disposal and installation never overlap.
 */
using System;
using System.Threading.Tasks;
using Tizen.Multimedia;
using Tizen.TV.Multimedia;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using TVPlayer = Tizen.TV.Multimedia.Player;

namespace Tizen.TV.LCC.Common
{
    public class BGMusicControl
    {
        private static readonly BGMusicControl instance = new BGMusicControl();
        public static BGMusicControl Instance => instance;


        private static TVPlayer player = null;
        private static readonly object playerLock = new object();
        /// <summary>
        /// Incremented by every play and stop request; a worker task compares its own number
        /// against it to tell whether its request is still the latest.
        /// </summary>
        private static int playGeneration = 0;

        public void ReleaseInstance()
        {
            DisposePlayer();
        }


        // Entry Point for Playing Audio.
        
        public void RequestAudioPlay([MarshalAs(UnmanagedType.LPStr)]string bgMusicPath, [MarshalAs(UnmanagedType.LPStr)]string appId, bool isLooping)
        {
            int requestId = Interlocked.Increment(ref playGeneration);
            Task.Run(async () =>
            {
                try
                {
                    DisposePlayer();
                    Log.E("BG Sound Path : " + bgMusicPath);

                    if (!File.Exists(bgMusicPath))
                    {
                        throw new Exception("Invalid Sound file Path (" + bgMusicPath + ")");
                    }

                    // Play audio
                    MediaUriSource uriSoruce = new MediaUriSource(bgMusicPath);
                    TVPlayer newPlayer = await CreatePlayer(uriSoruce, appId);
                    lock (playerLock)
                    {
                        // Example: play A takes 1, and play B takes 2 before A finishes preparing;
                        // A's task then sees 1 != 2 and disposes its own player, so only B plays.
                        // A stop request in between has the same effect on A.
                        if (requestId != Volatile.Read(ref playGeneration))
                        {
                            newPlayer.Dispose();
                            return;
                        }

                        player = newPlayer;
                        player.IsLooping = isLooping;
                        player.Start();
                    }
                }
                catch (Exception err)
                {
                    // A missing file or a failed creation or prepare ends up here; the error is
                    // logged and the current player is disposed.
                    Log.E(err.ToString());
                    DisposePlayer();
                    return;
                }
            });
        }

        public void RequestAudioStop()
        {
            Interlocked.Increment(ref playGeneration);
            DisposePlayer();
        }

        private static async Task PreparePlayerAsync(TVPlayer player)
        {
            // Attached only while PrepareAsync runs, so errors during preparation are logged, and
            // removed in finally even when preparing throws.
            EventHandler<PlayerErrorOccurredEventArgs> errorHandler = (s, e) =>
            {
                Log.E($"errorHandler: {e.Error}");
            };

            try
            {
                player.ErrorOccurred += errorHandler;
                await player.PrepareAsync();
            }
            finally
            {
                player.ErrorOccurred -= errorHandler;
            }
        }

        private static async Task<TVPlayer> CreatePlayer(MediaSource source, string appId)
        {
            Log.I("");

            TVPlayer player = new TVPlayer();
            player.SetSource(source);
            player.SetApplicationId(appId);
            await PreparePlayerAsync(player);
            Log.I("player prepare done");
            return player;
        }

        internal void DisposePlayer()
        {
            lock (playerLock)
            {
                try
                {
                    if (player == null)
                    {
                        return;
                    }

                    // Only a playing player is stopped and unprepared before disposal; any
                    // exception is logged and swallowed, so callers never see it.
                    if (player.State == PlayerState.Playing)
                    {
                        player.Stop();
                        player.Unprepare();
                    }

                    player.Dispose();
                    player = null;
                }
                catch (Exception e)
                {
                    Log.E(e.ToString());
                }
            }
        }
    }
}
