/*
 * Turns single sign-on server replies into typed objects. Most reply classes derive from
 * ResponseBase of themselves, so calling GetResult on, for example, UserLoginResponse parses an
 * XML string whose root is rsp into that class, with a stat attribute and an optional err child
 * mapped to Error. Empty input, the network-error marker, or any parse failure yields null instead
 * of an exception. The email-domain list is read from JSON instead, and CountryDefaultResponse
 * parses the country-default XML held in DeviceInfo, returning an empty instance rather than null
 * when that fails.
 */
using CSAccount.Common_Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace CSAccount.Common_Util
{
    public class SSOServerResponse
    {
        /// <summary>
        /// Names of the reply root element and of the error code and message attributes, matching
        /// the names used in the XmlRoot and XmlAttribute declarations below.
        /// </summary>
        public static readonly string RSP = "rsp";
        public static readonly string CODE = "code";
        public static readonly string MSG = "msg";

        /// <summary>
        /// Base for the XML reply classes: each subclass passes itself as T, so the inherited
        /// static GetResult yields an instance of that subclass without a cast at the call site.
        /// </summary>
        public class ResponseBase<T>
        {
            /// <summary>
            /// Parses the response text into T via an XmlDocument and XmlSerializer; it returns
            /// default(T), which is null for these classes, instead of throwing, so callers must
            /// check for null before reading fields.
            /// </summary>
            public static T GetResult(string response)
            {
                // An empty reply or the HTTP network-error marker string is treated as no result
                // and is not parsed.
                if (string.IsNullOrEmpty(response) || response == Common_Data.HTTPREQUEST_NETWORKERROR)
                {
                    return default(T);
                }
                try
                {
                    // Setting XmlResolver to null stops the document from fetching external
                    // resources such as DTDs referenced in the reply.
                    var xml = new XmlDocument { XmlResolver = null };
                    xml.LoadXml(response);
                    var reader = new XmlNodeReader(xml.DocumentElement);
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    // The root element of the reply must match T's XmlRoot name (rsp for these
                    // classes); a different root or malformed text throws, and the catch below
                    // turns that into default(T).
                    T result = (T)serializer.Deserialize(reader);
                    // Logs the parsed object through its ToString; classes that do not override
                    // ToString log only their type name.
                    SSOLogger.Info(string.Format("{0}", result));
                    return result;
                }
                catch (Exception e)
                {
                    // Any load or deserialization error is logged with its stack trace and
                    // reported to the caller only as a null result.
                    SSOLogger.Err(e.Message + " " + e.StackTrace);
                    return default(T);
                }
            }
        }

        /// <summary>
        /// Reply to the terms-and-conditions mandatory check: the VO element carries Y/N-style
        /// flags as strings, and Error stays null when the reply has no err element.
        /// </summary>
        [XmlRootAttribute("rsp")]
        public class TnCMandatoryResponse : ResponseBase<TnCMandatoryResponse>
        {
            [XmlAttribute("stat")]
            public string Stat { get; set; } = string.Empty;

            [XmlElement("err")]
            public Error Error { get; set; }

            /// <summary>
            /// Starts as an empty VO, so Response is non-null even when the reply omits this
            /// element.
            /// </summary>
            [XmlElement("TncMandatoryResponseVO")]
            public TncMandatoryResponseVO Response { get; set; } = new TncMandatoryResponseVO();

            [XmlElement("sa_host_url")]
            public string SAHostUrl { get; set; } = string.Empty;

            /// <summary>
            /// string.Format renders a null Error as an empty string, so this works for success
            /// replies without an err element.
            /// </summary>
            public override string ToString()
            {
                return "Stat [" + Stat + "]" +
                    string.Format(" Error [{0}]", Error) +
                    string.Format(" Response [{0}]", Response) +
                    " SAHostUrl [" + SAHostUrl + "]";
            }

            /// <summary>
            /// Every field defaults to an empty string, so absent elements read as "" rather than
            /// null.
            /// </summary>
            public class TncMandatoryResponseVO
            {
                [XmlElement("requireTncAccepted")]
                public string TnCAccept { get; set; } = string.Empty;

                [XmlElement("privacyAccepted")]
                public string PrivacyAccept { get; set; } = string.Empty;

                [XmlElement("mobileCountryCode")]
                public string MobileContryCode { get; set; } = string.Empty;

                [XmlElement("requireNameCheck")]
                public string NameCheck { get; set; } = string.Empty;

                [XmlElement("userID")]
                public string UserID { get; set; } = string.Empty;

                [XmlElement("requireTelephoneNumberValidation")]
                public string PhoneNumberCheck { get; set; } = string.Empty;

                [XmlElement("requireEmailValidation")]
                public string EmailCheck { get; set; } = string.Empty;

                [XmlElement("userCountryCode")]
                public string UserContryCode { get; set; } = string.Empty;

                [XmlElement("alpha2CountryCode")]
                public string AlphaCountryCode { get; set; } = string.Empty;

                [XmlElement("loginID")]
                public string LoginId { get; set; } = string.Empty;

                public override string ToString()
                {
                    return "TnCAccept [" + TnCAccept + "]" +
                        " PrivacyAccept [" + PrivacyAccept + "]" +
                        " MobileContryCode [" + MobileContryCode + "]" +
                        " NameCheck [" + NameCheck + "]" +
                        " UserID [" + UserID + "]" +
                        " PhoneNumberCheck [" + PhoneNumberCheck + "]" +
                        " EmailCheck [" + EmailCheck + "]" +
                        " UserContryCode [" + UserContryCode + "]" +
                        " AlphaCountryCode [" + AlphaCountryCode + "]" +
                        " LoginId [" + LoginId + "]";
                }
            }
        }

        /// <summary>
        /// Reply to the serial-number check: Exist and DeviceId are kept as raw strings, with empty
        /// strings when the elements are missing.
        /// </summary>
        [XmlRootAttribute("rsp")]
        public class SNCheckResponse : ResponseBase<SNCheckResponse>
        {
            [XmlAttribute("stat")]
            public string Stat { get; set; } = string.Empty;

            [XmlElement("err")]
            public Error Error { get; set; }

            [XmlElement("exist")]
            public string Exist { get; set; } = string.Empty;

            [XmlElement("deviceid")]
            public string DeviceId { get; set; } = string.Empty;
        }

        /// <summary>
        /// The XmlRoot name applies only when this class is the document root; inside
        /// ConfigurationList the element name comes from the XmlElement declaration on the list.
        /// </summary>
        [XmlRootAttribute("User2FactorAuthenticationSubConfigurationVO")]
        public class PhoneInfo
        {
            [XmlElement("authenticateConfigurationID")]
            public string ConfigID { get; set; } = string.Empty;

            [XmlElement("authenticateValueText")]
            public string Text { get; set; } = string.Empty;
        }

        [XmlRootAttribute("User2FactorAuthenticationSubConfigurationVOList")]
        public class ConfigurationList
        {
            /// <summary>
            /// XmlElement on a List maps each repeated User2FactorAuthenticationSubConfigurationVO
            /// child directly under the list element to one PhoneInfo, with no extra wrapper
            /// element.
            /// </summary>
            [XmlElement(ElementName = "User2FactorAuthenticationSubConfigurationVO")]
            public List<PhoneInfo> PhoneInfos { get; set; } = new List<PhoneInfo>();
        }

        [XmlRootAttribute("rsp")]
        public class Get2FAPhoneResponse : ResponseBase<Get2FAPhoneResponse>
        {
            [XmlAttribute("stat")]
            public string Stat { get; set; } = string.Empty;

            [XmlElement("User2FactorAuthenticationSubConfigurationVOList")]
            public ConfigurationList PhoneInfoList { get; set; }

            [XmlElement("err")]
            public SSOServerResponse.Error Error { get; set; }

            public Get2FAPhoneResponse()
            {
            }

            /// <summary>
            /// Returns the parsed phone entries, or a new empty list when there are none, so
            /// callers can iterate without null checks.
            /// </summary>
            public List<PhoneInfo> GetPhoneList()
            {
                // The lifted comparison is false when PhoneInfoList or PhoneInfos is null, so a
                // missing list takes the empty-list branch; a non-empty result is the stored list
                // itself, not a copy.
                if (PhoneInfoList?.PhoneInfos?.Count > 0)
                {
                    return PhoneInfoList.PhoneInfos;
                }
                return new List<PhoneInfo>();
            }
        }

        /// <summary>
        /// JSON-mapped email domain entry; the lower-case property names are the JSON keys, and
        /// ToString gives "order name", e.g. "1 example.com".
        /// </summary>
        public class EmailListDomain
        {
            public string order { get; set; } = string.Empty;
            public string name { get; set; } = string.Empty;

            public override string ToString()
            {
                return order + " " + name;
            }
        }

        /// <summary>
        /// Wrapper for JSON of the form {"rsp": {...}}; the payload sits under the rsp key.
        /// </summary>
        public class EmailListRsp
        {
            public EmailListResponse rsp { get; set; }
        }

        public class EmailListResponse
        {
            public string stat { get; set; } = string.Empty;
            public List<EmailListDomain> domains { get; set; }
            public List<EmailListDomain> cntr_domains { get; set; }

            /// <summary>
            /// Deserializes the wrapper and unwraps it; the result is null when the deserializer
            /// returns null or the JSON has no rsp key.
            /// </summary>
            public static EmailListResponse GetResult(string response)
            {
                var rsp = Json_Util.Deserialize<EmailListRsp>(response);
                return rsp?.rsp;
            }
        }

        [XmlRootAttribute("rsp")]
        public class Send2FAMessageResponse : ResponseBase<Send2FAMessageResponse>
        {
            [XmlAttribute("stat")]
            public string Stat { get; set; } = string.Empty;

            [XmlElement("authenticateToken")]
            public string AuthToken { get; set; } = string.Empty;
            [XmlElement("err")]
            public Error Error { get; set; }
        }

        /// <summary>
        /// Reply carrying user profile fields as strings; ToString omits EmailReceiveYNFlag,
        /// PasswordYN and PrefixName, so the log line written by GetResult does not show them.
        /// </summary>
        [XmlRootAttribute("rsp")]
        public class UserInfoV4Response : ResponseBase<UserInfoV4Response>
        {
            [XmlAttribute("stat")]
            public string Stat { get; set; } = string.Empty;

            [XmlElement("userid")]
            public string Userid { get; set; } = string.Empty;

            [XmlElement("emailReceiveYNFlag")]
            public string EmailReceiveYNFlag { get; set; } = string.Empty;

            [XmlElement("passwordYN")]
            public string PasswordYN { get; set; } = string.Empty;

            [XmlElement("profileIdx")]
            public string ProfileIdx { get; set; } = string.Empty;

            [XmlElement("birthDate")]
            public string Birthday { get; set; } = string.Empty;

            [XmlElement("givenName")]
            public string FirstName { get; set; } = string.Empty;

            [XmlElement("familyName")]
            public string LastName { get; set; } = string.Empty;

            [XmlElement("prefixName")]
            public string PrefixName { get; set; } = string.Empty;

            [XmlElement("postalCodeText")]
            public string PostalCodeText { get; set; } = string.Empty;

            [XmlElement("receiveSMSPhoneNumberText")]
            public string SMSPhoneNumber { get; set; } = string.Empty;

            [XmlElement("personalAuthentication")]
            public string PersonalAuth { get; set; } = string.Empty;

            [XmlElement("customizedServiceCollectionUsageAccepted")]
            public string CustomizedAccepted { get; set; } = string.Empty;

            [XmlElement("advertisementAcceptYNFlag")]
            public string AdvertiseAccepted { get; set; } = string.Empty;

            [XmlElement("customizedMarketingCollectionUsageAccepted")]
            public string MarketingAccepted { get; set; } = string.Empty;

            [XmlElement("photographImageFileURLText")]
            public string PhotoUrl { get; set; } = string.Empty;

            [XmlElement("userCountryCode")]
            public string UserCountryCode { get; set; } = string.Empty;

            [XmlElement("alpha2CountryCode")]
            public string AlphaCountryCode { get; set; } = string.Empty;

            [XmlElement("err")]
            public Error Error { get; set; }

            public override string ToString()
            {
                return "Stat [" + Stat + "]" +
                    string.Format(" Error [{0}]", Error) +
                    " Userid [" + Userid + "]" +
                    " Birthday [" + Birthday + "]" +
                    " FirstName [" + FirstName + "]" +
                    " LastName [" + LastName + "]" +
                    " PostalCodeText [" + PostalCodeText + "]" +
                    " SMSPhoneNumber [" + SMSPhoneNumber + "]" +
                    " ProfileIdx [" + ProfileIdx + "]" +
                    " PersonalAuth [" + PersonalAuth + "]" +
                    " CustomizedAccepted [" + CustomizedAccepted + "]" +
                    " AdvertiseAccepted [" + AdvertiseAccepted + "]" +
                    " MarketingAccepted [" + MarketingAccepted + "]" +
                    " PhotoUrl [" + PhotoUrl + "]" +
                    " UserCountryCode [" + UserCountryCode + "]" +
                    " AlphaCountryCode [" + AlphaCountryCode + "]";
            }
        }

        [XmlRootAttribute("rsp")]
        public class RestResponse : ResponseBase<RestResponse>
        {
            [XmlAttribute("stat")]
            public string Stat { get; set; } = string.Empty;
            [XmlElement("err")]
            public Error Error { get; set; }
        }

        /// <summary>
        /// Error details arrive as attributes of the err element; Code and Msg stay null when
        /// absent, while SubCode defaults to an empty string.
        /// </summary>
        [XmlRootAttribute("err")]
        public class Error
        {
            [XmlAttribute("code")]
            public string Code { get; set; }

            [XmlAttribute("msg")]
            public string Msg { get; set; }

            [XmlAttribute("sub_code")]
            public string SubCode { get; set; } = string.Empty;

            public override string ToString()
            {
                return "Code : " + Code + " Msg : " + Msg + " SubCode " + SubCode;
            }
        }

        /// <summary>
        /// Login reply; ToString leaves out AuthToken, Uid and UserauthToken, so GetResult's info
        /// log line does not contain the tokens or the uid.
        /// </summary>
        [XmlRootAttribute("rsp")]
        public class UserLoginResponse : ResponseBase<UserLoginResponse>
        {
            [XmlAttribute("stat")]
            public string Stat { get; set; } = string.Empty;

            [XmlElement("AuthToken")]
            public string AuthToken { get; set; } = string.Empty;

            [XmlElement("uid")]
            public string Uid { get; set; } = string.Empty;

            [XmlElement("guid")]
            public string Guid { get; set; } = string.Empty;

            [XmlElement("expired")]
            public string Expired { get; set; } = string.Empty;

            [XmlElement("userauth_token")]
            public string UserauthToken { get; set; } = string.Empty;

            [XmlElement("dataCollectionAccepted")]
            public string DataCollectionAccepted { get; set; } = string.Empty;

            [XmlElement("profileIdx")]
            public string ProfileIdx { get; set; } = string.Empty;

            [XmlElement("updatedpw")]
            public string Updatedpw { get; set; } = string.Empty;

            [XmlElement("ssp_domain")]
            public string SspDomain { get; set; } = string.Empty;

            [XmlElement("ssp_api_domain")]
            public string SspApiDomain { get; set; } = string.Empty;

            [XmlElement("loginid")]
            public string LoginId { get; set; } = string.Empty;

            [XmlElement("userCountryCode")]
            public string UserCountryCode { get; set; } = string.Empty;

            [XmlElement("alpha2CountryCode")]
            public string AlphaCountryCode { get; set; } = string.Empty;

            [XmlElement("err")]
            public Error Error { get; set; }

            public override string ToString()
            {
                return "Stat [" + Stat + "]" +
                    string.Format(" Error [{0}]", Error) +
                    " LoginId [" + LoginId + "]" +
                    " Guid [" + Guid + "]" +
                    " Expired [" + Expired + "]" +
                    " DataCollectionAccepted [" + DataCollectionAccepted + "]" +
                    " ProfileIdx [" + ProfileIdx + "]" +
                    " Updatedpw [" + Updatedpw + "]" +
                    " SspDomain [" + SspDomain + "]" +
                    " SspApiDomain [" + SspApiDomain + "]" +
                    " UserCountryCode [" + UserCountryCode + "]" +
                    " AlphaCountryCode [" + AlphaCountryCode + "]";
            }
        }

        /// <summary>
        /// Remote-login reply with a QR code and user code; the two int fields are parsed as
        /// integers, so non-numeric text in either makes GetResult return null for the whole reply.
        /// </summary>
        [XmlRootAttribute("rsp")]
        public class RemoteLoginUserCodeResponse : ResponseBase<RemoteLoginUserCodeResponse>
        {
            [XmlAttribute("stat")]
            public string Stat { get; set; } = string.Empty;

            /// <summary>
            /// Lifetime of the code in seconds going by the element name, and 0 when the element is
            /// missing.
            /// </summary>
            [XmlElement("expiryinsec")]
            public int Expiryinsec { get; set; }

            [XmlElement("url")]
            public string Url { get; set; } = string.Empty;

            [XmlElement("qrcode")]
            public string QrCode { get; set; } = string.Empty;

            [XmlElement("trxcode")]
            public string TrxCode { get; set; } = string.Empty;

            [XmlElement("usercode")]
            public string UserCode { get; set; } = string.Empty;

            /// <summary>
            /// Polling interval in milliseconds going by the element name, and 0 when the element
            /// is missing.
            /// </summary>
            [XmlElement("polling_interval_msec")]
            public int PollingMsec { get; set; }

            [XmlElement("err")]
            public Error Error { get; set; }
        }
    }

    /// <summary>
    /// Per-country defaults read from the XML string held in DeviceInfo.CountryDefault, whose root
    /// must be rsp.
    /// </summary>
    [XmlRootAttribute("rsp")]
    public class CountryDefaultResponse
    {
        [XmlAttribute("stat")]
        public string Stat { get; set; } = string.Empty;

        [XmlElement("birthdatelimit")]
        public int Birthdatelimit { get; set; }

        [XmlElement("emailreceive")]
        public string Emailreceive { get; set; } = string.Empty;

        [XmlElement("contactURL")]
        public string ContactURL { get; set; } = string.Empty;

        [XmlElement("cp_list")]
        public string CpList { get; set; } = string.Empty;

        [XmlElement("billing_yn")]
        public string BillingYN { get; set; } = string.Empty;

        [XmlElement("sn_page_yn")]
        public string SnPageYN { get; set; } = string.Empty;

        [XmlElement("sn_page_type")]
        public string SnPageType { get; set; } = string.Empty;

        [XmlElement("sn_page_url")]
        public string SnPageUrl { get; set; } = string.Empty;

        [XmlElement("custom_yn")]
        public string CustomYN { get; set; } = string.Empty;

        [XmlElement("custom_url")]
        public string CustomURL { get; set; } = string.Empty;

        /// <summary>
        /// Always returns an object: the parsed defaults on success, or a fresh instance with empty
        /// strings and a Birthdatelimit of 0 when the source is empty or unparsable.
        /// </summary>
        public static CountryDefaultResponse Get()
        {
            string countryDefault = DeviceInfo.CountryDefault;
            if (!string.IsNullOrEmpty(countryDefault))
            {
                try
                {
                    // Parsed the same way as ResponseBase.GetResult, with external resolution
                    // switched off.
                    var xml = new XmlDocument { XmlResolver = null };
                    xml.LoadXml(countryDefault);
                    var reader = new XmlNodeReader(xml.DocumentElement);
                    XmlSerializer serializer = new XmlSerializer(typeof(CountryDefaultResponse));
                    var response = (CountryDefaultResponse)serializer.Deserialize(reader);
                    // The parsed object is re-serialized to JSON only to log all of its fields in
                    // one line.
                    string json = Json_Util.Serialize<CountryDefaultResponse>(response);
                    SSOLogger.Info("Response object " + json);
                    return response;
                }
                catch (Exception e)
                {
                    SSOLogger.Err(e.Message + " : " + e.StackTrace);
                }
            }
            // Reached both when no country default is stored and after a logged parse failure.
            return new CountryDefaultResponse();
        }
    }
}
