/*
 * Speaks queued text one item at a time through a Tizen TtsClient in screen-reader mode. Play and
 * Play(text) call Run, which dequeues the head of ttsQueue, then prepares the client or waits for
 * it to reach Ready, and then adds the text and plays it. When an utterance completes, the handler
 * stops the client and calls Run again while items remain, so the queue drains in order. saveQueue
 * holds items aside until SaveStringToAddString moves them onto ttsQueue.
 */
using Tizen.Uix.Tts;


using com.quavilor.tv.VoiceInstant.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.quavilor.tv.VoiceInstant.Control
{
    class TTSHelper : IDisposable
    {
        private TtsClient ttsClient;
        private Queue<TtsItem> ttsQueue = new Queue<TtsItem>();
        private Queue<TtsItem> saveQueue = new Queue<TtsItem>();

        /// <summary>
        /// Only Stop sets this. Once it is true, Run still dequeues items but never plays them for
        /// the rest of this object's life.
        /// </summary>
        private bool stop;
        private bool disposed = false;

        /// <summary>
        /// WaitForReady uses this as a count of 200 ms polls, not seconds, so 5 means a wait of at
        /// most about one second.
        /// </summary>
        private const int waitTimeSec = 5;

        public TTSHelper()
        {
            try
            {
                ttsClient = new TtsClient();
                ttsClient.ErrorOccurred += TtsClient_ErrorOccurred;
                ttsClient.UtteranceCompleted += TtsClient_UtteranceCompleted;
                ttsClient.CurrentMode = Mode.ScreenReader;
                // A failure here is only logged. If the constructor call itself throws, ttsClient
                // stays null, and Run and Stop check for that.
                ttsClient.Prepare();
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
        }

        ~TTSHelper()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing && ttsClient != null)
                {
                    VoiceInstantLogger.E("Dispose");

                    try
                    {
                        ttsClient.ErrorOccurred -= TtsClient_ErrorOccurred;
                        ttsClient.UtteranceCompleted -= TtsClient_UtteranceCompleted;

                        // A playing client is stopped and then unprepared, and a Ready client is
                        // only unprepared. A client in any other state goes straight to Dispose.
                        if (ttsClient.CurrentState == State.Playing)
                        {
                            ttsClient.Stop();
                            ttsClient.Unprepare();
                        }

                        if (ttsClient.CurrentState == State.Ready)
                        {
                            ttsClient.Unprepare();
                        }

                        ttsClient.Dispose();
                        ttsClient = null;

                        ttsQueue.Clear();
                        saveQueue.Clear();
                        ttsQueue = null;
                        saveQueue = null;
                    }
                    catch (Exception e)
                    {
                        VoiceInstantLogger.E("error : " + e.Message);
                    }
                }

                // This is set even when ttsClient was null, so any later Dispose call does
                // nothing.
                disposed = true;
            }
        }

        private async void TtsClient_UtteranceCompleted(object sender, UtteranceEventArgs e)
        {
            VoiceInstantLogger.E("TtsClient_UtteranceCompleted");

            try
            {
                State state = ttsClient.CurrentState;
                // Stopping puts the client back in Ready, and Run is called only when that state
                // is reached.
                if (state == State.Playing || state == State.Paused)
                {
                    ttsClient.Stop();
                }

                if (ttsQueue.Count > 0)
                {
                    if (ttsClient.CurrentState == State.Ready)
                    {
                        await Run();
                    }
                }
            }
            catch (Exception ex)
            {
                VoiceInstantLogger.E("error : " + ex.Message);
            }
        }

        private void TtsClient_ErrorOccurred(object sender, ErrorOccurredEventArgs e)
        {
            VoiceInstantLogger.E("TTS Error:" + e.ErrorMessage);
        }

        public void Clear()
        {
            ttsQueue?.Clear();
            saveQueue?.Clear();
        }

        public void AddString(string text, string language = "")
        {
            VoiceInstantLogger.D("AddString : " + text);

            TtsItem item = new TtsItem
            {
                Text = text,
                Language = language
            };
            ttsQueue?.Enqueue(item);
        }

        public void SaveString(string text, string language = "")
        {
            TtsItem item = new TtsItem
            {
                Text = text,
                Language = language
            };

            saveQueue.Enqueue(item);
        }

        public void SaveStringToAddString()
        {
            // Saved items keep their order and go to the end of ttsQueue; this method starts no
            // playback itself.
            foreach (var item in saveQueue)
            {
                ttsQueue.Enqueue(item);
            }

            saveQueue.Clear();
        }

        public bool IsSavedTTSString()
        {
            if (saveQueue.Count > 0)
            {
                return true;
            }
            return false;
        }

        public async void Play()
        {
            VoiceInstantLogger.E("Play");

            await Run();
        }

        private async Task Run()
        {
            VoiceInstantLogger.I("Run");

            if (ttsClient != null)
            {
                try
                {
                    // The item is taken before the state checks. If the client never reaches
                    // Ready, or Stop has run, the item is dropped. An empty queue throws here, and
                    // the catch logs it.
                    TtsItem item = ttsQueue?.Dequeue();

                    VoiceInstantLogger.I("State:" + ttsClient.CurrentState);

                    if (ttsClient.CurrentState == State.Created)
                    {
                        ttsClient.Prepare();
                    }

                    VoiceInstantLogger.I("State:" + ttsClient.CurrentState);

                    if (State.Ready != ttsClient.CurrentState)
                    {
                        VoiceInstantLogger.I("wait");
                        // The state can still be something other than Ready right after Prepare,
                        // so this polls before giving up.
                        await WaitForReady(waitTimeSec);
                    }

                    // ttsClient is checked again because Dispose can set it to null during the
                    // await.
                    if (ttsClient != null && State.Ready == ttsClient.CurrentState && stop == false)
                    {
                        VoiceInstantLogger.I("text:" + item.Text + " language:" + item.Language);
                        // A voice type and speed of 0 leave those choices to the engine.
                        ttsClient.AddText(item.Text, item.Language, 0, 0);
                        ttsClient.Play();
                    }
                }
                catch (Exception e)
                {
                    VoiceInstantLogger.E("Error : " + e.Message);
                }
            }
        }

        public void Stop()
        {
            try
            {
                stop = true;

                if (ttsClient != null)
                {
                    if (ttsClient.CurrentState == State.Playing)
                    {
                        ttsClient.Stop();
                    }

                    // The queues are cleared only when a client exists; with a null client,
                    // pending items stay queued.
                    ttsQueue.Clear();
                    saveQueue.Clear();
                }
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error : " + e.Message);
            }
        }

        /// <summary>
        /// The text is added to the end of the queue, so Run speaks the oldest pending item, which
        /// is not always this text.
        /// </summary>
        public async void Play(string text, string language = "")
        {
            TtsItem item = new TtsItem
            {
                Text = text,
                Language = language
            };
            ttsQueue.Enqueue(item);

            await Run();
        }

        private async Task WaitForReady(int maxWaitTime)
        {
            int wait = 0;
            do
            {
                // Returns early once the client is Ready. Otherwise it ends after maxWaitTime
                // polls, and Run then checks the state itself.
                await Task.Delay(200);
                wait++;

                if (ttsClient != null && ttsClient.CurrentState == State.Ready) break;
            }
            while (wait != maxWaitTime);
        }

    }
}
