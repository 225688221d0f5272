/*
 * Defines the hotel top banner component, plus a setup tile component and its element.
 * CompTopBanner builds one default element and subscribes to banner-type config changes,
 * disclaimer changes and source-list changes. OnExit drops all three subscriptions. Each event
 * leads to OnReloadLayers, which recomputes the banner type. Only when the type has changed does
 * it publish the new type to Vdb under "bannertype" and reload children, elements and item. The
 * setup tile element emits a small JSON description holding its view type and icon.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.Interface;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Manager = Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Hotel.TopBanner
{
    public class CompTopBanner : Component, IConfigIntListener, IDisclaimerChangedListener
    {
        public static readonly string CLASS_ID = "d/topbanner";
        public TopBannerType TopBannerType { get; private set; } = TopBannerType.ADLayer;

        /// <summary>
        /// Held so that the exact delegate passed to RegisterEventHandler can be passed to
        /// UnregisterEventHandler in OnExit.
        /// </summary>
        private Manager.SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;

        public CompTopBanner(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {

            m_control = new ComponentControl(this, new CompTopBannerCache(this));

            //GenerateElement[0] : Default Element
            Elements = new Element[]
            {
                new CompTopBannerElement(this)
            };

            CurrentElement = Elements[0];

            RegisterEvent();

            TopBannerType = UpdateTopBannerType();
            // The initial value is stored in Vdb here because OnReloadLayers writes it only when
            // the type changes.
            Singleton<Vdb>.GetInstance().SetCustomKey("bannertype", TopBannerType);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompTopBanner(parent, instanceId);
        }
        /// <summary>
        /// Every subscription made in the constructor is removed here. OnExit is the only place
        /// they are dropped.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            UnregisterEvent();
        }

        private TopBannerType UpdateTopBannerType()
        {
            return TopBannerType.Setup;
        }

        #region Register Events
        private void RegisterEvent()
        {
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.BANNERTYPE, this);
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);

            delegateSourceListChangedEvent = new Manager.SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            Manager.SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent);
        }

        private void UnregisterEvent()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.BANNERTYPE, this);
            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);

            Manager.SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
            delegateSourceListChangedEvent = null;
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            // Other int keys are ignored. The reload is handed to FSEventManager.Send with an
            // empty event object. The source-list and disclaimer paths instead call OnReloadLayers
            // directly.
            if (key == FSConfigAdapter.IntKey.BANNERTYPE)
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(OnReloadLayers), new FSEventManager.Object(null));
        }

        private void OnSourceListChangedEvent(object sender, Manager.SourceListChangedEventArgs e)
        {
            FSLogger.Debug($"[{InstanceID}][Event Received] {sender}");
            OnReloadLayers(null);
        }

        private void OnReloadLayers(FSEventManager.Object obj)
        {
            var topBannerType = UpdateTopBannerType();
            FSLogger.Debug($"{topBannerType}");

            // Example: a stored ADLayer and a computed Setup trigger the Vdb write and the three
            // reload steps. Equal values do nothing beyond logging.
            if (TopBannerType != topBannerType)
            {
                FSLogger.Debug($"TopBannerType {TopBannerType} -> {topBannerType}");
                TopBannerType = topBannerType;
                Singleton<Vdb>.GetInstance().SetCustomKey("bannertype", TopBannerType);

                //Reload Child
                ReloadChild();

                //Update Elements
                UpdateElements();

                //Update Item
                UpdateItem();
            }
        }

        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.Debug("");
            OnReloadLayers(null);
        }

        #endregion
    }

    /// <summary>
    /// Update rebuilds UIJson on each call from a fixed view type and the setup tile image taken
    /// from ResourceCSFS.
    /// </summary>
    public class CompTopBannerSetUpTileElement : Element
    {
        public CompTopBannerSetUpTileElement(Entity parent) : base(parent)
        {

        }

        public override void Update()
        {
            var UIroot = new JObject
            {
                { "type", "TopBannerSetupView" },
                { "unfocused_bg_icon", ResourceCSFS.Image(ResourceCSFS.ImageType.TopBannerSetUpTile) }
            };

            UIJson = UIroot.ToString();

            FSLogger.Debug(UIJson);
        }
    }

    /// <summary>
    /// Follows the same single-element pattern as CompTopBanner, but has no component control,
    /// events or banner type.
    /// </summary>
    public class CompTopBannerSetUpTile : Component
    {
        public static readonly string CLASS_ID = "d/topbanner.setup";

        public CompTopBannerSetUpTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            //GenerateElement[0] : Default Element
            Elements = new Element[]
            {
                new CompTopBannerSetUpTileElement(this)
            };

            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompTopBannerSetUpTile(parent, instanceId);
        }
    }
}
