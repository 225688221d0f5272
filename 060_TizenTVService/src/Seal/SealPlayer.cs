/*
 * Drives a media player that runs behind a websocket service: each public static method builds a
 * CommandObject for module "Player", sends it with WebsocketConnection.SendSync and turns the JSON
 * reply into a bool or an int. Every playback method calls init first. init registers
 * PlayerCallback with the socket and sends "Init", and it does this again on each call until a
 * reply parses as true, which is kept in the static bRegistered flag. Events pushed by the service
 * arrive in PlayerCallback and are routed by their "req" string to delegates that the SetCBOn...
 * methods stored in PlayerCBList. Destroy empties that table and clears the flag, so the next
 * command starts the init handshake again.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// All members are static, so every caller in the program shares one registration flag and one
    /// listener table.
    /// </summary>
    public class SealPlayer
    {
        /// <summary>
        /// Set only from the parsed reply to "Init". It gates both the re-registration in init and
        /// the event dispatch in PlayerCallback. Until it is true, events that arrive are dropped.
        /// </summary>
        static bool bRegistered = false;

        /// <summary>
        /// Shape of every event listener. It receives the whole JSON message the service pushed,
        /// including its "req" field.
        /// </summary>
        public delegate void CallbackDelegate(JsonData InValue);

        /// <summary>
        /// Maps an event key such as "setCBOnplay_complete" to the one delegate for it. The keys
        /// must match the "req" values the service sends, or the events are never delivered.
        /// </summary>
        static Dictionary<string, CallbackDelegate> PlayerCBList = new Dictionary<string, CallbackDelegate>();

        public static void init()
        {
            try
            {
                // Once an Init has succeeded, later calls skip both the socket registration and
                // the round trip. Before that, every public command registers again and sends Init
                // again.
                if (!bRegistered)
                {
                    SealLogger.D("SealPlayer - register callback!\n");
                    // The handler is registered before Init is sent, so events pushed right after
                    // Init already have a receiver.
                    WebsocketConnection.SetCallback("PlayerCallback", PlayerCallback);
                    CommandObject cmd = new CommandObject();
                    cmd.SetModule("Player");
                    cmd.SetFunction("Init");

                    string result = WebsocketConnection.SendSync(cmd.GetCommand());
                    SealLogger.D("SealPlayer init result =" + result);
                    // The flag follows the reply, so a reply that parses as false leaves init to
                    // run again on the next command.
                    bRegistered = CommonFunc.ParseToBool(result);
                }
            }
            catch (Exception e)
            {
                SealLogger.E("SealPlayer - init error = " + e);
                // On an exception the flag is left unset, so the next call registers the socket
                // callback and sends Init again.
                bRegistered = false;
            }
        }

        // "{"req": "setCBOnplay_complete", "args": {}}",
        static string PlayerCallback(JsonData RetValue)
        {
            // The event name is taken from the "req" field. For the message shown above, req is
            // "setCBOnplay_complete", and it is passed to the listener registered by
            // SetCBOnplay_complete.
            string req = RetValue["req"].ToString();
            SealLogger.D("SealPlayer - PlayerCallback req = " + req);

            // Events with no registered listener, and all events before a successful Init or after
            // Destroy, are ignored silently.
            if (bRegistered && PlayerCBList.ContainsKey(req))
            {
                PlayerCBList[req](RetValue);
            }
            // The reply string goes back to WebsocketConnection, and it is empty whether or not a
            // listener ran.
            return "";
        }

        /// <summary>
        /// Keeps at most one listener per event type, so registering a second delegate for the same
        /// key replaces the first rather than adding to it.
        /// </summary>
        static void AddEventListener(String eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - AddEventListener eventType = " + eventType);

            if (PlayerCBList.ContainsKey(eventType))
            {
                PlayerCBList.Remove(eventType);
            }            
            PlayerCBList[eventType] = cb;
        }

        /// <summary>
        ///  Tear down the SealPlayer state.
        /// </summary>
        public static bool Destroy()
        {
            SealLogger.D("SealPlayer - Destroy,remove all the callback event！");
            // Listeners are removed before the Destroy request is sent, so events that come in
            // while it is pending, or afterwards, find no listener.
            PlayerCBList.Clear();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            cmd.SetFunction("Destroy");

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer Destroy result =" + result);
            // The flag is cleared whatever the service answered. The next playback command
            // therefore registers the socket handler and sends Init again.
            bRegistered = false;
            // The return value reflects only the Destroy reply. Local listeners and the flag have
            // already been reset either way.
            return CommonFunc.ParseToBool(result);
        }

        /// <summary>
        ///  Register onprepare_complete listener
        /// </summary>
        // Prepare_Complete,
        public static void SetCBOnprepare_complete(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnprepare_complete");
            // The key passed here is what an incoming "req" must equal for this listener to run.
            // All the SetCBOn... methods below follow the same pattern with their own key.
            AddEventListener("setCBOnprepare_complete", cb);
        }

        /// <summary>
        ///  Register onResource_Conflict listener
        /// </summary>
        // Resource_Conflict,
        public static void SetCBOnResource_Conflict(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnResource_Conflict");
            AddEventListener("setCBOnResource_Conflict", cb);            
        }

        /// <summary>
        ///  Register OnBuffering listener
        /// </summary>
        // STATUS_BUFFERING,
        public static void SetCBOnBuffering(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnBuffering");
            AddEventListener("setCBOnBuffering", cb);             
        }

        /// <summary>
        ///  Register OncurrentTime listener
        /// </summary>
        public static void SetCBOncurrent_time(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOncurrent_time");
            AddEventListener("setCBOncurrent_time", cb);             
        }

        /// <summary>
        ///  Register OnOnplayComplete listener
        /// </summary>
        //onplay_complete
        public static void SetCBOnplay_complete(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnplay_complete");
            AddEventListener("setCBOnplay_complete", cb);             
        }

        /// <summary>
        ///  Register onseek_complete listener
        /// </summary>
        //onseek_complete
        public static void SetCBOnseek_complete(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnseek_complete");
            AddEventListener("setCBOnseek_complete", cb);             
        }

        /// <summary>
        ///  Register onplay_error listener
        /// </summary>
        //onError_event
        public static void SetCBOnerror_event(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnerror_event");
            AddEventListener("setCBOnerror_event", cb);            
        }

        /// <summary>
        ///  Register onSound_analysis listener
        /// </summary>
        //onsound_analysis
        public static void SetCBOnsound_analysis(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnsound_analysis");
            AddEventListener("setCBOnsound_analysis", cb);            
        }

        /// <summary>
        ///  Register onasm_pause listener
        /// </summary>
        //onasm_pause
        public static void SetCBOnasm_pause(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnasm_pause");
            AddEventListener("setCBOnasm_pause", cb);            
        }

        /// <summary>
        ///  Register onasm_resume listener
        /// </summary>
        //onasm_resume
        public static void SetCBOnasm_resume(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnasm_resume");
            AddEventListener("setCBOnasm_resume", cb);           
        }

        /// <summary>
        ///  Register onAudio_spectrum listener
        /// </summary>
        //onAudio_spectrum
        public static void SetCBOnAudio_spectrum(CallbackDelegate cb)
        {
            // The log text here differs from the key registered on the next line. Only the key
            // affects dispatch.
            SealLogger.D("SealPlayer - SetCBOnasm_resume");
            AddEventListener("setCBOnAudio_spectrum", cb);
        }

        /// <summary>
        ///  init player, set spectrum and set prepare async
        /// </summary>
        public static bool InitPlayerAsyncAndSetSpectrum(string url, int num_of_bands,int interval_msec)
        {
            try
            {
                init();
                SealLogger.D("SealPlayer initPlayerAsync url =" + url);
                CommandObject cmd = new CommandObject();
                cmd.SetModule("Player");
                cmd.SetFunction("Create");
                // This variant sends an empty string as the Create parameter, while
                // InitPlayerAsync sends its UniqueId.
                cmd.AddParameters("param", "");                

                string result = WebsocketConnection.SendSync(cmd.GetCommand());
                SealLogger.D("SealPlayer Create result =" + result);
                // Only the Create reply is checked for being empty. Later steps go straight to
                // parsing.
                if ("" == result)
                {
                    return false; //fail
                }

                JsonData jsonobject = JsonHelper.ConvertJsonObject(result);
                // Success means the code's text is exactly "0". A reply with "-1", or any other
                // value, ends the sequence here.
                if ("0" != (jsonobject["return_ecode"]).ToString())
                {
                    SealLogger.E("SealPlayer Create failed!");
                    return false; //fail
                }

                //set spectrum
                cmd.Clear();
                cmd.SetModule("Player");
                cmd.SetFunction("SetSpectrum");
                // Band count and interval are forwarded exactly as given. No range check is made
                // on this side.
                cmd.AddParameters("num_of_bands",num_of_bands);
                cmd.AddParameters("interval_msec",interval_msec);

                result = WebsocketConnection.SendSync(cmd.GetCommand());
                SealLogger.D("SealPlayer SetSpectrum result =" + result);
                jsonobject.Clear();
                jsonobject = JsonHelper.ConvertJsonObject(result);
                if ("0" != (jsonobject["return_ecode"]).ToString())
                {
                    SealLogger.E("SealPlayer SetSpectrum failed!");
                    return false; //fail
                }

                //set url & path
                cmd.Clear();
                cmd.SetModule("Player");
                cmd.SetFunction("SetURI");
                cmd.AddParameters("param", url);

                result = WebsocketConnection.SendSync(cmd.GetCommand());
                SealLogger.D("SealPlayer SetURI result =" + result);
                jsonobject.Clear();
                jsonobject = JsonHelper.ConvertJsonObject(result);
                if ("0" != (jsonobject["return_ecode"]).ToString())
                {
                    SealLogger.E("SealPlayer SetURI failed!");
                    return false; //fail
                }

                //prepare
                cmd.Clear();
                cmd.SetModule("Player");
                cmd.SetFunction("PrepareAsync");
                cmd.AddParameters("param", "");

                result = WebsocketConnection.SendSync(cmd.GetCommand());
                SealLogger.D("SealPlayer PrepareAsync result =" + result);
                jsonobject.Clear();
                jsonobject = JsonHelper.ConvertJsonObject(result);
                if ("0" != (jsonobject["return_ecode"]).ToString())
                {
                    SealLogger.E("SealPlayer PrepareAsync failed!");
                    return false; //fail
                }

                // True here means the service accepted the PrepareAsync request. Whether it
                // finished preparing is not known from this reply.
                return true;
            }
            catch(Exception e)
            {
                SealLogger.E("SealPlayer InitPlayerAsync fail = " + e);
                return false; //fail
            }
        }

        /// <summary>
        ///  init player and set prepare async
        /// </summary>
        public static bool InitPlayerAsync(string url,string UniqueId="0")
        {
            try
            {
                init();
                SealLogger.D("SealPlayer initPlayerAsync url =" + url);
                CommandObject cmd = new CommandObject();
                cmd.SetModule("Player");
                cmd.SetFunction("Create");
                cmd.AddParameters("param", UniqueId);               

                string result = WebsocketConnection.SendSync(cmd.GetCommand());
                SealLogger.D("SealPlayer Create result =" + result);
                if ("" == result)
                {
                    return false; //fail
                }

                JsonData jsonobject = JsonHelper.ConvertJsonObject(result);
                if ("0" != (jsonobject["return_ecode"]).ToString())
                {
                    SealLogger.E("SealPlayer Create failed!");
                    return false; //fail
                }


                //set url & path
                cmd.Clear();
                cmd.SetModule("Player");
                cmd.SetFunction("SetURI");
                cmd.AddParameters("param", url);

                result = WebsocketConnection.SendSync(cmd.GetCommand());
                SealLogger.D("SealPlayer SetURI result =" + result);
                jsonobject.Clear();
                jsonobject = JsonHelper.ConvertJsonObject(result);
                if ("0" != (jsonobject["return_ecode"]).ToString())
                {
                    SealLogger.E("SealPlayer SetURI failed!");
                    return false; //fail
                }

                //prepare
                cmd.Clear();
                cmd.SetModule("Player");
                cmd.SetFunction("PrepareAsync");
                cmd.AddParameters("param", "");

                result = WebsocketConnection.SendSync(cmd.GetCommand());
                SealLogger.D("SealPlayer PrepareAsync result =" + result);
                jsonobject.Clear();
                jsonobject = JsonHelper.ConvertJsonObject(result);
                if ("0" != (jsonobject["return_ecode"]).ToString())
                {
                    SealLogger.E("SealPlayer PrepareAsync failed!");
                    return false; //fail
                }

                return true;
            }
            catch(Exception e)
            {
                SealLogger.E("SealPlayer InitPlayerAsync fail = " + e);
                return false; //fail
            }            
        }

        /// <summary>
        ///  close
        /// </summary>
        public static bool Close()
        {
            // Unlike the two Init methods, this method and the command methods below it have no
            // try/catch, so exceptions from SendSync or parsing reach the caller. init swallows
            // its own errors.
            init();
            SealLogger.D("SealPlayer Close");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            // The function name sent is lower-case "close", unlike the capitalised names the other
            // commands use.
            cmd.SetFunction("close");
            cmd.AddParameters("param", "");

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer Close result =" + result);

             JsonData jsonobject = JsonHelper.ConvertJsonObject(result);
             // Success requires a parsed object, a present return_ecode, and that code reading
             // exactly "0". A missing reply object or code yields false. Stop, Play, Pause,
             // Resume, SeekTo and both jump methods use the same test.
             if (jsonobject != null && null != jsonobject["return_ecode"] && "0" == (jsonobject["return_ecode"]).ToString())
             {
                 return true; //success
             }

             return false; //fail

        }

        /// <summary>
        ///  stop
        /// </summary>
        public static bool Stop()
        {            
            init();
            SealLogger.D("SealPlayer Stop");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            cmd.SetFunction("Stop");
            cmd.AddParameters("param", "");

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer Stop result =" + result);

            JsonData jsonobject = JsonHelper.ConvertJsonObject(result);
            if (jsonobject != null && null != jsonobject["return_ecode"] && "0" == (jsonobject["return_ecode"]).ToString())
            {
                return true; //success
            }

            return false; //fail
        }

        /// <summary>
        ///  Play content at secs.
        /// </summary>
        public static bool Play(int sec)
        {   
            init();
            SealLogger.D("SealPlayer Play sec = " + sec);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            cmd.SetFunction("Play");
            // The second count is sent as the parameter, so Play(30) sends 30 as the starting
            // point. No range check is made here.
            cmd.AddParameters("param", sec);

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer Play result =" + result);

            JsonData jsonobject = JsonHelper.ConvertJsonObject(result);
            if (jsonobject != null && null != jsonobject["return_ecode"] && "0" == (jsonobject["return_ecode"]).ToString())
            {
                return true; //success
            }

            return false; //fail
        }

        /// <summary>
        ///  Pause.
        /// </summary>
        public static bool Pause()
        {
            init();
            SealLogger.D("SealPlayer Pause");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            cmd.SetFunction("Pause");
            cmd.AddParameters("param", "");

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer Pause result =" + result);

            JsonData jsonobject = JsonHelper.ConvertJsonObject(result);
            if (jsonobject != null && null != jsonobject["return_ecode"] && "0" == (jsonobject["return_ecode"]).ToString())
            {
                return true; //success
            }

            return false; //fail
        }

        /// <summary>
        ///  Resume.
        /// </summary>
        public static bool Resume()
        {
            init();
            SealLogger.D("SealPlayer Resume");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            cmd.SetFunction("Resume");
            cmd.AddParameters("param", "");

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer Resume result =" + result);

            JsonData jsonobject = JsonHelper.ConvertJsonObject(result);

            if (jsonobject != null && null != jsonobject["return_ecode"] && "0" == (jsonobject["return_ecode"]).ToString())
            {
                return true; //success
            }

            return false; //fail
        }

        /// <summary>
        ///  IsSeekAvailable
        /// </summary>
        public static bool IsSeekAvailable()
        {
            init();
            SealLogger.D("SealPlayer IsSeekAvailable");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            cmd.SetFunction("IsSeekAvailable");
            cmd.AddParameters("param", "");

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer IsSeekAvailable result =" + result);

            JsonData jsonobject = JsonHelper.ConvertJsonObject(result);
            // The reply's return_ecode is not consulted. The answer comes only from return_data,
            // and an absent return_data or reply object gives false.
            if (jsonobject != null && null != jsonobject["return_data"])
            {
                return CommonFunc.ParseToBool((jsonobject["return_data"]).ToString());
            }

            return false;
        }

        /// <summary>
        ///  seek to the specified time in seconds.
        /// </summary>
        public static bool SeekTo(int sec) 
        {
            init();
            SealLogger.D("SealPlayer SeekTo");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            cmd.SetFunction("SeekTo");
            // The target time is sent unchanged, and this method does not check IsSeekAvailable
            // first.
            cmd.AddParameters("param", sec);

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer SeekTo result =" + result);

            JsonData jsonobject = JsonHelper.ConvertJsonObject(result);

            if (jsonobject != null && null != jsonobject["return_ecode"] && "0" == (jsonobject["return_ecode"]).ToString())
            {
                return true; //success
            }

            return false; //fail
        }

        /// <summary>
        ///  jump forward sec
        /// </summary>
        public static bool JumpForward(int sec)
        {
            init();
            SealLogger.D("SealPlayer jumpForward sec = " + sec);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            // Forward and backward skips both send "Skip", so the sign of the value is what sets
            // the direction. JumpBackward(10) sends -10.
            cmd.SetFunction("Skip");
            // The value is sent as given, so a negative sec also moves backward here.
            cmd.AddParameters("param", sec);

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer jumpForward result =" + result);

            JsonData jsonobject = JsonHelper.ConvertJsonObject(result);

            if (jsonobject != null && null != jsonobject["return_ecode"] && "0" == (jsonobject["return_ecode"]).ToString())
            {
                return true; //success
            }

            return false; //fail
        }

        /// <summary>
        ///  jump backward sec
        /// </summary>
        public static bool JumpBackward(int sec)
        {
            init();
            SealLogger.D("SealPlayer JumpBackward sec = " + sec);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            cmd.SetFunction("Skip");
            // Positive values are negated and others pass through. 10 becomes -10, -5 stays -5 and
            // 0 stays 0, so the request never moves forward.
            cmd.AddParameters("param", sec > 0 ? -sec : sec);

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer JumpBackward result =" + result);

            JsonData jsonobject = JsonHelper.ConvertJsonObject(result);

            if (jsonobject != null && null != jsonobject["return_ecode"] && "0" == (jsonobject["return_ecode"]).ToString())
            {
                return true; //success
            }

            return false; //fail
        }

        /// <summary>
        ///  get duration
        /// </summary>
        public static int GetDuration()
        {
            init();
            SealLogger.D("SealPlayer GetDuration");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            cmd.SetFunction("GetDuration");
            cmd.AddParameters("param", "");

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer GetDuration result =" + result);

            JsonData jsonobject = JsonHelper.ConvertJsonObject(result);
            // Only a code of exactly "-1" is treated as failure. Any other code falls through to
            // reading return_data.
            if (jsonobject != null && null != jsonobject["return_ecode"] && "-1" == (jsonobject["return_ecode"]).ToString())
            {
                SealLogger.D("SealPlayer GetDuration failed,just return 0!!");
                // A failed call returns 0, which the caller cannot tell apart from a genuine
                // duration of 0.
                return 0;
            }

            if (jsonobject != null && null != jsonobject["return_data"])
            {
                // For a reply like {"return_ecode":"0","return_data":"120"}, the string "120" is
                // handed to CommonFunc.ParseToInt and its result is returned.
                return CommonFunc.ParseToInt((jsonobject["return_data"]).ToString());
            }

            // A reply without return_data, or one that did not parse to an object, also yields 0.
            return 0;
            
        }

        /// <summary>
        ///  GetPlayingTime
        /// </summary>
        public static int GetPlayingTime()
        {
            init();
            SealLogger.D("SealPlayer GetPlayingTime sec");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            // The service function used for the playing time is "GetCurrentPosition".
            cmd.SetFunction("GetCurrentPosition");
            cmd.AddParameters("param", "");

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer GetPlayingTime result =" + result);

            JsonData jsonobject = JsonHelper.ConvertJsonObject(result);
            // The failure rule matches GetDuration: "-1" gives 0, and other codes still read
            // return_data.
            if (jsonobject != null && null != jsonobject["return_ecode"] && "-1" == (jsonobject["return_ecode"]).ToString())
            {
                SealLogger.D("SealPlayer GetPlayingTime failed,just return 0!!");
                return 0;
            }

            if (jsonobject != null && null != jsonobject["return_data"])
            {
                return CommonFunc.ParseToInt((jsonobject["return_data"]).ToString());
            }
           

            return 0;
        }

        /// <summary>
        ///  get player state
        /// </summary>
        public static int GetPlayerState()
        {
            init();
            SealLogger.D("SealPlayer GetPlayerState");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Player");
            cmd.SetFunction("GetPlayerState");
            cmd.AddParameters("param", "");
            

            string result = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealPlayer GetPlayerState result =" + result);

            JsonData jsonobject = JsonHelper.ConvertJsonObject(result);
            // A "-1" code returns 0 directly. The log line reuses the GetPlayingTime wording.
            if (jsonobject != null && null != jsonobject["return_ecode"] && "-1" == (jsonobject["return_ecode"]).ToString())
            {
                SealLogger.D("SealPlayer GetPlayingTime failed,just return 0!!");
                return 0;
            }

            if (jsonobject != null && null != jsonobject["return_data"])
            {
                // The state comes from return_data through CommonFunc.ParseToInt, and an absent
                // field falls through to the final 0.
                return CommonFunc.ParseToInt((jsonobject["return_data"]).ToString());
            }


            return 0;

        }
    }
}
