/*
 * Plain description of one plugin assembly: owning app, plugin type, module key, file name, file
 * path and class. Every field starts as an empty string rather than null.
 */
namespace Tizen.TV.Service.SAFSdk
{
    public class ExternalDLLInfo
    {
        public string appID;
        public string dlltype;
        public string moduleName;
        public string libName;
        public string libPath;
        public string className;

        public ExternalDLLInfo()
        {
            appID = "";
            dlltype = "";
            moduleName = "";
            libName = "";
            libPath = "";
            className = "";
        }
    }
}
