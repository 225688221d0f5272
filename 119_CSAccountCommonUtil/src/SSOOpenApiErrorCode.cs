/*
 * Names the open API's numeric error codes, so that an integer code can be cast to this enum and
 * compared by name. The positive codes fall in bands: the 100s, the 200s, the 300s, the 600s, 800,
 * 900 to 907, and the 1000s. They are not declared in numeric order. No two members share a value,
 * so each listed number maps back to exactly one member.
 */
namespace CSAccount.Common_Util
{
    /// <summary>open api error code</summary>
    public enum SSOOpenApiErrorCode
    {
        /// <summary>
        /// -1 is the only small negative code. The -550001 on the next line equals
        /// SSOServiceErrorCode.HTTP_REQUEST_ERROR, so the two enums can be matched through their
        /// integer values.
        /// </summary>
        NetworkError = -1,
        NetworkErrorOfSSOAPI = -550001,
        InvalidParameter = 100,
        UseridConflict = 101,
        InvalidAuthToken = 103,
        /// <summary>
        /// InvalidUserId (104) and InvalidUserID (131) differ only in letter case. C# keeps them as
        /// separate members with different values, so choose between them by number.
        /// </summary>
        InvalidUserId = 104,
        WrongUserPassword = 105,
        AuthTokenExpired = 107,
        RequestLimitExceeded = 110,
        LoginFailureLimitExceeded = 111,
        InternalServerError = 112,
        InvalidServiceRequest = 116,
        InvalidAppkey = 117,
        InvalidStoken = 119,
        StokenExpired = 120,
        SecondNoticeLoginFailureLimitExceeded = 122,
        InvalidCountrycode = 129,
        InvalidUserID = 131,
        InvalidVendorcode = 132,
        TeenagersNotRegister = 145,
        InvalidBirthDate = 146,
        InvalidMergeCase = 147,
        QuavilorAccountServerError = 148,
        InvalidGuid = 150,
        WordUnavailableInQuavilorAccount = 151,
        WordUnavailableInPassword = 152,
        FamilyNameExceeds = 153,
        GivenNameExceeds = 154,
        PrefixNameExceeds = 155,
        PostalCodeTextExceeds = 156,
        PhoneNumberTextExceeds = 157,
        EmailValidationRequired = 158,
        UseridInappropriate = 159,
        NoExistRealnameAuthentication = 164,
        InvalidLanguagecode = 165,
        StokenNotPresentInRequest = 166,
        TrxCodeNotPresentInRequest = 167,
        TrxCodeNotPresentRequestInCache = 168,
        AccountWithdrawal = 170,
        LongtermUnused = 171,
        ChangeThePassword = 172,
        ChangeTheLoginID = 173,
        BlockIDOfMisuse = 174,
        BlockIDOfAddBlacklist = 175,
        InvalidProfileIdx = 185,
        InvalidStokenOrAToken = 186,
        InvalidLoginType = 187,
        InvalidAuthCode = 188,
        InvalidUserauthToken = 189,
        UserauthTokenExpired = 190,
        InvalidCpName = 191,
        /// <summary>
        /// Codes 201 to 204 sit apart from the 100s band.
        /// </summary>
        NotAgreeAllTerms = 201,
        NotAgreeTermsAndConditions = 202,
        NotAgreePrivacyPolicy = 203,
        NotAgreeCPDisclaimer = 204,
        LoginRestrictionForGDPR = 800,
        CountryCodeNotExist = 900,
        QuavilorAccountServerTimeout = 901,
        QuavilorAccountServerUnavailable = 902,
        QuavilorAccountWrongUserPassword = 903,
        QuavilorAccountInvalidUserId = 904,
        DeviceIDNotFoundAsDUID = 905,
        DeviceIDLengthInvalid = 906,
        NoDataAssociateOfDeviceID = 907,
        AtokenBase64DECError = 1000,
        AtokenAES256DECError = 1001,
        AtokenInvalid = 1006,
        AtokenExpired = 1007,
        /// <summary>
        /// The 600 to 611 band is declared after the 1000s. Every member has an explicit value, so
        /// declaration order does not change any number.
        /// </summary>
        RequestedCountryNotSupport = 600,
        RequestedCPAccountUnknown = 601,
        UnknownCPAccountError = 602,
        CPAccountUnavailable = 603,
        CPAccountRequestTimeout = 604,
        CPAccountIdPwNotCorrect = 605,
        CPAccountAlreadyExist = 606,
        CPAccountParameterEmpty = 607,
        CPAccountInformationNotExist = 608,
        CPAccountInformationAlreadyExist = 609,
        Failed2FAAccount = 610,
        PaypalInternalErro = 611,
        /// <summary>
        /// The 301 to 307 codes share a name prefix. 351 to 359 follow in their own band.
        /// </summary>
        TesseractUserCodeNotFound = 301,
        TesseractTransactionTimedout = 302,
        TesseractRequestToAuthServerFailed = 303,
        TesseractSignatureUnverified = 304,
        TesseractRequestRejected = 305,
        TesseractInternalServerError = 306,
        TesseractRequestInvalid = 307,
        RavenSystemError = 351,
        RavenNoAppIDOrUserID = 352,
        RavenAppIDMismatch = 353,
        RavenAppIDMismatch1 = 354,
        RavenAuthenticationError = 355,
        RavenAuthenticationError1 = 356,
        RavenInvalidPushInfo = 357,
        RavenInvalidAPIURL = 358,
        RavenUnknownError = 359,
        EmailIdMissing = 388,
        UserIDInvalid = 389,
        /// <summary>
        /// 340 is declared after 389. An integer that is not listed here still casts to this enum
        /// without error, and ToString then returns the bare number.
        /// </summary>
        SendEmailAddressEmpty = 340,
    }
}
