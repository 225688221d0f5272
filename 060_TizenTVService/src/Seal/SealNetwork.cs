/*
 * Exposes network queries and settings as static calls. Each call is sent as a "Network" module
 * command over WebsocketConnection, and its reply is read synchronously. Every public method first
 * calls init, which registers NetworkCallback with the connection under "NetworkCallback" the
 * first time it runs. The method then builds a CommandObject with a module and a function name,
 * sends it with SendSync and logs the reply text. Replies are returned as raw strings or converted
 * with CommonFunc.ParseToBool or ParseToInt. Pushed messages arrive in NetworkCallback, which
 * finds a bool listener in the static NetworkCBList by the message's "req" field;
 * SetNetworkConnectionListener is the public way to store one.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.Http;
using Tizen.TV.Service.Pisa.IPC;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealNetwork
    {
        /// <summary>
        /// Set by init after the first registration so later calls skip it; it is static, so every
        /// caller of this class shares it.
        /// </summary>
        static bool bRegistered = false;

        /// <summary>
        /// Signature of the listeners kept in NetworkCBList; they receive the "rsp" value of a
        /// pushed message after it is parsed to a bool.
        /// </summary>
        public delegate void CallbackDelegate(Boolean InValue);

        /// <summary>
        /// Maps a "req" string from incoming messages to its listener, holding at most one listener
        /// per key; a later registration for the same key replaces the earlier one.
        /// </summary>
        static Dictionary<string, CallbackDelegate> NetworkCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// Called at the start of every public method, so the handler is registered before the
        /// first command is sent and before any reply or push can arrive.
        /// </summary>
        static void init()
        {
            if(bRegistered == false)
            {
                SealLogger.D("SealNetwork - register callback!\n");            
                WebsocketConnection.SetCallback("NetworkCallback", new WebsocketConnection.ReceiveDelegate(NetworkCallback));
                bRegistered = true;
            }
        }
        

        /// <summary>
        /// Dispatches a message delivered by WebsocketConnection: it reads "req" and, if a listener
        /// is stored under that key, parses "rsp" and calls the listener. For example,
        /// {"req":"RegisterCallback","rsp":"true"} calls the stored listener with true, while a req
        /// with no stored listener is only logged. Returns an empty string in every case.
        /// </summary>
        static String NetworkCallback(JsonData RetValue)
        {
            string req = RetValue["req"].ToString();
            SealLogger.D("SealNetwork - NetworkCallback req = " + req);

            if (NetworkCBList.ContainsKey(req))
            {
                // Boolean.Parse accepts "true" or "false" in any letter case, with surrounding
                // spaces, and throws FormatException for any other text, so "rsp" must hold one of
                // those two words.
                bool value = Boolean.Parse(RetValue["rsp"].ToString());
                NetworkCBList[req](value);                
            }
            return "";
        }

        /// <summary>
        /// Private, so listeners can only be added through SetNetworkConnectionListener.
        /// </summary>
        static void AddEventListener(string eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealNetwork - AddEventListener eventType = " + eventType);

            if (NetworkCBList.ContainsKey(eventType))
            {
                NetworkCBList.Remove(eventType);
            }
            NetworkCBList[eventType] = cb;
        }
        /// <summary>
        /// Asks for the network status and converts the reply with CommonFunc.ParseToBool; there is
        /// no try block, so an exception from the send or the parse reaches the caller.
        /// </summary>
        public static Boolean GetNetworkStatus()
        {
            init();
            // Each command names the target module and function; of the methods here, only
            // SetDHCPOption60Field adds a parameter.
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("checkNetworkStatus");

            // Returns the reply text, which is logged and then converted.
            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetNetworkStatus =" + RetString);
            return CommonFunc.ParseToBool(RetString);
        }
        /// <summary>
        /// Sends the same checkNetworkStatus command as GetNetworkStatus but does not let
        /// exceptions escape: any exception is logged and reported as false.
        /// </summary>
        public static Boolean CheckNetworkStatus()
        {
            init();
            try
            {
                CommandObject cmd = new CommandObject();
                cmd.SetModule("Network");
                cmd.SetFunction("checkNetworkStatus");

                String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
                SealLogger.D("SealNetwork GetNetworkStatus =" + RetString);

                // An exact "true" or "false" reply is answered directly; any other text, such as
                // "True", falls through to CommonFunc.ParseToBool.
                if (RetString == "true")
                {
                    return true;
                }
                else if (RetString == "false")
                {
                    return false;
                }
                else
                {
                    return CommonFunc.ParseToBool(RetString);
                }
            }
            catch (global::System.Exception e)
            {
                // A failed send or a failed parse is treated the same as having no network.
                SealLogger.E("SealNetwork - CheckNetworkStatus error = " + e);
                return false;
            }
            
        }

        /// <summary>
        /// Boolean gateway check. Like every method after it, it has no try block, so exceptions
        /// from the send or the parse propagate to the caller.
        /// </summary>
        public static Boolean CheckGateway()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("checkGateway");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork CheckGateway =" + RetString);
            return CommonFunc.ParseToBool(RetString);
        }
        public static Boolean CheckPhysicalConnection()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("checkPhysicalConnection");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork CheckPhysicalConnection =" + RetString);
            return CommonFunc.ParseToBool(RetString);
        }
        /// <summary>
        /// Returns the reply text unchanged; the other string-returning getters below do the same,
        /// without parsing or checking the text.
        /// </summary>
        public static String GetWiFiAPName()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getWiFiAPName");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork getWiFiAPName =" + RetString);
            return RetString;
        }
        /// <summary>
        /// Sends the RegisterCallback command without storing a listener. A matching push reaches a
        /// callback only if SetNetworkConnectionListener stored one earlier.
        /// </summary>
        public static String RegisterCallback()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("RegisterCallback");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork RegisterCallback =" + RetString);
            return RetString;
        }
        public static String GetActiveConnectionType()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getActiveConnectionType");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetActiveConnectionType =" + RetString);
            return RetString;
        }
        public static String GetIP()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getIP");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetIP =" + RetString);
            return RetString;
        }
        public static String GetMac()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getMac");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetMac =" + RetString);
            return RetString;
        }
        /// <summary>
        /// Converts the reply to an Int32 with CommonFunc.ParseToInt; the Wi-Fi signal, security
        /// and encryption getters use the same conversion.
        /// </summary>
        public static Int32 GetIPMode()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getIPMode");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetIPMode =" + RetString);
            return CommonFunc.ParseToInt(RetString);
        }
        public static String GetDNS()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getDNS");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetDNS =" + RetString);
            return RetString;
        }
        public static String GetSecondaryDNS()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getSecondaryDNS");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetSecondaryDNS =" + RetString);
            return RetString;
        }
        public static String GetSubnetMask()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getSubnetMask");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetSubnetMask =" + RetString);
            return RetString;
        }
        public static String GetGateway()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getGateway");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetGateway =" + RetString);
            return RetString;
        }
        /// <summary>
        /// Sends isConnectedToGateway, which is a different command from checkGateway above, and
        /// reads the reply as a bool.
        /// </summary>
        public static Boolean IsConnectedToGateway()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("isConnectedToGateway");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork IsConnectedToGateway =" + RetString);
            return CommonFunc.ParseToBool(RetString);
        }
        /// <summary>
        /// Attaches vendorName to the command under the key "vendorName" before sending it, then
        /// reads the reply as a bool.
        /// </summary>
        public static Boolean SetDHCPOption60Field(String vendorName)
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("setDHCPOption60Field");
            cmd.AddParameters("vendorName", vendorName);

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork SetDHCPOption60Field =" + RetString);
            return CommonFunc.ParseToBool(RetString);
        }
        public static Boolean RemoveDHCPOption60Field()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("removeDHCPOption60Field");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork RemoveDHCPOption60Field =" + RetString);
            return CommonFunc.ParseToBool(RetString);
        }
        public static String GetCurrentDHCPOption60Field()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getCurrentDHCPOption60Field");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetCurrentDHCPOption60Field =" + RetString);
            return RetString;
        }
        /// <summary>
        /// Returns the raw reply string, not a parsed value.
        /// </summary>
        public static String CheckCurrentIPwith60Field()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("checkCurrentIPwith60Field");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork CheckCurrentIPwith60Field =" + RetString);
            return RetString;
        }
        public static String GetWiFiSsid()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getWiFiSsid");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetWiFiSsid =" + RetString);
            return RetString;
        }


        public static Int32 GetWiFiSignalStrengthLevel()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getWiFiSignalStrengthLevel");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetWiFiSignalStrengthLevel =" + RetString);

            return CommonFunc.ParseToInt(RetString);
        }

        public static Int32 GetWiFiSecurityMode()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getWiFiSecurityMode");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetWiFiSecurityMode =" + RetString);

            return CommonFunc.ParseToInt(RetString);
        }

        public static Int32 GetWiFiEncryptionType()
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("getWiFiEncryptionType");

            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork GetWiFiEncryptionType =" + RetString);

            return CommonFunc.ParseToInt(RetString);
        }

        /// <summary>
        /// Stores cb under "RegisterCallback" and then sends the RegisterCallback command, so later
        /// pushes with that req reach cb as a bool. Calling this again replaces the previous cb.
        /// </summary>
        public static void SetNetworkConnectionListener(CallbackDelegate cb)
        {
            init();
            // The listener is stored before the command is sent, so a push that arrives right
            // after the send already finds it.
            AddEventListener("RegisterCallback", cb);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Network");
            cmd.SetFunction("RegisterCallback");

            // The reply is only logged; nothing is returned to the caller.
            String RetString = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealNetwork SetNetworkConnectionListener =" + RetString);
        }
    }
}
