/*
 * Reads, writes and watches vconf keys by sending commands under module "Vconf" through
 * WebsocketConnection.SendSync. Every public method first calls init, which registers
 * VconfCallback with the connection only on the first call, so that change notices can reach
 * handlers. setOnChangeHandler stores a handler in a slot array for its key and asks the peer to
 * watch that key. UnsetOnChangeHandler drops all of a key's handlers and asks the peer to stop.
 * When a notice arrives, the handlers for its key run in slot order and each gets the whole
 * message. Getters turn the string reply into a typed value, and setters ignore the reply.
 */
using System;
using LitJson;
using System.Collections.Generic;



namespace Tizen.TV.Service.Seal
{
    public class SealVconf
    {


        /// <summary>
        /// Set by init after the first registration, so later calls do not register VconfCallback
        /// again.
        /// </summary>
        static Boolean bRegistered = false;
        /// <summary>
        /// Number of handler slots made for each key, so a key holds at most this many handlers.
        /// </summary>
        private static int maxCount = 20;


        /// <summary>
        /// Each key's handlers fill its array from slot 0 up with no gaps. setOnChangeHandler takes
        /// the first empty slot, and nothing here clears a single slot, so the first null slot ends
        /// the list.
        /// </summary>
        private static Dictionary<string, CallbackDelegate[]> VconfCBList = new Dictionary<string, CallbackDelegate[]>();

        public delegate void CallbackDelegate(JsonData InValue);

        static private void init()
        {
            if (!(bRegistered))
            {

                SealLogger.D("SealVconf - register callback!\n");

                WebsocketConnection.SetCallback("VconfCallback", VconfCallback);

                bRegistered = true;
            }
        }

        //Callback from seal(websocket client)
        static private string VconfCallback(JsonData RetValue)
        {
            // The key is read from the "rsp" object of the message, and it picks which handlers
            // run.
            string vconf_key = RetValue["rsp"]["key"].ToString();
            SealLogger.D("SealVconf - VconfCallback key = " + vconf_key);

            //call external callback function

            if (VconfCBList.ContainsKey(vconf_key))
            {
                // Runs the handlers in the order they were added and stops at the first empty
                // slot, since no handler comes after it. For example, with handlers in slots 0 and
                // 1, slot 2 is null and ends the loop.
                for (int i = 0; i < VconfCBList[vconf_key].Length; i++)
                {
                    if (VconfCBList[vconf_key][i] != null)
                    {
                        SealLogger.D("SealVconf - VconfCallback i = " + i);
                        VconfCBList[vconf_key][i](RetValue);
                    }
                    else
                    {
                        break;
                    }

                }

            }

            // Every notice gets this empty string back as the result handed to the connection.
            return "";
        }

        static public void setOnChangeHandler(string key, CallbackDelegate CbFunc)
        {
            init();

            SealLogger.D("SealVconf - setOnChangeHandler\n");
            try
            {
                // A known key gets the handler in its first null slot: with two handlers already
                // set, the third goes to slot 2. When all maxCount slots are full, the loop ends
                // without storing it and raises no error. The same delegate added twice fills two
                // slots and runs twice for each notice.
                if (VconfCBList.ContainsKey(key))
                {

                    for (int i = 0; i < VconfCBList[key].Length; i++)
                    {
                        if (VconfCBList[key][i] == null)
                        {
                            VconfCBList[key][i] = CbFunc;
                            SealLogger.D("SealVconf - setOnChangeHandler i = " + i);
                            break;
                        }
                    }
                }
                else
                {
                    VconfCBList[key] = new CallbackDelegate[maxCount];
                    VconfCBList[key][0] = CbFunc;
                    SealLogger.D("SealVconf - setOnChangeHandler i = 0\n");
                }
            }
            catch (Exception ex)
            {
                // A failure while storing, such as a null key, is only logged, and the command
                // below is still sent.
                SealLogger.E("setOnChangeHandler Exception = " + ex);
            }

            // The peer is asked to watch the key on every call, even when the key already had
            // handlers or the handler was not stored.
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("Vconf");
            cmdObj.SetFunction("setOnChangeHandler");
            cmdObj.AddParameters("key", key);
            String str = WebsocketConnection.SendSync(cmdObj.GetCommand());

            SealLogger.D("SealVconf - setOnChangeHandler ret : " + str);
        }
        static public void UnsetOnChangeHandler(string key)
        {
            init();

            SealLogger.D("SEAL_CS_TEST - UnsetOnChangeHandler\n");


            // Removes all of the key's handlers at once. An unknown key is skipped, but the unset
            // command is still sent.
            if (VconfCBList.ContainsKey(key))
            {
                VconfCBList.Remove(key);
                SealLogger.D("SealVconf - UnsetOnChangeHandler remove key = " + key);
            }

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("Vconf");
            cmdObj.SetFunction("unsetOnChangeHandler");
            cmdObj.AddParameters("key", key);
            string str = WebsocketConnection.SendSync(cmdObj.GetCommand());

            SealLogger.D("SealVconf - UnsetOnChangeHandler ret : " + str);
        }



