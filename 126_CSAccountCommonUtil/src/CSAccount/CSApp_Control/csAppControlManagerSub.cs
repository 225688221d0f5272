using Tizen.Network.WiFi;
using Tizen.Applications;

using CSAccount.Common_Util;



namespace CSAccount.CSApp_Control
{
    /// <summary>
    /// Has no members beyond an empty constructor.
    /// </summary>
    public class CsappControlManagerSub
    {

        public CsappControlManagerSub()
        {
        }
    }

}
