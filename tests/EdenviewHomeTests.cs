/*
 * Builds the category programs' view databases under the apps folder, then runs the home program
 * (034) with scripted input and checks what it prints. NewDB rebuilds one package's folder and
 * database, Categories sets up the sidebar, Art, Media and Game packages, and Home calls
 * Categories before each start, so every test begins from the same files. The tests share fixed
 * paths on disk (the package folders, /tmp/firstscreen_done and /run/.wm_ready), so they run in a
 * collection that is not run in parallel.
 */
using System;
using System.IO;
using System.Linq;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Edenview home (034) over the category programs' view DBs: the sidebar's tree
    /// lists Art, Media and Game; Art's DB is ready, Media's is ready but fails SQLite's integrity
    /// check, Game's is not written yet.
    /// </summary>
    [Collection("HomeSidebarDB")]
    public class EdenviewHomeTests
    {
        const string Apps = "/home/owner/apps_rw/";

        /// <summary>
        /// Deletes the package folder, then recreates its data and shared/trusted folders. The
        /// tuple fields fill componentID, parentUID, visible, childEntityList, UIJson and UID. The
        /// returned path names sqlite.db even when no rows were given and so no database file was
        /// created.
        /// </summary>
        static string NewDB(string package, bool ready, params (string id, int parent, int visible, string children, string json, int uid)[] rows)
        {
            string trusted = Apps + package + "/shared/trusted/";
            if (Directory.Exists(Apps + package))
            {
                Directory.Delete(Apps + package, true);
            }
            Directory.CreateDirectory(Apps + package + "/data");
            Directory.CreateDirectory(trusted);
            // The empty db_ready file marks the database as ready; Game is built without it.
            if (ready)
            {
                File.WriteAllText(trusted + "db_ready", "");
            }
            // With no rows, no sqlite.db is written at all, so Game has neither the marker nor a
            // database.
            if (rows.Length > 0)
            {
                using var db = new SQLiteConnection(trusted + "sqlite.db");
                db.Execute("CREATE TABLE TableEntity (componentID varchar, parentUID integer, visible integer, childEntityList varchar, childElementList varchar, elementCount integer, elementIndex integer, elementID varchar, UIJson varchar, elementFocusable integer, menuItemCount integer, childMenuItemList varchar, UID integer primary key autoincrement not null)");
                db.Execute("CREATE TABLE TableElement (entityUID integer, elementID varchar, UIJson varchar, elementFocusable integer, menuItemCount integer, childMenuItemList varchar, UID integer primary key autoincrement not null)");
                db.Execute("CREATE TABLE TableMenuItem (entityUID integer, elementUID integer, menuItemID varchar, TitleType integer, Title varchar, TitleImage varchar, enable integer, visible integer, VoiceType integer, UID integer primary key autoincrement not null)");
                foreach (var r in rows)
                {
                    // UIDs are given explicitly so that parentUID and the underscore-joined child
                    // lists match. For example, s/firstscreen has UID 1 and children "2_3_4_5",
                    // and each of those four rows has parentUID 1.
                    db.Execute("INSERT INTO TableEntity (componentID, parentUID, visible, childEntityList, elementCount, elementIndex, UIJson, elementFocusable, menuItemCount, UID) VALUES (?, ?, ?, ?, 1, 0, ?, 1, 0, ?)", r.id, r.parent, r.visible, r.children, r.json, r.uid);
                }
            }
            return trusted + "sqlite.db";
        }

        /// <summary>
        /// The sidebar tree has a Config root ("Smart Hub") over four children. Of these,
        /// s/searchtab has visible 0, which leaves Art, Media and Game as the categories the tests
        /// look for.
        /// </summary>
        static void Categories()
        {
            // The home runs with appid com.quavilor.tv.csfs, so its own data and trusted folders
            // must exist.
            Directory.CreateDirectory(Apps + "com.quavilor.tv.csfs/data");
            Directory.CreateDirectory(Apps + "com.quavilor.tv.csfs/shared/trusted");
            // The home UI's first screen is not done yet (it marks it in /tmp).
            File.Delete("/tmp/firstscreen_done");
            NewDB("com.quavilor.tv.home.sidebar", true,
                ("s/firstscreen", 0, 1, "2_3_4_5", "{\"title\":\"Smart Hub\",\"type\":\"Config\"}", 1),
                ("d/art.category", 1, 1, null, "{\"title\":\"Art\",\"type\":\"Category\"}", 2),
                ("s/searchtab", 1, 0, null, "{\"type\":\"Dummy\"}", 3),
                ("d/media.category", 1, 1, null, "{\"title\":\"Media\",\"type\":\"Category\"}", 4),
                ("d/game.category", 1, 1, null, "{\"title\":\"Game\",\"type\":\"Category\"}", 5));
            NewDB("com.quavilor.tv.home.art", true,
                ("d/art.category", 0, 1, "2", "{\"title\":\"Art\",\"type\":\"Category\"}", 1),
                ("d/art.tile1", 1, 1, null, "{\"title\":\"Sunflowers\",\"type\":\"Tile\"}", 2));
            // Media's database is built as ready and then damaged below.
            string media = NewDB("com.quavilor.tv.home.media", true, ("d/media.category", 0, 1, null, "{\"title\":\"Media\",\"type\":\"Category\"}", 1));
            // One page more than the tables use: the integrity check reports it as never used.
            using (var f = new FileStream(media, FileMode.Open))
            {
                var head = new byte[32];
                // Reads the SQLite file header; this throws if the file is shorter than 32 bytes.
                f.ReadExactly(head);
                // Per the SQLite file format, the page size is a big-endian 16-bit value at offset
                // 16.
                int pageSize = head[16] << 8 | head[17];
                // The database size in pages is a big-endian 32-bit value at offset 28.
                int pages = head[28] << 24 | head[29] << 16 | head[30] << 8 | head[31];
                f.Seek(0, SeekOrigin.End);
                // Appends one zero-filled page. For example, a 3-page file of 4096-byte pages
                // grows to 4 pages.
                f.Write(new byte[pageSize]);
                f.Seek(28, SeekOrigin.Begin);
                // Writes pages + 1 back into the header, big-endian (+ binds tighter than >>). In
                // the example above the header then says 4 pages, while the tables use only 3.
                f.Write(new[] { (byte)(pages + 1 >> 24), (byte)(pages + 1 >> 16), (byte)(pages + 1 >> 8), (byte)(pages + 1) });
            }
            // Game is neither ready nor written.
            NewDB("com.quavilor.tv.home.game", false);
        }

        static Run Home(string input, params string[] settings)
        {
            Categories();
            // The window manager is ready (the home waits for it).
            File.WriteAllText("/run/.wm_ready", "");
            // The home waits for both the window manager marker and the home_sidebar_ready
            // setting; any extra settings are appended after the two fixed ones.
            return Run.Start("034", new string[0], new[] { "appid=com.quavilor.tv.csfs", "memory/eden/home_sidebar_ready=1" }.Concat(settings).ToArray(), input);
        }

        [Fact]
        public void TheSidebarListsTheCategoriesLaunchesOneNotReadyAndSendsDBErrorToABadOne()
        {
            var run = Home("wait 3000\nkey Down\nkey Return\nuntil launch: com.quavilor.tv.home.game\ndump\nquit\n");

            // Art must appear, and Media and Game must both come after it. On failure the message
            // carries the full output and error text.
            int art = run.Out.IndexOf("text=\"Art\"");
            Assert.True(art > 0 && run.Out.IndexOf("text=\"Media\"") > art && run.Out.IndexOf("text=\"Game\"") > art, run.Out + run.Err);
            Assert.DoesNotContain("Smart Hub", run.Out);
            Assert.Contains("launch: com.quavilor.tv.home.game http://tizen.org/appcontrol/operation/default\n", run.Out);
            Assert.Contains("launch: com.quavilor.tv.home.media http://tizen.org/appcontrol/operation/default DBError=1", run.Out);
            // After the launches, the dump must show the empty-titled CategoryTileView at 0,96
            // holding focus.
            Assert.Matches("CategoryTileView \"\" pos=0,96 [^\n]*\\[focused\\]", run.Out);
        }

        /// <summary>
        /// The sidebar's categories are the items of its first group, so they lie on the
        /// screen one under the other; Down and Up move along them and OK selects the focused one.
        /// </summary>
        [Fact]
        public void TheSidebarsCategoriesLieOnTheScreenOneUnderTheOtherAndOKSelectsTheFocusedOne()
        {
            var run = Home("wait 3000\ndump\nkey Down\nkey Down\nkey Up\nwait 300\ndump\nkey Return\nwait 1000\nquit\n");

            // Splitting on the dump header gives the text before the first dump plus one piece per
            // dump, so a length of 3 means both dumps printed.
            string[] dumps = run.Out.Split("Window size=");
            Assert.True(dumps.Length == 3, run.Out + run.Err);
            // The categories lie 96 pixels apart (112, 208, 304). Down, Down, Up leaves focus on
            // the second one, Media, which OK then boosts.
            Assert.Matches("screen=0,112 \\[focused\\](\n.*){0,5}text=\"Art\"", dumps[1]);
            Assert.Matches("screen=0,208\n(.*\n){0,4}.*text=\"Media\"", dumps[1]);
            Assert.Matches("screen=0,304\n(.*\n){0,4}.*text=\"Game\"", dumps[1]);
            Assert.Matches("screen=0,208 \\[focused\\](\n.*){0,5}text=\"Media\"", dumps[2]);
            Assert.Contains("boost: com.quavilor.tv.home.media", dumps[2]);
        }

        [Fact]
        public void AppControlsAndKeysShowOrHideTheHomeThatHidesItselfAfterAMinute()
        {
            // The final wait of 61.5 seconds outlasts the one-minute idle time after which the
            // home hides itself.
            var run = Home("wait 3000\nappcontrol default __NO_RAISE_WINDOW=enable pause=1\npause\nkey XF86Home\n" +
                "appcontrol default entry_point=smarthub_key sync=true\nresume\nwait 61500\nquit\n");

            string[] order = { "window: lower", "launch: com.quavilor.tv.csfs http://tizen.org/appcontrol/operation/default entry_point=smarthub_key", "window: raise", "reply: Succeeded", "window: lower", "activate_status=0" };
            // The home hides (pause), Home relaunches it, the app control shows it and replies; a
            // minute later it hides itself (its window lowers before the quit's pause).
            int at = -1;
            foreach (string line in order)
            {
                // Each search starts just past the previous match, so the lines must appear in
                // this order.
                at = run.Out.IndexOf(line, at + 1);
                Assert.True(at > 0, line + "\n" + run.Out);
            }
        }

        [Fact]
        public void ATileClickAndTheButtonPressedInItsAppsMessageBoxGoToThatApp()
        {
            // The art app (the launcher as its caller) connects, a tile of its page is clicked, then
            // it asks for a message box, a toast and a pause.
            var run = Home("wait 3000\nkey Return\nwait 1000\nappcontrol default __K_RPC_PORT=DGP_STUB\nmessage DGP_STUB command=UpdateAll UID=1\n" +
                "appcontrol default OnItemClick=d/art.tile1\nuntil rpc-call: com.quavilor.tv.home.art/DGB_STUB OnSelected\n" +
                "message DGP_STUB command=ShowMessageBox MSGTITLE=Art MSGCONTENTS=Delete? MSGFOCUSINDEX=0 MSGDIMTYPE=0 MSGBUTTONNUM=2 BUTTON0=Delete BUTTON1=Cancel MsgBoxId=7 MsgBoxType=0\n" +
                "key Right\nkey Return\nuntil InvokeMsgBoxButtonCB\nmessage DGP_STUB command=ShowToastPopup TOASTMSG=Saved TOASTTYPE=0 TOASTPOS=0 TOASTTIME=3000\ndump\n" +
                "message DGP_STUB command=Pause\nuntil window: lower\nquit\n", "caller=com.quavilor.tv.home.art");

            Assert.Contains("boost: com.quavilor.tv.home.art", run.Out);
            // 1st_param=2 is the UID of d/art.tile1 in Art's database.
            Assert.Contains("rpc-call: com.quavilor.tv.home.art/DGB_STUB OnSelected 1st_param=2 2nd_param=d/art.tile1", run.Out);
            // 1st_param=7 is the MsgBoxId. 2nd_param=1 is the button chosen after Right moves
            // focus from index 0 to BUTTON1 (Cancel).
            Assert.Contains("rpc-call: com.quavilor.tv.home.art/DGB_STUB InvokeMsgBoxButtonCB 1st_param=7 2nd_param=1", run.Out);
            Assert.Contains("text=\"Saved\"", run.Out);
            // The Pause call must be followed directly by the window lowering.
            Assert.Contains("rpc: DGP_STUB Pause no_param=no_param\nwindow: lower", run.Out);
        }

        /// <summary>The multiview key's request names the tile to focus by its id.</summary>
        [Fact]
        public void AMultiViewKeyWithATileIdFocusesThePartialUIWithoutACastError()
        {
            // The tile is named by its componentID, d/art.tile1, not by its UID.
            var run = Home("wait 3000\nappcontrol default FocusToSystemByKey=multiview_key FocusTileID=d/art.tile1\nwait 500\nquit\n");

            Assert.Contains("FocusToSystemByKey", run.Err);
            Assert.DoesNotContain("InvalidCastException", run.Err);
        }
    }

    /// <summary>
    /// Stops this collection from running in parallel with others, since its tests delete and
    /// rebuild shared folders under the apps path.
    /// </summary>
    [CollectionDefinition("HomeSidebarDB", DisableParallelization = true)]
    public class HomeSidebarDBCollection
    {
    }
}
