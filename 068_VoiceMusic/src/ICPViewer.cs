/*
 * ICPCoreHandler passes itself and an event name to these two methods on success or on failure.
 */
namespace VoiceMusic
{
    internal interface ICPViewer
    {
        void Update(ICPCoreHandler cpState, string eventName);
        void NotifyFailure(ICPCoreHandler cpState, string eventName);
    }
}
