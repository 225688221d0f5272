/*
 * Turns an incoming app control request into direct home-screen actions, or into an
 * AppControlEventArgs that is returned to the caller. OnAppControlReceived copies the extra data
 * into a dictionary and checks its keys in a fixed priority order: contentbrowser, switch_page,
 * OnItemClick, focus group tag, FocusToSystemByKey, MultiScreenLauncher and finally entry_point.
 * Requests it fully handles return null, and the rest return the filled args. SetInReference maps
 * the entry point to a short code in static state shared across calls and writes it to vconf on a
 * background task. BoostRequestByAppControl reuses one lazily created Boost object, and DllProxy
 * calls a wrapped object's public methods by name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System;
using Tizen.TV.System.Boost;

using AppControlEventArgs = Tizen.TV.Service.CoBA.BPI.AppControlEventArgs;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// CoBA에 정의 된 Eden의 AppControl의 클래스입니다.
    /// </summary>
    public static class AppControlConverter
    {
        /// <summary>
        /// AppControlReceived 이벤트의 핸들러입니다.
        /// </summary>
        /// <param name="e">AppControlReceived 이벤트 인자</param>
        /// <param name="reply">CSFS에서 Client로 Return AppResult 여부를 나타냅니다.</param>
        public static AppControlEventArgs OnAppControlReceived(Tizen.Applications.AppControlReceivedEventArgs e, out bool reply)
        {
            // The control dictionary starts empty and is filled from the extra data below; every
            // later key lookup reads this dictionary rather than the raw extra data.
            AppControlEventArgs args = new AppControlEventArgs()
            {
                control = new Dictionary<string, string>()
            };

            // Set on every call, before any early return, and null when the event carries no
            // received app control.
            CallerApplicationId = e.ReceivedAppControl?.CallerApplicationId;
            // Every early return leaves reply false; it only becomes true when the request reaches
            // the sync check further down.
            reply = false;

            // Without a received app control, extraData is null and the copy loop is skipped, so
            // all later lookups find nothing.
            AppControl.ExtraDataCollection extraData = e.ReceivedAppControl?.ExtraData;
            if (extraData != null && extraData.Count() > 0)
            {
                foreach (var key in extraData.GetKeys())
                {
                    if (key != null)
                    {
                        string value;
                        // The TryGet result is ignored, so when it fails, value keeps its default
                        // null and null is stored for that key.
                        extraData.TryGet(key, out value);
                        FSLogger.ErrorC(" => {0}, {1}", key, value);

                        args.control.Add(key, value);

                        //True를 하지 않으면, 시일측에서 다음 볼륨 변경 시마다 BPI에서 홈을 화면 표시 명령을 내림.
                        //Edenview 에서 직접 ShowState를 바꿀 경우은 위 값을 false로 변경해줌.
                        CurrentState.PausedWithShow = false;
                    }
                }
            }

            // An RPC port entry initializes the IPC stub; any other request clears
            // CategoryIdByPriority, which a switch_page key in the same request can set again
            // below.
            string __K_RPC_PORT = args.control.GetOrDefault("__K_RPC_PORT"); // IPC Request
            if (!string.IsNullOrEmpty(__K_RPC_PORT))
            {
                Singleton<IPC_Stub>.GetInstance().Initialize();
            }
            else
            {
                FocusPosition.CategoryIdByPriority = null;
            }
            // contentbrowser outranks every other key: whenever it is non-empty the method returns
            // null, so switch_page, OnItemClick and entry_point in the same request are ignored.
            string contentbrowser = args.control.GetOrDefault("contentbrowser");
            if (!string.IsNullOrEmpty(contentbrowser))
            {
                // "1" sets the browser autoplay type and focuses the tile area; "0" starts tile
                // autoplay only while a tile, tab page or category has focus; any other value does
                // nothing but still returns.
                if (contentbrowser == "1")
                {
                    CurrentState.AutoPlayTimeForTV = CurrentState.AutoPlayType.BrowserTypeOn;
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.TILE_FOCUST, true);
                }
                else if (contentbrowser == "0")
                {
                    if (CurrentState.IsFocused(FocusType.TILE) || CurrentState.IsFocused(FocusType.TABPAGE) || CurrentState.IsFocused(FocusType.CATEGORY))
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.TILE_AUTOPLAY_PLAY, null);
                    }
                }
                FSLogger.ErrorC("Done - contentbrowser");
                return null;
            }
            else
            {
                // switch_page does not return, so after the category change processing goes on,
                // and a request carrying both switch_page and entry_point handles both.
                string __KSW_SWITCH_PAGE__ = args.control.GetOrDefault("switch_page"); // swich page
                if (!string.IsNullOrEmpty(__KSW_SWITCH_PAGE__))
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.GoToCategoryId, __KSW_SWITCH_PAGE__);
                    FocusPosition.CategoryIdByPriority = __KSW_SWITCH_PAGE__;
                    FSLogger.ErrorC("Done - Switchpage");
                }

                // OnItemClick always ends with a null return, even when no matching tile or entity
                // is found.
                string __ON_ITEM_CLICK__ = args.control.GetOrDefault("OnItemClick"); // OnClick
                if (!string.IsNullOrEmpty(__ON_ITEM_CLICK__))
                {
                    FSLogger.ErrorC("Start - OnItemClick[{0}]", __ON_ITEM_CLICK__);

                    // The click value is a tile ID; the tile must exist and must map to an entity
                    // before anything is sent.
                    Tile target = NewPageModel.GetInstance().GetTile(__ON_ITEM_CLICK__);
                    Entity entity;
                    if (target != null && (entity = NewPageModel.GetInstance().GetEntity(target)) != null)
                    {
                        // The boost is requested before the UI JSON is parsed, so it happens even
                        // when the click is later dropped.
                        BoostRequestByAppControl();

                        FSLogger.ErrorC("Find - OnItemClick[{0}]", target.ID);
                        // A null, empty or malformed UIJson leaves obj null, so the click is
                        // dropped.
                        string uiJson = entity.CurrentElement?.UIJson;
                        Newtonsoft.Json.Linq.JObject obj = null;
                        if (!string.IsNullOrEmpty(uiJson))
                        {
                            try
                            {
                                obj = Newtonsoft.Json.Linq.JObject.Parse(uiJson);
                            }
                            catch (Newtonsoft.Json.JsonReaderException ex)
                            {
                                FSLogger.Exception(ex, nameof(OnAppControlReceived));
                            }
                        }
                        if (obj != null)
                        {
                            // A missing UID or bp_id gives null, which is passed on unchanged to
                            // the send calls.
                            string uId = obj["UID"]?.ToString();
                            string bpId = obj["bp_id"]?.ToString();
                            // An absent select_loading_time counts as 0; a present value is parsed
                            // as an invariant-culture integer, e.g. "1500" gives 1500 and takes
                            // the socket path.
                            int selectLoadingTime = (obj["select_loading_time"] == null) ? 0 : Int32.Parse(obj["select_loading_time"].ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
                            // A positive loading time sends through the socket first and falls
                            // back to IPC; zero or negative goes straight to IPC.
                            if (selectLoadingTime > 0)
                            {
                                if (!Singleton<SocketClient>.GetInstance().SendOnSelected(uId, bpId, target.ID))
                                {
                                    // Falls back to IPC when sending by socket fails.
                                    FSLogger.ErrorC("Failed to send event by socket. Try IPC ({0}, {1})", uId, bpId);
                                    Singleton<IPCManager>.GetInstance().SendOnSelected(uId, bpId, target.ID);
                                }
                                else
                                {
                                    FSLogger.DebugC("Succeeded to send event by socket. ({0}, {1})", uId, bpId);
                                }
                            }
                            else
                            {
                                Singleton<IPCManager>.GetInstance().SendOnSelected(uId, bpId, target.ID);
                            }
                        }
                    }
                    FSLogger.ErrorC("Done - OnItemClick");
                    return null;
                }

                // This request ends here only when the tile exists and the window has focus;
                // otherwise processing falls through to the following keys.
                string __COBA_REQUEST_FOCUS_GROUPTAG__ = args.control.GetOrDefault("__COBA_REQUEST_FOCUS_GROUPTAG__");
                if (!string.IsNullOrEmpty(__COBA_REQUEST_FOCUS_GROUPTAG__))
                {
                    Tile target = NewPageModel.GetInstance().GetTile(__COBA_REQUEST_FOCUS_GROUPTAG__);
                    if (target != null && CurrentState.WindowFocused)
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.TILE_FOCUST, new ViewEventArgs(false, __COBA_REQUEST_FOCUS_GROUPTAG__));
                        return null;
                    }
                }

                // With window focus the key move is forwarded and null returned; without it, args
                // are returned at once with receivedApp set, skipping the sync, entry point and
                // CallerAppId handling.
                string __COBA_REQUEST_TO_FOCUS_TO_KEYFOCUSABLE__ = args.control.GetOrDefault("FocusToSystemByKey"); // SmartHub to Focus to System
                if (!string.IsNullOrEmpty(__COBA_REQUEST_TO_FOCUS_TO_KEYFOCUSABLE__))
                {
                    string tileid = args.control.GetOrDefault("FocusTileID");
                    FSLogger.InfoC("key event : {0} tile id:{1} window f:{2}", __COBA_REQUEST_TO_FOCUS_TO_KEYFOCUSABLE__, tileid, CurrentState.WindowFocused ? "T" : "F");
                    if (CurrentState.WindowFocused)
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MOVE_TO_TILE_BY_KEY, new ViewEventArgs(__COBA_REQUEST_TO_FOCUS_TO_KEYFOCUSABLE__, tileid));
                        FSLogger.ErrorC("Done - OnKeyEvent");
                        return null;
                    }
                    args.receivedApp = e.ReceivedAppControl;
                    return args;
                }

                // Only "Show" acts here; "Hide", "Init" and any other value fall through to the
                // sync and entry point handling.
                string multiScreenLauncher = args.control.GetOrDefault("MultiScreenLauncher");
                if (!string.IsNullOrEmpty(multiScreenLauncher))
                {
                    switch (multiScreenLauncher)
                    {
                        case "Show":
                            if (CurrentState.Shown) // Do not call repeatedly when CSFS already shown.
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.UPDATE_CSFS_ORIENTATION, null);
                                FSLogger.ErrorC("Done - MultiScreenLauncher");
                                return null;
                            }
                            else
                            {
                                // When not yet shown, the view controller, if resolved, shows the
                                // launcher in Pip mode, and args are returned before the sync and
                                // entry point steps.
                                Singleton.Resolve<ViewController>()?.HandlePartialKey("multiScreenlauncher", ShowMode.Pip);
                                KeyRegistrant.GetInstance().RegisterExitKey();
                                return args;
                            }
                        case "Hide":
                        case "Init":
                        default:
                            break;
                    }
                }

                // Only the exact string "true" sets reply; any other value or absence keeps it
                // false.
                string mSync = args.control.GetOrDefault("sync");
                if (mSync == "true")
                {
                    reply = true;
                }
                string entryPoint = args.control.GetOrDefault("entry_point");

                // Runs before the switch, so entry points that return early below, such as
                // source_key while shown, still update the stored entry point code.
                SetInReference(entryPoint);

                // Reset on every request that gets this far; only booting and cold_booting set it
                // back to true.
                CurrentState.IsColdBoot = false;
                switch (entryPoint)
                {
                    case "booting":    // Booting
                    case "cold_booting":
                        CurrentState.IsColdBoot = true;
                        break;

                    // Both are ignored when already shown; otherwise a partial show is requested
                    // and the exit key registered.
                    case "no_sign_popup":
                    case "source_key":  // Source Key
                        if (CurrentState.Shown)
                        {
                            return null;
                        }
                        Singleton.Resolve<ViewController>()?.HandlePartialKey(entryPoint, ShowMode.Partial);
                        KeyRegistrant.GetInstance().RegisterExitKey();
                        break;

                    // When shown but unfocused, the settings tile autoplay plays only if the
                    // previous app is one of the two listed apps, and null is returned either way;
                    // when focused it plays and processing continues.
                    case "androidmenu_key":
                        if (CurrentState.Shown)
                        {
                            if (!CurrentState.WindowFocused)
                            {
                                string prevApp = args.control.GetOrDefault("__TVCONTEXT_PREV_APP__");
                                if (prevApp == "com.quavilor.tv.spotlight-ss" || prevApp == "com.quavilor.tv.glscreensaver-launcher")
                                {
                                    GUIDef.DUMMY_FOCUS = true;
                                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.TILE_AUTOPLAY_PLAY, GUIDef.SETTING_TILE_ID);
                                }
                                return null;
                            }
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.TILE_AUTOPLAY_PLAY, GUIDef.SETTING_TILE_ID);
                        }
                        else // 220217 InRef 이벤트가 나가는 시점과 Show가 되는 시점이 달라서 Unknown스테이트일때도 InRef 키가 들어올 수 있음
                        {
                            Singleton.Resolve<ViewController>()?.HandlePartialKey(entryPoint, ShowMode.Partial);
                            KeyRegistrant.GetInstance().RegisterExitKey();
                        }
                        break;
                    // With multiview support, a shown screen gets an orientation update and a
                    // hidden one a Pip show; without it, a shown screen returns null and a hidden
                    // one does nothing.
                    case "multiview_key":
                        if (GUIDef.IsMultiViewSupport)
                        {
                            if (CurrentState.Shown)
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.UPDATE_CSFS_ORIENTATION, false);
                                FSLogger.ErrorC("Done - MultiScreenLauncher");
                            }
                            else
                            {
                                Singleton.Resolve<ViewController>()?.HandlePartialKey(entryPoint, ShowMode.Pip);
                                KeyRegistrant.GetInstance().RegisterExitKey();
                            }
                        }
                        else
                        {
                            if (CurrentState.Shown)
                            {
                                return null;
                            }
                        }
                        break;
                    // Sets partial mode and the partial_menu state directly, without asking the
                    // view controller to show anything.
                    case "settings":
                        CurrentState.CurrentMode = ShowMode.Partial;
                        CurrentState.CurrentShowState = "partial_menu";
                        KeyRegistrant.GetInstance().RegisterExitKey();
                        break;
                    // The state becomes full unless a shown, unfocused partial menu has sentinel
                    // or tile focus; with recent apps ON and no Android TV flag, the state is left
                    // as is.
                    case "smarthub_key":
                        if (GUIDef.ANDROID_TV_FLAG ||
                            CurrentState.ShownWithRecentApp != RecentAppSupportType.ON)
                        {
                            if (CurrentState.Shown && !CurrentState.WindowFocused &&
                            CurrentState.CurrentShowState == "partial_menu" &&
                            (CurrentState.IsFocused(FocusType.SENTINEL) || CurrentState.IsFocused(FocusType.TILE)))
                            {
                                FSLogger.InfoC("Focus to the system. Skip the showstate change.");
                            }
                            else
                            {
                                CurrentState.CurrentShowState = "full";
                            }
                        }
                        // On smarthub_key while shown, focus_to_page equal to "true" moves focus
                        // to the tile area.
                        if (CurrentState.Shown)
                        {
                            string focusToPage = args.control.GetOrDefault("focus_to_page");
                            if (focusToPage == "true")
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.TILE_FOCUST, true);
                            }
                        }
                        break;
                    default:
                        break;
                }

                // CallerAppId comes from __TVCONTEXT_PREV_APP__: a collection gives its first item
                // (null if empty), a single string gives that string, and a missing key falls back
                // to the caller application ID.
                if (extraData != null)
                {
                    if (extraData.IsCollection("__TVCONTEXT_PREV_APP__"))
                    {
                        // Get prev app
                        IEnumerable<string> prevApp0;
                        if (extraData.TryGet("__TVCONTEXT_PREV_APP__", out prevApp0))
                        {
                            args.CallerAppId = prevApp0.FirstOrDefault();
                        }
                        else
                        {
                            args.CallerAppId = e.ReceivedAppControl.CallerApplicationId;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Get throws KeyNotFoundException when the key is absent, which
                            // selects the fallback below.
                            args.CallerAppId = extraData.Get<string>("__TVCONTEXT_PREV_APP__");
                        }
                        catch (KeyNotFoundException)
                        {
                            args.CallerAppId = e.ReceivedAppControl.CallerApplicationId;
                        }
                    }
                }
                // The received app control is attached so the caller can reply to it.
                args.receivedApp = e.ReceivedAppControl;
                return args;
            }
        }

        /// <summary>
        /// Holds the previous non-blank entry point across calls, used only to detect two resume
        /// requests in a row.
        /// </summary>
        private static string beforeInref = "";
        internal static void SetInReference(string str)
        {
            // Blank input changes nothing: neither the code, the previous entry point nor vconf.
            if (string.IsNullOrWhiteSpace(str))
            {
                return;
            }

            FSLogger.DebugC("before:{0} / now:{1}", beforeInref, str);

            // Unlisted values, including the first resume, leave inReference at its previous code;
            // e.g. source_key then resume keeps "srckey".
            switch (str)
            {
                case "booting":
                case "cold_booting":
                    inReference = "astart";
                    break;
                case "smarthub_key":
                    inReference = "shkey";
                    break;
                case "source_key":
                    inReference = "srckey";
                    break;
                case "exit_key":
                    inReference = "exkey";
                    break;
                case "androidmenu_key":
                    inReference = "amkey";
                    break;
                case "settings":
                    inReference = "stbixby";
                    break;
                case "no_sign_popup":
                    inReference = "nosig";
                    break;
            }
            // Checked after the switch, so a second consecutive resume sets "rtkey"; a third also
            // gives "rtkey", since beforeInref stays "resume".
            if (beforeInref == "resume" && str == "resume")
            {
                inReference = "rtkey";
            }
            beforeInref = str;
            // The lambda reads the static inReference when the task runs, not when it is queued,
            // so a later call can change the value written.
            FSParallelThread.Task(o => { Tizen.TV.System.Vconf.SetString("memory/eden/home_entrypoint", inReference); return null; }, null, false, 5000);
        }

        /// <summary>
        /// Overwritten by every received request, including ones that return null.
        /// </summary>
        public static string CallerApplicationId { get; private set; } = null;
        /// <summary>
        /// Starts as "shkey" and is only replaced by known entry points or a repeated resume.
        /// </summary>
        private static string inReference = "shkey";
        /// <summary>
        /// Created on the first boost request and reused by every later one.
        /// </summary>
        private static Tizen.TV.System.Boost.Boost boost = null;

        public static void BoostRequestByAppControl()
        {
            try
            {
                // Any exception from creating the Boost or from the request is logged and
                // swallowed, so item click handling goes on without the boost.
                if (boost == null)
                {
                    boost = new Tizen.TV.System.Boost.Boost();
                }

                // The Process object is disposed after its ID is read.
                using (var p = global::System.Diagnostics.Process.GetCurrentProcess())
                {
                    var pid = p.Id;
                    FSLogger.InfoC("Request boosting for Pid({0})", pid);
                    var boostingInfo = new BoostCsfsInfo()
                    {
                        parent = new BoostFrameworkInfo()
                        {
                            frameworkType = BoostTypeFramework.CSFS
                        },
                        csfsEvent = BoostCsfsEvent.KEY_HOTKEY,
                        boostingTimeMs = 0
                    };

                    // Because the parameter is out, the callee assigns boostingInfo, and the
                    // values set just above are not passed in.
                    boost.BoostRequestByPid(pid, out boostingInfo);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, nameof(BoostRequestByAppControl));
            }
        }
    }

    /// <summary>
    /// dll을 객체접근하기 위한 Wrapper 클래스 구현부(visblity--)
    /// </summary>
    internal class DllProxy
    {
        private object wrappedObject;
        /// <summary>
        /// Maps a method name to one MethodInfo of the wrapped object's type, filled once in the
        /// constructor.
        /// </summary>
        private Dictionary<string, global::System.Reflection.MethodInfo> methods = new Dictionary<string, global::System.Reflection.MethodInfo>();

        /// <summary>
        /// Indexes the wrapped object's public methods by name for reflective calls. Of overloaded
        /// names only the first listed is kept.
        /// </summary>
        public DllProxy(object wrappedObject)
        {
            // A null object is rejected at once, since every reflective call needs an instance.
            if (wrappedObject == null)
            {
                throw new Exception("Can't make proxy to null object");
            }
            this.wrappedObject = wrappedObject;
            // GetMethods returns public methods, inherited ones included, and TryAdd keeps the
            // first method seen for each name.
            foreach (var m in wrappedObject.GetType().GetMethods())
            {
                methods.TryAdd(m.Name, m);
            }
        }

        /// <summary>
        /// Throws with the type name when no method of that name was indexed; Call does no such
        /// check itself.
        /// </summary>
        protected void AssertMethodExists(string name)
        {
            if (!methods.ContainsKey(name))
            {
                throw new Exception("Method " + name + " does not exist in object of type " + wrappedObject.GetType().FullName);
            }
        }

        protected object Call(String name, params object[] args)
        {
            // The argument count and types must match the indexed overload; Invoke rethrows
            // exceptions from the target wrapped in TargetInvocationException.
            return methods[name].Invoke(wrappedObject, args);
        }
    }
}
