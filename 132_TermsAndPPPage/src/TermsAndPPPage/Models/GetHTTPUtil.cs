/*
 * Fetches the terms or privacy-policy agreement document from the SSO open API, asking for XML,
 * and returns the raw response text unparsed so the caller can inspect and parse it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CSAccount.Common_Util;

namespace TermsAndPPPage.Models
{
    class GetHTTPUtil
    {
        public static async Task<string> GetTermsAndPPData(bool isTerms)
        {
            SSOLogger.Info("GetTermsAgreementData!!!");
            string str = "";
            Dictionary<string, string> dictHeaders = new Dictionary<string, string>();
            dictHeaders.Add("Accept", "text/xml");
            // The flag picks the endpoint: true requests the terms path, false the pp path.
            var openAPIurl = isTerms ? "/sso/openapi/v2/user/agreement/terms" : "/sso/openapi/v2/user/agreement/pp";
            var result = await SSOOpenAPI.GetSync(dictHeaders,openAPIurl, true);
            str = result;
            SSOLogger.Info("str is : " + str);
            return str;
        }
    }
}
