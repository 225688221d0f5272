/*
 * Writes each field of a plugin description to the SDK log, one line per field; a null description
 * logs every field as empty instead of throwing.
 */
namespace Tizen.TV.Service.SAFSdk
{
    public class CommonFunctions
    {
        public static void PrintDllInfo(ExternalDLLInfo info)
        {
            SAFLogger.Log("appID = " + info?.appID);
            SAFLogger.Log("dlltype = " + info?.dlltype);
            SAFLogger.Log("moduleName = " + info?.moduleName);
            SAFLogger.Log("libName = " + info?.libName);
            SAFLogger.Log("libPath = " + info?.libPath);
            SAFLogger.Log("className = " + info?.className);
        }
    }
}
