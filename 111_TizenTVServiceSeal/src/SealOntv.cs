/*
 * Forwards queries and a deep-link setting to the "Slive" module as synchronous websocket commands
 * and returns each reply text unchanged. Every method builds a CommandObject and adds the caller's
 * string under the key "param", except GetFreesiaVersion, which sends none. Each method then
 * blocks on WebsocketConnection.SendSync. None of these methods touch init or any callback table,
 * so they share no state and need no call order.
 */
using LitJson;
using System;

namespace Tizen.TV.Service.Seal
{
	public class SealOntv
	{

        /// <summary>
        /// strParam is passed through as-is with no checks, and the reply is returned without
        /// parsing.
        /// </summary>
        public static String GetRemoteContentConfig(String strParam)
        {
			SealLogger.D("SealOntv - getRemoteContentConfig");
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Slive");
			cmd.SetFunction("getRemoteContentConfig");
			cmd.AddParameters("param", strParam);
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealDevice - getRemoteContentConfig = " + RetValue);
			return RetValue;
        }

		/// <summary>
		/// Uses the same pattern with function name "getFullChannelList"; the caller must parse the
		/// returned text itself.
		/// </summary>
		public static String GetFullChannelList(String strParam)
		{
			SealLogger.D("SealOntv - getFullChannelList");
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Slive");
			cmd.SetFunction("getFullChannelList");
			cmd.AddParameters("param", strParam);
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealDevice - getFullChannelList = " + RetValue);
			return RetValue;
		}

		/// <summary>
		/// Uses the same pattern with function name "getTunableChannelList".
		/// </summary>
		public static String GetTunableChannelList(String strParam)
		{
			SealLogger.D("SealOntv - getTunableChannelList");
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Slive");
			cmd.SetFunction("getTunableChannelList");
			cmd.AddParameters("param", strParam);
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealDevice - getTunableChannelList = " + RetValue);
			return RetValue;
		}

		public static String GetServiceIdFromOnTVProviderAndService(String strParam)
		{
			SealLogger.D("SealOntv - getServiceIdFromOnTVProviderAndService");
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Slive");
			cmd.SetFunction("getServiceIdFromOnTVProviderAndService");
			cmd.AddParameters("param", strParam);
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealDevice - getServiceIdFromOnTVProviderAndService = " + RetValue);
			return RetValue;
		}

		public static String GetTCServiceIdByProgramSourceID(String strParam)
		{
			SealLogger.D("SealOntv - getTCServiceIdByProgramSourceID");
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Slive");
			cmd.SetFunction("getTCServiceIdByProgramSourceID");
			cmd.AddParameters("param", strParam);
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealDevice - getTCServiceIdByProgramSourceID = " + RetValue);
			return RetValue;
		}

		/// <summary>
		/// This is the only method here that sends no parameter.
		/// </summary>
		public static String GetFreesiaVersion()
		{
			SealLogger.D("SealOntv - getFreesiaVersion");
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Slive");
			cmd.SetFunction("getFreesiaVersion");
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealDevice - getFreesiaVersion = " + RetValue);
			return RetValue;
		}

		/// <summary>
		/// Although it sets a value, it still blocks for the reply and returns the raw text rather
		/// than a bool, so callers must interpret the text themselves.
		/// </summary>
		public static String SetDeepLink(String strParam)
		{
			SealLogger.D("SealOntv - SetDeepLink");
			CommandObject cmd = new CommandObject();
			cmd.SetModule("Slive");
			cmd.SetFunction("setDeepLink");
			cmd.AddParameters("param", strParam);
			String RetValue = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealDevice - SetDeepLink = " + RetValue);
			return RetValue;
		}
	}
}
