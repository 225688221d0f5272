using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Looks up privilege text on the remote side; the raw reply string is returned without JSON
    /// parsing or error checks.
    /// </summary>
    public class SealPrivilege
    {
        /**
         * 获取权限的显示名称
         *
         * @param packageType The package type
         * @param version The package version
         * @param privilege The name of the requested privilege
         * @return 权限名字
         * @since_tizen 3.0
         */
        public static string GetDisplayName(string packageType, string version, string privilege)
        {
            SealLogger.D("SealPrivilege - getDisplayName");
            // These calls don't need SealPlayer.init, because the player event callback is not
            // involved.
            CommandObject co = new CommandObject();
            co.SetModule("Privilege");
            co.SetFunction("getDisplayName");
            co.AddParameters("packageType", packageType);
            co.AddParameters("version", version);
            co.AddParameters("privilege", privilege);

            // Whatever the socket returns, including an empty string, is passed straight to the
            // caller.
            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.D("SealPrivilege - GetDisplayName = " + RetValue);
            return RetValue;
        }

        /**
         * 获取权限的描述
         *
         * @param packageType The package type
         * @param version The package version
         * @param privilege The name of the requested privilege
         * @return 描述内容
         * @since_tizen 3.0
         */
        public static string GetDescription(string packageType, string version, string privilege)
        {
            SealLogger.D("SealPrivilege - getDescription");
            CommandObject co = new CommandObject();
            co.SetModule("Privilege");
            co.SetFunction("getDescription");
            co.AddParameters("packageType", packageType);
            co.AddParameters("version", version);
            co.AddParameters("privilege", privilege);

            string RetValue = WebsocketConnection.SendSync(co.GetCommand());
            SealLogger.D("SealDevice - getDescription = " + RetValue);
            return RetValue;
        }


    }
}
