/*
 * Declares the callback signature for sign-in results: response, country code and terms.
 */
using CSAccount.Common_Util;

namespace CSAccount.Signin
{
    public delegate void OnLoginCB(string response, string countryCode, string terms);
}
