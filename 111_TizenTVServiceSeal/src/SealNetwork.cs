/*
 * Wraps network queries and settings as commands to the "Network" module sent over
 * WebsocketConnection, and turns each text reply into a bool, an int or the raw string. Every
 * public method first calls init, which registers NetworkCallback under the "NetworkCallback" name
 * only on the first call; the commands themselves block on SendSync. Messages delivered to
 * NetworkCallback are routed by their "req" field to the listener kept in NetworkCBList. Only
 * SetNetworkConnectionListener fills that table, under the key "RegisterCallback". All state is
 * static and shared by every caller.
 */
using LitJson;
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Seal
{
	public class SealNetwork
	{
		/// <summary>
		/// Listener signature for pushed network events; it receives the "rsp" field after
		/// Boolean.Parse has turned it into a bool.
		/// </summary>
		public delegate void CallbackDelegate(bool InValue);
		/// <summary>
		/// Guards init so the websocket callback is set only once; it is never reset, so every
		/// later call skips registration.
		/// </summary>
		static bool bRegistered = false;
		/// <summary>
		/// Maps a "req" value to its single listener; NetworkCallback looks entries up here and
		/// AddEventListener replaces them.
		/// </summary>
		static Dictionary<string, CallbackDelegate> NetworkCBList = new Dictionary<string, CallbackDelegate>();
		/// <summary>
		/// Called at the top of every public method, so the callback is in place before the first
		/// command goes out.
		/// </summary>
		static void init()
		{
			if (!bRegistered)
			{
				SealLogger.D("SealNetwork - register callback!\n");
				WebsocketConnection.SetCallback("NetworkCallback", new WebsocketConnection.ReceiveDelegate(NetworkCallback));
				bRegistered = true;
			}
		}

		/// <summary>
		/// Dispatches a message by its "req" string. If a listener is stored under that key, the
		/// "rsp" value is converted to text, parsed to a bool and passed to it; otherwise the
		/// message is only logged. For example, req "RegisterCallback" with rsp "False" calls the
		/// stored listener with false. It returns an empty string in every case.
		/// </summary>
		private static string NetworkCallback(JsonData RetValue)
		{
			String req = RetValue["req"].ToString();
			SealLogger.E("SealNetwork - NetworkCallback req = " + req);
			if (NetworkCBList.ContainsKey(req))
			{
				// Boolean.Parse accepts only "true" or "false" (case-insensitive, with surrounding
				// white space allowed) and throws FormatException for any other text, including
				// "1".
				Boolean ret = Boolean.Parse(RetValue["rsp"].ToString());
				NetworkCBList[req](ret);
			}
			return "";
		}

		/// <summary>
		/// Keeps at most one listener per event type: a second registration for the same key
		/// replaces the first rather than adding to it.
		/// </summary>
		private static void AddEventListener(string eventType, CallbackDelegate cb)
		{
			SealLogger.D("SealNetwork - AddEventListener eventType = " + eventType);
			if (NetworkCBList.ContainsKey(eventType))
			{
				NetworkCBList.Remove(eventType);
			}
			NetworkCBList[eventType] = cb;
		}
		/// <summary>
		/// Sends checkNetworkStatus and converts the reply with CommonFunc.ParseToBool. There is no
		/// try/catch here, so any exception from the send or the conversion reaches the caller,
		/// unlike CheckNetworkStatus.
		/// </summary>
		public static Boolean GetNetworkStatus()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("checkNetworkStatus");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetNetworkStatus =" + RetValue);
			return CommonFunc.ParseToBool(RetValue);
		}

		/// <summary>
		/// Sends the same request as GetNetworkStatus, but any exception is logged and turned into
		/// false, so callers always get a value back.
		/// </summary>
		public static Boolean CheckNetworkStatus()
		{
			init();
			try
			{
				CommandObject cmd = new CommandObject();
				cmd.SetModule("Network");
				cmd.SetFunction("checkNetworkStatus");
				String RetValue = String.Empty;
				RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
				SealLogger.D("SealNetwork GetNetworkStatus =" + RetValue);
				// Exact lower-case replies are answered directly; anything else, such as "True" or
				// "1", falls through to CommonFunc.ParseToBool.
				if (RetValue == "true")
				{
					return true;
				}
				else if (RetValue == "false")
				{
					return false;
				}
				else
				{
					return CommonFunc.ParseToBool(RetValue);
				}

			}
			catch (Exception e)
			{
				SealLogger.E("SealNetwork - CheckNetworkStatus error = " + e);
				return false;
			}
		}

		public static Boolean CheckGateway()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("checkGateway");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork CheckGateway =" + RetValue);
			return CommonFunc.ParseToBool(RetValue);
		}

		public static Boolean CheckPhysicalConnection()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("checkPhysicalConnection");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork CheckPhysicalConnection =" + RetValue);
			return CommonFunc.ParseToBool(RetValue);
		}

		/// <summary>
		/// This getter and the other string-returning getters below pass the reply text through
		/// unchanged, with no parsing or checks.
		/// </summary>
		public static String GetWiFiAPName()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getWiFiAPName");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork getWiFiAPName =" + RetValue);
			return RetValue;
		}

		/// <summary>
		/// Sends the same RegisterCallback command as SetNetworkConnectionListener but stores no
		/// listener. A message with req "RegisterCallback" therefore finds one only if
		/// SetNetworkConnectionListener ran earlier. The immediate reply text is returned.
		/// </summary>
		public static String RegisterCallback()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("RegisterCallback");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork RegisterCallback =" + RetValue);
			return RetValue;
		}

		public static String GetActiveConnectionType()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getActiveConnectionType");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetActiveConnectionType =" + RetValue);
			return RetValue;
		}
		public static String GetIP()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getIP");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetIP =" + RetValue);
			return RetValue;
		}

		public static String GetMac()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getMac");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetMac =" + RetValue);
			return RetValue;
		}

		/// <summary>
		/// Returns the reply converted by CommonFunc.ParseToInt; no range check is made on the
		/// number here.
		/// </summary>
		public static Int32 GetIPMode()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getIPMode");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetIPMode =" + RetValue);
			return CommonFunc.ParseToInt(RetValue);
		}

		public static String GetDNS()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getDNS");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetDNS =" + RetValue);
			return RetValue;
		}
		public static String GetSecondaryDNS()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getSecondaryDNS");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetSecondaryDNS =" + RetValue);
			return RetValue;
		}

		public static String GetSubnetMask()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getSubnetMask");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetSubnetMask =" + RetValue);
			return RetValue;
		}

		public static String GetGateway()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getGateway");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetGateway =" + RetValue);
			return RetValue;
		}

		public static bool IsConnectedToGateway()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("isConnectedToGateway");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork IsConnectedToGateway =" + RetValue);
			return CommonFunc.ParseToBool(RetValue);
		}

		/// <summary>
		/// This is the only command in this class that carries a parameter: vendorName is added
		/// under that key before sending, and the bool comes from CommonFunc.ParseToBool on the
		/// reply.
		/// </summary>
		public static Boolean SetDHCPOption60Field(string vendorName)
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("setDHCPOption60Field");
			cmd.AddParameters("vendorName",vendorName);
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork SetDHCPOption60Field =" + RetValue);
			return CommonFunc.ParseToBool(RetValue);
		}

		public static Boolean RemoveDHCPOption60Field()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("removeDHCPOption60Field");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork RemoveDHCPOption60Field =" + RetValue);
			return CommonFunc.ParseToBool(RetValue);
		}

		public static String GetCurrentDHCPOption60Field()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getCurrentDHCPOption60Field");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetCurrentDHCPOption60Field =" + RetValue);
			return RetValue;
		}

		public static String CheckCurrentIPwith60Field()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("checkCurrentIPwith60Field");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork CheckCurrentIPwith60Field =" + RetValue);
			return RetValue;
		}

		public static String GetWiFiSsid()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getWiFiSsid");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetWiFiSsid =" + RetValue);
			return RetValue;
		}

		public static Int32 GetWiFiSignalStrengthLevel()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getWiFiSignalStrengthLevel");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetWiFiSignalStrengthLevel =" + RetValue);
			return CommonFunc.ParseToInt(RetValue);
		}

		public static Int32 GetWiFiSecurityMode()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getWiFiSecurityMode");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetWiFiSecurityMode =" + RetValue);
			return CommonFunc.ParseToInt(RetValue);
		}

		public static Int32 GetWiFiEncryptionType()
		{
			init();
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("getWiFiEncryptionType");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork GetWiFiEncryptionType =" + RetValue);
			return CommonFunc.ParseToInt(RetValue);
		}

		/// <summary>
		/// Stores cb before sending RegisterCallback, so a "RegisterCallback" message delivered to
		/// NetworkCallback right after the send already finds it. The synchronous reply is only
		/// logged, and calling this again replaces the previous listener.
		/// </summary>
		public static void SetNetworkConnectionListener(CallbackDelegate cb)
		{
			init();
			AddEventListener("RegisterCallback", cb);
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Network");
			cmd.SetFunction("RegisterCallback");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealNetwork SetNetworkConnectionListener =" + RetValue);
		}
	}
}
