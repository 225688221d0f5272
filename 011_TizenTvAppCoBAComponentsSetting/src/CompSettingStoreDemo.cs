/*
 * A settings accelerator entry with one element, shown only while the factory store-demo int
 * config is nonzero; selecting it launches org.tizen.menu with type tools. Visibility is set at
 * construction and recomputed in OnChange, which fires for either store-demo key once this
 * component registers itself as listener. Registration happens in Run and is undone in OnExit,
 * unless useCache is set, in which case element creation and registration wait for UpdateByOnShow.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingStoreDemo : CompSettingAcceleratorBase, IConfigIntListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.storedemo";

        public CompSettingStoreDemo(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // With useCache false the element is built here instead of in UpdateByOnShow, and
            // CurrentElement is set only after Elements exists.
            useCache = false;
            if(!useCache)
            {
                Elements = new Element[] {
                    new StoreDemoElement(this)
                };
                CurrentElement = Elements[0];
            }
            Visible = IsStoreMode();
        }

        ~CompSettingStoreDemo()
        {

        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            if (!useCache)
            {
                RegisterUpdateHandler();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingStoreDemo(parent, instanceId);
        }

        public override bool DefaultVisible()
        {
            return IsStoreMode();
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_OOBE_RETAIL_MODE";
        }

        public override bool WantToMaintainLastFocus()
        {
            // Last focus is kept only for return type tools, the same type OnSelected passes when
            // launching the menu.
            return CheckMenuReturnType("tools");
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            KPIManager.SendSelect(this);

            Dictionary<string, string> launchArgs = new Dictionary<string, string>
            {
                { "type", "tools" },
                { "__K_EX_FORCE_BOOST", "enable"},
                { "__K_RELOCATE_BELOW", CompSettingCommon.GetProcessName() }
            };
            AppLauncher.LaunchApp("org.tizen.menu", launchArgs, false);
        }

        public override string AcceleratorInfo()
        {
            return "SD";
        }

        private void RegisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.MODEL_PROPERTY_FACTORY_STORE_DEMO_MODE, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CONF_STORE_DEMO_MODE, this);
        }

        private void UnregisterUpdateHandler()
        {
            // Both keys must be removed, in reverse order of registration, or this component stays
            // registered for the one left over.
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.CONF_STORE_DEMO_MODE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.MODEL_PROPERTY_FACTORY_STORE_DEMO_MODE, this);
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("key: %s1 /changedValue: %d1", s1: FSLogger.GetEnumName(key), d1: changedValue);
            // Either key triggers the same refresh, but visibility reads only the factory key, so
            // a change to CONF_STORE_DEMO_MODE alone just re-reads the factory value.
            Visible = IsStoreMode();
            UpdateItem();
        }

        public override void UpdateByOnShow()
        {
            // On the cached path the first show registers the listener and builds the element;
            // clearing useCache afterwards makes later shows skip this block.
            if (useCache)
            {
                RegisterUpdateHandler();
                Elements = new Element[] {
                    new StoreDemoElement(this)
                };
                CurrentElement = Elements[0];
                UpdateElements();
                UpdateItem();
            }
            useCache = false;
            base.UpdateByOnShow();
        }

        internal static bool IsStoreMode()
        {
            int storeMode;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MODEL_PROPERTY_FACTORY_STORE_DEMO_MODE, out storeMode);
            FSLogger.DebugC("storeMode: %d1", storeMode);

            // Any nonzero value counts as store mode, so 1 or 2 give true and only 0 gives false.
            return storeMode != 0;
        }
    }

    sealed class StoreDemoElement : SettingAcceleratorElementBase
    {
        public StoreDemoElement(Entity parent):base(parent)
        {

        }

        public override void Update()
        {
            // Each element refresh re-syncs the parent's visibility with the current factory value
            // before applying the UI data.
            Parent.Visible = CompSettingStoreDemo.IsStoreMode();
            UIJson = ResourceStoreDemo.Data();
            base.Update();
        }
    }
}
