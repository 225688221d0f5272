namespace VoiceMusic
{
    public partial class UIEventArgs
    {
        /// <summary>The agent values a request can carry: OFF, no agent (the switch goes straight to the CP).</summary>
        public static class AgentMode
        {
            public const CPId OFF = CPId.CP_ID_UNKNOWN;
        }
    }
}
