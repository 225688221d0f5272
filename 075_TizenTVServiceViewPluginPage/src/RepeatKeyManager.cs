namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The home's held-key handling: how long (ms) a key is held before it counts as repeating.
    /// (The page plug-in 036 listens to its long-press events: RepeatKeyManager.More036.cs.)
    /// </summary>
    public partial class RepeatKeyManager
    {
        private static RepeatKeyManager instance;

        public static RepeatKeyManager Instance => instance ?? (instance = new RepeatKeyManager());

        /// <summary>The hold time (ms) before a key repeats (kept; the keys come one at a time here).</summary>
        public int Delay { get; set; }
    }
}
