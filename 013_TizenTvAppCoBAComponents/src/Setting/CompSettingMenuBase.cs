/*
 * Abstract base for setting menu items whose VoiceMenuCommandSid returns an empty string unless
 * overridden.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public abstract class CompSettingMenuBase: CommonMenuItem
    {
        protected CompSettingMenuBase()
        {
        }

        public virtual string VoiceMenuCommandSid()
        {
            return "";
        }
    }
}
