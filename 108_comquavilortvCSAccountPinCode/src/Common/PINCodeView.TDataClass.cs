using CSAccount;
using CSAccount.Common_Util;

namespace  com.quavilor.tv.CSAccount.PinCode.Common
{
    /// <summary>
    /// Values run from 0 to ISSO_LOGIN_MAX, which counts the methods and is not itself a login
    /// method.
    /// </summary>
    public enum ISSO_LOGIN_METHOD
    {
        /* Not Login */
        ISSO_LOGIN_NONE = 0,
        /* Login with general password */
        ISSO_LOGIN_PASSWD = 1,
        /* Login with face recognition */
        ISSO_LOGIN_FACE = 2,
        /* Login with No password(Country) */
        ISSO_LOGIN_NO_PASSWD = 3,
        /* the maximum value */
        ISSO_LOGIN_MAX = 4
    };
}
