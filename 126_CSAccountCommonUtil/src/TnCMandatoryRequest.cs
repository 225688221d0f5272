/*
 * Builds the XML body of the terms-and-conditions mandatory check request: the two-argument
 * constructor fills the login ID and password with fixed flags plus language and country from
 * DeviceInfo, and ToXml serializes the object to a string rooted at TncMandatoryRequestVO.
 */
using System.Xml;
using System.Xml.Serialization;

namespace CSAccount.Common_Util
{
    /// <summary>
    /// Properties left null are omitted from the XML, so CountryCallCode, PhoneNumberCheck,
    /// MobileContryCode and MandantoryServiceID appear only when a caller sets them.
    /// </summary>
    [XmlRootAttribute("TncMandatoryRequestVO")]
    public class TnCMandatoryRequest
    {
        [XmlElement("loginID")]
        public string LoginId { get; set; }

        [XmlElement("loginIDTypeCode")]
        public string LoginIdTypeCode { get; set; }
        [XmlElement("countryCallingCode")]
        public string CountryCallCode { get; set; }
        [XmlElement("password")]
        public string Password { get; set; }

        [XmlElement("tncAccepted")]
        public string TnCAccept { get; set; }

        [XmlElement("privacyAccepted")]
        public string PrivacyAccept { get; set; }

        [XmlElement("checkNameCheck")]
        public string NameCheck { get; set; }

        [XmlElement("checkEmailValidation")]
        public string EmailCheck { get; set; }

        [XmlElement("checkTelephoneNumberValidation")]
        public string PhoneNumberCheck { get; set; }

        [XmlElement("langCode")]
        public string LangCode { get; set; }

        [XmlElement("mobileCountryCode")]
        public string MobileContryCode { get; set; }

        [XmlElement("useNewMandatoryList")]
        public string UseNewList { get; set; }

        [XmlElement("mandatoryServiceID")]
        public string MandantoryServiceID { get; set; }

        [XmlElement("countryCode")]
        public string CountryCode { get; set; }

        public TnCMandatoryRequest() { }

        /// <summary>
        /// Sets TnCAccept and PrivacyAccept to "N" and asks for name and email checks, with the
        /// language code upper-cased from DeviceInfo.
        /// </summary>
        public TnCMandatoryRequest(string id, string password)
        {
            this.LoginId = id;
            this.Password = password;
            this.LoginIdTypeCode = "003";
            this.TnCAccept = "N";
            this.PrivacyAccept = "N";
            this.NameCheck = "Y";
            this.EmailCheck = "Y";
            this.LangCode = DeviceInfo.VDLangCode.ToUpperInvariant();
            this.CountryCode = DeviceInfo.CountryCode;
            this.UseNewList = "Y";
        }

        /// <summary>
        /// Serializes into an in-memory XmlDocument and returns the root element's outer XML, with
        /// no XML declaration.
        /// </summary>
        public string ToXml()
        {
            var xml = new XmlDocument();
            var ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops the serializer from adding
            // xmlns:xsi and xmlns:xsd declarations to the root.
            ns.Add("", "");
            // The writer from AppendChild adds its nodes to the document when it is closed, so
            // DocumentElement is read only after this using block ends.
            using (var writer = xml.CreateNavigator().AppendChild())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TnCMandatoryRequest));
                serializer.Serialize(writer, this, ns);
            }
            // Logs only the length, so the password contained in the XML does not reach the log.
            SSOLogger.Info("TnCMandatoryRequest xml created, length : " + xml.DocumentElement.OuterXml.Length);
            return xml.DocumentElement.OuterXml;
        }
    }
}
