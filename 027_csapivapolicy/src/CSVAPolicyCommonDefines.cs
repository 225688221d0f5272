using System;
using System.Runtime.InteropServices;

namespace csapi_va_policy
{
    /// <summary>
    /// CSVAPolicyCommonDefines class.
    /// </summary>
    public class CSVAPolicyCommonDefines
    {
        /// <summary> CSVA_POLICY_FAIL </summary>
        public const int CSVA_POLICY_FAIL = (int)-1 ;

        /// <summary> CSVA_POLICY_SUCCESS </summary>
        public const int CSVA_POLICY_SUCCESS = (int)0 ;

        /// <summary> MAX_SUPPORTED_LANGUAGE_LENGTH </summary>
        public const int MAX_SUPPORTED_LANGUAGE_LENGTH = 6;

        /// <summary> MAX_VA_NAME_LENGTH </summary>
        public const int MAX_VA_NAME_LENGTH = 64;

        /// <summary> MAX_VA_DESCRIPTION_LENGTH </summary>
        public const int MAX_VA_DESCRIPTION_LENGTH = 512;

        /// <summary> MAX_VA_SETUP_TITLE_LENGTH </summary>
        public const int MAX_VA_SETUP_TITLE_LENGTH = 128;

        /// <summary> MAX_VA_SETUP_MESSAGE_LENGTH </summary>
        public const int MAX_VA_SETUP_MESSAGE_LENGTH = 1024;

        /// <summary> MAX_SUPPORTED_LOGO_URL_LENGTH </summary>
        public const int MAX_SUPPORTED_LOGO_URL_LENGTH = 2048;

        /// <summary> MAX_SUPPORTED_LANGUAGE_NUM </summary>
        public const int MAX_SUPPORTED_LANGUAGE_NUM = 128;

