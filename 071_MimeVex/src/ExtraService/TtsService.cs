/*
 * Speaks text through one lazily created TtsClient in screen-reader mode, gated by the
 * accessibility TTS setting in vconf. Play creates and prepares the client on first use. It then
 * hands the text to a background task that stops any current speech, waits for the client to reach
 * Ready, and queues and plays the text. Stop and Pause act on the shared client if one exists, and
 * Terminate disposes it so the next Play builds a new one. The background task may overlap later
 * calls, so it reads the shared client only through null-conditional access.
 */
using System;
using System.Threading.Tasks;
using ZenlaLix.Common;
using Tizen.TV.System;
using Tizen.Uix.Tts;

namespace MimeVex.ExtraService
{
    internal class TtsService
    {
        /// <summary>
        /// Null until the first Play with TTS on, and null again after Terminate; it is shared
        /// between the caller's thread and the background Run task.
        /// </summary>
        private TtsClient client = null; //To Support ReEntrant

        private static readonly TtsService instance = new TtsService();
        public static TtsService Instance
        {
            get
            {
                return instance;
            }
        }

        private TtsService()
        {
        }

        public void Terminate()
        {
            try
            {
                if (client == null)
                    return;

                // A client still in Created or Unavailable is disposed without calling Stop or
                // Unprepare.
                if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
                {
                    if(client.CurrentState == State.Playing || client.CurrentState == State.Paused)
                    {
                        client.Stop(); // To Support Reentrant.
                        client.Unprepare();
                    }

                    if (client.CurrentState == State.Ready)
                    {
                        client.Unprepare(); // After preparing If there is nothing to play, just unprepare.
                    }
                }
                client.Dispose();
                client = null;
            }
            catch (Exception  e)
            {
                Logger.Error("fail to destroy the TtsClient, throw Exception = " + e.Message);
            }
        }

        public void Stop()
        {
            if (client != null)
            {
                try
                {
                    client.Stop();
                }
                catch (Exception e)
                {
                    Logger.Error("fail to stop the TtsClient, throw Exception = " + e.Message);
                }
            }
        }

        public void Pause()
        {
            if (client != null)
            {
                try
                {
                    client.Pause();
                }
                catch (Exception e)
                {
                    Logger.Error("fail to pause the TtsClient, throw Exception = " + e.Message);
                }
            }
        }

        public bool IsTTSFlagEnable()
        {
            Vconf.GetBool("db/setting/accessibility/tts", out bool ttsOn);
            return ttsOn;
        }

        public void Play(string contents)
        {
            Vconf.GetBool("db/setting/accessibility/tts", out bool ttsOn);
            if (!ttsOn)
            {
                Logger.Debug("ttsOn is false do nothing");
                return;
            }

            // If creating the client or calling Prepare fails, this call ends without speaking.
            if (client == null)
            {
                try
                {
                    client = new TtsClient
                    {
                        CurrentMode = Mode.ScreenReader
                    };
                    client.Prepare();
                }
                catch (InvalidOperationException e)
                {
                    Logger.Error("fail to create the TtsClient, throw InvalidOperationException = " + e.Message + " + Trace = " + e.StackTrace);
                    return;
                }
                catch (Exception e)
                {
                    Logger.Error("fail to create the TtsClient, throw Exception = " + e.Message + " + Trace = " + e.StackTrace);
                    return;
                }
            }

            //After run tts "" in TV-Home, It raise InvalidParameterException. So Workaround.
            if (contents == null || contents == "")
                contents = " ";

            // Waiting for Ready can take seconds, so that work runs on the thread pool and Play
            // returns at once; exceptions inside Run are caught there.
            Task.Run(async () =>
            {
                await Run(contents);
            });
        }

        private async Task Run(string contents)
        {
            Logger.Info("Contents : " + contents + ", currentState: " + client?.CurrentState);
            try
            {
                // Stopping Playing or Paused speech, or preparing a Created client, both move
                // toward Ready before the new text is added.
                switch (client?.CurrentState) // For Reentrant because Play function could be reentered before finishing Stop function.
                {
                    case State.Playing:
                    case State.Paused:
                        client?.Stop();
                        break;
                    case State.Created:
                        client?.Prepare();
                        break;
                    default:
                        break;
                }

                if (client?.CurrentState != State.Ready) // After Stop function is Finished. Just play.
                {
                    // Polls once a second for up to ten checks, so speech may start about ten
                    // seconds late or be skipped if Ready never arrives.
                    await WaitFlag(10);
                }

                if (client?.CurrentState == State.Ready)
                {
                    client?.AddText(contents, null, 0, 0); //Tts state might not be ready with several reasons like resource doesn't assigned...
                    client?.Play();
                }
                else
                {
                    Logger.Debug("tts is not played current state: " + client?.CurrentState);
                }
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("fail to run TtsClient, throw InvalidOperationException = " + e.Message);
            }
            catch (Exception e)
            {
                Logger.Error("fail to run TtsClient, throw Exception = " + e.Message);
            }
        }

        private async Task WaitFlag(int times)
        {
            // count is increased only in the body after each one-second delay, so the first state
            // check comes one second in.
            for (int count = 0; ; )
            {
                Logger.Debug("Wait currentState: " + client?.CurrentState + " count: " + count);
                await Task.Delay(1000);
                count++;
                if (client?.CurrentState == State.Ready)
                    break;

                // count is already 1 at the first check, so times must be at least 1 for this
                // limit to end the loop; with times 10 the loop stops after the tenth check.
                if(count == times)
                {
                    Logger.Debug("count : " + times + " expired");
                    break;
                }
            }
        }
    }
}
