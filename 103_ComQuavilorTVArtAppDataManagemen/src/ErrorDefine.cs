using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ErrorDefine
    {
        /// <summary>
        /// String error IDs; the Japanese comments give each ID's meaning.
        /// </summary>
        public class AmbientErrorCode
        {
            //文言ID 備考
            public const string NETWORK_ERROR = "AMBIENT0001";//メディアサーバ接続エラー
            public const string UNIPICTURE_PLAY_FAIL = "AMBIENT0002";//画像再生不可
            public const string ARTCRYPTO_FAIL = "AMBIENT0003";//art-crypto実施失敗
            public const string INVALID_PARAMETER = "AMBIENT0004";//引数指定ミス
        }

        /// <summary>
        /// Codes are grouped by area in blocks of 10000. Members without an explicit value take the
        /// previous value plus one, for example CompositionFailed is 10001 and
        /// SyncAutoFreeTrialReset is 70013.
        /// </summary>
        public enum ErrorType
        {
            None = 0,
            
            FullScreenDrawingFailed = 10000,
            CompositionFailed,
            ContentAppTimeout,  // Timeout while content player running
            ContentAppTerminated,   // content player termiated ungracefully
            GetContentFailed,

            InvalidParam = 20000,
            RotationError,
            DifferentContent, //Fail (Content is different)
            
            DownloadInvalidParam = 30000,
            NotPurchased,
            NetworkNotConnected, // Network error : Busy(now cannot connect, but can connect later)
            DisclaimerNotAgreed, // Disclaimer is off
            AtokenFail, // AToken is not issued 
            AppDomainFail, // Invalid DomainID or AppID
            InvalidURL,
            StorageInsufficient, // Storage is insufficient 
            DownloadFail,


            ComposeFail = 40000, // unzip or copy file failed while compose
            
            DataBaseInvalidParam = 50000,
            DataBaseOpenFailed,
            DataBaseExecuteFailed,
            /// <summary>
            /// Starts a separate sub-range inside the database block.
            /// </summary>
            DataSaveFailed = 52000,
            
            SecurityInvalidParam = 60000, // Crypto : Failed to get encrypt or decrypt data
            InvalidMasterKeyID, // Crypto : Fough key is not valid
            MasterKeyGetFail, // Crypto : Failed to get master key
            InvalidContentKey, // Crypto : Failed to generate content key by lock token
            DecryptFail, // Crypto : Failed to decrypt buffer or file path
            EncryptFail, // Crypto : Failed to encrypt buffer or file path
            InvalidEncryptFilePath, // Crypto : Checksum, Masterkey, Lock_token, Random value is not DataBase
            InvalidBufferParam, // Crypto : Source buffer is invalid, or size is invalid
            Invalid, // Can be used to check whether errortype is valid
            SizeParam, // Crypto : Size param ex) Passing zero intputSize.
            
            SyncServer = 70000,
            SyncBillingCountry,
            SyncCategoryVersion,
            SyncDynamic,
            SyncCategory,
            SyncContentList,
            SyncContent,
            /// <summary>
            /// Explicit value leaves 70007 to 70009 unused.
            /// </summary>
            SyncSubscriptionUserList = 70010,
            SyncAutoFreeTrialInfo,
            SyncAutoFreeTrialStart,
            SyncAutoFreeTrialReset,

            InvalidDeepLInkInfo = 80000,
            LaunchDeepLinkFail,

            InvalidWindowState = 90000,
            // names the art UI (067) uses
            ART_API_FAILED_LAUNCH_CONTENT = 90001,
            ART_API_FAILED_ROTATION = 90002,
            ART_NO_ERROR = None,
            ART_UNIPICTURE_STATE_ERROR = 90004,
            ART_UNKNOWN_ERROR = 90005,
            ContentSystemGeneralFailure = 90006,
            DOWNLOAD_CANCEL = 90007,
            ERR_DECODING_FAIL = 90008,
            ERR_INVALID_WINDOW_STATE = 90009,
            ERR_RESOURCE_INIT_FAIL = 90010,
            ER_NORMAL_NONE = None,
            ER_NORMAL_UNEXPECTED_ERROR = 90012,
            INVALD_DEEPLINK = 90013,
            InvalidSlideshowCategory = 90014,
            NETWORK_CANCEL = 90015,
            NO_ERROR = None,
            OK = None,
            SERVER_MAINTENANCE = 90018,
            SUCCESS = None,
            WRONG_DEEPLINK_PARAMETER = 90020,
        }

        string GetErrorString(ErrorType e)
        {
            return "";
        }

        string GetErrorStringForRelease(ErrorType e)
        {
            return "";
        }
    }
}
