/*
 * Fetches a privilege's display name or description by building a Privilege-module command from
 * the package type, version and privilege name. The command is sent with
 * WebsocketConnection.SendSync, and the reply string is returned unchanged. Each call builds its
 * own CommandObject, so the two methods share no state.
 */
namespace Tizen.TV.Service.Seal
{
    public class SealPrivilege
    {
        public static string GetDisplayName(string packageType, string version, string privilege)
        {
            SealLogger.D("SealPrivilege - getDisplayName");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("Privilege");
            cmdObj.SetFunction("getDisplayName");
            cmdObj.AddParameters("packageType", packageType);
            cmdObj.AddParameters("version", version);
            cmdObj.AddParameters("privilege", privilege);

            // GetCommand runs after all three parameters are added, so the sent command carries
            // them; the reply is neither checked nor parsed.
            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealPrivilege - GetDisplayName = " + ret);

            return ret;
        }

        public static string GetDescription(string packageType, string version, string privilege)
        {
            SealLogger.D("SealPrivilege - getDescription");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("Privilege");
            cmdObj.SetFunction("getDescription");
            cmdObj.AddParameters("packageType", packageType);
            cmdObj.AddParameters("version", version);
            cmdObj.AddParameters("privilege", privilege);

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealDevice - getDescription = " + ret);

            return ret;
        }

    }
}
