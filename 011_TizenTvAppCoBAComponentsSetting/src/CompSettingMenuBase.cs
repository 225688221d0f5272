/*
 * Base for setting menu items: subclasses may supply a voice command ID, which is empty by
 * default, and SetMenuEnable logs and then sets Enable, so the log shows the value before the
 * change.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public abstract class CompSettingMenuBase : CommonMenuItem
    {
        protected CompSettingMenuBase()
        {
        }
        public virtual string VoiceMenuCommandSid()
        {
            return "";
        }

        public virtual void SetMenuEnable(bool enable)
        {
            FSLogger.DebugC("ID:%s1, Enable: %s2", s1: ID, s2: Enable ? "T" : "F");
            base.Enable = enable;
        }
    }
}
