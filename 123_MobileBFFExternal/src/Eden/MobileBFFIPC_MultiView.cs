/*
 * Points the inherited IPC link at one fixed app id, with all connection and request handling
 * coming from IPCBase.
 */
using Tizen;

namespace MobileBFF.External.Eden
{
    public class MobileBFFIPC_MultiView : IPCBase, System.IDisposable
    {
        public MobileBFFIPC_MultiView() : base()
        {
            APP_ID = "com.quavilor.tv.multiscreenlauncher";
            Log.Info(Tag, $"MobileBFFIPC - Constructor : {GetHashCode()}");
        }
    }
}
