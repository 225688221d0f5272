/*
 * Wraps the "CSF" module of a service reached through WebsocketConnection. Each public method
 * builds a CommandObject with module "CSF", a function name and sometimes stParam as "input",
 * sends it blocking or non-blocking, and turns the reply text into JsonData, an int or a bool.
 * Replies that come later all arrive through one websocket callback, CsfCallback. It finds a
 * handler in the static CsfCBList by the reply's "req" name and passes it the "rsp" part. The
 * request methods store their handlers under the same name as the function they send. A static
 * flag makes registration happen once, together with the Init command when init runs first, until
 * Destroy clears the handlers and resets the flag.
 */
namespace Tizen.TV.Service.Seal
{
    using LitJson;
    using System;
    using global::System.Collections.Generic;

    /// <summary>
    /// Every member is static or const, so an instance carries no state; all callers share one
    /// handler table and one registration flag.
    /// </summary>
    public class SealCsf
    {
        /// <summary>
        /// Storage-type ids: 0 for none, then 100 through 118, with CSF_EX_MAX_ID at 119, one past
        /// the last. This class declares them but never reads them.
        /// </summary>
        public const int CSF_EX_NONE_ID = 0;
        public const int CSF_EX_PVRUSB_ID = 100;
        public const int CSF_EX_HDD_ID = 101;
        public const int CSF_EX_USB_ID = 102;
        public const int CSF_EX_PTP_ID = 103;
        public const int CSF_EX_DLNA_ID = 104;
        public const int CSF_EX_SCONNECT_ID = 105;
        public const int CSF_EX_ODD_ID = 106;
        public const int CSF_EX_ODD_CDDA_ID = 107;
        public const int CSF_EX_ODD_VCD_ID = 108;
        public const int CSF_EX_ODD_DVD_VIDEO_ID = 109;
        public const int CSF_EX_ODD_BDROM_ID = 110;
        public const int CSF_EX_ODD_BDRE_ID = 111;
        public const int CSF_EX_ODD_DATA_ID = 112;
        public const int CSF_EX_IPOD_ID = 113;
        public const int CSF_EX_PICASA_ID = 114;
        public const int CSF_EX_FACEBOOK_ID = 115;
        public const int CSF_EX_FAMILYSTORY_ID = 116;
        public const int CSF_EX_CLOUDSTORAGE_ID = 117;
        public const int CSF_EX_NDRIVE_ID = 118;
        public const int CSF_EX_MAX_ID = 119;
        //Event ID
        public const int CSF_EVENT_REQUEST_LIST_SUCCESS = 0;
        public const int CSF_EVENT_REQUEST_LIST_FAIL = 1;
        public const int CSF_EVENT_REQUEST_DETAIL_SUCCESS = 2;
        public const int CSF_EVENT_REQUEST_DETAIL_FAIL = 3;
        public const int CSF_EVENT_ACT_SUCCESS = 4;
        public const int CSF_EVENT_ACT_FAIL = 5;
        public const int CSF_EVENT_DISCONNECT_SUCCESS = 6;
        public const int CSF_EVENT_DISCONNECT_FAIL = 7;
        public const int CSF_EVENT_REQUEST_LIST_EMPTY = 8;
        public const int CSF_EVENT_REQUEST_DETAIL_EMPTY = 9;
        public const int CSF_EVENT_ACT_PROGRESS_UPDATE = 10;
        public const int CSF_EVENT_SHARE_DONE = 11;
        public const int CSF_EVENT_SHARE_COMPLETE = 12;
        public const int CSF_EVENT_SHARE_FAIL = 13;
        public const int CSF_EVENT_SHARE_SOURCE_DEVICE_DISCONNECT = 14;
        public const int CSF_EVENT_SHARE_DEST_DEVICE_DISCONNECT = 15;
        public const int CSF_EVENT_SHARE_PVR_IS_RECORDING = 16;
        public const int CSF_EVENT_SHARE_ONE_FILE_FINISHED = 17;
        public const int CSF_EVENT_SHARE_ALL_FILE_FINISHED = 18;
        public const int CSF_EVENT_SHARE_FILE_UPDATE = 19;
        public const int CSF_EVENT_RA_DEVICE_CONNECTED = 20;
        public const int CSF_EVENT_RA_DEVICE_DISCONNECTED = 21;
        public const int CSF_EVENT_DLNA_DEVICE_CONNECTED = 22;
        public const int CSF_EVENT_DLNA_DEVICE_DISCONNECTED = 23;
        public const int CSF_EVENT_DLNA_GET_DEVICE_FINISHED = 24;
        public const int CSF_EVENT_RA_DEVICE_DISCONNECTED_ALL = 25;
        public const int CSF_EVENT_REQUEST_META_SUCCESS = 26;
        public const int CSF_EVENT_REQUEST_META_FAILED = 27;
        public const int CSF_EVENT_REQUEST_META_LATEST = 28;
        /// <summary>
        /// The event ids run from 0 through 29 with no gaps. The thumbnail ids below start at 100,
        /// so the two event ranges cannot overlap.
        /// </summary>
        public const int CSF_EVENT_REQUEST_ITEM_NOT_EXIST = 29;
        //For Thumbnail
        public const int CSF_EVENT_THUMBNAIL_FINISHED = 100;
        /// <summary>
        /// The thumbnail ids 100 to 102 use the same numbers as CSF_EX_PVRUSB_ID to CSF_EX_USB_ID.
        /// A bare number such as 101 can mean either one, and only where the value came from tells
        /// which.
        /// </summary>
        public const int CSF_EVENT_THUMBNAIL_FAIL = 101;
        public const int CSF_EVENT_THUMBNAIL_UNKNOW = 102;
        /// <summary>
        /// Page-style ids run from 0 through 13, with PAGE_STYLE_MAX at 14, one past the last. This
        /// class never reads them, and every method forwards its input string as is, so nothing
        /// here checks a style against this range.
        /// </summary>
        public const int PAGE_STYLE_NONE = 0;
        public const int PAGE_STYLE_ALL_GROUPS = 1;
        public const int PAGE_STYLE_ALL_ITEMS = 2;
        public const int PAGE_STYLE_ALL_ITEMS_NOUPFOLDER = 3;
        public const int PAGE_STYLE_ITEMS_IN_GROUP = 4;
        public const int PAGE_STYLE_ALL = 5;
        public const int PAGE_STYLE_ONE_GROUP_ITS_ITEMS = 6;
        public const int PAGE_STYLE_SEARCH_ITEMS = 7;

