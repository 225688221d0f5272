/*
 * Provides the quick-settings entry that opens the full settings app: selecting it sends a
 * selection KPI and then launches the settings app through CompSettingCommon. It keeps one
 * MoreElement, whose UI data comes from ResourceMore. That element is built in the constructor or,
 * when the cache flag is set, on the first show, after which the flag is cleared. The last focus
 * is kept only when the caller app id is the menu app.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingMore : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.more";

        public CompSettingMore(Component parent, string instanceId)
                : base(parent, CLASS_ID, instanceId)
        {
            // With the cache flag set, the element is built later in UpdateByOnShow instead.
            if(!useCache)
            {
                Elements = new Element[] { new MoreElement(this) };
                CurrentElement = Elements[0];
            }
        }

        ~CompSettingMore() { }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.DebugC("CompSettingMore Alloc");
            return new CompSettingMore(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_QUICK_ALL_SETTINGS";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC("CompSettingMore OnSelected");
            base.OnSelected(element);
            // The KPI is sent before the launch call, so it is recorded even if the launch does
            // nothing.
            KPIManager.SendSelect(this);
            CompSettingCommon.LaunchSettingApp();
        }

        public override string AcceleratorInfo()
        {
            return "MO";
        }

        public override bool WantToMaintainLastFocus()
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.DebugC("CallerAppId: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, callerAppId);
            // Null or any other caller id returns false.
            if(callerAppId == "org.tizen.menu")
                return true;
            return false;
        }

        public override void UpdateByOnShow()
        {
            // The rebuild and refresh happen only on the first show after a deferred construction;
            // clearing the flag afterwards leaves later shows with just the base update.
            if(useCache)
            {
                Elements = new Element[] { new MoreElement(this) };
                CurrentElement = Elements[0];
                UpdateElements();
                UpdateItem();
            }

            useCache = false;
            base.UpdateByOnShow();
        }
    }

    /// <summary>
    /// Supplies fresh UI data from ResourceMore on each Update before the base update runs.
    /// </summary>
    internal sealed class MoreElement : SettingAcceleratorElementBase
    {
        public MoreElement(Entity parent) : base(parent) { }

        public override void Update()
        {
            UIJson = ResourceMore.Data();
            base.Update();
        }
    }
}
