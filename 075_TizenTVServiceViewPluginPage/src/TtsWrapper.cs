/*
 * Speaks text through one TTS client in screen-reader mode, and separately passes view events to
 * registered listeners. Play is the entry point. On first focus in standby it holds the text back;
 * otherwise it joins front and back halves into one utterance, creates and prepares the client on
 * first use, and queues at most one asynchronous Run at a time. Run and the StateChanged handler
 * share waitingContents, so text that arrives before the client is Ready is spoken once it becomes
 * Ready. ViewEventHandler offers each event to listeners in registration order until one handles
 * it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.Uix.Tts;
using Tizen.TV.System.SysEvent;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class TtsWrapper : IConfigBoolListener , FSPowerManager.IListener
    {
        /// <summary>
        /// Eager singleton whose private constructor runs once and registers for TtsOn config
        /// changes, so OnChange keeps the cached flag current.
        /// </summary>
        private static readonly TtsWrapper instance = new TtsWrapper();

        private TtsClient client = null;
        /// <summary>
        /// Fires 500 ms after a back half arrives without its front half, so the back half is then
        /// spoken alone.
        /// </summary>
        private Timer waitFrontContentTimer = null;
        /// <summary>
        /// frontContent and backContent hold whichever half of a Front/Back pair arrived first;
        /// both are cleared before anything is spoken.
        /// </summary>
        private string frontContent = null;
        private string backContent = null;
        /// <summary>
        /// Text parked by Run while the client is not Ready; TtsStateChanged speaks it on the next
        /// transition to Ready.
        /// </summary>
        private string waitingContents = "";
        /// <summary>
        /// True while a Run is queued or running; text from Play calls in that window is not handed
        /// to another Run.
        /// </summary>
        private bool waitTtsPlay = false;

        /// <summary>
        /// Null until first read from config, then cached; OnChange and AddTextAndPlay overwrite
        /// it.
        /// </summary>
        private bool? ttsOn = null;

        /// <summary>
        /// Text this long or longer is split before AddText, into chunks 100 characters shorter
        /// than this.
        /// </summary>
        private readonly uint maxTextSize = 1900;

        /// <summary>
        /// Text requested during standby on first focus, replayed by OnPowerChange once power turns
        /// Active.
        /// </summary>
        private string standbyTtsString = null;
        private FSPowerManager pm = null;

        internal static TtsWrapper GetInstance()
        {
            return instance;
        }

        private TtsWrapper()
        {
            waitFrontContentTimer = new Timer(500);
            waitFrontContentTimer.Tick += WaitFrontContentTimerTick;

            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.TtsOn, this);
        }

        /// <summary>
        /// Unprepare is only called once the client has left Created and is not Unavailable; the
        /// handler is detached before Dispose, and the config listener is removed.
        /// </summary>
        ~TtsWrapper()
        {

            if (client != null)
            {

                if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
                {
                    FSLogger.Debug($"client.CurrentState: {client.CurrentState}");
                    client.Unprepare();
                }
                client.StateChanged -= TtsStateChanged;
                client.Dispose();
                client = null;
            }
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.TtsOn, this);
        }

        public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            if (key == FSConfigAdapter.BoolKey.TtsOn)
            {
                ttsOn = changedValue;
                FSLogger.Error($"tts = {(changedValue ? "TRUE" : "FALSE")}");
            }
        }

        /// <summary>
        /// Reads the TtsOn config only on first use and then returns the cached value, e.g. false
        /// after AddTextAndPlay found the screen reader off, until OnChange reports a new value.
        /// </summary>
        internal bool FlagEnable()
        {
            if (!ttsOn.HasValue)
            {
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TtsOn, out bool on);
                ttsOn = on;
                FSLogger.Error($"tts = {(on ? "TRUE" : "FALSE")}");
            }
            return ttsOn.Value;
        }

        /// <summary>
        /// position says whether contents is a whole utterance (Total) or one half of a pair joined
        /// as "front, back".
        /// </summary>
        internal void Play(string contents, TtsPlayer.ContentPosition position = TtsPlayer.ContentPosition.Total)
        {
            if(pm == null)
            {
                pm = new FSPowerManager();
            }
            // On first focus in standby nothing is spoken; the text is kept and a power listener
            // is registered off the calling thread so OnPowerChange can replay it.
            if (CurrentState.FirstFocus == true && pm.PowerState() == FSPowerManager.State.Standby)
            {
                standbyTtsString = contents;
                FSParallelThread.Task(o =>
                {
                    pm.SetListener(this);
                    return null;
                });

            }
            else
            {
                // Clearing FirstFocus limits the standby deferral to the time before the first
                // real play attempt.
                CurrentState.FirstFocus = false;
                FSLogger.Info($"play {contents}");
                // Drops text parked by an earlier Run so a late Ready transition does not speak
                // stale content.
                waitingContents = "";

                if (CurrentState.TtsEnabled == false)
                {
                    FSLogger.Debug($"csfs isn't focused, no need play tts");
                }
                else if (FlagEnable() == false)
                {
                    FSLogger.Debug($"ttsOn is false do nothing");
                }
                else
                {
                    // Empty input becomes a single space so it passes Run's non-empty check and
                    // still replaces any current speech.
                    if (contents == null || contents == "")
                    {
                        contents = " ";
                    }

                    // A Front with no stored back half is kept and the call returns, for a later
                    // Back to join. If a Back is already stored, both are spoken now: stored
                    // "Settings" then Front "Menu" gives "Menu, Settings".
                    if (position == TtsPlayer.ContentPosition.Front)
                    {
                        if (backContent == null)
                        {
                            FSLogger.Debug($"Wait back content, current content is {contents}");
                            frontContent = contents;
                            return;
                        }
                        contents = contents + ", " + backContent;
                    }
                    else if (position == TtsPlayer.ContentPosition.Back)
                    {
                        // A Back arriving first is stored and the timer started; if no Front comes
                        // within 500 ms, the tick plays the back half alone.
                        if (backContent == null)
                        {
                            if (frontContent == null)
                            {
                                FSLogger.Debug($"Wait front content, current content is {contents}");
                                // wait front content
                                backContent = contents;
                                waitFrontContentTimer.Start();
                                return;
                            }
                            else
                            {
                                contents = frontContent + ", " + contents;
                            }
                        }
                    }
                    else
                    {
                        FSLogger.Debug($"Current call plays total content = {contents}");
                    }

                    // Both halves are consumed here and the timer stopped, so the next pair starts
                    // fresh.
                    frontContent = null;
                    backContent = null;
                    waitFrontContentTimer.Stop();

                    // The client is created lazily, and only once the session D-Bus is ready; if
                    // it is not, the call returns without speaking and the next Play tries again.
                    if (client == null)
                    {
                        using (new CheckTime("CT:Wait SESSION_BUS ready"))
                        {
                            if (0 == SysEvent.WaitDbusReady(SysEvent.BusType.SessionBus))
                            {
                                FSLogger.Error("SESSION_BUS is not ready!!");
                                return;
                            }
                        }

                        try
                        {
                            client = new TtsClient();
                            client.CurrentMode = Mode.ScreenReader;
                            client.StateChanged += TtsStateChanged;
                            FSLogger.Error("Request to prepare by client creation");
                            // Until the client reports Ready after this Prepare, Run parks the
                            // text in waitingContents.
                            client.Prepare();

                        }
                        catch (InvalidOperationException e)
                        {
                            FSLogger.Error($"InvalidOperation[State={FSLogger.GetEnumName(client?.CurrentState)}], msg:{e.Message}");
                        }
                        catch (Exception e)
                        {
                            FSLogger.Exception(e);
                        }
                    }
                    // waitTtsPlay is cleared only after the dispatched Run completes.
                    if (waitTtsPlay == false)
                    {
                        waitTtsPlay = true;
                        FSEventManager.Send<FSEventManager.Object>(async (o) =>
                        {
                            await Run(contents);
                            waitTtsPlay = false;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Acts only while FirstFocus is still set; on Active the stored text goes to
        /// TtsPlayer.Play and the listener is removed, so this fires once.
        /// </summary>
        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            if((CurrentState.FirstFocus == true)&&(current == FSPowerManager.State.Active))
            {
                TtsPlayer.Play(standbyTtsString);
                pm.RemoveListener(this);
            }
        }

        /// <summary>
        /// Re-checks the flag because it may change between Play and this queued call.
        /// </summary>
        private async Task Run(string contents)
        {
            FSLogger.Info($"run {contents}");
            if (FlagEnable() == false)
            {
                FSLogger.Error("tts off!");
                return;
            }

            if (client == null)
            {
                FSLogger.Error("Client is not created!");
                return;
            }

            try
            {
                FSLogger.Debug($"state=[{FSLogger.GetEnumName(client.CurrentState)}], Contents=[{contents}]");
                // A Created client is asked to prepare again; a Playing or Paused client is
                // stopped so the new text replaces the current speech.
                switch (client.CurrentState)
                {
                    case State.Created:
                        FSLogger.Error("Request to prepare by Created state");
                        client.Prepare();
                        break;
                    case State.Playing:
                    case State.Paused:
                        client.Stop();
                        break;
                }

                // Speaks now only when Ready; otherwise the text waits in waitingContents, where
                // TtsStateChanged ignores it if empty.
                if (client.CurrentState == State.Ready && !String.IsNullOrEmpty(contents))
                {
                    AddTextAndPlay(contents);
                }
                else
                {
                    waitingContents = contents;
                    FSLogger.Error($"tts is not played current state: {FSLogger.GetEnumName(client.CurrentState)}");
                }
            }
            catch (InvalidOperationException e)
            {
                FSLogger.Error($"InvalidOperation[State={FSLogger.GetEnumName(client.CurrentState)}], msg:{e.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Plays the waiting back half as Total content; returning false stops the timer from
        /// repeating.
        /// </summary>
        private bool WaitFrontContentTimerTick(object o, EventArgs args)
        {
            Play(backContent);
            return false;
        }

        /// <summary>
        /// Acts only on transitions that leave the client Ready with text parked, and clears the
        /// parked text after handing it on.
        /// </summary>
        private void TtsStateChanged(object sender, StateChangedEventArgs e)
        {
            if (client == null)
            {
                FSLogger.Error("tts client null");
                return;
            }
            else if (client.CurrentState != State.Ready)
            {
                return;
            }
            else if (!string.IsNullOrEmpty(waitingContents))
            {
                AddTextAndPlay(waitingContents);
                waitingContents = "";
            }
        }

        private void AddTextAndPlay(string contents)
        {
            // With the screen reader off the text is dropped and ttsOn is forced false, so later
            // Play and Run calls skip speech until OnChange sets it again.
            if (client.IsScreenReaderOn == false)
            {
                FSLogger.Error("VoiceGuide Off");
                ttsOn = false; // screen reader turned off, treat as TTS off
            }
            else
            {
                try
                {
                    // Example: 1500 characters go in one AddText; 4000 characters become chunks of
                    // 1800, 1800 and 400.
                    if (contents.Length < maxTextSize)
                    {
                        client.AddText(contents, null, 0, 0);
                    }
                    else
                    {
                        if (getSplitStringArray(contents, out IEnumerable<string> splitStringArray))
                        {
                            foreach (var chunk in splitStringArray)
                            {
                                FSLogger.Info($"---CHUNK[{chunk}]CHUNK---");
                                client.AddText(chunk, null, 0, 0);
                            }
                        }
                    }

                    // Play is requested once, after all text or chunks are added.
                    client.Play();
                }
                catch (InvalidOperationException x)
                {
                    FSLogger.Error($"InvalidOperation[State={FSLogger.GetEnumName(client.CurrentState)}], msg:{x.Message}");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Returns false with a null sequence when there is no client. Otherwise the chunk count is
        /// the length divided by 1800, rounded up, and the last chunk takes the remainder. The
        /// sequence is lazy, so Substring runs as AddTextAndPlay enumerates it.
        /// </summary>
        private bool getSplitStringArray(string longString, out IEnumerable<string> splitStringArray)
        {
            splitStringArray = null;
            if (client == null)
            {
                FSLogger.Error("tts client null");
                return false;
            }
            else
            {
                int chunkSize = (int)maxTextSize - 100;
                splitStringArray = Enumerable.Range(0, (longString.Length + chunkSize - 1) / chunkSize)
                                         .Select(i => longString.Substring(i * chunkSize, Math.Min(chunkSize, longString.Length - i * chunkSize)));
                return true;
            }
        }
    }

    /// <summary>
    /// View Event Args class.
    /// It contains parameters.
    /// </summary>
    public class ViewEventArgs
    {
        public object param1;
        public object param2;

        /// <summary>
        /// param2 defaults to null when only one parameter is given.
        /// </summary>
        public ViewEventArgs(object param1, object param2 = null)
        {
            this.param1 = param1;
            this.param2 = param2;
        }
    }

    /// <summary>
    /// View Event Handler class that delivers view events to registered listeners.
    /// </summary>
    public class ViewEventHandler
    {
        /// <summary>Events of the PC-on-screen presentation (045), sent as ViewEvent values past the ViewEvent range.</summary>
        public enum PPEvent
        {
            PP_EVENT_SET_FOCUS_SIDEBAR = 10000,
        }

        private static readonly ViewEventHandler instance = new ViewEventHandler();

        /// <summary>
        /// Kept in registration order; the same listener may be added twice, and UnregisterEvent
        /// removes one occurrence.
        /// </summary>
        private List<IViewListener> listListener = new List<IViewListener>();

        /// <summary>
        /// Get the singleton instance.
        /// </summary>
        /// <returns>instance</returns>
        public static ViewEventHandler GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Registers a view listener. It is a observer pattern.
        /// Any listener class must extend IViewListener.
        /// </summary>
        /// <param name="listener">IViewListener instance</param>
        public void RegisterEvent(IViewListener listener)
        {
            FSLogger.Debug($"register - {listener}");
            listListener.Add(listener);
        }

        /// <summary>
        /// UnRegisters a view listener. It is the observer pattern.
        /// </summary>
        /// <param name="listener">IViewListener instance</param>
        public void UnregisterEvent(IViewListener listener)
        {
            if (listListener.Contains(listener))
            {
                FSLogger.Debug($"unregister - {listener}");
                listListener.Remove(listener);
            }
        }

        /// <summary>
        /// Notifies the view event to view.
        /// </summary>
        /// <param name="e">ViewEvent event</param>
        /// <param name="param">parameter to view</param>
        /// <returns>true if successed, false otherwise</returns>
        public bool SendViewEvent(ViewEvent e, object param = null)
        {
            // Wraps the single param as param1, with param2 null.
            return SendViewEvent(e, new ViewEventArgs(param, null));
        }

        /// <summary>
        /// Notifies the view event to view.
        /// </summary>
        /// <param name="e">ViewEvent event</param>
        /// <param name="args">parameters to view</param>
        /// <returns>true if successed, false otherwise</returns>
        public bool SendViewEvent(ViewEvent e, ViewEventArgs args)
        {
            using (new CheckTime($"SendViewEvent: {e}"))
            {
                bool result = false;

                // Listeners are tried in order while the list is locked. The first one returning
                // true stops dispatch; with no listeners, or none handling the event, the result
                // is false.
                lock (listListener)
                {
                    foreach (var listener in listListener)
                    {
                        result = listener.OnViewEvent(e, args);
                        if (result)
                            break;
                    }
                }

                return result;
            }
        }
    }


}
