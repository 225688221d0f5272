/*
 * Returns the login UID from the single sign-on service, or an empty string if the call throws. An
 * InvalidOperationException is logged at debug level with its message, and any other exception
 * goes through FSLogger.Exception.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public sealed class SsoInfo : Singleton<SsoInfo>
    {
        public string SsoLoginUidInfo()
        {
            string loginUid = "";
            try
            {
                loginUid = Sso.Sso.GetLoginUid();
            }
            catch (InvalidOperationException e)
            {
                FSLogger.DebugC("MESSAGE :%s1", e.Message);
                loginUid = "";
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                loginUid = "";
            }
            FSLogger.DebugC("loginUid : %s1", loginUid);
            return loginUid;
        }
    }
}
