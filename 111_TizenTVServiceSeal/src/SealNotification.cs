/*
 * Sends notification requests to the "NotificationHelper" module over WebsocketConnection without
 * waiting for a reply, and routes later messages back to the callers' callbacks. Each public
 * request method first calls init, which registers NotiCallback under "NOTICallback" on first use.
 * It then stores the caller's callback in NotiCBList under the same name as the function it sends,
 * such as "add_noti", and sends the command with SendAsync and a null handler. NotiCallback finds
 * the callback by a message's "req" field and passes it the raw "rsp" JsonData. The strings these
 * methods return are always empty.
 */
using LitJson;
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Seal
{
	public class SealNotification
	{
		/// <summary>
		/// Receives the "rsp" member as JsonData without conversion, so the listener does its own
		/// parsing.
		/// </summary>
		public delegate void CallbackDelegate(JsonData InValue);
		static bool bRegistered = false;
		/// <summary>
		/// Holds one callback per request name. Two Add calls made before any "add_noti" message
		/// arrives leave only the second callback stored.
		/// </summary>
		static Dictionary<string, CallbackDelegate> NotiCBList = new Dictionary<string, CallbackDelegate>();

		static void init()
		{
			if (!bRegistered)
			{
				SealLogger.D("SealNoti - register callback!\n");
				WebsocketConnection.SetCallback("NOTICallback", new WebsocketConnection.ReceiveDelegate(NotiCallback));
				bRegistered = true;
			}
		}

		/// <summary>
		/// Looks up the listener by "req"; an unknown req is only logged. It returns an empty
		/// string in every case.
		/// </summary>
		private static String NotiCallback(JsonData RetValue)
		{
			String req = RetValue["req"].ToString();
			SealLogger.D("Seal - NotiCallback req = " + req);
			if (NotiCBList.ContainsKey(req))
			{
				NotiCBList[req](RetValue["rsp"]);
			}
			return "";
		}

		/// <summary>
		/// This method is public, so callers may register for other req values too. It does not
		/// call init, so the websocket callback is set only after one of the request methods has
		/// run.
		/// </summary>
		public static void AddEventListener(String eventType, CallbackDelegate CbFunc)
		{
			SealLogger.D("SealNoti - NotiCBList eventType = " + eventType);
			if (NotiCBList.ContainsKey(eventType))
			{
				NotiCBList.Remove(eventType);
			}
			NotiCBList[eventType] = CbFunc;
		}

		/// <summary>
		/// Only strNotification is sent, under the key "strNotification". ret is never assigned, so
		/// String.Empty comes back, and any response reaches CbFunc through NotiCallback.
		/// </summary>
		public static String Add(String strNotification, String strPanelName, CallbackDelegate CbFunc)
		{
			SealLogger.D("SealNotification add_noti 111 strNotification:" + strNotification);
			String ret = String.Empty;

			init();
			// The listener is stored before SendAsync, so a quick response already finds its
			// entry.
			AddEventListener("add_noti", CbFunc);
			CommandObject cmd = new CommandObject();
			cmd.SetModule("NotificationHelper");
			cmd.SetFunction("add_noti");
			cmd.AddParameters("strNotification", strNotification);
			WebsocketConnection.SendAsync(cmd.GetCommand(), null);

			SealLogger.D("SealNotification Add ret = " + ret.ToString());
			return ret;
		}

		/// <summary>
		/// Follows the same steps as Add, keyed and sent as "delete_noti".
		/// </summary>
		public static String Remove(String strNotification, String strPanelName, CallbackDelegate CbFunc)
		{
			SealLogger.D("SealNotification delete_noti strNotification:" + strNotification);
			String ret = String.Empty;

			init();
			AddEventListener("delete_noti", CbFunc);
			CommandObject cmd = new CommandObject();
			cmd.SetModule("NotificationHelper");
			cmd.SetFunction("delete_noti");
			cmd.AddParameters("strNotification", strNotification);
			WebsocketConnection.SendAsync(cmd.GetCommand(), null);

			SealLogger.D("SealNotification Remove ret = " + ret.ToString());
			return ret;
		}

		/// <summary>
		/// Follows the same steps as Add, keyed and sent as "update_noti".
		/// </summary>
		public static String Update(String strNotification, String strPanelName, CallbackDelegate CbFunc)
		{
			SealLogger.D("SealNotification update_noti strNotification:" + strNotification);
			String ret = String.Empty;

			init();
			AddEventListener("update_noti", CbFunc);
			CommandObject cmd = new CommandObject();
			cmd.SetModule("NotificationHelper");
			cmd.SetFunction("update_noti");
			cmd.AddParameters("strNotification", strNotification);
			WebsocketConnection.SendAsync(cmd.GetCommand(), null);

			SealLogger.D("SealNotification Update ret = " + ret.ToString());
			return ret;
		}

		/// <summary>
		/// Follows the same steps as Add, keyed and sent as "update_list".
		/// </summary>
		public static String UpdateList(String strNotification, String strPanelName, CallbackDelegate CbFunc)
		{
			SealLogger.D("SealNotification UpdateList strNotification:" + strNotification);
			String ret = String.Empty;

			init();
			AddEventListener("update_list", CbFunc);
			CommandObject cmd = new CommandObject();
			cmd.SetModule("NotificationHelper");
			cmd.SetFunction("update_list");
			cmd.AddParameters("strNotification", strNotification);
			WebsocketConnection.SendAsync(cmd.GetCommand(), null);

			SealLogger.D("SealNotification UpdateList ret = " + ret.ToString());
			return ret;
		}

		/// <summary>
		/// Follows the same steps as Add, keyed and sent as "get_noti"; the requested data can only
		/// come back through CbFunc.
		/// </summary>
		public static String Get(String strNotification, String strPanelName, CallbackDelegate CbFunc)
		{
			SealLogger.D("SealNotification get_noti strNotification:" + strNotification);
			String ret = String.Empty;

			init();
			AddEventListener("get_noti", CbFunc);
			CommandObject cmd = new CommandObject();
			cmd.SetModule("NotificationHelper");
			cmd.SetFunction("get_noti");
			cmd.AddParameters("strNotification", strNotification);
			WebsocketConnection.SendAsync(cmd.GetCommand(), null);

			SealLogger.D("SealNotification Get ret = " + ret.ToString());
			return ret;
		}

		/// <summary>
		/// Follows the same steps as Add, keyed and sent as "get_noti_id_list".
		/// </summary>
		public static String GetIDList(String strNotification, String strPanelName, CallbackDelegate CbFunc)
		{
			SealLogger.D("SealNotification GetIDList strNotification:" + strNotification);
			String ret = String.Empty;

			init();
			AddEventListener("get_noti_id_list", CbFunc);
			CommandObject cmd = new CommandObject();
			cmd.SetModule("NotificationHelper");
			cmd.SetFunction("get_noti_id_list");
			cmd.AddParameters("strNotification", strNotification);
			WebsocketConnection.SendAsync(cmd.GetCommand(), null);

			SealLogger.D("SealNotification GetIDList ret = " + ret.ToString());

			return ret;
		}

		/// <summary>
		/// Follows the same steps as Add, keyed and sent as "show_remindMe"; the final log line
		/// omits the value of ret.
		/// </summary>
		public static String RemindMe(String strNotification, String strPanelName, CallbackDelegate CbFunc)
		{
			SealLogger.D("SealNotification show_remindMe 11.6 strNotification:" + strNotification);
			String ret = String.Empty;

			init();
			AddEventListener("show_remindMe", CbFunc);
			CommandObject cmd = new CommandObject();
			cmd.SetModule("NotificationHelper");
			cmd.SetFunction("show_remindMe");
			cmd.AddParameters("strNotification", strNotification);
			WebsocketConnection.SendAsync(cmd.GetCommand(), null);

			SealLogger.D("SealNotification RemindMe ret");

			return ret;
		}
	}
}
