/*
 * Turns messages from the mobile side into actions. JSON messages are deserialized into
 * MobileMsfMessage and queued on FSEventManager at high priority, where ProcessMsg runs the
 * matching command. Messages that cannot be read are answered with an error message. Raw demura
 * chunks are appended to one data file, and each chunk is acknowledged with its offset plus one.
 */
using System;
using SPDeviceManager.Models;
using Tizen.TV.Service.CoBA.Common;
using SmartView;
using Newtonsoft.Json;
using SPDeviceManager.Helpers;
using System.IO;


namespace SPDeviceManager.Service.MSF
{
    class MSFMsgParser:MSFCmdControl
    {
         public MSFMsgParser()
        {
            FSLogger.Error("MSFMsgParser created");
        }

        /// <summary>
        /// Only the command is required; the arguments may be null.
        /// </summary>
        bool IsVaildMobileMessage(MobileMsfMessage msg)
        {
            if(msg == null || msg.cmd == null) return false;
            return true;
        }
        public void ParseMessage(Message msg)
        {
            if (msg == null)
            {
                FSLogger.Error("msg is null");
                return;
            }
            MobileMsfMessage receivedMsg;
            try{
                // A JSON body that is the literal null yields a null object, which is handled
                // below.
                receivedMsg = JsonConvert.DeserializeObject<MobileMsfMessage>(msg.Data.ToString());

                if(receivedMsg == null)
                {
                    FSLogger.Error("Message is wrong : " + msg.Data?.ToString());
                    Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("error", "received message is null", msg.Data.ToString()));
                    return;
                }
                // Processing is queued instead of running inside the receive callback. Errors
                // inside ProcessMsg are handled there, not by this catch.
                FSEventManager.Send(o=>{ ProcessMsg(receivedMsg); },new FSEventManager.Object(this),FSEventManager.Priority.HIGH);
            }
            catch(Exception ex)
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("error", "message parse error", msg.Data.ToString()));
                FSLogger.Exception(new Exception($"Message is invalied : {msg.Data} err: {ex}"));
            }
        }

        /// <summary>
        /// The first 1024 characters are a '/'-separated header: tag, offset, size and count. The
        /// rest of the message is Base64 data. For example, the header *22DEMURA/0/3000/1000 gives
        /// offset 0, size 3000 and cnt 1000.
        /// </summary>
        public void Parse22DEMURA(Message msg){
            if (msg == null)
            {
                FSLogger.Error("msg is null");
                return;
            }

            try
            {
                string path = "/opt/data/com.quavilor.tv.sdm/Data.bin";
                string[] splitHeaderData = msg.Data.ToString().Substring(0, 1024).Split('/');
                int offset = CommonHelper.ToInt32(splitHeaderData[1]);
                int size = CommonHelper.ToInt32(splitHeaderData[2]);
                int cnt = CommonHelper.ToInt32(splitHeaderData[3]);


                // A chunk with offset 0 starts a new transfer, so any earlier file is removed
                // before appending.
                if (offset == 0)
                {
                    FSLogger.Error($"Strat!!! write Demura Data / total size > {size}");
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }

                byte[] data = Convert.FromBase64String(msg.Data.ToString().Substring(1024));
                FileStream fs = null;
                // Append mode creates the file when it is missing and adds each chunk after the
                // previous ones. Chunks must therefore arrive in offset order.
                fs = new FileStream(path, FileMode.Append);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(data);
                // The last chunk is found by integer division: with size 3000 and cnt 1000, offset
                // 3 finishes the transfer. A cnt of 0 throws and is caught below. Both branches
                // reply with demuraUpdate and offset + 1.
                if (offset == size / cnt)
                {
                    FSLogger.Error("Finish!!! write Demura Data");
                    FSLogger.Error($"write({size}) > done({fs.Length})");
                    FSLogger.Error("inform to libave!!!!!!");
                    Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("demuraUpdate", $"{offset + 1}"));
                }
                else
                {
                    Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("demuraUpdate", $"{offset + 1}"));
                }
                bw.Close();
                fs.Close();
                bw.Dispose();
                fs.Dispose();
            }
            catch (Exception ex)
            {
                // Errors are only logged. No reply is sent for the failed chunk.
                FSLogger.Error("ERROR!!!!.. er: " + ex.Message);
            }
        }
        /// <summary>
        /// Dispatches on cmd to the handlers inherited from MSFCmdControl, and an unknown command
        /// is ignored. Any exception, such as a null arg1 for showGuideView, replies with the
        /// command name and "error".
        /// </summary>
        private void ProcessMsg(MobileMsfMessage msg)
        {
            if(IsVaildMobileMessage(msg) == false)
            {
                FSLogger.Error("msg is not vaild. skip processMsg");
                return;
            }
            string cmd = msg.cmd;
            try
            {
                FSLogger.Error("[MSG RECEIVED] " + msg.Serialize());

                switch(cmd)
                {
                    case "getBasicInfo":
                        GetBasicInfo();
                        break;
                    case "showGuideView":
                        // Uses a substring match: any arg1 containing "on" shows the view, and
                        // every other value hides it.
                        if(msg.arg1.Contains("on")){ ShowGuideView();}
                        else{ HideGuideView(); }
                        break;
                    case "showTconPattern":
                        ShowTconPattern(msg.arg1, msg.arg2);
                        break;

                    case "showDotPattern":
                        ShowDotPattern(msg.arg1);
                        break;

                    case "showDotPattern2":
                        ShowDotPattern2(msg.arg1);
                        break;

                    case "setDemuraBypass":
                         SetDemuraBypass(msg.arg1);
                        break;
                    case "reloadDemuraData":
                         ReloadDemuraData();
                        break;
                    case "writeDemuraLUT":
                        WriteDemuraLUT(msg.arg1);
                        break;
                     case "eraseDemuraLUT":
                        EraseDemuraLUT(msg.arg1);
                        break;
                }
            }
            catch
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage(cmd, "error"));
                FSLogger.Exception(new Exception($"Fail to Parse MobileMsfMessage msg. {msg.Serialize()}"));
            }
        }
    }
}
