/*
 * Defines the event argument classes and the Json.NET shapes for virtual screen messages. These
 * cover window resizes, a result code with previous and current state strings, per-screen app
 * stacks, alpha changes, show-request replies, delayed shows and default-screen conflicts.
 * JsonProperty attributes map each JSON key onto a field. Wrapper classes hold the single
 * top-level key, and the EventArgs classes carry the parsed objects to handlers.
 */
using System;
using Newtonsoft.Json;

namespace Tizen.TV.ScreenOnScreen.VirtualScreen.Events
{
    public class WindowResizeEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor's w and h are stored in width and height.
        /// </summary>
        public int vsid;
        public int pid;
        public int resid;
        public int width;
        public int height;

        public WindowResizeEventArgs(int vsid, int pid, int resid, int w, int h)
        {
            this.vsid = vsid;
            this.pid = pid;
            this.resid = resid;
            this.width = w;
            this.height = h;
        }
    }

    public class WCEventArgs : EventArgs
    {
        public int CbResult;
        public string PrevState;
        public string CurState;
        /// <summary>
        /// Userdata is carried through as an opaque pointer; nothing here reads it.
        /// </summary>
        public IntPtr Userdata;

        public WCEventArgs(int result, string prev, string cur, IntPtr data)
        {
            CbResult = result;
            PrevState = prev;
            CurState = cur;
            Userdata = data;
        }
    }

    /// <summary>
    /// A wrapper's inner field stays null when its top-level key is missing from the JSON, and its
    /// ToString then throws.
    /// </summary>
    public class ShowRequestReplyJson
    {
        [JsonProperty("showRequestReply")]
        public ShowRequestReply json;

        public override string ToString()
        {
            return json.ToString();
        }
    }

    /// <summary>
    /// One window in a virtual screen's stack. Numeric fields stay 0 and androidAppID stays empty
    /// when their keys are absent.
    /// </summary>
    public class StackInfo
    {
        [JsonProperty("pid")]
        public int pid = 0;

        [JsonProperty("res_id")]
        public int res_id = 0;

        [JsonProperty("depth")]
        public int depth = 0;

        [JsonProperty("width")]
        public int width = 0;

        [JsonProperty("height")]
        public int height = 0;

        [JsonProperty("app_type")]
        public AppType appType;

        [JsonProperty("android_appid")]
        public string androidAppID = string.Empty;

        public override string ToString()
        {
            return $"pid:[{pid}], resid:[{res_id}] depth:[{depth}] width:[{width}] height:[{height}] appType:[{appType}] androidAppID:[{androidAppID}]";
        }
    }

    public class ClientList
    {
        [JsonProperty("virtualScreenId")]
        public int vsid;

        /// <summary>
        /// infoList stays null when virtualScreenStackInfo is absent. List's ToString prints the
        /// list's type name, not its entries.
        /// </summary>
        [JsonProperty("virtualScreenStackInfo")]
        public global::System.Collections.Generic.List<StackInfo> infoList = null;

        public override string ToString()
        {
            return $"vsid:{vsid}, stackInfo:{infoList.ToString()}";
        }
    }

    public class AppCountJson
    {
        [JsonProperty("clientList")]
        public ClientList clientlist;

        public override string ToString()
        {
            return "[clientlist:" + clientlist.ToString() + "]";
        }
    }

    public class AlphaChangeJson
    {
        [JsonProperty("alphaChange")]
        public AlphaStackInfo stackInfo;

        public override string ToString()
        {
            return "[stackInfo: " + stackInfo.ToString() + "]";
        }
    }

    public class AlphaStackInfo
    {
        [JsonProperty("virtual_screen_id")]
        public int vsid;

        [JsonProperty("pid")]
        public int pid;

        [JsonProperty("res_id")]
        public int res_id;

        [JsonProperty("depth")]
        public int depth;

        /// <summary>
        /// visible is kept as the raw JSON string, not converted to a bool.
        /// </summary>
        [JsonProperty("visible")]
        public string visible;

        public override string ToString()
        {
            return $"vsid:[{vsid}], pid:[{pid}], resid:[{res_id}] depth:[{depth}] visible:[{visible}]";
        }
    }

    public class ShowRequestReply
    {
        [JsonProperty("res_id")]
        public int res_id;

        [JsonProperty("pid")]
        public int pid;

        [JsonProperty("error")]
        public int error;

        public override string ToString()
        {
            return $"[res_id:{res_id}, pid:{pid} error:{ error}]";
        }
    }

    public class ShowDelayJson
    {
        [JsonProperty("newClientData")]
        public ClientData newclientdata;

        public override string ToString()
        {
            return newclientdata.ToString();
        }
    }

    /// <summary>
    /// Describes one client in a delayed show: its screen, process, resource, depth, app type and
    /// timeout. The extra key is kept as an unparsed string.
    /// </summary>
    public class ClientData
    {
        [JsonProperty("virtual_screen_id")]
        public int virtualscreenID;

        [JsonProperty("pid")]
        public int processID;

        [JsonProperty("res_id")]
        public int resID;

        [JsonProperty("depth")]
        public int windowDepth;

        [JsonProperty("app_type")]
        public AppType appType;

        [JsonProperty("timeout")]
        public int showDelayTimeout;

        [JsonProperty("extra")]
        public string extradata;

        [JsonProperty("android_appid")]
        public string androidAppID = string.Empty;

        public override string ToString()
        {
            return $"[vsID:{virtualscreenID},processID:{processID},resID:{resID},depth:{windowDepth},apptype:{appType},show_delay:{showDelayTimeout},extra:{extradata},androidAppID:{androidAppID}]";
        }
    }

    public class DefaultVSConflictJson
    {
        [JsonProperty("defaultVirtualScreenConflict")]
        public DefaultVSConflictData vsConflictData;

        public override string ToString()
        {
            return $"[DefaultVSConflictData:" + vsConflictData.ToString() + "]";
        }
    }

    public class DefaultVSConflictData
    {
        [JsonProperty("pid")]
        public int processID;

        public override string ToString()
        {
            return $"[processID:{processID}";
        }
    }

    public class AppCntEventArgs : EventArgs
    {
        public AppCountJson json;

        public AppCntEventArgs(AppCountJson json)
        {
            this.json = json;
        }
    }

    public class AlphaChangeEventArg: EventArgs
    {
        public AlphaChangeJson json;

        public AlphaChangeEventArg(AlphaChangeJson json)
        {
            this.json = json;
        }
    }

    /// <summary>
    /// Carries exactly one of two payloads, delayed-show data or a show-request reply. Each
    /// constructor sets one and leaves the other null, so a handler can tell the kind by which one
    /// is non-null.
    /// </summary>
    public class AppShowEventArgs : EventArgs
    {
        public ShowDelayJson showdelayjson;
        public ShowRequestReplyJson replyjson;

        public AppShowEventArgs(ShowDelayJson json)
        {
            showdelayjson = json;
            replyjson = null;
        }

        public AppShowEventArgs(ShowRequestReplyJson json)
        {
            replyjson = json;
            showdelayjson = null;
        }
    }
  
    public class DefaultVSConflictEventArgs : EventArgs
    {
        public DefaultVSConflictJson json;

        public DefaultVSConflictEventArgs(DefaultVSConflictJson json)
        {
            this.json = json;
        }
    }
}