        /// <summary>
        /// CSAssistantDetailsForOOBE
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CSAssistantDetailsForOOBE
        {
            /// <summary> VAOrder </summary>
            public int VAOrder;

            /// <summary> VAId </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_NAME_LENGTH)]
            public string VAId;

            /// <summary> VAAppId </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_NAME_LENGTH)]
            public string VAAppId;

            // ////////// Logo Details ///////////

            /// <summary> VALogoTV760_552 </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LOGO_URL_LENGTH)]
            public string VALogoTV760_552;

            /// <summary> VALogoTV160_160 </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LOGO_URL_LENGTH)]
            public string VALogoTV160_160;

            /// <summary> VALogoMBL872_612 </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LOGO_URL_LENGTH)]
            public string VALogoMBL872_612;

            /// <summary> VALogoMBL458_321 </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LOGO_URL_LENGTH)]
            public string VALogoMBL458_321;

            /// <summary> VALogoMBL689_483 </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LOGO_URL_LENGTH)]
            public string VALogoMBL689_483;

            /// <summary> VALanguage </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LANGUAGE_LENGTH)]
            public string VALanguage;

            /// <summary> VAName </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_NAME_LENGTH)]
            public string VAName;

            /// <summary> VADescription </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_DESCRIPTION_LENGTH)]
            public string VADescription;

            /// <summary> VASetupTitle </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_SETUP_TITLE_LENGTH)]
            public string VASetupTitle;

            /// <summary> VASetupMessage </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_SETUP_MESSAGE_LENGTH)]
            public string VASetupMessage;

            /// <summary> VAIntroTitle </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_SETUP_TITLE_LENGTH)]
            public string VAIntroTitle;

            /// <summary> VAIntroMessage </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_SETUP_MESSAGE_LENGTH)]
            public string VAIntroMessage;

            /// <summary> VAFFSupport </summary>
            public Byte VAFFSupport;

            /// <summary> VAOnboardingTypeOOBE </summary>
            public Byte VAOnboardingTypeOOBE;

            /// <summary> VAOnboardingTypePostOOBE </summary>
            public Byte VAOnboardingTypePostOOBE;

            /// <summary> VAIsDefault </summary>
            public Byte VAIsDefault;

            /// <summary> VAConcurrentSupport </summary>
            public Byte VAConcurrentSupport;
        }
        /// <summary>
        /// CSAssistantDetailsForSettings.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CSAssistantDetailsForSettings
        {
            /// <summary> VAOrder_setting </summary>
            public int VAOrder_setting;
            /// <summary> VALanguageListNum_setting </summary>
            public int VALanguageListNum_setting;
            
            /// <summary> VAId_setting </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_NAME_LENGTH)]
            public string VAId_setting;

            /// <summary> VAAppId_setting </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_NAME_LENGTH)]
            public string VAAppId_setting;

            // ////////// Logo Details ///////////

            /// <summary> VALogoTV760_552_setting </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LOGO_URL_LENGTH)]
            public string VALogoTV760_552_setting;

            /// <summary> VALogoTV160_160_setting </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LOGO_URL_LENGTH)]
            public string VALogoTV160_160_setting;

            /// <summary> VALogoMBL872_612_setting </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LOGO_URL_LENGTH)]
            public string VALogoMBL872_612_setting;

            /// <summary> VALogoMBL458_321_setting </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LOGO_URL_LENGTH)]
            public string VALogoMBL458_321_setting;

            /// <summary> VALogoMBL689_483_setting </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LOGO_URL_LENGTH)]
            public string VALogoMBL689_483_setting;

            /// <summary> VADefaultLanguage_setting </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LANGUAGE_LENGTH)]
            public string VADefaultLanguage_setting;

            /// <summary> VAOSDMenuLanguage_setting </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LANGUAGE_LENGTH)]
            public string VAOSDMenuLanguage_setting;
            /// <summary> VADefaultOSDLanguage_setting </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LANGUAGE_LENGTH)]
            public string VADefaultOSDLanguage_setting;

            /// <summary> languageList </summary>
            [MarshalAs(UnmanagedType.ByValArray,SizeConst = MAX_SUPPORTED_LANGUAGE_NUM)]
            public _CSVALanguageList[] VALanguageList;

            /// <summary> VAOnboardingTypeOOBE_setting </summary>
            public Byte VAOnboardingTypeOOBE_setting;

            /// <summary> VAOnboardingTypePostOOBE_setting </summary>
            public Byte VAOnboardingTypePostOOBE_setting;
        }

        /// <summary>
        /// _CSVALanguageList.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct _CSVALanguageList
        {
            /// <summary> VALanguage_langList </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_SUPPORTED_LANGUAGE_LENGTH)]
            public string VALanguage_langList;

            /// <summary> VAName_langList </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_NAME_LENGTH)]
            public string VAName_langList;

            /// <summary> VADescription_langList </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_DESCRIPTION_LENGTH)]
            public string VADescription_langList;

            /// <summary> VASetupTitle_langList </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_SETUP_TITLE_LENGTH)]
            public string VASetupTitle_langList;

            /// <summary> VASetupMessage_langList </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_SETUP_MESSAGE_LENGTH)]
            public string VASetupMessage_langList;

            /// <summary> VAIntroTitle_langList </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_SETUP_TITLE_LENGTH)]
            public string VAIntroTitle_langList;

            /// <summary> VAIntroMessage_langList </summary>
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst = MAX_VA_SETUP_MESSAGE_LENGTH)]
            public string VAIntroMessage_langList;

            /// <summary> VAFFSupport_langList </summary>
            public Byte VAFFSupport_langList;

            /// <summary> VAConcurrentSupport_langList </summary>
            public Byte VAConcurrentSupport_langList;
        }

        /// <summary>
        /// This is the structure for glist
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct GList
        {
            /// <summary> data </summary>
            public IntPtr data;
            /// <summary> next </summary>
            public IntPtr next;
            /// <summary> prev </summary>
            public IntPtr prev;
        }
    }
}
