using System;
using System.Collections.Generic;
using LitJson;
using Tizen;

/**
 * @file Vconf.cs
 * @brief Vconf 예제
 */

namespace Tizen.TV.Service.Seal
{
	/**
	 * @brief Vconf 예제
	 */
	public class SealVconf
	{
		/**
		 * @brief  Vconf 콜백 등록
		 */
		private static bool bRegistered = false;

		/**
		 * @brief 최대 값 지정 20으로 설정
		 */
		private static int maxCount = 20;

		/**
		 * @brief c# 예제에 사용되는 전역변수 1
		 */
		private static Dictionary<string, CallbackDelegate[]> VconfCBList = new Dictionary<string, CallbackDelegate[]>();

		/**
		 * @brief 콜백 대리자
		 */
		public delegate void CallbackDelegate(JsonData InValue);

		/**
		 * @brief 초기화 함수
		 */
		private static void init()
		{
			// Only the first call registers the websocket callback; later calls skip it, so every
			// public method can call init() without registering twice.
			if (!bRegistered)
			{
				SealLogger.D("SealVconf - register callback!\n");
				WebsocketConnection.SetCallback("VconfCallback", new WebsocketConnection.ReceiveDelegate(VconfCallback));
				bRegistered = true;
			}

		}

		/**
		 * @brief Vconf 콜백 등록
		 * @param RetValue : websocket에서 sealmanager로 명령어와 함께 콜백을 요청하는 jsonData
		 */
		private static string VconfCallback(JsonData RetValue)
		{
			// A message lacking "rsp" or "key" fails here before any listener runs.
			string key = RetValue["rsp"]["key"].ToString();
			SealLogger.E("SealVconf - VconfCallback key = " + key);
			if (VconfCBList.ContainsKey(key))
			{
				// Slots fill from index 0 and are never cleared one by one, so the first null slot
				// ends the list and the loop stops there.
				for (int i = 0; i < VconfCBList[key].Length; i++)
				{
					if (null != VconfCBList[key][i])
					{
						SealLogger.D("SealVconf - VconfCallback i = " + i);
						// Each listener gets the whole message, not only the "rsp" part.
						VconfCBList[key][i](RetValue);
					}
					else
					{
						break;
					}
				}
			}
			// The websocket callback delegate expects a string; nothing is sent back for a change
			// event, so an empty string is returned.
			return "";
		}

		/**
		 * @brief 특정 키 변경 시 콜백 리스너 등록 요청
		 * @param key : 특정 키 이름
		 * @param CbFunc :  콜백 리스너 등록 요청
		 */
		public static void setOnChangeHandler(string key, CallbackDelegate CbFunc)
		{
			init();
			CommandObject cmd;
			SealLogger.D("SealVconf - setOnChangeHandler\n");

			try
			{
				// A known key reuses its array; the listener goes into the first free slot of the
				// maxCount (20) slots.
				if (VconfCBList.ContainsKey(key))
				{
					// Once all 20 slots are full the loop ends without a free slot, so the new
					// listener is dropped with no error, though the request is still sent below.
					for (int i = 0; i < VconfCBList[key].Length; i++)
					{
						// The same delegate added twice takes two slots and is called twice per
						// change.
						if (null == VconfCBList[key][i])
						{
							VconfCBList[key][i] = CbFunc;
							SealLogger.D("SealVconf - setOnChangeHandler i = " + i);
							break;
						}
					}
				}
				else
				{
					// The first listener for a key creates a fixed array of maxCount (20) slots
					// and takes slot 0.
					VconfCBList[key] = new CallbackDelegate[maxCount];
					VconfCBList[key][0] = CbFunc;
					SealLogger.D("SealVconf - setOnChangeHandler i = 0\n");
				}
			}
			catch (Exception ex)
			{
				// The error is only logged; the request below is still sent.
				SealLogger.E("setOnChangeHandler Exception = " + ex);
			}



			// The request goes out on every call, even when the key already had listeners.
			cmd = new CommandObject();

			cmd.SetModule("Vconf");
			cmd.SetFunction("setOnChangeHandler");

			cmd.AddParameters("key", key);
			string rsp = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealVconf - setOnChangeHandler ret : " + rsp);
		}

		/**
		 * @brief 특정키 변경 시 콜백 리스너 해제
		 * @param key : 특정 키 이름
		 */
		public static void UnsetOnChangeHandler(string key)
		{
			init();
			SealLogger.D("SEAL_CS_TEST - UnsetOnChangeHandler\n");

			// This drops every listener for the key at once, not a single one.
			if (VconfCBList.ContainsKey(key))
			{
				VconfCBList.Remove(key);
				SealLogger.D("SealVconf - UnsetOnChangeHandler remove key = " + key);
			}

			CommandObject cmd = new CommandObject();

			cmd.SetModule("Vconf");
			cmd.SetFunction("unsetOnChangeHandler");

			cmd.AddParameters("key", key);
			string rsp = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealVconf - UnsetOnChangeHandler ret : " + rsp);
		}

