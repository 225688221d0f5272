/*
 * Download message states, explicitly numbered 0 to 2 in declared order.
 */
namespace Tizen.TV.Service.Ambient
{
    public enum EDownloadType
    {
        E_MESSAGE_NEED_DOWNLOAD = 0,
        E_MESSAGE_DOWNLOAD_FAIL = 1,
        E_MESSAGE_DOWNLOAD_SUCCESS = 2,

    }
}
