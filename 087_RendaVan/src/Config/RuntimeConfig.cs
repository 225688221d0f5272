/*
 * Process-wide state kept only in memory: launch mode, a readiness flag, the selected language and
 * a foreground flag that starts true. Nothing here is loaded or saved, and the private constructor
 * leaves Instance as the only object.
 */
using ZenlaLix.Enum;
using System;

namespace RendaVan.Config
{
    public class RuntimeConfig
    {
        public static RuntimeConfig Instance { get { return instance.Value; } }
        public LaunchMode Mode { get; set; }
        public bool IsReadyToProcess { get; set; }
        public string CurrentSelectedLanguage { get; set; }
        public bool IsForeground = true;
        private static readonly Lazy<RuntimeConfig> instance = new Lazy<RuntimeConfig>(() => { return new RuntimeConfig(); });
        private RuntimeConfig()
        {
        }
    }
}
