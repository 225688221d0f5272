/*
 * Defines a URL launcher component with one element and an empty child list. Run registers the
 * component for DeveloperMode changes and OnExit removes that registration. Each change while
 * running reloads the children and updates everything, so the element again picks launcher
 * resources for the current mode. Selecting the component launches the external URL launcher app,
 * passes this package as both caller and relocate-below target, and then reports the selection.
 */
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Components.Hotel.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;

namespace Tizen.Tv.App.CoBA.Components.Hotel.UrlLauncher
{
    class CompUrlLauncher : Component, IHotelConfigIntListener
    {
        #region [public_members]
        public static readonly string CLASS_ID = "d/urllauncher";
        #endregion [public_members]

        #region [constructors]
        /// <summary>
        /// Makes a single launcher element the current one and attaches a ComponentCache that
        /// returns no items.
        /// </summary>
        public CompUrlLauncher(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[1]
            {
                new CompUrlLauncherLauncherElement(this)
            };
            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new CompUrlLauncherList(this));

            MenuOption = SubMenu.ON_MENU_ON;
        }

        #endregion [constructors]

        #region [public_methods]
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompUrlLauncher(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            FSLogger.Info("RegisterConfigIntChanged.DeveloperMode");
            HotelConfigAdapter.GetInstance().RegisterConfigIntChanged(HotelConfigAdapter.IntKey.DeveloperMode, this);
        }

        public override void OnExit()
        {
            base.OnExit();
            FSLogger.Info("UnregisterConfigIntChanged.DeveloperMode");
            HotelConfigAdapter.GetInstance().UnregisterConfigIntChanged(HotelConfigAdapter.IntKey.DeveloperMode, this);
        }

        /// <summary>
        /// Reacts the same way to any key or value, relying on Run registering for DeveloperMode
        /// only.
        /// </summary>
        public void OnChange(HotelConfigAdapter.IntKey key, int iChangedValue)
        {
            FSLogger.Debug($"OnChange: {key} {iChangedValue}");
            ReloadChild();
            UpdateAll();
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            var externalAppData = new Dictionary<string, string>()
            {
                { Constants.APP_EXT_CALLER_APP, DB.PACKAGE_NAME },
                { Constants.APP_EXT_RELOCATE_BELOW, DB.PACKAGE_NAME }
            };
            // WantToMaintainLastFocus compares CallerAppId against this same app ID.
            AppLauncher.LaunchApp("org.tizen.ep-url-hotel-launcher", externalAppData, false);
            KPIManager.SendSelect(this);
        }

        /// <summary>
        /// Defers to the base class when a different app is the caller. When the caller is empty or
        /// is the URL launcher, it returns true if the external app property is empty or "{}", and
        /// otherwise also defers to the base class.
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            string callerAppId = Vdb.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.Debug("CallerAppId: " + callerAppId);

            if (!string.IsNullOrWhiteSpace(callerAppId) && !callerAppId.Equals("org.tizen.ep-url-hotel-launcher"))
            {
                return base.WantToMaintainLastFocus();
            }
            else
            {
                string extObjProperty = Vdb.GetInstance().Data(Vdb.StringKey.ExternalAppProperty);
                if (string.IsNullOrWhiteSpace(extObjProperty) || extObjProperty == "{}")
                {
                    return true;
                }

                return base.WantToMaintainLastFocus();
            }
        }
        #endregion [public_methods]
    }

    class CompUrlLauncherLauncherElement : Element
    {
        #region [constructors]

        public CompUrlLauncherLauncherElement(Entity parent) : base(parent)
        {
        }

        #endregion [constructors]

        #region [overriding_methods]
        /// <summary>
        /// Only a DeveloperMode value of exactly 1 selects the developer resources; 0 or any other
        /// value uses the regular ones.
        /// </summary>
        public override void Update()
        {
            HotelConfigAdapter.GetInstance().GetConfigInt(HotelConfigAdapter.IntKey.DeveloperMode, out int developerModeEnabled);
            if (developerModeEnabled == 1)
            {
                UIJson = ResourceUrlLauncher.GetLauncherResources(true);
            }
            else
            {
                UIJson = ResourceUrlLauncher.GetLauncherResources(false);
            }
        }
        #endregion [overriding_methods]
    }

    class CompUrlLauncherList : ComponentCache
    {
        #region [constructors]
        public CompUrlLauncherList(Component component) : base(component)
        {
        }
        #endregion [constructors]

        #region [overriding_methods]
        /// <summary>
        /// Always returns an empty array and true, so the component has no child items.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            items = new string[0];
            return true;
        }
        #endregion [overriding_methods]
    }
}
