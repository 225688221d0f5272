/*
 * Wraps the Tizen TV service source-control API in one shared instance that reads the current
 * input source and its state, switches the source, and waits after startup for the state to leave
 * None. It can also run a background loop that re-reads the source every 100 ms. Each query first
 * asks the service utility whether the TV service has terminated and, if so, returns a fallback
 * value without opening source control; otherwise it opens and disposes its own ISourceControl.
 * Errors are logged rather than thrown.
 */
using System;
using System.Threading;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using EzcalApp.Helpers;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.TVService;

namespace EzcalApp.Service.TVServcie
{
    internal class TVServiceControl : Singleton<TVServiceControl>
    {
        /// <summary>
        /// Sentinel made by casting -1 to SourceState, used as the starting value and the failure
        /// value of state variables before a real state has been read.
        /// </summary>
        private const SourceState InvalidSourceState = (SourceState)(-1);

        /// <summary>
        /// Set by StartSourceMonitor and cleared by StopSourceMonitor. The background loop checks
        /// it before each iteration, so clearing it ends the loop after its current query and 100
        /// ms sleep.
        /// </summary>
        private bool monitorEnable;

        public TVServiceControl()
        {
            FSLogger.Error("TVServiceControl created");
        }

        public void TurnOffQrGuideApp()
        {
            FSLogger.Error("TurnOffQrGuideApp");
            // The whole action is writing 0 to this vconf key through VconfHelper.
            VconfHelper.SetVconfInt("memory/menu/picture/ezcal_qrcode_visible", 0);
        }

        public void WaitUntilActivateSourceState()
        {
            Source curSource = Source.None;
            SourceState curState = InvalidSourceState;
            using (new CheckTime("WaitUntilActivateSourceState checkTime"))
            {
                // 0. Sleep 1 sec
                Thread.Sleep(1000);
                // 1. Check source for 10 sec
                const int maxCount = 100;
                // Up to 100 polls, with a 100 ms sleep after each miss, give about 10 seconds of
                // waiting plus the initial second and the query time. For example, a state that
                // appears on the 5th poll returns after about 1.4 s plus query time.
                int count = maxCount;
                while (count > 0)
                {
                    curSource = GetCurrentSource();
                    curState = GetCurrentSourceState();
                    if (curState != SourceState.None)
                    {
                        break;
                    }
                    count--;
                    Thread.Sleep(100);
                }
                // 2. Print Error source state
                if (count <= 0)
                {
                    // Reached only when all 100 polls saw SourceState.None. The method logs and
                    // returns normally, the same as on success.
                    FSLogger.Error(string.Format("Timeout!!! source state is None. source: {0}, state: {1}", curSource, curState));
                    return;
                }
                FSLogger.Error("Waiting done. source: " + curSource + ", state: " + curState);
            }
        }

        public void StartSourceMonitor()
        {
            // This guard keeps a second call from starting another polling loop while the flag is
            // still set.
            if (monitorEnable)
            {
                return;
            }
            FSLogger.Error("StartSourceMonitor");
            monitorEnable = true;
            FSParallelThread.Task(delegate (object o)
            {
                while (monitorEnable)
                {
                    // The returned source is discarded, so each iteration only logs the current
                    // source and state through GetCurrentSource.
                    GetCurrentSource();
                    Thread.Sleep(100);
                }
                return null;
            }, null, false, 5000);
        }
        public void StopSourceMonitor()
        {
            FSLogger.Error("StopSourceMonitor");
            monitorEnable = false;
        }

        public Source SerSource(Source source)
        {
            // Source.None is rejected before any service call and is returned unchanged as the
            // result.
            if (source == Source.None)
            {
                FSLogger.Error("invalid source: " + source);
                return Source.None;
            }

            Source curSource = Source.None;
            SourceState curState = InvalidSourceState;
            Source source2 = Source.None;
            SourceState sourceState2 = InvalidSourceState;
            try
            {
                IServiceUtility serviceUtility = TVServiceAPI.Instance().CreateServiceUtility();
                bool isTvsTerminated = false;
                serviceUtility.IsTvsTerminated(ref isTvsTerminated);
                if (isTvsTerminated)
                {
                    FSLogger.Error("TVService is terminated.");
                    return source2;
                }
                using (ISourceControl control = TVServiceAPI.Instance().CreateSourceControl(Profile.BroadCast, 0))
                {
                    control.GetCurrentSourceInfo(ref curSource);
                    control.GetSourceState(ref curState);
                    FSLogger.Error(string.Format("curSource: {0}, curState: {1}", curSource, curState));

                    // The SetSource result code is only logged. The source re-read afterwards, not
                    // the requested one, is what gets returned, so a caller can compare it with
                    // the source it asked for.
                    int ret = control.SetSource(source, "");
                    FSLogger.Error(string.Format("SetSource. ret: {0}", ret));

                    control.GetCurrentSourceInfo(ref source2);
                    control.GetSourceState(ref sourceState2);
                    FSLogger.Error(string.Format("postSource: {0}, postSource: {1}", source2, sourceState2));
                    return source2;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(new Exception("GetCurrentSource error. err: " + ex.Message));
            }
            // Reached after an exception. source2 holds whatever was read before the failure,
            // which is Source.None if the exception came before the post-switch read.
            return source2;
        }
        public Source GetCurrentSource()
        {
            try
            {
                Source source = Source.None;
                SourceState state = InvalidSourceState;
                IServiceUtility serviceUtility = TVServiceAPI.Instance().CreateServiceUtility();
                bool isTvsTerminated = false;
                serviceUtility.IsTvsTerminated(ref isTvsTerminated);
                if (isTvsTerminated)
                {
                    FSLogger.Error("TVService is terminated.");
                    return source;
                }
                using (ISourceControl control = TVServiceAPI.Instance().CreateSourceControl(Profile.BroadCast, 0))
                {
                    control.GetCurrentSourceInfo(ref source);
                    // State is read here only so it can be logged alongside the source.
                    control.GetSourceState(ref state);
                    FSLogger.Error(string.Format("currentSource: {0}, sourceState: {1}", source, state));
                    return source;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(new Exception("GetCurrentSource error. err: " + ex.Message));
            }
            // Returned when an exception occurs, the same value as the terminated case above.
            return Source.None;
        }

        public SourceState GetCurrentSourceState()
        {
            try
            {
                SourceState state = InvalidSourceState;
                IServiceUtility serviceUtility = TVServiceAPI.Instance().CreateServiceUtility();
                bool isTvsTerminated = false;
                serviceUtility.IsTvsTerminated(ref isTvsTerminated);
                if (isTvsTerminated)
                {
                    FSLogger.Error("TVService is terminated.");
                    return state;
                }
                using (ISourceControl control = TVServiceAPI.Instance().CreateSourceControl(Profile.BroadCast, 0))
                {
                    control.GetSourceState(ref state);
                    FSLogger.Error(string.Format("sourceState: {0}", state));
                    return state;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(new Exception("GetCurrentSourceState error. err: " + ex.Message));
            }
            // The failure path returns the -1 sentinel, as the terminated path does, whereas a
            // successful read may return SourceState.None.
            return InvalidSourceState;
        }
    }
}