        //if you only want to scan music,use this style,1st time is for music 2nd time is for video
        public const int PAGE_STYLE_ALL_ITEMS_WITH_PLAYLIST = 8;
        //if you only want to scan music,use this style,1st time is for music 2nd time is for video
        public const int PAGE_STYLE_ALL_ITEMS_NOUPFOLDER_WITH_PLAYLIST = 9;
        //if you only want to scan music,use this style,1st time is for music 2nd time is for video
        public const int PAGE_STYLE_ITEMS_IN_GROUP_WITH_PLAYLIST = 10;
        //if you only want to scan music,use this style,1st time is for music 2nd time is for video
        public const int PAGE_STYLE_ALL_GROUPS_WITH_PLAYLIST = 11;
        //if you only want to scan music,use this style,1st time is for music 2nd time is for video
        //keep ONE moic playlist in root forder even if there is no any music file.
        public const int PAGE_STYLE_ALL_PLAYLISTS = 12;

        //fetch all music and videos by one shot(two times)
        //notice: the return data will be music group + music folder + music file + video group + video folder + video file
        public const int PAGE_STYLE_ALL_GROUPS_AND_ITEMS = 13;

        public const int PAGE_STYLE_MAX = 14;

        /// <summary>
        /// Shared by init, initForApps and Destroy. Once it is true, neither init method registers
        /// CsfCallback again or sends Init. Only Destroy sets it back to false.
        /// </summary>
        private static bool bRegistered = false;
        /// <summary>
        /// Maps a request name to the handler for replies whose "req" field carries that name. It
        /// holds at most one handler per name, so a newer registration replaces the older one for
        /// every pending request under that name. Destroy empties it, and the three Unset methods
        /// each remove one entry.
        /// </summary>
        private static Dictionary<string, CallbackDelegate> CsfCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// csf相关函数
        /// </summary>
        /// <param name="InValue"></param>
        public delegate void CallbackDelegate(JsonData InValue);

        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <returns></returns>
        public static void init()
        {
            // On the first call this registers CsfCallback under "CsfCallback", then sends the CSF
            // Init command and waits for the reply, which is only logged. If initForApps ran
            // first, the flag is already set, and no Init goes out until Destroy resets it. For
            // example, calling GetStorages and then CsfGetUsbList gives one registration and no
            // Init. Calling them in the other order gives one registration and one Init.
            if (bRegistered == false)
            {
                SealLogger.D("SealCsf - register callback!\n");

                WebsocketConnection.SetCallback("CsfCallback", CsfCallback);
                // The flag is raised before the Init command is sent, so a failed or empty Init
                // reply still counts as initialized and is not retried on the next call.
                bRegistered = true;
                string stRet;

                CommandObject Command = new CommandObject();
                Command.SetModule("CSF");
                Command.SetFunction("Init");

                stRet = WebsocketConnection.SendSync(Command.GetCommand());
                SealLogger.D("SealCsf init result =" + stRet);
            }
        }
        /// <summary>
        /// Registers the websocket callback the same way init does, but sends no Init command.
        /// GetStorages, and the USB set and unset methods when bApps is true, use this path.
        /// </summary>
        private static void initForApps()
        {
            if (bRegistered == false)
            {
                SealLogger.D("SealCsf - register callback!\n");

                WebsocketConnection.SetCallback("CsfCallback", CsfCallback);
                bRegistered = true;
            }
        }
        /// <summary>
        /// This is the single entry point for replies that WebsocketConnection delivers under
        /// "CsfCallback". It reads the request name from "req" and hands only the "rsp" part to the
        /// handler stored under exactly that name. A reply with no matching handler is logged and
        /// dropped. The method returns an empty string in every case.
        /// </summary>
        private static string CsfCallback(JsonData RetValue)
        {
            string stReq = RetValue["req"].ToString();
            SealLogger.D("SealCsf - CsfCallback req = " + stReq);

            // Both checks are needed because the table can hold a null entry: the Set methods
            // store whatever delegate they are given, null included.
            if (CsfCBList.ContainsKey(stReq) && (CsfCBList[stReq] != null))
            {
                JsonData data;
                data = RetValue["rsp"];
                // The handler runs inside this method. The END log line is written only after the
                // handler returns, and an exception thrown by the handler leaves CsfCallback
                // without that line.
                CsfCBList[stReq](data);

                SealLogger.D("SealCsf - CsfCBList[req] END");
            }
            return "";
        }
        /// <summary>
        /// Stores a handler under any name and replaces one already there. Unlike the public Set
        /// methods, it neither sends a command nor calls init, so the handler fires only after some
        /// other call has registered CsfCallback.
        /// </summary>
        private static void AddEventListener(string eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealCsf - AddEventListener eventType = " + eventType);

            if (CsfCBList.ContainsKey(eventType))
                CsfCBList.Remove(eventType);

            CsfCBList[eventType] = cb;
        }

