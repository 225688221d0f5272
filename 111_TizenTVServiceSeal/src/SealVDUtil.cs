using LitJson;

using Tizen;

/**
 * @file VDUtil.cs
 * @brief 가상 디바이스 유틸 예제
 */

namespace Tizen.TV.Service.Seal
{
	/**
	 * @brief 가상 디바이스 유틸
	 */
	public class SealVDUtil
	{
		/**
		 * @brief 가상 디바이스 유틸들에 대한 정보를 반환
		 * @param appid : 가상 디바이스 설치 가능/불가능 확인을 원하는 앱 id
		 */
		public static JsonData IsAvailableAddToHome(string appId)
		{

			SealLogger.D("SealVDUtil - IsAvailableAddToHome "+"appid = "+appId);
			CommandObject cmd = new CommandObject();
			// The module name is spelled "VDUTil", with this exact casing.
			cmd.SetModule("VDUTil");
			cmd.SetFunction("IsAvailableAddToHome");
			cmd.AddParameters("appId", appId);

			string rsp = WebsocketConnection.SendSync(cmd.GetCommand());
			SealLogger.D("SealVDUtil - IsAvailableAddToHome "+"ret = "+rsp);
			// The reply is parsed as JSON; text that is not JSON makes this throw back to the
			// caller.
			return JsonMapper.ToObject(rsp);
		}
	}
}
