/*
 * Plain classes that mirror the JSON configuration returned by GetConsfig, nested from Root
 * through rsp down to the support, server and setting sections; Json_Util fills them by matching
 * property names to JSON keys.
 */
namespace CSAccount.Common_Util
{
    public class CMSConfig
    {
        public class Root
        {
            /// <summary>
            /// No property has a default, so any section missing from the JSON stays null; this is
            /// why SupportAdv walks the chain with null-conditional access.
            /// </summary>
            public Rsp rsp { get; set; }
        }

        public class Rsp
        {
            public string stat { get; set; }
            public Support support { get; set; }
            public SettingConfig settingConfig { get; set; }
        }

        public class Support
        {
            public string cmsAgreementSupport { get; set; }
            public ServerInfo serverInfo { get; set; }
            public SupportedTypeList supportedTypeList { get; set; }
        }

        public class ServerInfo
        {
            public CmsServerInfo cmsServerInfo { get; set; }
            public SaPushServerInfo saPushServerInfo { get; set; }
            public WebHostingInfo webHostingInfo { get; set; }
        }

        public class CmsServerInfo
        {
            public string apiUrl { get; set; }
            public string metaUrl { get; set; }
            public string translationUrl { get; set; }
        }

        public class SaPushServerInfo
        {
            public string apiUrl { get; set; }
        }

        public class WebHostingInfo
        {
            public string agreementUrl { get; set; }
            public string securityPrivacyUrl { get; set; }
            public string aboutQuavilorAccount { get; set; }
        }

        public class SettingConfig
        {
            /// <summary>
            /// Held as a single string rather than a list; SupportAdv searches it with substring
            /// matching.
            /// </summary>
            public string supportedItems { get; set; }
        }

        public class SupportedTypeList
        {
            public string mandatoryTypeList { get; set; }
            public string optionalTypeList { get; set; }
        }
    }
}
