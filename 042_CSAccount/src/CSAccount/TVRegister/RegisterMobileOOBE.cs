/*
 * Builds the data for a mobile product-registration screen. RegisterMobileOOBE fills its title,
 * description and serial-number line from text resources and DeviceInfo when it is constructed,
 * and holds one default AgreementData. GetData serializes the whole object through Json_Util.
 * AgreementData's detail text comes from RegistrationReadMorePopup.GetReadMoreText with a "*"
 * prefix, so it follows the country defaults in effect when the object is constructed.
 */
using CSAccount.Common_Util;
using System.Collections.Generic;
using MyAccountTextResources;

namespace CSAccount.TVRegister
{
    public class RegisterMobileOOBE
    {
        public string title { get; set; } = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CAOCT_PRODUCT_REGISTRATION;
        public string description { get; set; } = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CANOV_REG_DEVICE_CUSTOMER_MSG;
        /// <summary>
        /// tvinfo1 and disclaimer have no initializer, so they stay null in the serialized output
        /// unless a caller sets them before GetData.
        /// </summary>
        public string tvinfo1 { get; set; }
        public string tvinfo2 { get; set; } = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CANOV_S_N +  ": " + DeviceInfo.SerialNumber;

        public string disclaimer { get; set; }

        public List<AgreementData> agreement { get; set; } = new List<AgreementData> { new AgreementData() };

        public string GetData()
        {
            return Json_Util.Serialize(this);
        }
    }
    public class AgreementData
    {
        public int id { get; set; } = 1;
        public string guide { get; set; } = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CUSTOM_CBFEB_REG_PRODUCT_USING_SERIAL_NUM;
        public string type { get; set; } = "string";
        public string detail { get; set; } = RegistrationReadMorePopup.GetReadMoreText("*");
        public string detailTitle { get; set; } = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CAOCT_PRODUCT_REGISTRATION;
        public string moreButton { get; set; } = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_TVPLUS_CAOCT_READ_MORE;

    }

}
