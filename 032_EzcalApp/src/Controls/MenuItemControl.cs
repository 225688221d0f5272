/*
 * Disables a fixed set of settings menu items for this package and enables them again, through the
 * Settings service. Both calls run on parallel tasks and log any exception instead of throwing.
 * The item list is created lazily, once, under a lock, on its first use.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;

using static EzcalApp.Configs.Enums;


namespace EzcalApp.Controls
{
    class MenuItemControl : Singleton<MenuItemControl>
    {
        private List<string> menuItems;
        /// <summary>
        /// Any read builds the list on demand, so DisableMenuItems works even if
        /// InitializeMenuItems was never called.
        /// </summary>
        private List<string> MenuItems
        {
            get
            {
                if (menuItems == null)
                {
                    InitializeMenuItems();
                }
                return menuItems;
            }
        }

        /// <summary>
        /// Guards list creation so that concurrent first reads create only one list.
        /// </summary>
        private readonly object lockForInit = new object();

        public void InitializeMenuItems()
        {
            lock (lockForInit)
            {
                // Checked again inside the lock, because the property tests for null before taking
                // it.
                if (menuItems != null)
                {
                    FSLogger.Error($"Already Initialized!!!");
                    return;
                }
                FSLogger.Error($"InitializeMenuItems");
                menuItems = new List<string>()
                {
                    "sm-zoom-to-fill",
                };
            }           
        }

        public void EnableMenuItems()
        {
            // Runs in the background, so the caller does not wait for it and does not learn
            // whether it failed.
            FSParallelThread.Task(obj =>
            {
                FSLogger.Error("EnableMenuItems");
                using (var ct = new CheckTime("EnableMenuItems"))
                {
                    try
                    {
                        // Removes every item that was disabled under this package name, not only
                        // the ones in menuItems.
                        Settings.RemoveDisabledItemsByAppname(DB.PACKAGE_NAME);
                    }
                    catch (Exception e)
                    {
                        // The exception is caught inside the CheckTime scope, so that scope is
                        // still disposed normally.
                        FSLogger.Error("Exception: " + e.Message);
                    }
                }
                return null;
            });
        }

        public void DisableMenuItems()
        {
            FSParallelThread.Task(obj =>
            {
                FSLogger.Error("DisableMenuItems");
                using (var ct = new CheckTime("DisableMenuItems"))
                {
                    try
                    {
                        // Passes the array together with its count, both read from the same list.
                        Settings.DisableItemsByList(MenuItems.ToArray(), MenuItems.Count, DB.PACKAGE_NAME);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Exception: " + e.Message);
                    }
                }
                return null;
            });
        }
    }
}
