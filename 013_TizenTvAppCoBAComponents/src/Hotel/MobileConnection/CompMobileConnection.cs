/*
 * Adds a hotel home tile that opens the mobile connection guide. The component holds a single
 * element, which renders the tile from the base mobile connection resources. Selecting the tile
 * launches the hotel popup app with a popup type and this app's package name as caller, then sends
 * a selection KPI. Whether the tile keeps the last focus depends on the recorded caller app and on
 * the stored guide data, both read from Vdb.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Data;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.CoBA.Components.Hotel.Common;

/**
 * FMS__BEGIN
 * @system_coba_hotel_app
 * @description Mobile connection component
 * FMS__END
 * */

namespace Tizen.Tv.App.CoBA.Components.Hotel.MobileConnection
{
    /**
     * FMS__BEGIN
     * @ingroup CoBA_Hotel
     * @brief Mobile Connection
     * FMS__END
     * */
    internal class CompMobileConnection : Component
    {
        /**
            * FMS__BEGIN
            * @ingroup Components_CoBA_Hotel
            * @brief Component Class Id
            * FMS__END
            */
        public static readonly string CLASS_ID = "d/mobileconnection";

        /// <summary>
        /// Creates the component with its single launcher element, makes that element current and
        /// enables its sub menu.
        /// </summary>
        public CompMobileConnection(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] {
                new CompMobileConnectionLauncherElement(this)
            };

            CurrentElement = Elements[0];
            MenuOption = Component.SubMenu.ENABLED;
       }

        /// <summary>
        /// Factory with the (parent, instanceId) signature, used to create the component from its
        /// class id.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMobileConnection(parent, instanceId);
        }

        /// <summary>
        /// Runs the base selection handling first. It then opens the guide popup, launched below
        /// this app, with this app recorded as caller, and finally sends the KPI.
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            Dictionary<string, string> extra = new Dictionary<string, string>();
            extra.Add(Constants.APP_EXT_CALLER_APP, DB.PACKAGE_NAME);
            extra.Add(Constants.APP_EXT_RELOCATE_BELOW, DB.PACKAGE_NAME);
            extra.Add(Constants.APP_EXT_POPUPTYPE, "MobileConnectionGuide");

            // The third argument is false.
            AppLauncher.LaunchApp(Constants.HOTEL_POPUP_APP, extra, false);
            KPIManager.SendSelect(this);
        }

        /// <summary>
        /// Example: the caller is the hotel popup app and the guide data is "{}", so the result is
        /// true and focus stays here. With any other non-blank caller the base decision is used.
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            string callerAppId = Vdb.GetInstance().Data(Vdb.StringKey.HOTEL_CALLER_APPID);
            FSLogger.Debug("CallerAppId: " + callerAppId);

            if (!string.IsNullOrWhiteSpace(callerAppId) && !callerAppId.Equals(Constants.HOTEL_POPUP_APP) )
            {
                return base.WantToMaintainLastFocus();
            }

            string hotelsettingMobileGuideData = Vdb.GetInstance().Data(Vdb.StringKey.HOTEL_MOBILE_CONNECTION_GUIDE_DATA);
            // Blank guide data or an empty JSON object means no guide has been set up, so the last
            // focus is kept.
            if (string.IsNullOrWhiteSpace(hotelsettingMobileGuideData) || hotelsettingMobileGuideData == "{}")
            {
                return true;
            }

            return base.WantToMaintainLastFocus();
        }
    }

    /// <summary>
    /// The tile element for the component; it has no own id (null is passed to the base).
    /// </summary>
    internal class CompMobileConnectionLauncherElement : Element
    {
        public CompMobileConnectionLauncherElement(Entity parent)
            : base(parent, null)
        {
        }

        /// <summary>
        /// Rebuilds the tile UI from the base tile type with an empty second argument each time the
        /// element updates.
        /// </summary>
        public override void Update()
        {
            UIJson = ResourceMobileConnection.GetUIResources(ResourceMobileConnection.MobileConnectionTileType.BASE, "");
        }
    }
}
