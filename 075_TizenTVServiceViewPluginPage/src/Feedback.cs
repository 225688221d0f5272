using System.Runtime.InteropServices;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The device's feedback library (sounds of the remote's navigation): AudioFeedback plays its
    /// patterns through it. Each call gives 0 on success.
    /// </summary>
    internal static class Feedback
    {
        private const string Library = "libfeedback.so.0";

        [DllImport(Library, EntryPoint = "feedback_initialize")]
        internal static extern int FeedbackInitialize();

        [DllImport(Library, EntryPoint = "feedback_deinitialize")]
        internal static extern int FeedbackDeinitialize();

        [DllImport(Library, EntryPoint = "feedback_play")]
        internal static extern int FeedbackPlay(AudioFeedback.Pattern pattern);
    }
}
