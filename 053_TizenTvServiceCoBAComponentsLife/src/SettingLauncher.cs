/*
 * Top-level settings entry with one element and a child list. The element's JSON comes from
 * ResourceSettingLauncher, flagged by whether the TV lifestyle type is Standalone, with the
 * option-layer style applied to its extension. The ComponentControl uses SettingLauncherList,
 * whose only child is the SettingLayer class id.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class SettingLauncher : Component
    {
        public static readonly string CLASS_ID = "d/art.category.setting";

        public SettingLauncher(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new SettingLauncherElement(this) };
            CurrentElement = Elements[0];
            // The control asks SettingLauncherList for this component's children.
            m_control = new ComponentControl(this, new SettingLauncherList());
        }

        ~SettingLauncher()
        {
            //Do nothing.
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new SettingLauncher(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC("OnSelected");
            base.OnSelected(element);
        }
    }

    sealed class SettingLauncherElement : Element
    {
        public SettingLauncherElement(Entity parent) : base(parent)
        {
            //Default does nothing
        }
        public override void Update()
        {
            UIJsonRow data = ResourceSettingLauncher.Data(ProductUtil.GetInstance().TVLifestyleType == LifeStyleTypes.Standalone);
            // The style data is written into data.extension before serialization, so it ends up in
            // UIJson.
            Util.SetLifestyleOptionLayerStyleData(data.extension);
            UIJson = data.ToString();
        }
    }

    sealed class SettingLauncherList : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            FSLogger.DebugC("GetItems");
            // A single child given by class id alone, with no instance part.
            items = new string[] { SettingLayer.CLASS_ID };
            return true;
        }
    }
}
