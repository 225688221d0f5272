/*
 * Two TTS event kinds, numbered 0 and 1 in declared order.
 */
namespace Tizen.TV.Service.Ambient {
    public enum ETTSType {
        E_EVENT_ENTERED_TTS,
        E_EVENT_RESUME_TTS
    }
}
