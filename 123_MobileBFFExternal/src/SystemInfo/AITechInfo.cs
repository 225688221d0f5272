/*
 * Reads and writes an AI feature's enabled flag through a vconf key, and reads its support setting
 * from a system-info custom string. Each accessor is synchronized on the instance, so calls on one
 * object never overlap. Each accessor also swallows exceptions: reads fall back to false or an
 * empty string, and the setter returns false. Dispose only logs.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen;
using Tizen.TV.System;

namespace MobileBFF.External.SystemInfo
{
    public class AITechInfo : Domain.AITech.IAITechInfoService, IDisposable
    {
        private const string Tag = "MobileBFF.External";
        public AITechInfo()
        {
            Log.Info(Tag, string.Format("AITechInfo. Create - {0}", this.GetHashCode()));
        }
        public void Dispose()
        {
            Log.Info(Tag, "AITechInfo. Dispose");
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool GetAITechEnabled()
        {
            try
            {
                bool enabled = true;
                Vconf.GetBool("db/aitech/enable", out enabled);
                return enabled;
            }
            catch (Exception)
            {
                // A read that throws reports disabled, not the initial true.
                return false;
            }
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetAITechSupported()
        {
            try
            {
                string conf = Config.system_info.GetCustomString("com.quavilor/featureconf/ai_tech.support");
                return conf;
            }
            catch (Exception)
            {
                return "";
            }
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool SetAITechEnabled(bool value)
        {
            try
            {
                Vconf.SetBool("db/aitech/enable", value);
                // True means only that SetBool returned without throwing.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
