/*
 * Wraps a virtual-screen linker singleton: it forwards requests such as focus, geometry, show,
 * dimming and enable/disable to the linker, logs each boolean result, and turns the linker's
 * native callbacks into .NET events. Callers first register the state-change, window-resize and
 * message callbacks through the Set*Callback methods; after that the linker calls the private *Cb
 * methods, which parse or filter the data and raise the matching event. Message callbacks carry
 * JSON whose first key picks one of five message kinds, each parsed into its own type. A static,
 * lock-guarded table of virtual screen ids lets callers mute resize and client-list callbacks per
 * screen.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Window;
using Tizen.TV.ScreenOnScreen.VirtualScreen.Events;

namespace Tizen.TV.ScreenOnScreen.VirtualScreen
{
    /// <summary>
    /// A single instance comes from the Singleton base, and the constructor is private. Every
    /// public request method returns the linker's boolean result unchanged and only adds logging.
    /// </summary>
    public class VirtualScreenControl : Singleton<VirtualScreenControl>
    {
        /// <summary>
        /// Selects one skip list in callbackSkipList. Message starts at 1, so the later members are
        /// 2, 3 and 4.
        /// </summary>
        public enum CallbackSkipType
        {
            Message = 1,
            WindowResize,
            // The kinds MSView (037) also marks: a screen's show and a change of its app. This
            // control raises no callback of those kinds, so nothing is skipped by them.
            Show,
            CHANGE_APP,
        }

        #region signal definition
        /// <summary>
        /// Raised from StateChangeCb with the linker's result as an int, plus both state names and
        /// the registration data pointer.
        /// </summary>
        public event EventHandler OnStateChangeDone;

        /// <summary>
        /// Raised for both newClientData and showRequestReply messages, so handlers receive
        /// AppShowEventArgs built from either a ShowDelayJson or a ShowRequestReplyJson.
        /// </summary>
        public event EventHandler OnShowDelay;

        /// <summary>
        /// Raised for clientList messages whose virtual screen id is not in the Message skip list.
        /// </summary>
        public event EventHandler OnChangeAppCntOnVS;

        /// <summary>
        /// Raised for alphaChange messages, but only for virtual screen id 400 (see
        /// NeedToSkipAlphaChangedCb).
        /// </summary>
        public event EventHandler OnChangeAlpha;

        /// <summary>
        /// Raised from WindowResizeCb unless the screen's id is in the WindowResize skip list.
        /// </summary>
        public event EventHandler OnResize;

        /// <summary>
        /// Raised for each defaultVirtualScreenConflict message that parses.
        /// </summary>
        public event EventHandler OnDefaultVSConflict;
        #endregion

        #region variable definition

        /// <summary>
        /// Set once in the constructor; each request and each callback registration goes through
        /// it.
        /// </summary>
        private VirtualScreenLinker vsl = null;

        /// <summary>
        /// Message kinds, chosen by GetShowDelayType from the text before the first colon of the
        /// JSON. NONE marks a message that matches no known key.
        /// </summary>
        private enum ShowDelayType { NONE = 0, NEW_CLIENT_DATA, SHOW_REQUEST_REPLY, CLIENT_LIST, DEFAULT_VS_CONFLICT, ALPHA_CHANGE };

        /// <summary>
        /// Static, so it is shared by every user of the class. Every read and write locks the
        /// dictionary itself. All four keys are added here, so indexing by any CallbackSkipType
        /// never throws.
        /// </summary>
        private static Dictionary<CallbackSkipType, List<int>> callbackSkipList = new Dictionary<CallbackSkipType, List<int>>
        {
            {CallbackSkipType.Message, new List<int>() },
            {CallbackSkipType.WindowResize, new List<int>() },
            {CallbackSkipType.Show, new List<int>() },
            {CallbackSkipType.CHANGE_APP, new List<int>() },
        };
        #endregion


        #region function: SubClass
        /// <summary>
        /// Runs once, when the Singleton base creates the instance, and caches the linker
        /// singleton.
        /// </summary>
        private VirtualScreenControl() : base()
        {
            vsl = VirtualScreenLinker.Instance();
        }
        #endregion

        /// <summary>
        /// Registered through SetStateChangeCallback. It forwards the state names, the result cast
        /// to int and the pointer given at registration.
        /// </summary>
        private void StateChangeCb(string previousStateName, string currentStateName, StateChangeResult result, IntPtr data)
        {
            FSLogger.Error($"[WM][STATE][result {result}][prev:{previousStateName} cur:{currentStateName}] StateChange Callback");
            OnStateChangeDone?.Invoke(this, new Events.WCEventArgs((int)result, previousStateName, currentStateName, data));
        }

        /// <summary>
        /// Registered through SetWindowResizeCallback; the resize data is forwarded unchanged
        /// unless this screen is muted.
        /// </summary>
        private void WindowResizeCb(int vsid, int pid, int resid, int width, int height, IntPtr data)
        {
            // The lock covers only the lookup, so the event is raised outside it and handlers can
            // call SetCallbackSkip or UnsetCallbackSkip without blocking.
            lock (callbackSkipList)
            {
                if (callbackSkipList[CallbackSkipType.WindowResize].Contains(vsid))
                {
                    FSLogger.Info($"[WM] Skip WindowResizeCb - [{vsid}]");
                    return;
                }
            }

            FSLogger.Error($"[WM][vsid {vsid}][pid:{pid} resid:{resid} width:{width} height:{height}] Resize Callback");
            OnResize?.Invoke(this, new Events.WindowResizeEventArgs(vsid, pid, resid, width, height));
        }

        /// <summary>
        /// Registered through SetMessageCallback. A message raises at most one event, and only
        /// after it is classified, parsed and, for clientList and alphaChange, passed through its
        /// skip check.
        /// </summary>
        private void MessageCb(string json, IntPtr data)
        {
            // A null message would make the Split in GetShowDelayType throw, so it is dropped
            // here.
            if (json == null)
            {
                FSLogger.Info("Invalid Message");
                return;
            }
            // Classification looks only at the raw text, so a message is matched by key before any
            // JSON parsing is tried.
            var cbType = GetShowDelayType(json);
            switch (cbType)
            {
                case ShowDelayType.NEW_CLIENT_DATA:
                    // The JSON is logged only when the event is about to be raised, so messages
                    // that fail to parse or are skipped do not reach the PrintMessageCb log.
                    if (CheckShowDelayMsg(json, out var info))
                    {
                        PrintMessageCb(json);
                        OnShowDelay?.Invoke(this, new Events.AppShowEventArgs(info));
                    }
                    break;
                case ShowDelayType.SHOW_REQUEST_REPLY:
                    // A reply is passed on only when its error field is nonzero; a zero error
                    // means the show request succeeded and no event is raised.
                    if (CheckRequestReplyMsg(json, out var reply))
                    {
                        PrintMessageCb(json);
                        OnShowDelay?.Invoke(this, new Events.AppShowEventArgs(reply));
                    }
                    break;
                case ShowDelayType.CLIENT_LIST:
                    // Parsing comes first, because the skip check needs the vsid from the parsed
                    // client list.
                    if (CheckAppCntMsg(json, out var appcnt) && !NeedToSkipMessageCb(cbType, appcnt.clientlist.vsid))
                    {
                        PrintMessageCb(json);
                        OnChangeAppCntOnVS?.Invoke(this, new Events.AppCntEventArgs(appcnt));
                    }
                    break;
                case ShowDelayType.DEFAULT_VS_CONFLICT:
                    if (CheckDefaultVSConflictMsg(json, out var defaultVSConflict))
                    {
                        PrintMessageCb(json);
                        OnDefaultVSConflict?.Invoke(this, new Events.DefaultVSConflictEventArgs(defaultVSConflict));
                    }
                    break;
                case ShowDelayType.ALPHA_CHANGE:
                    // Unlike the client-list case, this check does not read callbackSkipList; it
                    // accepts only screen 400.
                    if (CheckAlphaMsg(json, out var alpha) && !NeedToSkipAlphaChangedCb(cbType, alpha.stackInfo.vsid))
                    {
                        PrintMessageCb(json);
                        OnChangeAlpha?.Invoke(this, new Events.AlphaChangeEventArg(alpha));
                    }
                    break;
                // Reached for NONE, meaning no known key appears before the first colon.
                default:
                    FSLogger.Info("Invalid Message");
                    break;
            }
        }

        private void PrintMessageCb(string json)
        {
            FSLogger.Error($"[WM][MessageCb] [json: {json} ]");
        }

        /// <summary>
        /// Only clientList messages can be muted through the Message skip list; for any other kind
        /// this returns false.
        /// </summary>
        private bool NeedToSkipMessageCb (ShowDelayType cbType, int vsid)
        {
            if (cbType == ShowDelayType.CLIENT_LIST)
            {
                lock (callbackSkipList)
                {
                    if (callbackSkipList[CallbackSkipType.Message].Contains(vsid))
                    {
                        FSLogger.Info($"[WM][MessageCb] Skip {cbType} - [{vsid}]");
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false (do not skip) only for an alphaChange on vsid 400. For example, vsid 400
        /// gives false and the event fires, while vsid 1 gives true and it is dropped.
        /// </summary>
        private bool NeedToSkipAlphaChangedCb(ShowDelayType cbType, int vsid)
        {
            if (cbType == ShowDelayType.ALPHA_CHANGE)
            {
                if (vsid == 400)
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Each Check*Msg method has the same contract: true with the parsed object, or false with
        /// null when Json.NET throws. Fields missing from the JSON keep their default values and do
        /// not count as a failure.
        /// </summary>
        private bool CheckAppCntMsg(string json, out AppCountJson appcntinfo)
        {
            try
            {
                appcntinfo = JsonConvert.DeserializeObject<AppCountJson>(json);
                FSLogger.Info($"[WM][ShowRequestReply] {appcntinfo}");
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Info("Invalid ShowDelay type = " + e.Message);
                appcntinfo = null;
                return false;
            }
        }

        /// <summary>
        /// Logs the raw JSON before parsing, so a message that fails to parse is still recorded.
        /// </summary>
        private bool CheckAlphaMsg(string json, out AlphaChangeJson alphaChangeInfo)
        {
            try
            {
                FSLogger.Error("json:[" + json + "]");
                alphaChangeInfo = JsonConvert.DeserializeObject<AlphaChangeJson>(json);
                FSLogger.Info($"[WM][AlphaChangeJson] {alphaChangeInfo}");
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Info("Invalid AlphaChangeJson type = " + e.Message);
                alphaChangeInfo = null;
                return false;
            }
        }

        private bool CheckDefaultVSConflictMsg(string json, out DefaultVSConflictJson vsConflictInfo)
        {
            try
            {
                vsConflictInfo = JsonConvert.DeserializeObject<DefaultVSConflictJson>(json);
                FSLogger.Info($"[WM][ShowRequestReply] {vsConflictInfo}");
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Info("Invalid ShowDelay type = " + e.Message);
                vsConflictInfo = null;
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the reply parsed and carries a nonzero error; a zero error clears
        /// the output to null and returns false.
        /// </summary>
        private bool CheckRequestReplyMsg(string json, out ShowRequestReplyJson reply)
        {
            try
            {
                reply = JsonConvert.DeserializeObject<ShowRequestReplyJson>(json);
                FSLogger.Info($"[WM][ShowRequestReply] {reply}");
                if (reply?.json.error != 0)
                {
                    return true;
                }
                else
                {
                    reply = null;
                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Info("Invalid ShowDelay type = " + e.Message);
                reply = null;
                return false;

            }
        }

        /// <summary>
        /// Used for newClientData messages, which are passed on whenever they parse.
        /// </summary>
        private bool CheckShowDelayMsg(string json, out ShowDelayJson info)
        {
            try
            {
                info = JsonConvert.DeserializeObject<ShowDelayJson>(json);
                FSLogger.Info($"[WM][ShowDelay] {info}");
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Info("Invalid ShowDelay type = " + e.Message);
                info = null;
                return false;
            }
        }

        /// <summary>
        /// Cheap key test on raw text, used instead of full parsing. For example,
        /// {"clientList":{"vsid":2}} splits so that the first piece is {"clientList", which gives
        /// CLIENT_LIST.
        /// </summary>
        private ShowDelayType GetShowDelayType(string str)
        {
            // With no colon, the first piece is the whole string; an empty string yields one empty
            // piece and ends as NONE.
            var strList = str.Split(new string[] { ":" }, StringSplitOptions.None);

            // Substring tests run in this order and the first match wins, so a first piece
            // containing two keys is classified by the earlier test.
            if (strList[0].Contains("newClientData"))
                return ShowDelayType.NEW_CLIENT_DATA;
            else if (strList[0].Contains("showRequestReply"))
                return ShowDelayType.SHOW_REQUEST_REPLY;
            else if (strList[0].Contains("clientList"))
                return ShowDelayType.CLIENT_LIST;
            else if (strList[0].Contains("defaultVirtualScreenConflict"))
                return ShowDelayType.DEFAULT_VS_CONFLICT;
            else if (strList[0].Contains("alphaChange"))
                return ShowDelayType.ALPHA_CHANGE;
            // MessageCb logs this case as an invalid message and raises nothing.
            return ShowDelayType.NONE;
        }

        /// <summary>
        /// Must be called before OnStateChangeDone can fire. The data pointer is handed back
        /// unchanged in each callback's event arguments.
        /// </summary>
        public bool SetStateChangeCallback(IntPtr data)
        {
            var result = vsl.SetVirtualScreenStateChangeCallback(StateChangeCb, data);
            FSLogger.Error($"[WM][ret {result}] Register state change callback ret");

            if (!result)
            {
                FSLogger.Error("[WM] Fail to Set State Change Callback");
            }
            return result;
        }

        /// <summary>
        /// Must be called before OnResize can fire. The data pointer is not forwarded in the resize
        /// event arguments.
        /// </summary>
        public bool SetWindowResizeCallback(IntPtr data)
        {
            var result = vsl.SetVirtualScreenWindowResizeCallback(WindowResizeCb, data);
            FSLogger.Error($"[WM][ret {result}] Register resize callback ret");

            if (!result)
            {
                FSLogger.Error("[WM] Fail to Set resize Callback");
            }
            return result;
        }

        /// <summary>
        /// Asks the linker to move to the named state; the outcome also arrives later through
        /// StateChangeCb if that callback is registered.
        /// </summary>
        public bool RequestStateChange(string state)
        {
            var result = vsl.RequestVirtualScreenStateChange(state);
            FSLogger.Error($"[WM][STATE][ret {result}] Request State Change");

            if (!result)
            {
                FSLogger.Error("[WM] Fail to Request State Change");
            }
            return result;
        }

        /// <summary>
        /// Copies the rectangle into unmanaged memory because the linker takes it as a pointer.
        /// </summary>
        public bool SetVSGeometry(string state, int vsid, int x, int y, int w, int h)
        {
            VirtualScreenRect rc = new VirtualScreenRect
            {
                x = x,
                y = y,
                width = w,
                height = h,
            };

            // The block is sized from the marshalled layout of VirtualScreenRect, not from the
            // managed object.
            var rcSize = Marshal.SizeOf(typeof(VirtualScreenRect));
            var ptr = Marshal.AllocHGlobal(rcSize);
            Marshal.StructureToPtr(rc, ptr, false);

            // The pointer is valid only for the length of this call, because the block is freed
            // right after it returns.
            var result = vsl.SetVirtualScreenGeometry(state, vsid, ptr);
            if (!result)
            {
                FSLogger.Error("[WM] Fail to Set Geometry");
            }

            // Runs after the call whether it succeeded or failed, so the unmanaged block is
            // released in both cases.
            Marshal.FreeHGlobal(ptr);
            ptr = IntPtr.Zero;

            return result;
        }

        public bool SetDuration(int duration)
        {
            var result = vsl.SetVirtualScreenAnimationDuration(duration);
            FSLogger.Error($"[WM][ret {result}] SetDuration({duration})");
            if (!result)
            {
                FSLogger.Error("[WM] Fail to Set Duration");
            }
            return result;
        }

        /// <summary>
        /// Must be called before any message-driven event (OnShowDelay, OnChangeAppCntOnVS,
        /// OnDefaultVSConflict, OnChangeAlpha) can fire.
        /// </summary>
        public bool SetMessageCallback(IntPtr cookie)
        {
            var result = vsl.SetVirtualScreenMessageCallback(MessageCb, cookie);
            FSLogger.Error($"[WM][ret {result}] Register Message callback ret");

            if (!result)
            {
                FSLogger.Error("[WM] Fail to Set Message Callback");
            }
            return result;
        }

        /// <summary>
        /// Takes a resource id, not a virtual screen id, and asks the linker to show that client.
        /// </summary>
        public bool SetWindowShow(int resID)
        {
            var result = vsl.ShowVirtualScreenClient(resID);
            FSLogger.Error($"[WM][ret {result}] Client({resID}) Show ret");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to Client({resID}) Show ");
            }
            return result;
        }

        public bool SetWindowCheckTimeout(int timeout)
        {
            var result = vsl.SetVirtualScreenBackgroundTimeout(timeout);
            FSLogger.Error($"[WM][ret {result}] Set Background Timeout({timeout}) ret");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to set background Timeout({timeout})");
            }
            return result;
        }

        /// <summary>
        /// onoff is passed through as an int without checking its range.
        /// </summary>
        public bool SetFocusSkip(int vsid, int onoff)
        {
            var result = vsl.SetVirtualScreenFocusSkip(vsid, onoff);
            FSLogger.Error($"[WM][ret {result}] SetFocusSkip (vsid:{vsid} onoff:{onoff})");
            if (!result)
            {
                FSLogger.Error("[WM] Fail to set focus skip");
            }
            return result;
        }

        public bool AllocAppToVirtualScreen(int resid, int vsid)
        {
            var result = vsl.AssignWindowToVirtualScreen(resid, vsid);
            FSLogger.Error($"[WM][ret {result}] AllocAppToVirtualScreen {resid} {vsid}");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to alloc res {resid} to VS {vsid}");
            }

            return result;
        }

        public bool AllocAppToVirtualScreenWithPID(int pid, int vsid)
        {
            var result = vsl.VirtualScreenAssignPID(pid, vsid);
            FSLogger.Error($"[WM][ret {result}] AllocAppToVirtualScreenWithPID {pid} {vsid}");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to alloc pid {pid} to VS {vsid}");
            }

            return result;
        }

        public bool SetFocusToVirtualScreen(int vsid)
        {
            var result = vsl.SetVirtualScreenFocus(vsid);
            FSLogger.Error($"[WM][ret {result}] SetFocusToVirtualScreen {vsid}");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to set focus vs {vsid}");
            }
            return result;
        }

        /// <summary>
        /// The onoff flag picks enable or disable. Only enabling uses vsid; disabling takes no id,
        /// and vsid appears only in the log.
        /// </summary>
        public bool VirtualScreenOn(bool onoff, int vsid)
        {
            var result = false;
            if (onoff)
            {
                result = vsl.EnableVirtualScreen(vsid);
            }
            else
            {
                result = vsl.DisableVirtualScreen();
            }

            FSLogger.Error($"[WM][ret {result}] VirtualScreenOn:{onoff} DefaultVS:{vsid}");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to set enable virtualscreen {onoff}");
            }
            return result;
        }

        /// <summary>
        /// The same as VirtualScreenOn but through the linker's Sync variants, with vsid again used
        /// only when enabling.
        /// </summary>
        public bool VirtualScreenOnSync(bool onoff, int vsid)
        {
            var result = false;
            if (onoff)
            {
                result = vsl.EnableVirtualScreenSync(vsid);
            }
            else
            {
                result = vsl.DisableVirtualScreenSync();
            }

            FSLogger.Error($"[WM][ret {result}] VirtualScreenOnSync:{onoff} DefaultVS:{vsid}");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to set enable virtualscreen {onoff}");
            }
            return result;
        }

        public bool SetBackground(int vsid, bool onoff)
        {
            // Converts the bool to the 1/0 int the linker expects.
            var result = vsl.SetOpaqueBackgroundOfVirtualScreen(vsid, onoff ? 1 : 0);
            FSLogger.Error($"[WM][ret {result}] vsid:{vsid} SetBackground:{onoff}");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to set background {onoff}");
            }
            return result;
        }

        /// <summary>
        /// The out values are always assigned, even on failure, so callers must check the return
        /// value before trusting them.
        /// </summary>
        public bool GetVirtualScreenTopWindowPID(int vsid, out int topWindowPID, out int topWindowParentPID)
        {
            // -1 is what the caller gets back if the linker leaves these unchanged.
            int pid = -1;
            int ppid = -1;

            var result = vsl.GetVirtualScreenTopWindowPID(vsid, ref pid, ref ppid);
            FSLogger.Error($"[WM][ret {result}] vsid:{vsid} topWindowPID:{pid} topWindowParentPID:{ppid}");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to get virtualscreen TopWindowPID. vsid:{vsid}");
            }

            topWindowPID = pid;
            topWindowParentPID = ppid;
            return result;
        }

        public bool SetVirtualScreenHighLight(int vsid)
        {
            var result = vsl.SetVirtualScreenHighLight(vsid);
            FSLogger.Error($"SetVirtualScreenHighLight vsid:[{vsid}]");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to set virtualscreen highlight. vsid:{vsid}");
            }
            return result;
        }

        public bool SetVirtualScreenType(int vsid, VirtualScreenType vsType)
        {
            var result = vsl.SetVirtualScreenType(vsid, vsType);
            FSLogger.Error($"SetVirtualScreenType vsid:[{vsid}] vsType:[{vsType.ToString()}]");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to set virtualscreen type. vsid:{vsid}");
            }
            return result;
        }

        public bool SetVirtualScreenFocusVisibilitySkip(int vsid, int timeout)
        {
            var result = vsl.SetVirtualScreenFocusVisibilitySkip(vsid, timeout);
            FSLogger.Error($"[WM][ret {result}] vsid:{vsid} SetVirtualScreenFocusVisibilitySkip timeout:{timeout}");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to set virtualscreen focus visibility skip.");
            }
            return result;
        }

        /// <summary>
        /// All six ints go to the linker unchanged.
        /// </summary>
        public bool EnableVirtualScreenDim(int vsid, int pixels, int r, int g, int b, int alpha)
        {
            var result = vsl.EnableVirtualScreenDim(vsid, pixels, r, g, b, alpha);
            FSLogger.Error($"[WM][ret {result}] vsid:{vsid} EnableVirtualScreenDim:{vsid} pixels:{pixels}, r:{r}, g:{g} , b:{b}, alpha:{alpha}");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to enable virtualscreen dim:{vsid}");
            }
            return result;
        }

        public bool DisableVirtualScreenDim(int vsid)
        {
            var result = vsl.DisableVirtualScreenDim(vsid);
            FSLogger.Error($"[WM][ret {result}] vsid:{vsid} DisableVirtualScreenDim:{vsid}");
            if (!result)
            {
                FSLogger.Error($"[WM] Fail to disable virtualscreen dim:{vsid}");
            }
            return result;
        }

        /// <summary>
        /// Mutes one callback kind for one screen. Duplicates are not added, so a single
        /// UnsetCallbackSkip call always unmutes the screen.
        /// </summary>
        public void SetCallbackSkip(CallbackSkipType type, int vsid)
        {
            lock (callbackSkipList)
            {
                if (!callbackSkipList[type].Contains(vsid))
                {
                    callbackSkipList[type].Add(vsid);
                }
            }
        }

        /// <summary>
        /// Removing an id that is not in the list does nothing.
        /// </summary>
        public void UnsetCallbackSkip(CallbackSkipType type, int vsid)
        {
            lock (callbackSkipList)
            {
                if (callbackSkipList[type].Contains(vsid))
                {
                    callbackSkipList[type].Remove(vsid);
                }
            }
        }

        /// <summary>
        /// Unmutes every screen for one kind; the other kinds' lists keep their entries.
        /// </summary>
        public void ResetCallbackSkip(CallbackSkipType type)
        {
            lock (callbackSkipList)
            {
                callbackSkipList[type].Clear();
            }
        }
    }
}
