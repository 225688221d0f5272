using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Builds a source tile's options menu from what the tile answers (IMenuEnabler) and does
    /// (IMenuDelegator). Items named in VisibleOffFlag (set by the "change_source_menu_visibility"
    /// service command of the source layer) are not offered.
    /// </summary>
    public static class SourceMenuCreator
    {
        /// <summary>The source menu's items, as the service command names them.</summary>
        [Flags]
        public enum MenuItemType
        {
            None = 0,
            AddToHome = 1 << 0,
            AnynetPlus = 1 << 1,
            Edit = 1 << 2,
            SetUpTV = 1 << 3,
            UniversalRemote = 1 << 4,
            ViewInformation = 1 << 5,
        }

        private static readonly object flagLock = new object();
        private static MenuItemType visibleOffFlag = MenuItemType.None;

        /// <summary>The items that are not offered.</summary>
        public static MenuItemType VisibleOffFlag
        {
            get
            {
                lock (flagLock)
                {
                    return visibleOffFlag;
                }
            }
            set
            {
                lock (flagLock)
                {
                    visibleOffFlag = value;
                }
            }
        }

        /// <summary>
        /// The menu for the source tile: the items of the current menu that still apply are kept
        /// (same instance), new ones made.
        /// </summary>
        public static List<MenuItem> CreateSubMenuList(CompSourceBase source, List<MenuItem> currentMenu)
        {
            var menu = new List<MenuItem>();
            MenuItemType off = VisibleOffFlag;

            if (!off.HasFlag(MenuItemType.AddToHome) && source.CheckMenuEnabler(MenuEnablerType.OriginalComponent) && source.CheckMenuEnabler(MenuEnablerType.NotDuplicated))
            {
                menu.Add(Find(currentMenu, MenuItemType.AddToHome) ?? new AddToHomeMenuItem(source));
            }
            if (!off.HasFlag(MenuItemType.ViewInformation) && source.CheckMenuEnabler(MenuEnablerType.Usb))
            {
                menu.Add(Find(currentMenu, MenuItemType.ViewInformation) ?? new ViewInformationMenuItem(source.DelegateGetDetailInformation));
            }

            FSLogger.DebugC($"[{source.ID}] menu: {string.Join(",", menu.Select(item => item.ID))}");
            return menu;
        }

        private static MenuItem Find(List<MenuItem> menu, MenuItemType type)
        {
            return menu?.FirstOrDefault(item => (item as SourceMenuItemBase)?.SourceMenuType == type);
        }

        /// <summary>Adds the source to the home (the tile's DelegateAddToHome).</summary>
        private sealed class AddToHomeMenuItem : SourceMenuItemBase
        {
            private readonly IMenuDelegator delegator;

            public AddToHomeMenuItem(IMenuDelegator delegator)
            {
                this.delegator = delegator;
                ID = MenuItemType.AddToHome.ToString();
                SourceMenuType = MenuItemType.AddToHome;
                Update();
            }

            public override void Update()
            {
                Title = ResourceSource.MenuTitle(ResourceSource.MenuItem.AddToHome);
            }

            public override void OnSelected()
            {
                base.OnSelected();
                delegator.DelegateAddToHome();
            }
        }
    }
}