        /// <summary>
        /// Vconf get/set function group
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        static public string GetVconfString(string key)
        {
            SealLogger.D("SealVconf - GetVconfString 111\n");
            init();

            CommandObject cmdObj = new CommandObject();

            SealLogger.D("SealVconf - GetVconfString 222\n");
            
            cmdObj.SetModule("Vconf");

            SealLogger.D("SealVconf - GetVconfString 333\n");
            
            cmdObj.SetFunction("vconf_get_str");
            cmdObj.AddParameters("key", key);
            // Unlike the int and bool getters, this one returns the reply without an "error"
            // check, so a caller gets that text as the value.
            string str = WebsocketConnection.SendSync(cmdObj.GetCommand());

            SealLogger.D("SealVconf - GetVconfString rsp : " + str);

            return str;
        }

        static public int GetVconfInt(string key)
        {
            init();

            SealLogger.D("SealVconf - GetVconfInt\n");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("Vconf");
            cmdObj.SetFunction("vconf_get_int");
            cmdObj.AddParameters("key", key);
            string str = WebsocketConnection.SendSync(cmdObj.GetCommand());

            // -1 stands both for an "error" reply and for a stored value of -1.
            if (str == "error")
            {
                SealLogger.E("SealVconf - GetVconfInt error,return directly!!");
                return -1;
            }
            else
            {
                int i = CommonFunc.ParseToInt(str);

                SealLogger.D("SealVconf - GetVconfInt rsp : " + i);

                return i;
            }
        }

        static public Boolean GetVconfBool(string key)
        {
            init();

            SealLogger.D("SealVconf - GetVconfBool\n");


            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("Vconf");
            cmdObj.SetFunction("vconf_get_bool");
            cmdObj.AddParameters("key", key);
            string str = WebsocketConnection.SendSync(cmdObj.GetCommand());
            // An "error" reply yields false, the same as a stored false.
            if (str == "error")
            {
                SealLogger.E("SealVconf - GetVconfInt error,return directly!!");
                return false;
            }
            else
            {
                Boolean b = CommonFunc.ParseToBool(str);

                SealLogger.D("SealVconf - GetVconfBool rsp : " + b.ToString());

                return b;
            }
        }

        /// <summary>
        /// A reply that is no number, such as "error", gives 0.
        /// </summary>
        static public double GetVconfDouble(string key)
        {
            init();

            SealLogger.D("SealVconf - GetVconfDouble\n");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("Vconf");
            cmdObj.SetFunction("vconf_get_dbl");
            cmdObj.AddParameters("key", key);
            string str = WebsocketConnection.SendSync(cmdObj.GetCommand());

            double d;
            // InvariantCulture makes "2.5" read as 2.5 whatever the device locale, and
            // NumberStyles.Float accepts a sign, a decimal point and an exponent.
            double.TryParse(str, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out d);

            SealLogger.D("SealVconf - GetVconfDouble rsp : " + d.ToString());

            return d;
        }

        static public void SetVconfString(string key, string value)
        {
            init();

            SealLogger.D("SealVconf - SetVconfString\n");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("Vconf");
            cmdObj.SetFunction("vconf_set_str");
            cmdObj.AddParameters("key", key);
            cmdObj.AddParameters("value", value);
            // The reply is discarded, so a failed write is not reported to the caller, and the
            // same holds for the other setters.
            WebsocketConnection.SendSync(cmdObj.GetCommand());

            SealLogger.D("SealVconf - SetVconfString end");
        }

        static public void SetVconfInt(string key, int value)
        {
            init();

            SealLogger.D("SealVconf - SetVconfInt\n");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("Vconf");
            cmdObj.SetFunction("vconf_set_int");
            cmdObj.AddParameters("key", key);
            cmdObj.AddParameters("value", value);
            WebsocketConnection.SendSync(cmdObj.GetCommand());

            SealLogger.D("SealVconf - SetVconfInt end");
        }

        static public void SetVconfBool(string key, Boolean value)
        {
            init();

            SealLogger.D("SealVconf - SetVconfBool\n");


            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("Vconf");
            cmdObj.SetFunction("vconf_set_bool");
            cmdObj.AddParameters("key", key);
            cmdObj.AddParameters("value", value);
            WebsocketConnection.SendSync(cmdObj.GetCommand());

            SealLogger.D("SealVconf - SetVconfBool end");
        }

        static public void SetVconfDouble(string key, double value)
        {
            init();

            SealLogger.D("SealVconf - SetVconfDouble\n");


            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("Vconf");
            cmdObj.SetFunction("vconf_set_dbl");
            cmdObj.AddParameters("key", key);
            cmdObj.AddParameters("value", value);
            WebsocketConnection.SendSync(cmdObj.GetCommand());

            SealLogger.D("SealVconf - SetVconfBool end");
        }


    };//class SealVconf

};//namespace Tizen.TV.Service.Seal
