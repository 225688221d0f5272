/*
 * Points the inherited IPC link at one fixed app id, with all connection and request handling
 * coming from IPCBase.
 */
using Tizen;

namespace MobileBFF.External.Eden
{
    public class MobileBFFIPC_Launcher : IPCBase, System.IDisposable
    {
        public MobileBFFIPC_Launcher() : base()
        {
            APP_ID = "com.quavilor.tv.home.media";
            Log.Info(Tag, $"MobileBFFIPC - Constructor : {GetHashCode()}");
        }
    }
}