        /// <summary>
        /// 销毁函数
        /// </summary>
        /// <returns></returns>
        public static bool Destroy()
        {
            SealLogger.D("SealCsf - Destroy,remove all the callback event！");

            // The handlers are cleared before the Destroy command is sent, so any reply that
            // CsfCallback dispatches from this point on finds an empty table and is dropped.
            CsfCBList.Clear();

            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("Destroy");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());
            SealLogger.D("SealCsf Destroy result =" + stRet);
            // The flag is reset after the send. The next init or initForApps then registers
            // CsfCallback again, and the next init also sends a fresh Init. Destroy does not call
            // init itself, so calling it first sends Destroy without any earlier registration.
            bRegistered = false;
            // CommonFunc.ParseToBool turns the reply text into the result. The table and the flag
            // have already been reset, whatever this returns.
            return CommonFunc.ParseToBool(stRet);
        }

        /// <summary>
        /// 获取设备列表
        /// </summary>
        /// <returns></returns>
        public static JsonData GetStorages()
        {
            // Uses initForApps, so making this the first call registers the callback without ever
            // sending Init. See init for how that affects later calls.
            initForApps();

            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("getStorages");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());
            SealLogger.D("SealCsf GetStorages result =" + stRet);
            // BConnect sends this same getStorages command, but it parses the reply with
            // JsonHelper and reduces it to a bool.
            return CommonFunc.ParseToJson(stRet);
        }
        /// <summary>
        /// usb相关操作
        /// </summary>

        public static int CsfSetUsbCallback(CallbackDelegate cb, bool bApps)
        {
            // The handler is stored before either branch runs, so it is in the table before the
            // command goes out. Its key matches the function name sent, which is how CsfCallback
            // finds it.
            if (CsfCBList.ContainsKey("csfSetUsbCallback"))
                CsfCBList.Remove("csfSetUsbCallback");

            CsfCBList["csfSetUsbCallback"] = cb;

            // bApps selects both the setup and the transport. When it is true, the method uses
            // initForApps, sends without waiting, ignores any reply and returns 0 at once. When it
            // is false, it uses init, waits for the reply and returns it parsed by
            // CommonFunc.ParseToInt. A 0 from the true branch therefore says nothing about the
            // service's answer.
            if (bApps == true)
            {
                initForApps();
                CommandObject Command = new CommandObject();
                Command.SetModule("CSF");
                Command.SetFunction("csfSetUsbCallback");
                WebsocketConnection.SendAsync(Command.GetCommand(), null);

                SealLogger.D("SealCsf CsfSetUsbCallback end");

                return 0;
            }
            else
            {
                init();
                CommandObject Command = new CommandObject();
                Command.SetModule("CSF");
                Command.SetFunction("csfSetUsbCallback");
                string stRet = WebsocketConnection.SendSync(Command.GetCommand());

                SealLogger.D("SealCsf CsfSetUsbCallback result =" + stRet);
                return CommonFunc.ParseToInt(stRet);
            }
        }

        /// <summary>
        /// Stores cb under csfSetUsbCallback like CsfSetUsbCallback and always runs init. It then
        /// passes AsyncCallback to SendAsync, where the other non-blocking senders pass null. The
        /// return value is always 0.
        /// </summary>
        public static int CsfSetUsbCallbackAsync(CallbackDelegate cb, bool bApps, WebsocketConnection.ReceiveDelegate AsyncCallback)
        {
            if (CsfCBList.ContainsKey("csfSetUsbCallback"))
                CsfCBList.Remove("csfSetUsbCallback");

            CsfCBList["csfSetUsbCallback"] = cb;

            init();
            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfSetUsbCallback");
            WebsocketConnection.SendAsync(Command.GetCommand(), AsyncCallback);
            return 0;
        }

        /// <summary>
        /// 取消Usb的回调
        /// </summary>
        /// <param name="bApps"></param>
        /// <returns></returns>
        public static int CsfUnsetUsbCallback(bool bApps)
        {
            // The setup follows bApps as in CsfSetUsbCallback, but the send below is blocking
            // whichever branch ran.
            if (bApps == true)
            {
                initForApps();
            }
            else
            {
                init();
            }

            // The local handler is dropped before the service is told, so CsfCallback drops any
            // csfSetUsbCallback reply it dispatches after this point.
            if (CsfCBList.ContainsKey("csfSetUsbCallback"))
                CsfCBList.Remove("csfSetUsbCallback");

            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfUnsetUsbCallback");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());
            SealLogger.D("SealCsf csfUnsetUsbCallback result =" + stRet);

            return CommonFunc.ParseToInt(stRet);
        }

        /// <summary>
        /// 获取当前的usb列表
        /// </summary>
        /// <returns></returns>
        public static JsonData CsfGetUsbList()
        {
            // Unlike CsfGetBDList and CsfGetPtpList, this passes the reply straight to
            // CommonFunc.ParseToJson, with no special case for a failure string.
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetUsbList");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());
            SealLogger.D("SealCsf CsfGetUsbList result =" + stRet);
            return CommonFunc.ParseToJson(stRet);
        }

        /// <summary>
        /// 是否已连接到设备
        /// </summary>
        /// <returns></returns>
        public static bool BConnect()
        {
            // Uses the same "getStorages" command as GetStorages. It reports a connection when the
            // returned "count" is above 0. A reply without a numeric "count" gives false.
            init();
            JsonData InValue;
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("getStorages");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            int count = 0;
            try
            {
                InValue = JsonHelper.ConvertJsonObject(stRet);
                count = int.Parse(InValue["count"].ToString());
            }
            catch (global::System.Exception)
            {
                count = 0;
            }

            bool btmp;
            // For example, a reply with "count": 2 gives true, while "count": 0 or a negative
            // count gives false.
            if (count > 0)
                btmp = true;
            else
                btmp = false;

            SealLogger.D("SealCsf BConnect result =" + btmp.ToString());
            return btmp;
        }

        /// <summary>
        /// Sends connect without waiting and returns nothing. cb is stored under "connect", and
        /// CsfCallback calls it for replies whose req is that name.
        /// </summary>
        public static void Connect(CallbackDelegate cb)
        {
            init();

            if (CsfCBList.ContainsKey("connect"))
                CsfCBList.Remove("connect");

            CsfCBList["connect"] = cb;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("connect");
            WebsocketConnection.SendAsync(Command.GetCommand(), null);

            SealLogger.D("SealCsf set Connect callback");
        }
        /// <summary>
        /// Follows the same pattern as Connect, under the name "disconnect". It differs from
        /// CsfDisConnect, which sends "csfDisConnect" with an input string, waits for the reply and
        /// does not return it.
        /// </summary>
        public static void Disconnect(CallbackDelegate cb)
        {
            init();

            if (CsfCBList.ContainsKey("disconnect"))
                CsfCBList.Remove("disconnect");

            CsfCBList["disconnect"] = cb;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("disconnect");
            WebsocketConnection.SendAsync(Command.GetCommand(), null);

            SealLogger.D("SealCsf set disconnect callback");
        }
        /// <summary>
        /// 蓝光相关操作
        /// </summary>

        public static void CsfSetBDCallback(CallbackDelegate cb)
        {
            // Here init runs before the handler is stored, the reverse of CsfSetUsbCallback.
            // Either way the handler is in the table before the command goes out.
            init();

            if (CsfCBList.ContainsKey("csfSetBDCallback"))
                CsfCBList.Remove("csfSetBDCallback");

            CsfCBList["csfSetBDCallback"] = cb;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfSetBDCallback");
            WebsocketConnection.SendAsync(Command.GetCommand(), null);

            SealLogger.D("SealCsf set csfSetBDCallback callback");
        }

        public static void CsfUnsetBDCallback()
        {
            // Removes the handler that CsfSetBDCallback stored, then sends the unset without
            // waiting. There is no result to check, and later replies under csfSetBDCallback are
            // dropped by CsfCallback.
            init();

            if (CsfCBList.ContainsKey("csfSetBDCallback"))
                CsfCBList.Remove("csfSetBDCallback");

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfUnsetBDCallback");
            WebsocketConnection.SendAsync(Command.GetCommand(), null);

            SealLogger.D("SealCsf set csfUnsetBDCallback callback");
        }

        public static JsonData CsfGetBDList()
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetBDList");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());
            SealLogger.D("SealCsf CsfGetBDList result =" + stRet);

            // A reply of "-1" or an empty string becomes a new object {"count": 0}, so callers can
            // read count without first testing for failure. Any other text goes to
            // JsonHelper.ConvertJsonObject. For example, "-1" yields count 0, while {"count":1} is
            // returned parsed.
            if (stRet == "-1" || stRet == "")
            {
                JsonData data = new JsonData();

                data["count"] = 0;
                return data;
            }
            else
            {
                return JsonHelper.ConvertJsonObject(stRet);
            }
        }

        /// <summary>
        /// PTP 功能集合
        /// </summary>
        public static JsonData CsfGetPtpList()
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetPtpList");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());
            SealLogger.D("SealCsf csfGetPtpList result =" + stRet);

            // Uses the same fallback as CsfGetBDList, but the failure string tested is "csf_fail"
            // rather than "-1". A "-1" reply here is handed to JsonHelper.ConvertJsonObject as is.
            if (stRet == "csf_fail" || stRet == "")
            {
                JsonData data = new JsonData();

                data["count"] = 0;
                return data;
            }
            else
            {
                return JsonHelper.ConvertJsonObject(stRet);
            }
        }
        /// <summary>
        /// DLNP 功能集合
        /// </summary>
        public static int CsfInitDlnaService(CallbackDelegate cb)
        {
            // Stores cb under csfInitDlnaService before the blocking send. Replies named
            // csfInitDlnaService that CsfCallback dispatches then reach cb, while the direct reply
            // is returned through CommonFunc.ParseToInt.
            init();

            if (CsfCBList.ContainsKey("csfInitDlnaService"))
                CsfCBList.Remove("csfInitDlnaService");

            CsfCBList["csfInitDlnaService"] = cb;

            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfInitDlnaService");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf CsfInitDlnaService ret = " + stRet);
            return CommonFunc.ParseToInt(stRet);
        }

        public static int CsfFinalizeDlnaService()
        {
            // Sends only the finalize command. The csfInitDlnaService handler stays in the table
            // until Destroy runs or a new CsfInitDlnaService call replaces it.
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfFinalizeDlnaService");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf CsfInitDlnaService ret = " + stRet);
            return CommonFunc.ParseToInt(stRet);
        }

        /// <summary>
        /// Follows the same pattern as CsfSetBDCallback, under the name csfSetDlnaCallback: init,
        /// store the handler, then send without waiting.
        /// </summary>
        public static void CsfSetDlnaCallback(CallbackDelegate cb)
        {
            init();

            if (CsfCBList.ContainsKey("csfSetDlnaCallback"))
                CsfCBList.Remove("csfSetDlnaCallback");

            CsfCBList["csfSetDlnaCallback"] = cb;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfSetDlnaCallback");
            WebsocketConnection.SendAsync(Command.GetCommand(), null);

            SealLogger.D("SealCsf set csfSetDlnaCallback end");
        }

        public static void CsfUnSetDlnaCallback()
        {
            init();

            // Removes the csfSetDlnaCallback key, the one CsfSetDlnaCallback stores, while the
            // command sent below is named csfUnSetDlnaCallback.
            if (CsfCBList.ContainsKey("csfSetDlnaCallback"))
                CsfCBList.Remove("csfSetDlnaCallback");
            CommandObject Command = new CommandObject();

            Command.SetModule("CSF");
            Command.SetFunction("csfUnSetDlnaCallback");
            WebsocketConnection.SendAsync(Command.GetCommand(), null);

            SealLogger.D("SealCsf set csfUnSetDlnaCallback end");
        }

        public static JsonData CsfGetDlnaList()
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetDlnaList");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());
            SealLogger.D("SealCsf CsfGetDlnaList result =" + stRet);
            // Has no fallback for failure strings. The raw reply goes straight to
            // JsonHelper.ConvertJsonObject.
            return JsonHelper.ConvertJsonObject(stRet);
        }
        /// <summary>
        /// 获取图片缩略图
        /// </summary>
        public static void ThumbnailRequestAsync(CallbackDelegate cb, string stParam)
        {
            // Only one thumbnail handler exists at a time. Replies are matched by name and not by
            // request, so a second call replaces cb for every request still outstanding.
            init();

            if (CsfCBList.ContainsKey("thumbnailRequestAsync"))
                CsfCBList.Remove("thumbnailRequestAsync");

            CsfCBList["thumbnailRequestAsync"] = cb;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("thumbnailRequestAsync");
            // stParam goes out unchanged as the "input" parameter. It is not checked or parsed
            // here, and the same holds for every method below that takes stParam.
            Command.AddParameters("input", stParam);
            WebsocketConnection.SendAsync(Command.GetCommand(), null);

            SealLogger.D("SealCsf thumbnailRequestAsync end");
        }

        /// <summary>
        /// Cancels through a blocking command but leaves the thumbnailRequestAsync handler
        /// registered. It keeps receiving replies under that name.
        /// </summary>
        public static JsonData ThumbnailRequestCancel(string stParam)
        {
            init();

            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("thumbnailRequestCancel");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf thumbnailRequestCancel ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// Same shape as ThumbnailRequestCancel without an input. The thumbnail handler also stays
        /// in place here.
        /// </summary>
        public static JsonData ThumbnailRequestCancelAll()
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("thumbnailRequestCancelAll");

            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf thumbnailRequestCancelAll ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        public static JsonData ThumbnailStopPtpDecodeSync()
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("thumbnailStopPtpDecodeSync");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf thumbnailStopPtpDecodeSync ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// Converts its reply with CommonFunc.ParseToJson, while the neighbouring thumbnail calls
        /// use JsonHelper.ConvertJsonObject.
        /// </summary>
        public static JsonData ThumbnailFlashCacheInit()
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("thumbnailFlashCacheInit");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf thumbnailFlashCacheInit ret = " + stRet);
            return CommonFunc.ParseToJson(stRet);
        }

        /// <summary>
        /// Uses both channels: it returns the immediate blocking reply, parsed, and keeps cb under
        /// csfRequestFolderThumb for the replies CsfCallback routes by that name.
        /// </summary>
        public static JsonData CsfRequestFolderThumb(CallbackDelegate cb, string stParam)
        {
            init();

            if (CsfCBList.ContainsKey("csfRequestFolderThumb"))
                CsfCBList.Remove("csfRequestFolderThumb");

            CsfCBList["csfRequestFolderThumb"] = cb;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfRequestFolderThumb");
            Command.AddParameters("input", stParam);
            string stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf CsfRequestFolderThumb ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// Cancels through a blocking command and leaves the csfRequestFolderThumb handler in the
        /// table.
        /// </summary>
        public static JsonData CsfCancelRequestFolderThumb(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfCancelRequestFolderThumb");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfCancelRequestFolderThumb ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        public static JsonData CsfCancelAllRequestFolderThumb()
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfCancelAllRequestFolderThumb");
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfCancelAllRequestFolderThumb ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// Stores cb under csfRequestList, the same key CsfRequestListForMusic writes, so whichever
        /// of the two ran last receives the replies for both.
        /// </summary>
        public static JsonData CsfRequestList(CallbackDelegate cb, string stParam)
        {
            init();

            if (CsfCBList.ContainsKey("csfRequestList"))
                CsfCBList.Remove("csfRequestList");

            CsfCBList["csfRequestList"] = cb;

            CommandObject ConmmandGetStoragselist = new CommandObject();
            ConmmandGetStoragselist.SetModule("CSF");
            ConmmandGetStoragselist.SetFunction("csfRequestList");
            ConmmandGetStoragselist.AddParameters("input", stParam);
            string stRet;
            stRet = WebsocketConnection.SendSync(ConmmandGetStoragselist.GetCommand());

            SealLogger.D("SealCsf csfRequestList end ret = " + stRet);
            return CommonFunc.ParseToJson(stRet); ;
        }

        public static JsonData CsfRequestListForMusic(CallbackDelegate cb, string stParam)
        {
            init();

            if (CsfCBList.ContainsKey("csfRequestListForMusic"))
                CsfCBList.Remove("csfRequestListForMusic");

            // Stored under "csfRequestList", the request name the replies carry. Registering here
            // replaces a handler set by CsfRequestList.
            CsfCBList["csfRequestList"] = cb;

            // The command and parameter here are the same as in CsfRequestList. The two methods
            // differ only in log text and in the key they remove first.
            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfRequestList");
            Command.AddParameters("input", stParam);
            string stRet;
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf CsfRequestListForMusic end ret = " + stRet);
            return CommonFunc.ParseToJson(stRet);
        }

        /// <summary>
        /// cb stays registered under csfBatchProcess after the blocking reply returns. Neither stop
        /// method below removes it.
        /// </summary>
        public static JsonData CsfBatchProcess(CallbackDelegate cb, string stParam)
        {
            init();

            if (CsfCBList.ContainsKey("csfBatchProcess"))
                CsfCBList.Remove("csfBatchProcess");

            CsfCBList["csfBatchProcess"] = cb;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfBatchProcess");
            Command.AddParameters("input", stParam);
            string stRet;

            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfBatchProcess ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// Most methods from here on share one shape: init, a command with its function name and
        /// stParam as "input", a blocking send, and the reply converted by
        /// JsonHelper.ConvertJsonObject. None of them registers a handler, so each returns only
        /// what the direct reply holds.
        /// </summary>
        public static JsonData CsfSetPageStyle(string stParam)
        {
            SealLogger.D("SealCsf CsfSetPageStyle IN");
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfSetPageStyle");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfSetPageStyle ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// Takes the same input convention as CsfSetNavigation; the two differ only in the function
        /// name sent.
        /// </summary>
        public static JsonData CsfGetNavigation(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetNavigation");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfGetNavigation ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        public static JsonData CsfSetNavigation(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfSetNavigation");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfSetNavigation ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// CsfSelectAll and CsfDeselectAll each send one command. Nothing here tracks what is
        /// selected, so CsfGetSelectState and CsfGetSelectCount always ask the service.
        /// </summary>
        public static JsonData CsfSelectAll(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfSelectAll");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfSelectAll ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }
        public static JsonData CsfDeselectAll(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfDeselectAll");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfDeselectAll ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }
        public static JsonData CsfGetSelectState(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetSelectState");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfGetSelectState ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        public static JsonData CsfGetSelectCount(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetSelectCount");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfGetSelectCount ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// Returns the service's reply rather than any local state. Because no selection is cached
        /// in this class, there is nothing to keep in step after a toggle.
        /// </summary>
        public static JsonData CsfToggleSelect(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfToggleSelect");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfToggleSelect ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// CsfGetGroupCount and CsfGetItemCount return the converted reply object, not an int.
        /// Callers read the count from inside it.
        /// </summary>
        public static JsonData CsfGetGroupCount(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetGroupCount");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfGetGroupCount ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        public static JsonData CsfGetItemCount(string stParam)
        {
            SealLogger.D("SealCsf CsfGetItemCount IN");
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetItemCount");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfGetItemCount ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        public static JsonData CsfGetItem(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetItem");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfGetItem ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// Logs Performance Test markers before init and after the reply is logged. The gap between
        /// them covers init, the round trip and the reply log, but not the JSON conversion on the
        /// return line.
        /// </summary>
        public static JsonData CsfGetItemList(string stParam)
        {
            SealLogger.D("Performance Test: CsfGetItemList IN");
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetItemList");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfGetItemList ret = " + stRet);
            SealLogger.D("Performance Test: CsfGetItemList End");
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// Same as CsfGetItemList except for the function name csfGetItemListV2. The reply goes
        /// through the same converter.
        /// </summary>
        public static JsonData CsfGetItemListV2(string stParam)
        {
            SealLogger.D("Performance Test: CsfGetItemListV2 IN");
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetItemListV2");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfGetItemList ret = " + stRet);
            SealLogger.D("Performance Test: CsfGetItemListV2 End");
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// CsfMoveToIndex and CsfGetPageIndex each make one round trip. No page position is kept on
        /// this side.
        /// </summary>
        public static JsonData CsfMoveToIndex(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfMoveToIndex");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfMoveToIndex ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        public static JsonData CsfGetPageIndex(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetPageIndex");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfGetPageIndex ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        public static JsonData CsfPreparePlayData(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfPreparePlayData");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfPreparePlayData ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// CsfDeSelectGroup and CsfSelectGroup differ only in the function name sent.
        /// </summary>
        public static JsonData CsfDeSelectGroup(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfDeSelectGroup");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfDeSelectGroup ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        public static JsonData CsfSelectGroup(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfSelectGroup");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfSelectGroup ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// Leaves the csfRequestList handler in place. Replies under that name still reach
        /// whichever of CsfRequestList or CsfRequestListForMusic registered last.
        /// </summary>
        public static JsonData CsfCancelRequestList(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfCancelRequestList");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfCancelRequestList ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }
        /// <summary>
        /// Sends without waiting and passes a null reply callback, so nothing reports whether the
        /// stop took effect. The csfBatchProcess handler is left registered.
        /// </summary>
        public static void CsfStopBatchProcess(string stParam)
        {
            init();

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfStopBatchProcess");
            Command.AddParameters("input", stParam);
            WebsocketConnection.SendAsync(Command.GetCommand(), null);

            SealLogger.D("SealCsf CsfStopBatchProcess end");
        }

        /// <summary>
        /// Sends the same function and input as CsfStopBatchProcessV3Sync, but without waiting and
        /// with no result.
        /// </summary>
        public static void CsfStopBatchProcessV3(string stParam)
        {
            init();

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfStopBatchProcessV3");
            Command.AddParameters("input", stParam);
            WebsocketConnection.SendAsync(Command.GetCommand(), null);

            SealLogger.D("SealCsf csfStopBatchProcessV3 end");
        }

        /// <summary>
        /// Blocking form of CsfStopBatchProcessV3. Use it when the reply is needed, since it waits
        /// and returns the reply converted.
        /// </summary>
        public static JsonData CsfStopBatchProcessV3Sync(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfStopBatchProcessV3");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());
            SealLogger.D("SealCsf csfStopBatchProcessV3 ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// Blocks on SendSync like the query methods but does not return the reply, so the caller
        /// learns nothing of the outcome.
        /// </summary>
        public static void CsfDisConnect(string stParam)
        {
            init();

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfDisConnect");
            Command.AddParameters("input", stParam);
            WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfDisConnect end");
        }

        /// <summary>
        /// CsfSetItemValue and CsfGetItemValue pass stParam through unchanged, so the item and
        /// value they refer to are set only by that string.
        /// </summary>
        public static JsonData CsfSetItemValue(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfSetItemValue");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfSetItemValue ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        public static JsonData CsfGetItemValue(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetItemValue");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfGetItemValue ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// One blocking csfGetRatingInfo round trip; the reply object is returned as converted.
        /// </summary>
        public static JsonData CsfGetRatingInfo(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetRatingInfo");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfGetRatingInfo ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }

        /// <summary>
        /// One blocking csfGetStorageId round trip with stParam as input. The id comes back inside
        /// the converted reply object rather than as a plain value.
        /// </summary>
        public static JsonData CsfGetStorageId(string stParam)
        {
            init();
            string stRet;

            CommandObject Command = new CommandObject();
            Command.SetModule("CSF");
            Command.SetFunction("csfGetStorageId");
            Command.AddParameters("input", stParam);
            stRet = WebsocketConnection.SendSync(Command.GetCommand());

            SealLogger.D("SealCsf csfGetStorageId ret = " + stRet);
            return JsonHelper.ConvertJsonObject(stRet);
        }
    }
}
