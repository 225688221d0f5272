namespace VoiceMusic
{
    partial class InputManager
    {
        /// <summary>The input manager's log settings.</summary>
        static class Config
        {
            public const string LogTag = Dbg.APP_TAG;
        }
    }
}
