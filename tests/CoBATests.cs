/*
 * Runs the home category programs on their shared core. The tests check how the programs create,
 * keep, repair and wipe their SQLite databases and data folders, and how app controls, low-memory
 * warnings, settings and socket events reach them. Home prepares a package's folder under the
 * fixed apps_rw path before a run, optionally deleting what an earlier test left. Settings builds
 * the app id and reset-count settings every run needs. Many tests start a program once to create
 * its files, change those files, then start it again and check what survived. The collection
 * attribute keeps these tests from running in parallel with other tests in the same collection.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The home category programs (139-143) on the CoBA core (197) with the view-DB presentation
    /// plug-in (147). Each keeps its data under /home/owner/apps_rw/&lt;package&gt;/, as on the TV.
    /// </summary>
    // The sidebar program (142) writes the view DB the Edenview home test (EdenviewHomeTests) writes too.
    [Collection("HomeSidebarDB")]
    public class CoBATests
    {
        /// <summary>
        /// Returns the package folder with a trailing slash so callers can append relative paths.
        /// With clean set, whatever an earlier test left is deleted first; data and shared/trusted
        /// are created either way.
        /// </summary>
        internal static string Home(string package, bool clean = false)
        {
            string dir = "/home/owner/apps_rw/" + package + "/";
            if (clean && Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            if (clean && package == "com.quavilor.tv.csfs")
            {
                // The home UI's first screen is not done yet (it marks it in /tmp).
                File.Delete("/tmp/firstscreen_done");
            }
            Directory.CreateDirectory(dir + "data");
            Directory.CreateDirectory(dir + "shared/trusted");
            return dir;
        }

        static string[] Settings(string appId, params string[] more)
        {
            // Every run gets factory_reset_count=3 and service_reset_count=1, and extra settings
            // follow. A later entry for the same key therefore comes after the default, and the
            // reset test expects that later value to count.
            var list = new System.Collections.Generic.List<string> { "appid=" + appId, "db/factory/factory_reset_count=3", "db/factory/service_reset_count=1" };
            list.AddRange(more);
            return list.ToArray();
        }

        static bool HasTable(string db, string table)
        {
            using var connection = new SQLiteConnection(db);
            // Counts sqlite_master rows of type table with that name; exactly one means the table
            // exists.
            return connection.ExecuteScalar<int>("SELECT count(*) FROM sqlite_master WHERE type='table' AND name=?", table) == 1;
        }

        [Fact]
        public void TheDatabaseStaysOnlyWithItsReadyMarkerAndASQLiteHeader()
        {
            string home = Home("com.quavilor.tv.home.art", true);
            string db = home + "shared/trusted/sqlite.db";
            // The first run creates the database, and the added table kept must then survive a
            // second, normal start.
            Run.Start("139", new string[0], Settings("com.quavilor.tv.home.art"), "quit\n");
            using (var connection = new SQLiteConnection(db))
            {
                connection.Execute("CREATE TABLE kept (x)");
            }

            Run.Start("139", new string[0], Settings("com.quavilor.tv.home.art"), "quit\n");
            Assert.True(HasTable(db, "kept"));

            // The text is longer than the 16-byte SQLite header, so only the header's content
            // marks the file as invalid. The third run must replace it with a new database holding
            // TableEntity and write db_ready.
            File.WriteAllText(db, "not a database, though long enough");
            var run = Run.Start("139", new string[0], Settings("com.quavilor.tv.home.art"), "quit\n");

            Assert.StartsWith("SQLite format 3", File.ReadAllText(db));
            Assert.True(HasTable(db, "TableEntity"));
            Assert.True(File.Exists(home + "shared/trusted/db_ready"), run.Err);
        }

        [Fact]
        public void ChangedResetCountsWipeTheDataButTheFlagAndComponentCaches()
        {
            string home = Home("com.quavilor.tv.home.game", true);
            // The flag file holds the factory and service reset counts, one per line; this run's
            // service count of 2 differs from the stored 1.
            File.WriteAllText(home + "data/.resetflag", "3\n1\n");
            File.WriteAllText(home + "data/components.cache.2", "c");
            File.WriteAllText(home + "data/notes.txt", "n");
            Directory.CreateDirectory(home + "data/sub");
            File.WriteAllText(home + "shared/trusted/extra.txt", "e");

            Run.Start("140", new string[0], Settings("com.quavilor.tv.home.game", "db/factory/service_reset_count=2"), "quit\n");

            // The flag is rewritten with the new counts and the components cache survives, while
            // every other file and folder in data and shared/trusted is removed.
            Assert.Equal("3\n2\n", File.ReadAllText(home + "data/.resetflag"));
            Assert.True(File.Exists(home + "data/components.cache.2"));
            Assert.False(File.Exists(home + "data/notes.txt"));
            Assert.False(Directory.Exists(home + "data/sub"));
            Assert.False(File.Exists(home + "shared/trusted/extra.txt"));
        }

        [Fact]
        public void SmarthubResetWipesTheDataKeepsRegisteredFilesSetsTheFlagAndExits()
        {
            string home = Home("com.quavilor.tv.home.work", true);
            // A first run creates the database, so the reset has one to remove.
            Run.Start("143", new string[0], Settings("com.quavilor.tv.home.work"), "quit\n");
            File.WriteAllText(home + "data/cobaorder.1", "o");
            File.WriteAllText(home + "data/notes.txt", "n");

            // The app control arrives 300 ms after start, and the script then waits for the
            // program to terminate.
            var run = Run.Start("143", new string[0], Settings("com.quavilor.tv.home.work"), "wait 300\nappcontrol smarthub_reset=true\nuntil OnTerminate\n");

            Assert.Contains("setting: memory/eden/smarthub_reset_work=1", run.Out);
            Assert.True(File.Exists(home + "data/cobaorder.1"));
            Assert.False(File.Exists(home + "data/notes.txt"));
            Assert.False(File.Exists(home + "shared/trusted/sqlite.db"));
            Assert.Contains("OnTerminate", run.Err);
        }

        [Fact]
        public void DBErrorDeletesTheDatabaseAndExits()
        {
            string home = Home("com.quavilor.tv.home.game", true);

            // On DBError only the database goes; the db_ready marker written at start-up stays.
            var run = Run.Start("140", new string[0], Settings("com.quavilor.tv.home.game"), "wait 300\nappcontrol DBError=1\nuntil OnTerminate\n");

            Assert.Contains("E/HOME_GAME: DBError", run.Err);
            Assert.False(File.Exists(home + "shared/trusted/sqlite.db"));
            Assert.True(File.Exists(home + "shared/trusted/db_ready"));
        }

        [Fact]
        public void ASoftLowMemoryWarningEndsTheArtHomeOnlyWhileAnotherCategoryShows()
        {
            Home("com.quavilor.tv.home.art", true);

            // Both runs send a level 2 warning, and only the run whose current page is another
            // category must log the exit.
            var shown = Run.Start("139", new string[0], Settings("com.quavilor.tv.home.art", "memory/eden/current_page=d/art.category"), "wait 300\nlowmemory 2\nquit\n");
            var hidden = Run.Start("139", new string[0], Settings("com.quavilor.tv.home.art", "memory/eden/current_page=d/media.category"), "wait 300\nlowmemory 2\nuntil Exit on Low Memory\n");

            Assert.DoesNotContain("Exit on Low Memory", shown.Err);
            Assert.Contains("Exit on Low Memory : Soft Warning", hidden.Err);
        }

        [Fact]
        public void TheGameHomeAsksTheHomeUIToFocusAGroupTagsComponentAndAddsToItsCategory()
        {
            string home = Home("com.quavilor.tv.home.game", true);
            Run.Start("140", new string[0], Settings("com.quavilor.tv.home.game"), "quit\n");
            // coba.db exists after the first run; this preview row ties the group tag tag.hdmi1 to
            // the component a/source.hdmi1 named in its JSON.
            using (var connection = new SQLiteConnection(home + "data/coba.db"))
            {
                connection.Execute("INSERT OR REPLACE INTO preview VALUES ('tag.hdmi1', '', '', ?)", "{\"ComponentID\":\"a/source.hdmi1\"}");
            }

            var run = Run.Start("140", new string[0], Settings("com.quavilor.tv.home.game"),
                "wait 300\nappcontrol __COBA_REQUEST_FOCUS_GROUPTAG__=tag.hdmi1\nuntil launch: com.quavilor.tv.csfs\nappcontrol addToHomeType=app addToHomeId=3201907018807\nuntil AddAppToMediaLauncher\nquit\n");

            // The focus request names the tag, but the launch must carry the component id taken
            // from the preview row.
            Assert.Contains("launch: com.quavilor.tv.csfs http://tizen.org/appcontrol/operation/default __COBA_REQUEST_FOCUS_GROUPTAG__=a/source.hdmi1", run.Out);
            Assert.Contains("AddAppToMediaLauncher: 3201907018807", run.Err);
        }

        [Fact]
        public void AnItemChosenInTheHomeUIReachesItsComponentInTheCategoryProcess()
        {
            string home = Home("com.quavilor.tv.home.game", true);
            string socketPath = home + "shared/trusted/home.sock";
            File.Delete(socketPath);
            string reply = null;
            // Runs beside the program. It waits up to 60 s for db_ready and gives the category 2 s
            // more. It then retries the connection every 300 ms until the SELECT event is sent,
            // all within the same deadline.
            var client = Task.Run(() =>
            {
                // The category is in the tree shortly after the first screen marks the DB ready.
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (!File.Exists(home + "shared/trusted/db_ready") && DateTime.UtcNow < deadline)
                {
                    Thread.Sleep(200);
                }
                Thread.Sleep(2000);
                while (DateTime.UtcNow < deadline)
                {
                    try
                    {
                        using var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
                        socket.Connect(new UnixDomainSocketEndPoint(socketPath));
                        socket.Send(Encoding.ASCII.GetBytes("{\"eventType\":\"SELECT\",\"uid\":\"2\",\"componentId\":\"d/game.category\",\"remoteType\":\"0\"}"));
                        // Shutting down the send side tells the peer the request is complete.
                        socket.Shutdown(SocketShutdown.Send);
                        break;
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(300);
                    }
                }
                // A second connection asks where focus should go and reads a single reply of up to
                // 1024 bytes.
                using var ask = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
                ask.Connect(new UnixDomainSocketEndPoint(socketPath));
                ask.Send(Encoding.ASCII.GetBytes("{\"eventType\":\"WantToFocus\"}"));
                var buffer = new byte[1024];
                reply = Encoding.ASCII.GetString(buffer, 0, ask.Receive(buffer));
            });

            // The program runs for 14 s, enough for the client's waits, and the client then gets
            // one more second before reply is checked.
            var run = Run.Start("140", new string[0], Settings("com.quavilor.tv.home.game"), "wait 14000\nquit\n");
            client.Wait(1000);

            Assert.Contains("CheckTime BEGIN: OnSelected ID:d/game.category", run.Err);
            Assert.Contains("[EntityCache OnSelected Info] OnSelected is called: EntityUID(2)", run.Err);
            Assert.Equal("{\"eventType\":\"WantToFocus\",\"candidateId\":null}", reply);
        }

        [Fact]
        public void TheMediaHomeKeepsItsLauncherRowAndTheTVPlusTileFollowsTheVirtualServices()
        {
            string home = Home("com.quavilor.tv.home.media", true);

            // The two HDMI sources arrive joined by |. Dropping the virtual service count from 3
            // to 0 while the program runs must remove the tile added for the count of 3.
            var run = Run.Start("141", new string[0], Settings("com.quavilor.tv.home.media", "db/mw/number_of_virtualservices=3"),
                "wait 1000\nappcontrol addToHomeType=source addToHomeId=s/livetv@HDMI1|s/livetv@HDMI2 addToHomeFrom=InitialLaunch\nwait 1000\nsetting db/mw/number_of_virtualservices=0\nwait 1000\nquit\n");

            Assert.Contains("Virtual Service Count is 3 ===> Add TVPlus (s/livetv@TVPLUS)", run.Err);
            Assert.Contains("Virtual Service Count is 0 ===> remove TVPlus!", run.Err);
            Assert.Equal("0", File.ReadAllText(home + "data/.virtualServiceCache"));
            // Each added source is kept on its own line in the launcher row cache.
            Assert.Contains("s/livetv@HDMI1\ns/livetv@HDMI2\n", File.ReadAllText(home + "data/.appLayerCache.1"));
        }

        [Fact]
        public void TheSidebarAnswersBixbyForwardsTVKeysToTheMediaHomeAndFeedsTheWatchdog()
        {
            Home("com.quavilor.tv.home.sidebar", true);

            // The livetv_enable app control must reach the media home as a launch carrying the
            // same parameter, and the run ends once the watchdog is notified.
            var run = Run.Start("142", new string[0],
                Settings("com.quavilor.tv.home.sidebar", "db/multi-assistant/default_assistant_appid=org.tizen.voice-client", "caller=org.tizen.voice-client"),
                "wait 1000\nmessage bixby actionId=tvLauncher.Close item=settings action=close\nappcontrol livetv_enable=hide\nuntil watchdog: notify\nquit\n");

            Assert.Contains("bixby: tvLauncher.Close {", run.Out);
            Assert.Contains("launch: com.quavilor.tv.home.media http://tizen.org/appcontrol/operation/default livetv_enable=hide", run.Out);
            Assert.Contains("watchdog: register 60", run.Out);
            Assert.Contains("watchdog: notify", run.Out);
        }
    }
}
