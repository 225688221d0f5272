/*
 * Hides or restores settings-menu entries for this package. The entry names are kept in a list
 * that is built on first use. DisableMenuItems passes these names to the Settings service.
 * EnableMenuItems clears the disabled entries by package name and does not use the list. Both
 * methods return at once and run the service call on FSParallelThread inside a CheckTime scope,
 * logging and swallowing any exception.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;

namespace MultiViewSetupApp.Controls
{
    internal static class MenuItemHandler
    {
        private static readonly object lockForInit = new object();

        private static List<string> menuItems = null;

        /// <summary>
        /// The null check outside the lock is a fast path. InitializeMenuItems checks again under
        /// the lock, so concurrent first reads still build the list only once.
        /// </summary>
        private static List<string> MenuItems
        {
            get
            {
                if(menuItems == null)
                {
                    InitializeMenuItems();
                }
                return menuItems;
            }
        }

        private static void InitializeMenuItems()
        {
            lock (lockForInit)
            {
                if (menuItems != null)
                {
                    FSLogger.Error("Already Initialized!!!");
                    return;
                }

                // With this single entry, DisableItemsByList receives an array of length 1 and a
                // count of 1, both taken from this list.
                menuItems = new List<string>
                {
                    "sm-zoom-to-fill"
                };
            }
        }

        public static void EnableMenuItems()
        {
            FSParallelThread.Task(o =>
            {
                using (CheckTime ct = new CheckTime("EnableMenuItems", "EnableMenuItems"))
                {
                    try
                    {
                        // Clears entries by package name rather than from MenuItems, so it
                        // re-enables whatever is recorded under that name.
                        Settings.RemoveDisabledItemsByAppname(DB.PACKAGE_NAME);
                    }
                    catch (System.Exception e)
                    {
                        FSLogger.Error("Exception: " + e.Message);
                    }
                }
                return null;
            }, null, false, 5000);
        }

        public static void DisableMenuItems()
        {
            FSParallelThread.Task(o =>
            {
                using (CheckTime ct = new CheckTime("DisableMenuItems", "DisableMenuItems"))
                {
                    try
                    {
                        Settings.DisableItemsByList(MenuItems.ToArray(), MenuItems.Count, DB.PACKAGE_NAME);
                    }
                    catch (System.Exception e)
                    {
                        FSLogger.Error("Exception: " + e.Message);
                    }
                }
                return null;
            }, null, false, 5000);
        }
    }
}
