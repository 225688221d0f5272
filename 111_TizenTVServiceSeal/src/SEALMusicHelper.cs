using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Static facade for the "MusicHelper" module; only detection results come back through the
    /// callback, history calls return the reply directly.
    /// </summary>
    public class SEALMusicHelper
    {
        /// <summary>
        /// Delegate for a callback
        /// </summary>
        /// <param name="InValue"> Callback data value</param>
        public delegate void CallbackDelegate(JsonData InValue);

        static bool bRegistered = false;
        private static Dictionary<string, CallbackDelegate> MusicHelperCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// Init MusicHelper
        /// </summary>
        private static void init()
        {
            if (bRegistered == false)
            {
                SealLogger.D("SEALMusicHelper - register callback!\n");
                WebsocketConnection.SetCallback("MusicHelperCallback", MusicHelperCallback);
                // Set without confirmation from the service, so registration is never retried.
                bRegistered = true;
            }
        }

        /// <summary>
        /// Receive event from CS
        /// </summary>
        /// <param name="RetValue">Receive event value from CS</param>
        /// <returns></returns>
        private static string MusicHelperCallback(JsonData RetValue)
        {
            // Unlike DMR, the whole reply is handed to the callback, not just its "rsp" part.
            String req = RetValue["req"].ToString();
            SealLogger.D("SEALMusicHelper - MusicHelperCallback req = " + req);

            if (MusicHelperCBList.ContainsKey(req))
            {
                MusicHelperCBList[req](RetValue);

                SealLogger.D("SEALMusicHelper - MusicHelperCallback end");
            }
            return "";
        }


        /// <summary>
        /// detect the music
        /// </summary>
        /// <param name="CbFunc">the callback function</param>
        public static void DetectMusic(CallbackDelegate CbFunc)
        {
            SealLogger.D("SEALMusicHelper - DetectMusic");
            init();
            // Throws NullReferenceException when CbFunc is null, before anything is registered or
            // sent.
            SealLogger.D("SEALMusicHelper - DetectMusic CbFunc = " + CbFunc.ToString());
            if (MusicHelperCBList.ContainsKey("detectMusic"))
            {
                MusicHelperCBList.Remove("detectMusic");
            }
            // A new detection replaces the callback of one still pending, so only the latest
            // caller gets the result.
            MusicHelperCBList["detectMusic"] = CbFunc;
            CommandObject cmd = new CommandObject();
            cmd.SetModule("MusicHelper");
            cmd.SetFunction("detectMusic");
             // Fire-and-forget; the result comes back later as an event keyed "detectMusic".
             WebsocketConnection.SendAsync(cmd.GetCommand());
            SealLogger.D("SEALMusicHelper - DetectMusic end ");
        }

        /// <summary>
        /// Remove all the detect history
        /// </summary>
        /// <returns>Return the removed result(true or false)</returns>
        public static string RemoveAllDetectHistory()
        {
            SealLogger.D("SEALMusicHelper - RemoveAllDetectHistory()");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("MusicHelper");
            cmd.SetFunction("removeAllDetectHistory");
            // History calls skip init, so they work without the event handler being registered.
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SEALMusicHelper RemoveAllDetectHistory ret = " + retVal.ToString());

            return retVal;
        }


        /// <summary>
        /// Get all history
        /// </summary>
        /// <returns> All the detect history data by Json  </returns>
        public static string GetAllDetectHistory()
        {
            SealLogger.D("SEALMusicHelper - getAllDetectHistory()");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("MusicHelper");
            cmd.SetFunction("getAllDetectHistory");
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SEALMusicHelper getAllDetectHistory ret = " + retVal.ToString());
            return retVal;
        }

        /// <summary>
        /// Get the last detect result
        /// </summary>
        /// <returns> The last detect result data by Json </returns>
        public static string GetLastDetectHistory()
        {
            SealLogger.D("SEALMusicHelper - getLastDetectHistory()");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("MusicHelper");
            cmd.SetFunction("getLastDetectHistory");
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SEALMusicHelper getLastDetectHistory ret = " + retVal.ToString());
            return retVal;
        }
    }
}
