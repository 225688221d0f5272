/*
 * Wraps a remote media player, reached over a WebSocket connection, as a set of static calls. Each
 * action builds a CommandObject with module "Player" and a function name, sends it with SendSync,
 * and reads the JSON reply, treating a return_ecode of "0" as success. Every action method first
 * calls init, which hooks PlayerCallback into the socket layer and asks the service to Init; the
 * static flag bRegistered records whether that worked. Event listeners live in a shared static
 * dictionary keyed by event name, and PlayerCallback routes each incoming message to the listener
 * whose key equals its "req" field. Destroy empties that dictionary and clears the flag, so
 * listeners must be set again after it.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealPlayer
    {
        /// <summary>
        /// Listeners receive the whole incoming JSON message, including its "req" field, not just a
        /// payload.
        /// </summary>
        public delegate void CallbackDelegate(JsonData InValue);
        /// <summary>
        /// Shared by every call. It stays false until an Init reply parses as true, and Destroy
        /// sets it back to false. While it is false, incoming events are discarded and the next
        /// action call runs init again.
        /// </summary>
        static Boolean bRegistered = false;
        /// <summary>
        /// Holds at most one listener per event name. The keys are the "setCBOn..." strings used by
        /// the setters below, and each is compared exactly with a message's "req" value.
        /// </summary>
        static Dictionary<string, CallbackDelegate> PlayerCBList = new Dictionary<string, CallbackDelegate>();

        public static void init()
        {
            try
            {
                // Once bRegistered is true this method does nothing, so calling it at the top of
                // every action only costs a flag check. If the service answers with something
                // ParseToBool treats as false, the whole sequence runs again on the next call,
                // including SetCallback.
                if(bRegistered == false)
                {
                    //不存在先注册
                    SealLogger.D("SealPlayer - register callback!\n");
                    // The socket callback is set before Init is sent.
                    WebsocketConnection.SetCallback("PlayerCallback", new WebsocketConnection.ReceiveDelegate(PlayerCallback));
                    CommandObject co = new CommandObject();
                    co.SetModule("Player");
                    co.SetFunction("Init");
                    string RetValue = WebsocketConnection.SendSync(co.GetCommand());
                    SealLogger.E("SealPlayer init result =" + RetValue);
                    // Unlike the other commands, the Init reply is read as a plain boolean string
                    // rather than as JSON with a return_ecode.
                    bRegistered = CommonFunc.ParseToBool(RetValue);
                }
            }
            catch(Exception e)
            {
                SealLogger.E("SealPlayer - init error = " + e);
                // On an exception the flag is left unset, so the next public call registers the
                // socket callback and sends Init again.
                bRegistered = false;
            }
        }

        /**
         * WebSocket消息回调
         */
        private static string PlayerCallback(JsonData RetValue)
        {
            // Every message routed here is expected to carry a "req" key; its value names the
            // event and selects the listener. The method returns an empty string to the socket
            // layer in every case.
            string req = RetValue["req"].ToString();
            SealLogger.E("SealPlayer - PlayerCallback req = " + req);
            // Events are dropped until init has succeeded, and again after Destroy
            // clears the flag.
            if(bRegistered == true)
            {
                // A message whose event name has no registered listener is ignored without any log
                // beyond the req line above.
                if (PlayerCBList.ContainsKey(req))
                {
                    PlayerCBList[req](RetValue);
                }
            }
            return "";
        }

        /// <summary>
        /// A second registration for the same event name replaces the first, so only the latest
        /// callback fires. The setters do not call init, so a listener can be set at any time, but
        /// it fires only while bRegistered is true.
        /// </summary>
        private static void AddEventListener(string eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - AddEventListener eventType = " + eventType);
            if (PlayerCBList.ContainsKey(eventType))
            {
                PlayerCBList.Remove(eventType);
            }
            PlayerCBList[eventType] = cb;
        }

        //deinit
        public static Boolean Destroy()
        {
            SealLogger.D("SealPlayer - Destroy,remove all the callback event！");
            // Listeners are dropped before the Destroy command is sent. bRegistered is cleared
            // whatever the reply says, so after Destroy no events are delivered until an action
            // call runs init again and listeners are set anew.
            PlayerCBList.Clear();

            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("Destroy");
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.E("SealPlayer Destroy result =" + RetValue);
            bRegistered = false;
            // The return value reflects only the service's reply; local state has already been
            // reset either way.
            return CommonFunc.ParseToBool(RetValue);
        }

        //设置Prepare中的监听-完成
        public static void SetCBOnprepare_complete(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnprepare_complete");
            // This key must equal the event name the service puts in "req" for dispatch to reach
            // cb. The same holds for each setter below.
            AddEventListener("setCBOnprepare_complete", cb);
        }
        //设置播放中发生资源竞争的监听
        public static void SetCBOnResource_Conflict(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnResource_Conflict");
            AddEventListener("setCBOnResource_Conflict", cb);
        }
        //设置Buffering中的监听
        public static void SetCBOnBuffering(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnBuffering");
            AddEventListener("setCBOnBuffering", cb);
        }
        //设置设置当前时间监听事件
        public static void SetCBOncurrent_time(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOncurrent_time");
            AddEventListener("setCBOncurrent_time", cb);
        }
        //设置播放结束事件
        public static void SetCBOnplay_complete(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnplay_complete");
            AddEventListener("setCBOnplay_complete", cb);
        }
        //设置Seek完成监听事件
        public static void SetCBOnseek_complete(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnseek_complete");
            AddEventListener("setCBOnseek_complete", cb);
        }
        //设置播放中出错的监听
        public static void SetCBOnerror_event(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnerror_event");
            AddEventListener("setCBOnerror_event", cb);
        }
        //设置音频分析的监听
        public static void SetCBOnsound_analysis(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnsound_analysis");
            AddEventListener("setCBOnsound_analysis", cb);
        }
        //设置PlayerasmPause时暂停事件
        public static void SetCBOnasm_pause(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnasm_pause");
            AddEventListener("setCBOnasm_pause", cb);
        }
        //设置PlayerasmPause时继续播放事件
        public static void SetCBOnasm_resume(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnasm_resume");
            AddEventListener("setCBOnasm_resume", cb);
        }

        //创建播放器、设置URI并异步准备
        public static Boolean InitPlayerAsync(string url)
        {
            try
            {
                // Runs Create, SetURI and PrepareAsync strictly in that order and stops at the
                // first step whose return_ecode is not "0". A true result means only that all
                // three replies reported success. Any exception, for example from an unparsable
                // reply, is caught and turned into false. A failure at a later step does not undo
                // the earlier steps.
                init();
                SealLogger.E("SealPlayer initPlayerAsync url =" + url);
                CommandObject co = new CommandObject();
                co.SetModule("Player");
                co.SetFunction("Create");
                co.AddParameters("param", "");
                string RetValue = WebsocketConnection.SendSync(co.GetCommand());
                SealLogger.D("SealPlayer Create result =" + RetValue);
                // Only the Create reply is checked for being empty before it is parsed.
                if(RetValue == "")
                {
                    return false;
                }
                JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
                // Any code other than "0" ends the sequence here, so SetURI and PrepareAsync are
                // never sent.
                if (jd["return_ecode"].ToString() != "0")
                {
                    SealLogger.E("SealPlayer Create failed!");
                    return false;
                }

                co.Clear();
                co.SetModule("Player");
                co.SetFunction("SetURI");
                co.AddParameters("param", url);
                RetValue = WebsocketConnection.SendSync(co.GetCommand());
                SealLogger.D("SealPlayer SetURI result =" + RetValue);
                jd.Clear();
                jd = JsonHelper.ConvertJsonObject(RetValue);

                if (jd["return_ecode"].ToString() != "0")
                {
                    SealLogger.E("SealPlayer SetURI failed!");
                    return false;
                }

                co.Clear();
                co.SetModule("Player");
                co.SetFunction("PrepareAsync");
                co.AddParameters("param", "");
                RetValue = WebsocketConnection.SendSync(co.GetCommand());
                SealLogger.D("SealPlayer PrepareAsync result =" + RetValue);
                jd.Clear();
                jd = JsonHelper.ConvertJsonObject(RetValue);

                if (jd["return_ecode"].ToString() != "0")
                {
                    SealLogger.E("SealPlayer PrepareAsync failed!");
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                SealLogger.E("SealPlayer InitPlayerAsync fail = " + e);
                return false;
            }
        }

        //关闭播放器
        public static Boolean Close()
        {
            // Success needs a non-null parse result whose return_ecode reads exactly "0"; anything
            // else gives false. There is no catch block, so an exception from the send or the
            // parse reaches the caller.
            init();
            SealLogger.D("SealPlayer Close");
            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("close");
            co.AddParameters("param", "");
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.E("SealPlayer Close result =" + RetValue);

            JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
            if (jd != null && jd["return_ecode"] != null && jd["return_ecode"].ToString() == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static Boolean Stop()
        {
            // The reply is checked the same way as in Close.
            init();
            SealLogger.D("SealPlayer Stop");
            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("Stop");
            co.AddParameters("param", "");
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.E("SealPlayer Stop result =" + RetValue);

            JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
            if (jd != null && jd["return_ecode"] != null && jd["return_ecode"].ToString() == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //播放
        public static Boolean Play(int sec)
        {
            // sec is sent unchanged as the command parameter, with no range check here. As in the
            // other action methods after InitPlayerAsync, exceptions are not caught.
            init();
            SealLogger.D("SealPlayer Play sec = " + sec);
            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("Play");
            co.AddParameters("param", sec);
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.D("SealPlayer Play result =" + RetValue);
            JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
            if (jd["return_ecode"].ToString() == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //暂停
        public static Boolean Pause()
        {
            // Follows the same request and reply pattern as Play, but sends an empty parameter.
            init();
            SealLogger.D("SealPlayer Pause");
            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("Pause");
            co.AddParameters("param", "");
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.D("SealPlayer Pause result =" + RetValue);
            JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
            if (jd["return_ecode"].ToString() == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //继续播放
        public static Boolean Resume()
        {
            // Follows the same pattern as Pause, with only the function name changed.
            init();
            SealLogger.D("SealPlayer Resume");
            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("Resume");
            co.AddParameters("param", "");
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.D("SealPlayer Resume result =" + RetValue);
            JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
            if (jd["return_ecode"].ToString() == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //是否支持seek
        public static Boolean IsSeekAvailable()
        {
            init();
            SealLogger.D("SealPlayer IsSeekAvailable");
            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("IsSeekAvailable");
            co.AddParameters("param", "");
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.D("SealPlayer IsSeekAvailable result =" + RetValue);
            JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
            // The answer comes from return_data alone and return_ecode is not consulted, so a
            // failed call yields whatever ParseToBool makes of return_data.
            return CommonFunc.ParseToBool(jd["return_data"].ToString());
        }

        //seek到指定位置
        public static Boolean SeekTo(int sec)
        {
            init();
            SealLogger.D("SealPlayer SeekTo");
            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("SeekTo");
            // sec goes out unchanged under the SeekTo command, not under the Skip command used by
            // the two jump methods.
            co.AddParameters("param", sec);
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.D("SealPlayer SeekTo result =" + RetValue);
            JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
            if (jd["return_ecode"].ToString() == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //跳空若干秒
        public static Boolean JumpForward(int sec)
        {
            init();
            SealLogger.D("SealPlayer jumpForward sec = " + sec);
            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("Skip");
            // Forward and backward both send the same "Skip" command, so the sign of the value
            // picks the direction. JumpBackward(10) sends -10.
            co.AddParameters("param", sec);
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.D("SealPlayer jumpForward result =" + RetValue);
            JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
            if (jd["return_ecode"].ToString() == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //返退若干秒
        public static Boolean JumpBackward(int sec)
        {
            init();
            SealLogger.D("SealPlayer JumpBackward sec = " + sec);
            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("Skip");
            // Only positive values are negated. JumpBackward(7) sends -7, while JumpBackward(-5)
            // and JumpBackward(0) send -5 and 0 unchanged, so any nonzero input still moves
            // backward.
            co.AddParameters("param", sec > 0 ? -sec : sec);
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.D("SealPlayer JumpBackward result =" + RetValue);
            JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
            if (jd["return_ecode"].ToString() == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //获取总时长，单位：毫秒
        public static int GetDuration()
        {
            init();
            SealLogger.D("SealPlayer GetDuration");

            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("GetDuration");
            co.AddParameters("param", "");
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.D("SealPlayer GetDuration result =" + RetValue);
            JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
            // Only a code of exactly "-1" is mapped to 0. Any other code, even a non-zero one,
            // falls through to parsing return_data. A result of 0 therefore cannot tell a failure
            // from a zero-length item.
            if (jd["return_ecode"].ToString() == "-1")
            {
                SealLogger.D("SealPlayer GetDuration failed,just return 0!!");
                return 0;
            }
            return CommonFunc.ParseToInt(jd["return_data"].ToString());
        }

        //获取当前播放时间单位：毫秒
        public static int GetPlayingTime()
        {
            init();
            SealLogger.D("SealPlayer GetPlayingTime sec");
            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("GetCurrentPosition");
            co.AddParameters("param", "");
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.D("SealPlayer GetPlayingTime result =" + RetValue);
            JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
            // Uses the same failure mapping as GetDuration, so a failure returns 0, which looks
            // the same as a position at the very start.
            if (jd["return_ecode"].ToString() == "-1")
            {
                SealLogger.D("SealPlayer GetPlayingTime failed,just return 0!!");
                return 0;
            }
            return CommonFunc.ParseToInt(jd["return_data"].ToString());
        }

        //获取播放器状态
        public static int GetPlayerState()
        {
            init();
            SealLogger.D("SealPlayer GetPlayerState");
            CommandObject co = new CommandObject();
            co.SetModule("Player");
            co.SetFunction("GetPlayerState");
            co.AddParameters("param", "");
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.D("SealPlayer GetPlayerState result =" + RetValue);
            JsonData jd = JsonHelper.ConvertJsonObject(RetValue);
            // A failed call also returns 0, so the caller cannot tell a failure from a state that
            // the service itself reports as 0.
            if (jd["return_ecode"].ToString() == "-1")
            {
                SealLogger.D("SealPlayer GetPlayingTime failed,just return 0!!");
                return 0;
            }
            return CommonFunc.ParseToInt(jd["return_data"].ToString());
        }

    }
}
