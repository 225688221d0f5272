/*
 * Defines the multiview-mobile layer component, which refreshes itself when the graphic zoom
 * setting changes. Run registers the component as an int-config listener after the base run, and
 * OnExit unregisters it after the base exit. OnChange calls UpdateAll only for the watched key.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.MVMobile
{
    public class CompMVMobileLayer : Component, IConfigIntListener
    {
        public static readonly string CLASS_ID = "s/mvmobile.layer";

        /// <summary>
        /// The graphic zoom setting (the tiles' select_loading_time depends on it). Run and OnExit
        /// must register and unregister this same key.
        /// </summary>
        private const FSConfigAdapter.IntKey WATCHED_CONFIG_KEY = FSConfigAdapter.IntKey.Graphiczoom;

        public CompMVMobileLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompMVMobileLayerElement(this) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompMVMobileLayerList(this));
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMVMobileLayer(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            FSLogger.Info(CLASS_ID + " : Run()");
            base.Run(syncCount);
            // From here until OnExit, changes to the watched key reach OnChange.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(WATCHED_CONFIG_KEY, this);
        }

        public override void OnExit()
        {
            base.OnExit();
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(WATCHED_CONFIG_KEY, this);
        }

        /// <summary>
        /// Notifications for keys other than the watched one are logged and otherwise ignored.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Info($"[MVP] OnChange key:[{key}] value:[{changedValue}]");
            if (key == WATCHED_CONFIG_KEY)
            {
                UpdateAll();
            }
        }
    }

    /// <summary>
    /// Unlike CompMVMobileElement, this constructor does not call Update, so UIJson is only set
    /// when Update is run.
    /// </summary>
    public class CompMVMobileLayerElement : Element
    {
        public CompMVMobileLayerElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            JObject uiJson = new JObject
            {
                { "title", "View Mobile Layer" }
            };
            UIJson = uiJson.ToString();
        }
    }
}