		/**
		 * @brief String Value 값 반환
		 * @param key : 변경을 원하는 특정 키 이름
		 */
		public static string GetVconfString(string key)
		{
			SealLogger.D("SealVconf - GetVconfString 111\n");
			init();
			CommandObject cmd = new CommandObject();
			SealLogger.D("SealVconf - GetVconfString 222\n");
			cmd.SetModule("Vconf");
			SealLogger.D("SealVconf - GetVconfString 333\n");
			cmd.SetFunction("vconf_get_str");

			cmd.AddParameters("key", key);

			string rsp = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealVconf - GetVconfString rsp : " + rsp);
			return rsp;
		}

		/**
		 * @brief int Value 값 반환
		 * @param key : 변경을 원하는 특정 키 이름
		 */
		public static int GetVconfInt(string key)
		{
			init();
			SealLogger.D("SealVconf - GetVconfInt\n");
			CommandObject cmd = new CommandObject();

			cmd.SetModule("Vconf");
			cmd.SetFunction("vconf_get_int");

			cmd.AddParameters("key", key);
			string rsp = WebsocketConnection.SendSync(cmd.GetCommand());
			// The literal "error" reply means the read failed and maps to -1, which a stored value
			// of -1 cannot be told apart from.
			if (rsp == "error")
			{
				SealLogger.E("SealVconf - GetVconfInt error,return directly!!");
				return -1;
			}
			// Replies other than "error" go straight to the parser.
			int resp = CommonFunc.ParseToInt(rsp);
			SealLogger.D("SealVconf - GetVconfInt rsp : " + resp);
			return resp;
		}

		/**
		 * @brief bool Value 값 반환
		 * @param key : 변경을 원하는 특정 키 이름
		 */
		public static bool GetVconfBool(string key)
		{
			init();
			SealLogger.D("SealVconf - GetVconfBool\n");
			CommandObject cmd = new CommandObject();

			cmd.SetModule("Vconf");
			cmd.SetFunction("vconf_get_bool");

			cmd.AddParameters("key", key);
			string rsp = WebsocketConnection.SendSync(cmd.GetCommand());
			// A failed read gives false, the same as a stored false.
			if (rsp == "error")
			{
				SealLogger.E("SealVconf - GetVconfInt error,return directly!!");
				return false;
			}
			bool resp = CommonFunc.ParseToBool(rsp);
			SealLogger.D("SealVconf - GetVconfBool rsp : " + resp);
			return resp;
		}

		/**
		 * @brief double Value 값 반환
		 * @param key : 변경을 원하는 특정 키 이름
		 */
		public static double GetVconfDouble(string key)
		{
			init();
			SealLogger.D("SealVconf - GetVconfDouble\n");
			CommandObject cmd = new CommandObject();

			cmd.SetModule("Vconf");
			cmd.SetFunction("vconf_get_dbl");

			cmd.AddParameters("key", key);
			string rsp = WebsocketConnection.SendSync(cmd.GetCommand());
			// A reply that is no number, such as "error", gives 0.
			double resp;
			double.TryParse(rsp, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out resp);
			SealLogger.D("SealVconf - GetVconfDouble rsp : " + resp);
			return resp;

		}

		/**
		 * @brief String Value 값 변경 요청
		 * @param key : 변경을 원하는 특정 키 이름
		 * @param value : 변경을 원하는 값
		 */
		public static void SetVconfString(string key, string value)
		{
			init();
			SealLogger.D("SealVconf - SetVconfString\n");
			CommandObject cmd = new CommandObject();

			cmd.SetModule("Vconf");
			cmd.SetFunction("vconf_set_str");

			cmd.AddParameters("key", key);
			cmd.AddParameters("value", value);

			string rsp = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealVconf - SetVconfString end");
		}

		/**
		 * @brief int Value 값 변경 요청
		 * @param key : 변경을 원하는 특정 키 이름
		 * @param value : 변경을 원하는 값
		 */
		public static void SetVconfInt(string key, int value)
		{
			init();
			SealLogger.D("SealVconf - SetVconfInt\n");
			CommandObject cmd = new CommandObject();

			cmd.SetModule("Vconf");
			cmd.SetFunction("vconf_set_int");

			cmd.AddParameters("key", key);
			cmd.AddParameters("value", value);


			string rsp = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealVconf - SetVconfInt end");
		}

		/**
		 * @brief bool Value 값 변경 요청
		 * @param key : 변경을 원하는 특정 키 이름
		 * @param value : 변경을 원하는 값
		 */
		public static void SetVconfBool(string key, bool value)
		{
			init();
			SealLogger.D("SealVconf - SetVconfBool\n");
			CommandObject cmd = new CommandObject();

			cmd.SetModule("Vconf");
			cmd.SetFunction("vconf_set_bool");

			cmd.AddParameters("key", key);
			cmd.AddParameters("value", value);


			string rsp = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealVconf - SetVconfBool end");
		}

		/**
		 * @brief double Value 값 변경 요청
		 * @param key : 변경을 원하는 특정 키 이름
		 * @param value : 변경을 원하는 값
		 */
		public static void SetVconfDouble(string key, double value)
		{
			init();
			SealLogger.D("SealVconf - SetVconfDouble\n");
			CommandObject cmd = new CommandObject();

			cmd.SetModule("Vconf");
			cmd.SetFunction("vconf_set_dbl");

			cmd.AddParameters("key", key);
			cmd.AddParameters("value", value);

			string rsp = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealVconf - SetVconfBool end");
		}
	}
}
