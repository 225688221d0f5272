/*
 * Defines a system-layer component whose single element describes a hamburger-style layer in UI
 * JSON. Its item list comes from a SystemLayerCache through CompSystemLayerCache. When a
 * test-marker file exists, it registers for BPI events. On boot-finished it stores the IDs of its
 * visible child components in a config string.
 */
using System;

using Newtonsoft.Json.Linq;
using System.IO;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    class SystemLayerElement : BPI.Element
    {
        public SystemLayerElement(Entity parent, string json = null)
            : base(parent, json)
        {
        }

        /// <summary>
        /// Builds
        /// {"type":"Layer","composition":{"type":"hamburger","unfocused_icon":&lt;path&gt;}}, where
        /// the icon is a .png on Tizen Lite and a .svg otherwise, and stores it in UIJson.
        /// </summary>
        public override void Update()
        {
            JObject uiConfig = new JObject();
            uiConfig.Add("type", "Layer");

            JObject composition = new JObject();
            {
                composition.Add("type", "hamburger");
                composition.Add("unfocused_icon",
                    ResourceUtility.GetResourcePath(
                        "com.quavilor.tv.coba.edenview",
                        "eden_lt_icon_ham." +
                        (FSSystemProperty.IsTizenLite ? "png" : "svg")
                    )
                );

                uiConfig.Add("composition", composition);
            }

            this.UIJson = uiConfig.ToString();
            FSLogger.DebugC("UIJson: [%s1]", this.UIJson);
        }
    }

    class CompSystemLayerCache : ComponentCache
    {
        SystemLayerCache layerSystem = null;
        public CompSystemLayerCache(SystemLayerCache cache)
        {
            layerSystem = cache;
        }
        /// <summary>
        /// Always succeeds and returns a fresh array taken from the layer cache's current component
        /// list.
        /// </summary>
        public override bool GetItems(out String[] items)
        {
            items = layerSystem.Components().ToArray();
            return true;
        }
    }

    class ComponentSystemLayer : ComponentSystemLayerBase, OnBPIListener
    {
        SystemLayerCache layerSystem = null;

        bool testMode = false;

        public ComponentSystemLayer(Component parent, String instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            layerSystem = new SystemLayerCache(this);

            m_control = new ComponentControl(this, new CompSystemLayerCache(layerSystem));

            Elements = new BPI.Element[1];
            Elements[0] = new SystemLayerElement(this);
            CurrentElement = Elements[0];

            // Registration happens only in test mode, and the finalizer checks the same flag so
            // that it unregisters only what was registered.
            testMode = CheckTestMode();

            if (testMode)
                BPIFactory.GetInstance().RegisterEvent(this);
        }
        ~ComponentSystemLayer()
        {
            if (testMode)
                BPIFactory.GetInstance().UnregisterEvent(this);
        }

        static public Component Alloc(Component parent, String instanceId)
        {
            return new ComponentSystemLayer(parent, instanceId);
        }

        public override void ReloadSmartHub(bool force = false)
        {
            // The force argument is ignored; the layer cache is always reset with force set.
            layerSystem.Reset(force: true);
        }

        public void OnBPIEvent(BPIEvent e)
        {
            switch (e)
            {
                case BPIEvent.ACTION_ON_BOOT_FINISHED:
                    UpdateSystemLayerInfo();
                    break;
            }
        }

        bool CheckTestMode()
        {
            FileInfo EdenAutoTestFileInfo = new FileInfo("/home/owner/share/eden_auto_test");
            return EdenAutoTestFileInfo.Exists;
        }

        /// <summary>
        /// Joins the IDs of visible components, each followed by "|". Visible A and B give "A|B|",
        /// and none gives an empty string.
        /// </summary>
        void UpdateSystemLayerInfo()
        {
            using (new CheckTime("UpdateSystemLayerInfo"))
            {
                string visibleItems = "";
                foreach (Component comp in m_control?.listComponent)
                {
                    if (comp.Visible)
                    {
                        visibleItems += comp.ID + "|";
                    }
                }
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.VisibleLayers, visibleItems);
            }
        }
    }
}
