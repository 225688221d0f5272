/*
 * Error kinds for content playback, numbered from zero with E_UNKNOWN first.
 */
namespace Tizen.TV.Service.Ambient {
    public enum EContentPlayErrorType {
        E_UNKNOWN,
        E_UNIPICTURE_PLAY_FAIL,
        E_ARTCRYPTO_FAIL,
        E_INVALID_PARAMETER,
        E_PRISM_PLAY_FAIL
    }
}
