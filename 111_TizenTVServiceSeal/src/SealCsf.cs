/*
 * Wraps a CSF content-source service reached over a websocket. Each public method builds a
 * CommandObject with module "CSF", a function name and usually one "input" string, then sends it
 * with WebsocketConnection.SendSync and parses the reply, or with SendAsync and returns without
 * one. Methods that take a CallbackDelegate store it in the static CsfCBList under a request name
 * before sending. CsfCallback, registered once, later routes each incoming message to the delegate
 * whose key equals the message's "req". The shared flag bRegistered decides whether "Init" is ever
 * sent, depending on which of init and initForApps runs first, until Destroy resets it.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealCsf
    {
        /// <summary>
        /// Set by the first init or initForApps call and cleared only by Destroy; while it is true
        /// neither method registers the dispatcher again and init skips sending "Init". Example:
        /// GetStorages runs initForApps first, then CsfGetUsbList calls init, finds the flag true,
        /// and "Init" is never sent.
        /// </summary>
        private static bool bRegistered = false;
        /// <summary>
        /// Maps a request name, the same string compared with the "req" field of incoming messages,
        /// to the one delegate for it. Registering again under a key replaces the earlier delegate,
        /// and Destroy empties the whole map. Every caller in the process shares one slot per key.
        /// </summary>
        private static Dictionary<string, CallbackDelegate> CsfCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// Receives only the "rsp" member of a dispatched message, not the envelope that carries
        /// "req".
        /// </summary>
        public delegate void CallbackDelegate(JsonData InValue);

        /*************See csf.h********************/
        public const int CSF_EX_NONE_ID = 0; /**< Unknown content source id, not a registered external source */
        public const int CSF_EX_PVRUSB_ID = 100; /**< content source id about pvr usb */
        public const int CSF_EX_HDD_ID = 101; /**< content source id about internal hdd */
        public const int CSF_EX_USB_ID = 102; /**< content source id about normal usb */
        public const int CSF_EX_PTP_ID = 103; /**< content source id about normal ptp */
        public const int CSF_EX_DLNA_ID = 104; /**< content source id about dlna device */
        public const int CSF_EX_SCONNECT_ID = 105; /**< content source id about scconnect */
        public const int CSF_EX_ODD_ID = 106; /**< content source id about optical storage device */
        public const int CSF_EX_ODD_CDDA_ID = 107; /**< content source id about cdda disc */
        public const int CSF_EX_ODD_VCD_ID = 108; /**< content source id about VCD disc */
        public const int CSF_EX_ODD_DVD_VIDEO_ID = 109; /**< content source id about DVD video disc, also DVD+R,DVD+RW,DVD-R,DVD-RW */
        public const int CSF_EX_ODD_BDROM_ID = 110; /**< content source id about BD disc */
        public const int CSF_EX_ODD_BDRE_ID = 111; /**< content source id about BDRE or BDR disc */
        public const int CSF_EX_ODD_DATA_ID = 112; /**< content source id about DATA disc, now only supported CDDA+DATA(extended with audio cd disc type after optical API updated) */
        public const int CSF_EX_IPOD_ID = 113; /**< content source id about ipod device */
        public const int CSF_EX_PICASA_ID = 114;
        public const int CSF_EX_FACEBOOK_ID = 115;
        public const int CSF_EX_FAMILYSTORY_ID = 116;
        public const int CSF_EX_CLOUDSTORAGE_ID = 117;
        public const int CSF_EX_NDRIVE_ID = 118;
        /// <summary>
        /// External source ids run 100 to 118, 0 means no registered source, and 119 is the bound
        /// one past the last id, so an external id lies in 100 &lt;= id &lt; CSF_EX_MAX_ID.
        /// </summary>
        public const int CSF_EX_MAX_ID = 119; /**< content source id boundary*/


        /// <summary>
        /// Event codes 0 to 29 are contiguous across request, action, share, device and meta
        /// events; thumbnail results start a separate block at 100, so the full set of codes is not
        /// dense.
        /// </summary>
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
        //when data of this item has updated, and client request meta data again, seal will response this event
        public const int CSF_EVENT_REQUEST_META_LATEST = 28;

        public const int CSF_EVENT_REQUEST_ITEM_NOT_EXIST = 29;

        /// <summary>
        /// Thumbnail outcome codes sit in their own block at 100 to 102, apart from the 0 to 29
        /// event codes above.
        /// </summary>
        public const int CSF_EVENT_THUMBNAIL_FINISHED = 100;
        public const int CSF_EVENT_THUMBNAIL_FAIL = 101;
        public const int CSF_EVENT_THUMBNAIL_UNKNOW = 102;

        /// <summary>
        /// Page styles run 0 to 13 with PAGE_STYLE_MAX = 14 as the bound; nothing in this class
        /// checks a value against that range before it is sent.
        /// </summary>
        public const int PAGE_STYLE_NONE = 0;
        public const int PAGE_STYLE_ALL_GROUPS = 1;
        public const int PAGE_STYLE_ALL_ITEMS = 2;
        public const int PAGE_STYLE_ALL_ITEMS_NOUPFOLDER = 3;
        public const int PAGE_STYLE_ITEMS_IN_GROUP = 4;
        public const int PAGE_STYLE_ALL = 5;
        public const int PAGE_STYLE_ONE_GROUP_ITS_ITEMS = 6;
        public const int PAGE_STYLE_SEARCH_ITEMS = 7;
        public const int PAGE_STYLE_ALL_ITEMS_WITH_PLAYLIST = 8;
        public const int PAGE_STYLE_ALL_ITEMS_NOUPFOLDER_WITH_PLAYLIST = 9;
        public const int PAGE_STYLE_ITEMS_IN_GROUP_WITH_PLAYLIST = 10;
        public const int PAGE_STYLE_ALL_GROUPS_WITH_PLAYLIST = 11;
        public const int PAGE_STYLE_ALL_PLAYLISTS = 12;
        public const int PAGE_STYLE_ALL_GROUPS_AND_ITEMS = 13;
        public const int PAGE_STYLE_MAX = 14;

        /// <summary>
        /// Registers CsfCallback and sends the blocking "Init" command, both only while bRegistered
        /// is false; later calls return at once. The flag is set before "Init" goes out and does
        /// not depend on its result, which is only logged, so "Init" is sent again only after
        /// Destroy resets the flag.
        /// </summary>
        public static void init()
        {
            if (!bRegistered)
            {
                SealLogger.E($"SealCsf - register callback!\n");
                WebsocketConnection.SetCallback("CsfCallback", CsfCallback);
                bRegistered = true;


                //excute from other app, have to connect to CSF
                string rlt;
                // The "Init" command carries no "input" parameter and is sent synchronously, so
                // this call blocks until the reply arrives.
                CommandObject cmd = new CommandObject();
                cmd.SetModule("CSF");
                cmd.SetFunction("Init");

                rlt = WebsocketConnection.SendSync(cmd.GetCommand());
                SealLogger.D("SealCsf init result =" + rlt);
            }

        }

        /// <summary>
        /// Registers the dispatcher without sending "Init"; GetStorages, CsfSetUsbCallback with
        /// bApps true and CsfUnsetUsbCallback with bApps true use it. Because it also sets
        /// bRegistered, a later init() call will not send "Init" either.
        /// </summary>
        private static void initForApps()
        {
            if (!bRegistered)
            {
                SealLogger.D("SealCsf - register callback!\n");
                WebsocketConnection.SetCallback("CsfCallback", CsfCallback);
                bRegistered = true;
            }

            //excute from seal inner app, have no need to connect to CSF
        }

        /// <summary>
        /// Dispatcher handed to WebsocketConnection under the name "CsfCallback". It reads the
        /// message's "req" string, and if CsfCBList holds a non-null delegate for exactly that key
        /// it invokes it inline with the "rsp" member; messages for other keys are logged and
        /// dropped. It returns an empty string in every case.
        /// </summary>
        private static string CsfCallback(JsonData RetValue)
        {
            string req = RetValue["req"].ToString();
            SealLogger.E($"SealCsf - CsfCallback req = " + req);

            // The null test is needed because a key can hold null when a caller registers a null
            // delegate; such an entry is skipped instead of invoked.
            if (CsfCBList.ContainsKey(req) && CsfCBList[req] != null)
            {
                // Example: a message {"req":"csfRequestList","rsp":{...}} reaches the delegate
                // stored under "csfRequestList" with only the {...} object.
                JsonData data = RetValue["rsp"];

                CsfCBList[req](data);
                SealLogger.D($"SealCsf - CsfCBList[req] END");
            }

            return "";
        }


        /// <summary>
        /// Same replace-by-key registration that the public methods do inline, but it sends no
        /// command; after it runs the key holds exactly the given delegate.
        /// </summary>
        private static void AddEventListener(string eventType, CallbackDelegate cb)
        {
            SealLogger.D($"SealCsf - AddEventListener eventType = " + eventType);

            if (CsfCBList.ContainsKey(eventType))
            {
                CsfCBList.Remove(eventType);
            }

            CsfCBList[eventType] = cb;
        }
        /**
        *  Destroy the csf service.
        * This function should be called when the application end.
        **/
        public static bool Destroy()
        {
            //remove all the callback
            SealLogger.D($"SealCsf - Destroy,remove all the callback event£¡");
            // Clears every delegate before sending "Destroy", so any message dispatched from this
            // point finds no handler and is dropped. Resetting bRegistered afterwards makes the
            // next method that calls init register the dispatcher and send "Init" again.
            CsfCBList.Clear();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("Destroy");

            // Destroy does not call init(), so it sends "Destroy" even when nothing was registered
            // or "Init" was never sent; the reply goes through CommonFunc.ParseToBool.
            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.E($"SealCsf Destroy result =" + rlt);

            bRegistered = false;

            return CommonFunc.ParseToBool(rlt); ;
        }

        public static JsonData GetStorages()
        {
            // Uses initForApps, so calling this first registers the dispatcher without "Init" and
            // also keeps any later init() from sending it. It sends the same "getStorages" command
            // as BConnect but returns the parsed reply instead of a count test.
            initForApps();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("getStorages");

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf GetStorages result =" + rlt);

            return CommonFunc.ParseToJson(rlt);
        }

        /**
        * Register usb connect callback to csf, will be notified when usb attach or detach event. 
        *
        * @para[in]  cb  usb connect callback delegate
        **/
        public static int CsfSetUsbCallback(CallbackDelegate cb, bool bApps)
        {
            // Stores cb under "csfSetUsbCallback" before anything is sent, so a notification
            // arriving right after the command already finds it. With bApps true the command goes
            // out asynchronously after initForApps and 0 comes back without waiting; with bApps
            // false init() runs, the call blocks and the reply is converted with
            // CommonFunc.ParseToInt.
            if (CsfCBList.ContainsKey("csfSetUsbCallback"))
            {
                CsfCBList.Remove("csfSetUsbCallback");
            }

            //add callback to list
            CsfCBList["csfSetUsbCallback"] = cb;

            if (bApps)
            {
                initForApps();

                //excute from seal
                CommandObject cmd = new CommandObject();
                cmd.SetModule("CSF");
                cmd.SetFunction("csfSetUsbCallback");

                //call async
                WebsocketConnection.SendAsync(cmd.GetCommand(), null);
                SealLogger.D($"SealCsf CsfSetUsbCallback end");

                //async mode,don't care the result
                return 0;
            }
            else
            {
                init();

                //excute from other app
                CommandObject cmd = new CommandObject();
                cmd.SetModule("CSF");
                cmd.SetFunction("csfSetUsbCallback");

                //sync mode,need to care the result
                string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
                SealLogger.D($"SealCsf CsfSetUsbCallback result =" + rlt);

                return CommonFunc.ParseToInt(rlt);
            }

        }

        public static int CsfSetUsbCallbackAsync(CallbackDelegate cb, bool bApps, WebsocketConnection.ReceiveDelegate AsyncCallback)
        {
            // Registers cb under the same "csfSetUsbCallback" key as CsfSetUsbCallback and calls
            // init(), but the direct reply goes to AsyncCallback and 0 is returned at once. Both
            // methods share that key, so the latest call of either one owns USB notifications.
            if (CsfCBList.ContainsKey("csfSetUsbCallback"))
            {
                CsfCBList.Remove("csfSetUsbCallback");
            }

            //add callback to list
            CsfCBList["csfSetUsbCallback"] = cb;

            init();

            //excute from other app
            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfSetUsbCallback");

            //async mode, the result goes to AsyncCallback
            WebsocketConnection.SendAsync(cmd.GetCommand(), AsyncCallback);

            return 0;
        }

        /**
        * Unregister usb connect callback to csf.
        **/
        public static int CsfUnsetUsbCallback(bool bApps)
        {
            // bApps only picks which init runs; both paths remove the local delegate and send
            // "csfUnsetUsbCallback" synchronously, returning the reply through
            // CommonFunc.ParseToInt.
            if (bApps)
            {
                initForApps();
            }
            else
            {
                init();
            }

            // The local entry goes before the service is told, so a USB message dispatched during
            // the blocking send is already dropped.
            if (CsfCBList.ContainsKey("csfSetUsbCallback"))
            {
                CsfCBList.Remove("csfSetUsbCallback");
            }

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfUnsetUsbCallback");

            //call sync
            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfUnsetUsbCallback result =" + rlt);

            return CommonFunc.ParseToInt(rlt);
        }

        public static JsonData CsfGetUsbList()
        {
            // Uses init(), unlike GetStorages, and returns whatever CommonFunc.ParseToJson makes
            // of the reply, with no mapping of failure strings.
            init();

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetUsbList");

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf CsfGetUsbList result =" + rlt);

            return CommonFunc.ParseToJson(rlt);
        }

        /// <summary>
        /// Reports true only when getStorages returns a "count" greater than 0. A missing "count"
        /// or a non-numeric value gives false.
        /// </summary>
        public static bool BConnect()
        {
            // Sends the same "getStorages" command as GetStorages but through init(), so it may
            // send "Init" first.
            init();

            //Use getstorage to check all connect devices
            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("getStorages");

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            // count starts at 0 and is set back to 0 for any exception thrown while converting the
            // reply or parsing "count", so such failures end in false here rather than
            // propagating. Example: a reply {"count":3} sets count to 3 and returns true;
            // {"count":0} or a negative count returns false.
            int count = 0;
            try
            {
                JsonData jsonResp = JsonHelper.ConvertJsonObject(rlt);
                count = int.Parse(jsonResp["count"].ToString());
            }
            catch (Exception)
            {
                count = 0;
            }

            bool ret;

            if (count > 0)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }

            SealLogger.D($"SealCsf BConnect result =" + ret.ToString());

            return ret;
        }

        public static void Connect(CallbackDelegate cb)
        {
            // Registers cb under "connect" and sends "connect" asynchronously with no reply
            // handler, so the direct reply is not seen here; cb runs only when a message whose
            // "req" is "connect" passes through CsfCallback.
            init();

            if (CsfCBList.ContainsKey("connect"))
            {
                CsfCBList.Remove("connect");
            }

            //add callback to list
            CsfCBList["connect"] = cb;

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("connect");

            //need to call async
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D($"SealCsf set Connect callback");
        }


        public static void Disconnect(CallbackDelegate cb)
        {
            // Mirrors Connect under the key "disconnect". It is a different command from
            // CsfDisConnect, which takes an input string, blocks, and keeps no delegate.
            init();

            if (CsfCBList.ContainsKey("disconnect"))
            {
                CsfCBList.Remove("disconnect");
            }

            //add callback
            CsfCBList["disconnect"] = cb;

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("disconnect");

            //need to call async
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D($"SealCsf set disconnect callback");
        }

        public static void CsfSetBDCallback(CallbackDelegate cb)
        {
            // Registers cb under "csfSetBDCallback" and sends the command asynchronously;
            // CsfUnsetBDCallback removes the same key.
            init();

            if (CsfCBList.ContainsKey("csfSetBDCallback"))
            {
                CsfCBList.Remove("csfSetBDCallback");
            }

            //add callback
            CsfCBList["csfSetBDCallback"] = cb;

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfSetBDCallback");

            //need to call async
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D($"SealCsf set csfSetBDCallback callback");
        }

        public static void CsfUnsetBDCallback()
        {
            // Removes the delegate locally first, then sends "csfUnsetBDCallback" asynchronously
            // with no reply handler, so nothing here confirms the outcome; messages that still
            // arrive under that key are dropped by CsfCallback.
            init();

            if (CsfCBList.ContainsKey("csfSetBDCallback"))
            {
                CsfCBList.Remove("csfSetBDCallback");
            }

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfUnsetBDCallback");

            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D($"SealCsf set csfUnsetBDCallback callback");
        }

        public static JsonData CsfGetBDList()
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetBDList");

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf CsfGetBDList result =" + rlt);

            // A reply of "-1" or an empty string becomes a new object {"count":0}, so callers can
            // read "count" without a separate failure branch; any other text is converted as JSON.
            if (rlt == "-1" || rlt == "")
            {
                JsonData jsonMsg = new JsonData();
                jsonMsg["count"] = 0;
                return jsonMsg;
            }
            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfGetPtpList()
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetPtpList");

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetPtpList result =" + rlt);

            // The failure text checked here is "csf_fail", not the "-1" that CsfGetBDList checks;
            // it or an empty reply yields {"count":0}.
            if (rlt == "csf_fail" || rlt == "")
            {
                JsonData jsonMsg = new JsonData();
                jsonMsg["count"] = 0;
                return jsonMsg;
            }
            return JsonHelper.ConvertJsonObject(rlt);
        }

        /**
        * Set dlna device callback, will be notified when dlna device connected or disconnected.
        *
        * @para[in]  cb  dlna device callback delegate
        **/
        public static int CsfInitDlnaService(CallbackDelegate cb)
        {
            // Stores cb under "csfInitDlnaService", then blocks for the reply and converts it with
            // CommonFunc.ParseToInt; later messages whose "req" is that key reach cb.
            init();

            if (CsfCBList.ContainsKey("csfInitDlnaService"))
            {
                CsfCBList.Remove("csfInitDlnaService");
            }

            //add callback to list
            CsfCBList["csfInitDlnaService"] = cb;

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfInitDlnaService");

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf CsfInitDlnaService ret = " + rlt);

            return CommonFunc.ParseToInt(rlt);
        }

        /**
        * Unregister dlna device callback to csf.
        **/
        public static int CsfFinalizeDlnaService()
        {
            // Sends "csfFinalizeDlnaService" synchronously and leaves the "csfInitDlnaService"
            // entry in CsfCBList, where it stays until replaced or cleared by Destroy.
            init();

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfFinalizeDlnaService");

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf CsfInitDlnaService ret = " + rlt);

            return CommonFunc.ParseToInt(rlt);
        }

        public static void CsfSetDlnaCallback(CallbackDelegate cb)
        {
            // A separate slot from CsfInitDlnaService: the delegate lives under
            // "csfSetDlnaCallback" and the command is sent without waiting for a reply.
            init();

            if (CsfCBList.ContainsKey("csfSetDlnaCallback"))
            {
                CsfCBList.Remove("csfSetDlnaCallback");
            }

            //add callback
            CsfCBList["csfSetDlnaCallback"] = cb;

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfSetDlnaCallback");

            //need to call async
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D($"SealCsf set csfSetDlnaCallback end");
        }

        public static void CsfUnSetDlnaCallback()
        {
            // Removes the key that CsfSetDlnaCallback stored, then sends "csfUnSetDlnaCallback"
            // asynchronously without waiting.
            init();

            if (CsfCBList.ContainsKey("csfSetDlnaCallback"))
            {
                CsfCBList.Remove("csfSetDlnaCallback");
            }

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfUnSetDlnaCallback");

            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D($"SealCsf set csfUnSetDlnaCallback end");
        }

        public static JsonData CsfGetDlnaList()
        {
            // Unlike the BD and PTP list calls, no failure text is mapped to {"count":0}; the raw
            // reply goes straight to JsonHelper.ConvertJsonObject.
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetDlnaList");

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf CsfGetDlnaList result =" + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static void ThumbnailRequestAsync(CallbackDelegate cb, string stParam)
        {
            // All thumbnail requests share the single "thumbnailRequestAsync" slot, so a second
            // request replaces the first one's delegate and messages for both reach only the
            // newest cb. stParam is forwarded unchanged as the "input" parameter.
            init();

            if (CsfCBList.ContainsKey("thumbnailRequestAsync"))
            {
                CsfCBList.Remove("thumbnailRequestAsync");
            }

            //add callback
            CsfCBList["thumbnailRequestAsync"] = cb;

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("thumbnailRequestAsync");
            cmd.AddParameters("input", stParam);

            //need to call async
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D($"SealCsf thumbnailRequestAsync end");
        }

        public static JsonData ThumbnailRequestCancel(string stParam)
        {
            // Blocking cancel that leaves the "thumbnailRequestAsync" delegate registered, so
            // later messages under that key are still delivered.
            init();

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("thumbnailRequestCancel");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf thumbnailRequestCancel ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData ThumbnailRequestCancelAll()
        {
            // Cancels with no input and, like ThumbnailRequestCancel, keeps the registered
            // thumbnail delegate.
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("thumbnailRequestCancelAll");

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf thumbnailRequestCancelAll ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData ThumbnailStopPtpDecodeSync()
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("thumbnailStopPtpDecodeSync");

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf thumbnailStopPtpDecodeSync ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData ThumbnailFlashCacheInit()
        {
            // The reply goes through CommonFunc.ParseToJson, as in CsfRequestList and GetStorages,
            // rather than the JsonHelper.ConvertJsonObject used by the other thumbnail calls.
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("thumbnailFlashCacheInit");

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.E($"SealCsf thumbnailFlashCacheInit ret = " + rlt);

            return CommonFunc.ParseToJson(rlt);
        }

        public static JsonData CsfRequestFolderThumb(CallbackDelegate cb, string stParam)
        {
            // Uses both channels: the blocking reply is returned as JSON now, while later messages
            // whose "req" is "csfRequestFolderThumb" go to cb. The delegate is stored before
            // sending, so a message arriving during the blocking send already finds it.
            init();

            if (CsfCBList.ContainsKey("csfRequestFolderThumb"))
            {
                CsfCBList.Remove("csfRequestFolderThumb");
            }

            //add callback
            CsfCBList["csfRequestFolderThumb"] = cb;

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfRequestFolderThumb");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf CsfRequestFolderThumb ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfCancelRequestFolderThumb(string stParam)
        {
            // Does not remove the "csfRequestFolderThumb" delegate; it stays until a new request
            // replaces it or Destroy clears the map.
            init();

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfCancelRequestFolderThumb");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfCancelRequestFolderThumb ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfCancelAllRequestFolderThumb()
        {
            // Cancels every folder-thumbnail request with no input and, like the single cancel,
            // keeps the registered delegate.
            init();


            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfCancelAllRequestFolderThumb");

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfCancelAllRequestFolderThumb ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        /**************Navigation*****************/

        public static JsonData CsfRequestList(CallbackDelegate cb, string stParam)
        {
            // Same two-channel pattern as CsfRequestFolderThumb under the key "csfRequestList":
            // the immediate reply is parsed with CommonFunc.ParseToJson and returned, and later
            // messages with that "req" go to cb.
            init();

            if (CsfCBList.ContainsKey("csfRequestList"))
            {
                CsfCBList.Remove("csfRequestList");
            }

            //add callback
            CsfCBList["csfRequestList"] = cb;

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfRequestList");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.E($"SealCsf csfRequestList end ret = " + rlt);

            return CommonFunc.ParseToJson(rlt);
        }

        //music player
        public static JsonData CsfRequestListForMusic(CallbackDelegate cb, string stParam)
        {
            // Shares the "csfRequestList" slot with CsfRequestList, so whichever of the two ran
            // last receives every later message under that key.
            init();

            if (CsfCBList.ContainsKey("csfRequestListForMusic"))
            {
                CsfCBList.Remove("csfRequestListForMusic");
            }

            //add callback: the replies carry the request name "csfRequestList"
            CsfCBList["csfRequestList"] = cb;

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfRequestList");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf CsfRequestListForMusic end ret = " + rlt);

            return CommonFunc.ParseToJson(rlt);
        }

        public static JsonData CsfBatchProcess(CallbackDelegate cb, string stParam)
        {
            // Registers cb under "csfBatchProcess" and blocks for the immediate reply; later
            // messages with that "req" reach cb. The stop methods below do not remove this
            // delegate.
            init();

            if (CsfCBList.ContainsKey("csfBatchProcess"))
            {
                CsfCBList.Remove("csfBatchProcess");
            }

            //add callback
            CsfCBList["csfBatchProcess"] = cb;

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfBatchProcess");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfBatchProcess ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfSetPageStyle(string stParam)
        {
            // stParam is forwarded as-is; no PAGE_STYLE constant is checked or inserted here.
            SealLogger.D($"SealCsf CsfSetPageStyle IN");
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfSetPageStyle");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfSetPageStyle ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfGetNavigation(string stParam)
        {
            // From here the navigation and selection methods share one shape: init(), one "input"
            // string forwarded unchanged, a blocking send, and JsonHelper.ConvertJsonObject on the
            // reply. None of them keeps a delegate, so their results come only from the direct
            // reply.
            init();

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetNavigation");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetNavigation ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfSetNavigation(string stParam)
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfSetNavigation");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfSetNavigation ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        /// <summary>
        /// Select and deselect calls do not read the selection state first; CsfGetSelectState and
        /// CsfGetSelectCount are the only way to learn it, and nothing is cached in this class.
        /// </summary>
        public static JsonData CsfSelectAll(string stParam)
        {
            init();

            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfSelectAll");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfSelectAll ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfDeselectAll(string stParam)
        {
            init();
            CommandObject cmd = new CommandObject();

            cmd.SetModule("CSF");
            cmd.SetFunction("csfDeselectAll");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfDeselectAll ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfGetSelectState(string stParam)
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetSelectState");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetSelectState ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfGetSelectCount(string stParam)
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetSelectCount");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetSelectCount ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfToggleSelect(string stParam)
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfToggleSelect");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfToggleSelect ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        /// <summary>
        /// Group and item counts come back inside the parsed reply and are not stored here, so each
        /// call costs a new blocking round trip.
        /// </summary>
        public static JsonData CsfGetGroupCount(string stParam)
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetGroupCount");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetGroupCount ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfGetItemCount(string stParam)
        {
            SealLogger.D($"SealCsf CsfGetItemCount IN");
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetItemCount");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetItemCount ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfGetItem(string stParam)
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetItem");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetItem ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfGetItemList(string stParam)
        {
            // The two "Performance Test" log lines bracket the blocking send and the reply log, so
            // the time between them covers the round trip to the service.
            SealLogger.D($"Performance Test: CsfGetItemList IN");
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetItemList");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetItemList ret = " + rlt);
            SealLogger.D($"Performance Test: CsfGetItemList End");

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfGetItemListV2(string stParam)
        {
            // Sends "csfGetItemListV2", a separate service function from "csfGetItemList", with
            // the same timing log lines around the blocking send.
            SealLogger.D($"Performance Test: CsfGetItemListV2 IN");
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetItemListV2");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetItemList ret = " + rlt);
            SealLogger.D($"Performance Test: CsfGetItemListV2 End");

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfMoveToIndex(string stParam)
        {
            // Index values travel inside stParam; nothing here bounds them against the count that
            // CsfGetItemCount reports.
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfMoveToIndex");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfMoveToIndex ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfGetPageIndex(string stParam)
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetPageIndex");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetPageIndex ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfPreparePlayData(string stParam)
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfPreparePlayData");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfPreparePlayData ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        /// <summary>
        /// CsfDeSelectGroup and CsfSelectGroup are independent commands; calling the same one twice
        /// sends it twice, since no state is checked here.
        /// </summary>
        public static JsonData CsfDeSelectGroup(string stParam)
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfDeSelectGroup");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfDeSelectGroup ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfSelectGroup(string stParam)
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfSelectGroup");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfSelectGroup ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfCancelRequestList(string stParam)
        {
            // Sends only the cancel command; the "csfRequestList" delegate, shared with
            // CsfRequestListForMusic, stays registered.
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfCancelRequestList");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.E($"SealCsf csfCancelRequestList ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }


        public static void CsfStopBatchProcess(string stParam)
        {
            // The direct reply is discarded because no handler is passed, and the
            // "csfBatchProcess" delegate stays registered.
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfStopBatchProcess");
            cmd.AddParameters("input", stParam);

            //need to call async
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D($"SealCsf CsfStopBatchProcess end");
        }

        public static void CsfStopBatchProcessV3(string stParam)
        {
            // Sends "csfStopBatchProcessV3" without waiting; CsfStopBatchProcessV3Sync sends the
            // same function name but blocks and returns the parsed reply, so the sync form is the
            // one to use when the outcome matters.
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfStopBatchProcessV3");
            cmd.AddParameters("input", stParam);

            //need to call async
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D($"SealCsf csfStopBatchProcessV3 end");
        }

        public static JsonData CsfStopBatchProcessV3Sync(string stParam)
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfStopBatchProcessV3");
            cmd.AddParameters("input", stParam);

            string ret = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfStopBatchProcessV3 ret = " + ret);

            return JsonHelper.ConvertJsonObject(ret);
        }

        public static void CsfDisConnect(string stParam)
        {
            // Blocks until the service replies but discards the result, so the caller learns
            // nothing of the outcome; it neither registers nor removes any delegate.
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfDisConnect");
            cmd.AddParameters("input", stParam);

            WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfDisConnect end");
        }

        public static JsonData CsfSetItemValue(string stParam)
        {
            // Writes pass straight through; a later CsfGetItemValue asks the service again, since
            // no value is cached here.
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfSetItemValue");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfSetItemValue ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfGetItemValue(string stParam)
        {
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetItemValue");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetItemValue ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfGetRatingInfo(string stParam)
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetRatingInfo");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetRatingInfo ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

        public static JsonData CsfGetStorageId(string stParam)
        {
            // The storage id comes back inside the parsed JSON and is not checked against the
            // CSF_EX_ range here.
            init();

            CommandObject cmd = new CommandObject();
            cmd.SetModule("CSF");
            cmd.SetFunction("csfGetStorageId");
            cmd.AddParameters("input", stParam);

            string rlt = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D($"SealCsf csfGetStorageId ret = " + rlt);

            return JsonHelper.ConvertJsonObject(rlt);
        }

    }
}
