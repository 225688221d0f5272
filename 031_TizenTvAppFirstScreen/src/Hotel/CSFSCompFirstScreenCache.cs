/*
 * Builds the ordered list of element IDs that the first screen shows and always reports success.
 * The middle entries depend on the disclaimer state and the category list. After them come fixed
 * entries, an optional game category when a test flag file exists, and "d/logo" last. For example,
 * with the disclaimer not agreed, not a smart monitor and the flag file present, the list is:
 * s/privacy_app, d/art.category, d/game.category, d/media.category, d/menu.category, s/systemdemo,
 * d/mobilebff, s/home.account.nudge, d/logo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.FirstScreen.Hotel
{
    /// <summary>
    /// First Screen Component Cache Class
    /// </summary>
    public class CSFSCompFirstScreenCache : ComponentCache
    {
        /// <summary>
        /// Get the Element list
        /// </summary>
        /// <param name="items">Element list</param>
        /// <returns>true if success</returns>
        public override bool GetItems(out string[] items)
        {
            var list = new List<string>();

            list.Add("s/privacy_app");

            // When the disclaimer is agreed by default, the category manager's list replaces the
            // built-in art and media entries.
            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                var catList = Singleton<CategoryListManager>.GetInstance().GetCategories();

                // A null or empty category list falls back to the same art and media pair used in
                // the non-agreed branch, so the screen never has zero categories.
                if (catList == null || catList.Count == 0)
                {
                    FSLogger.Debug("List has no item");
                    list.Add("d/art.category");
                    list.Add("d/media.category");
                }
                else
                {
                    // Categories are added in the manager's order, between the privacy entry and
                    // the fixed menu entries.
                    list.AddRange(catList);
                }
            }
            else
            {
                if (FSSystemProperty.IsSmartMonitor)
                {
                    list.Add("d/work.category");
                }

                list.Add("d/art.category");
                list.Add("d/media.category");
            }

            list.Add("d/menu.category");
            list.Add("s/systemdemo");
            list.Add("d/mobilebff");
            list.Add("s/home.account.nudge");

            if (File.Exists("/home/owner/share/gamehome_test"))
            {
                FSLogger.Error("GameHome Test Mode");

                // The check stops a duplicate game entry when the category manager already
                // supplied one.
                if (!list.Contains("d/game.category"))
                {
                    // The game category is placed directly before the media category, so it shifts
                    // media and every later entry one position down.
                    var index = list.FindIndex(item => item == "d/media.category");
                    list.Insert(index, "d/game.category");
                }
            }

            list.Add("d/logo");

            items = list.ToArray();

            return true;
        }
    }
}
