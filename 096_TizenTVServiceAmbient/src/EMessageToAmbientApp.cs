namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    /// -1 marks an invalid message. Codes 6–8 mirror EDownloadType, and 14–18 follow
    /// EContentPlayErrorType in the same order.
    /// </summary>
    internal enum EMessageToAmbientApp
    {
        E_MESSAGE_INVAILD = -1,
        E_MESSAGE_PREPARED_LAUNCH = 0,
        E_MESSAGE_MUSIC_STATUS_STOP = 1,
        E_MESSAGE_MUSIC_STATUS_PLAY = 2,
        E_MESSAGE_FIRST_RENDERING_FINISH = 3,
        E_MESSAGE_SETTING_FINISH_COMPLETED = 4,
        E_MESSAGE_SETTING_FINISH_UNCOMPLETED = 5,
        E_MESSAGE_NEED_DOWNLOAD = 6,
        E_MESSAGE_DOWNLOAD_FAIL = 7,
        E_MESSAGE_DOWNLOAD_SUCCESS = 8,
        E_MESSAGE_WANT_TO_SHOW_CONTENT = 9,
        E_MESSAGE_SUCCEED_CHANGING_INTENSITY = 10,
        E_MESSAGE_INTENSITY_MAX = 11,
        E_MESSAGE_INTENSITY_MIN = 12,
        E_MESSAGE_CONFIG_CHANGED = 13,
        E_MESSAGE_UNKNOWN = 14,
        E_MESSAGE_UNIPICTURE_PLAY_FAIL = 15,
        E_MESSAGE_ARTCRYPTO_FAIL = 16,
        E_MESSAGE_INVALID_PARAMETER = 17,
        E_MESSAGE_PRISM_PLAY_FAIL = 18,
    }
}
