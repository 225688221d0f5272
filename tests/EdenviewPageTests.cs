/*
 * Checks that the Edenview home shows a category's page through a page plug-in, using view
 * databases written by WriteDB. MediaPage writes a sidebar whose first visible category is Media,
 * plus a media database with one list layer, one group and two tiles. It then starts 034 with
 * view-plug-in support metadata and with the test's output directory as the csfs package's shared
 * resources. Its script always waits for start-up and presses Return before the test's own
 * commands, so each test begins on the opened media page. The source key test prepares its run
 * inline.
 */
using System;
using System.IO;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Edenview home (034) shows a category's page through the page plug-in that
    /// registered its type: Return on the sidebar's Media category (type MultiMediaLayer) makes
    /// 036's media page (ViewPluginPageEdenview.dll, loaded from an app that supports view
    /// plug-ins) with the rows of the category's DB (the media program's s/ tree).
    /// </summary>
    [Collection("HomeSidebarDB")]
    public class EdenviewPageTests
    {
        /// <summary>
        /// Recreates an app's directory with a ready view database. Rows get UIDs 1, 2, 3 and so on
        /// in the order given, so a parent of 3 or a child list of 4_5 refers to rows by their
        /// position counted from one. Every row is visible.
        /// </summary>
        static void WriteDB(string app, params (string id, int parent, string children, string ui)[] rows)
        {
            string dir = "/home/owner/apps_rw/" + app + "/";
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir + "data");
            Directory.CreateDirectory(dir + "shared/trusted");
            // The db_ready marker is always written, so every database here counts as complete.
            File.WriteAllText(dir + "shared/trusted/db_ready", "");
            using var db = new SQLiteConnection(dir + "shared/trusted/sqlite.db");
            db.Execute("CREATE TABLE TableEntity (componentID varchar, parentUID integer, visible integer, childEntityList varchar, childElementList varchar, elementCount integer, elementIndex integer, elementID varchar, UIJson varchar, elementFocusable integer, menuItemCount integer, childMenuItemList varchar, UID integer primary key autoincrement not null)");
            db.Execute("CREATE TABLE TableElement (entityUID integer, elementID varchar, UIJson varchar, elementFocusable integer, menuItemCount integer, childMenuItemList varchar, UID integer primary key autoincrement not null)");
            db.Execute("CREATE TABLE TableMenuItem (entityUID integer, elementUID integer, menuItemID varchar, TitleType integer, Title varchar, TitleImage varchar, enable integer, visible integer, VoiceType integer, UID integer primary key autoincrement not null)");
            for (int i = 0; i < rows.Length; i++)
            {
                db.Execute("INSERT INTO TableEntity (componentID, parentUID, visible, childEntityList, elementCount, elementIndex, UIJson, elementFocusable, menuItemCount, UID) VALUES (?, ?, 1, ?, 1, 0, ?, 1, 0, ?)",
                    rows[i].id, rows[i].parent, rows[i].children, rows[i].ui, i + 1);
            }
        }

        static Run MediaPage(string input)
        {
            Directory.CreateDirectory("/home/owner/apps_rw/com.quavilor.tv.csfs/shared/trusted");
            File.Delete("/tmp/firstscreen_done");
            // The window manager is ready (the home waits for it).
            File.WriteAllText("/run/.wm_ready", "");
            // Media (UID 2) comes before Art (UID 3) in the root's child list, so Media is the
            // focused category when the script presses Return.
            WriteDB("com.quavilor.tv.home.sidebar",
                ("s/firstscreen", 0, "2_3", "{\"title\":\"Smart Hub\",\"type\":\"Config\"}"),
                ("d/media.category", 1, null, "{\"title\":\"Media\",\"type\":\"MultiMediaLayer\"}"),
                ("d/art.category", 1, null, "{\"title\":\"Art\",\"type\":\"Category\"}"));
            // The media tree chains by UID: category 1, list layer 2, group 3, and tiles 4 and 5
            // under the group.
            WriteDB("com.quavilor.tv.home.media",
                ("d/media.category", 0, "2", "{\"title\":\"Media\",\"type\":\"MultiMediaLayer\"}"),
                ("d/media.layer.apps", 1, "3", "{\"title\":\"Apps\",\"type\":\"Layer\",\"extension\":{\"layer_type\":\"list\"}}"),
                ("d/media.group.apps", 2, "4_5", "{\"title\":\"Apps\",\"type\":\"Group\"}"),
                ("d/media.tile.one", 3, null, "{\"title\":\"StreamOne\",\"type\":\"Content\"}"),
                ("d/media.tile.two", 3, null, "{\"title\":\"MusicBox\",\"type\":\"Content\"}"));
            // The metadata marks the csfs app as supporting view plug-ins. sharedres points its
            // shared resources at the directory the test binaries run from.
            var settings = new[]
            {
                "appid=com.quavilor.tv.csfs",
                "app.com.quavilor.tv.csfs.metadata.http://developer.quavilor.com/tizen/metadata/support-view-plugin=true",
                "package.com.quavilor.tv.csfs.sharedres=" + AppContext.BaseDirectory,
            };

            // Eight seconds let the home start, Return opens Media's page, and five more seconds
            // let the page build before the test's own input runs.
            return Run.Start("034", new string[0], settings, "wait 8000\nkey Return\nwait 5000\n" + input);
        }

        [Fact]
        public void ReturnOnTheMediaCategoryShowsItsPageThroughThePagePlugin()
        {
            var run = MediaPage("dump\nquit\n");

            // Only the output from the page's layout onward is checked, so text from the sidebar
            // does not count.
            int page = run.Out.IndexOf("Layout \"MultiMediaLayer\"");
            Assert.True(page > 0, run.Out + run.Err);
            string pageDump = run.Out.Substring(page);
            Assert.Contains("FSNList", pageDump);
            Assert.Contains("text=\"Apps\"", pageDump);
            // Split yields one part more than there are matches, so this asserts exactly two
            // ViewPluginWrapper entries, the same number as the group's tiles.
            Assert.Equal(2, pageDump.Split("ViewPluginWrapper").Length - 1);
        }

        /// <summary>
        /// The sidebar lies on the left: Left on the page's first tile gives the focus back to it.
        /// </summary>
        [Fact]
        public void LeftOnThePagesFirstTileGivesTheFocusBackToTheSidebar()
        {
            // Right moves the focus from the sidebar into the page's list. Left on the first tile
            // must return it to the Media tile.
            var run = MediaPage("key Right\nwait 2000\ndump\nkey Left\nwait 2000\ndump\nquit\n");

            string[] dumps = run.Out.Split("Window size=");
            Assert.True(dumps.Length == 3, run.Out + run.Err);
            // The first dump must show the list focused, and the second must show the Media
            // category tile focused.
            Assert.Matches("FSNList [^\n]*\\[focused\\]", dumps[1]);
            Assert.Matches("CategoryTileView [^\n]*\\[focused\\](\n.*){0,5}text=\"Media\"", dumps[2]);
        }

        /// <summary>
        /// The source key opens the home's partial UI: the menu category (d/menu.category, type
        /// SysMultiLayer) as 036's menu page, its top menu row listing the menu's entries.
        /// </summary>
        [Fact]
        public void SourceKeyShowsTheMenuCategorysPageWithItsTopMenuRow()
        {
            // The same start-up preparation as MediaPage, done inline because this test needs its
            // own sidebar and start arguments.
            Directory.CreateDirectory("/home/owner/apps_rw/com.quavilor.tv.csfs/shared/trusted");
            File.Delete("/tmp/firstscreen_done");
            // The window manager is ready (the home waits for it).
            File.WriteAllText("/run/.wm_ready", "");
            // The menu category is UID 3, and its two HomeMenuView entries (UIDs 4 and 5) name it
            // as parent, matching its child list 4_5.
            WriteDB("com.quavilor.tv.home.sidebar",
                ("s/firstscreen", 0, "2_3", "{\"title\":\"Smart Hub\",\"type\":\"Config\"}"),
                ("d/art.category", 1, null, "{\"title\":\"Art\",\"type\":\"Category\"}"),
                ("d/menu.category", 1, "4_5", "{\"title\":\"Menu\",\"type\":\"SysMultiLayer\",\"extension\":{\"menu_colorchip\":\"CC_Home_Option\"}}"),
                ("s/source", 3, null, "{\"title\":\"Source\",\"type\":\"HomeMenuView\"}"),
                ("s/setting", 3, null, "{\"title\":\"Settings\",\"type\":\"HomeMenuView\"}"));
            var settings = new[]
            {
                "appid=com.quavilor.tv.csfs",
                "app.com.quavilor.tv.csfs.metadata.http://developer.quavilor.com/tizen/metadata/support-view-plugin=true",
                "package.com.quavilor.tv.csfs.sharedres=" + AppContext.BaseDirectory,
            };

            // The arguments default and entry_point=source_key start the home as the source key
            // does. No key is pressed; the script only waits and dumps.
            var run = Run.Start("034", new[] { "default", "entry_point=source_key" }, settings, "wait 8000\ndump\nquit\n");

            int page = run.Out.IndexOf("Layout \"SysMultiLayer\"");
            Assert.True(page > 0, run.Out + run.Err);
            string pageDump = run.Out.Substring(page);
            // The page must hold the top menu layout, a list, and the titles of both menu entries.
            Assert.Contains("PartialTopMenuLayout", pageDump);
            Assert.Contains("FSNList", pageDump);
            Assert.Contains("text=\"Source\"", pageDump);
            Assert.Contains("text=\"Settings\"", pageDump);
        }
    }
}
