/*
 * Runs the component host example with component packages built from DLLs in the test output, then
 * checks which entities the host creates or which apps it launches. Install empties the host's
 * data folder and returns settings that describe each package; tests add feature settings, then
 * start the host with an items argument that names the component's entity. Tests that need a
 * choice start Select first, which waits a fixed delay and then keeps trying the host's Unix
 * socket until it can send one SELECT event. The last test runs the remote guide app on its own,
 * with a config folder written to disk, and steps through its pages with key presses.
 */
using System;
using System.Collections.Generic;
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
    /// CoBA components: each component DLL installed as a component package
    /// (shared/res/Comp*.dll, metadata support-fs-external-component), loaded by 197's
    /// ComponentManager and created by the example host (examples/197_ComponentHost) under its
    /// first screen, as the home UI, the first screen and the virtual remote create them; the home
    /// UI's choice of an item comes over the view-DB plug-in's socket (147). And the remote guide
    /// app (160) that the remote guide component launches.
    /// </summary>
    public class DHCategoryVisualControllerRemoteComponentTests
    {
        const string Host = "examples/197_ComponentHost";
        const string HostHome = "/home/owner/apps_rw/com.quavilor.tv.coba.componenthost/";
        /// <summary>
        /// Metadata suffix that marks a package as an external component; it is appended after
        /// app.&lt;package&gt;.
        /// </summary>
        const string ExternalComponent = ".metadata.http://developer.quavilor.com/tizen/metadata/support-fs-external-component=true";

        /// <summary>The host's data folder, emptied; the settings that install the component packages (package id, DLL).</summary>
        static List<string> Install(params (string package, string dll)[] components)
        {
            // Emptying the host's folder removes any database or socket left by an earlier test;
            // the DHCategory test creates data again afterwards.
            if (Directory.Exists(HostHome))
            {
                Directory.Delete(HostHome, true);
            }
            var settings = new List<string> { "appid=com.quavilor.tv.coba.componenthost" };
            foreach (var (package, dll) in components)
            {
                // Each package gets its own new root, with the DLL symlinked into shared/res
                // rather than copied.
                string root = Run.NewRoot();
                Directory.CreateDirectory(Path.Combine(root, "shared", "res"));
                File.CreateSymbolicLink(Path.Combine(root, "shared", "res", dll), Path.Combine(AppContext.BaseDirectory, dll));
                settings.Add("app." + package + ".package=" + package);
                settings.Add("app." + package + ExternalComponent);
                // The package path points at that root, so the DLL is looked up under its
                // shared/res.
                settings.Add("package." + package + ".path=" + root);
            }
            return settings;
        }

        /// <summary>The home UI chooses the entity <paramref name="uid"/> (component <paramref name="id"/>) once the host's socket is up.</summary>
        static Task Select(string uid, string id, int afterMs)
        {
            // Runs alongside the blocking Run.Start; callers start it before the host so that the
            // delay overlaps the host's start-up.
            return Task.Run(() =>
            {
                Thread.Sleep(afterMs);
                // After the delay it keeps retrying for up to 30 seconds, every 300 ms, because
                // the socket exists only once the host is up.
                var deadline = DateTime.UtcNow.AddSeconds(30);
                while (DateTime.UtcNow < deadline)
                {
                    try
                    {
                        using var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
                        socket.Connect(new UnixDomainSocketEndPoint(HostHome + "shared/trusted/home.sock"));
                        socket.Send(Encoding.ASCII.GetBytes("{\"eventType\":\"SELECT\",\"uid\":\"" + uid + "\",\"componentId\":\"" + id + "\",\"remoteType\":\"0\"}"));
                        // Shutting down the send side marks the end of the message for the reader.
                        socket.Shutdown(SocketShutdown.Send);
                        // One successful send ends the task; the event is sent only once.
                        return;
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(300);
                    }
                }
            });
        }

        // The host's first screen holds s/system.layer (uid 2), s/app.layer (3), s/service (4), then
        // the given items from uid 5 on.

        [Fact]
        public void TheDHCategoryShowsItsLayerAndTilesFromThePreviewData()
        {
            var settings = Install(("com.quavilor.tv.coba.dhcategory", "CompDHCategory.dll"));
            Directory.CreateDirectory(HostHome + "data");
            // The preview table is filled before the host starts: category ROW1 has the child
            // layer L1, whose children are tiles T1 and T2.
            using (var db = new SQLiteConnection(HostHome + "data/coba.db"))
            {
                db.Execute("CREATE TABLE preview ( Id TEXT UNIQUE, Parent TEXT, Childs TEXT, Data TEXT, PRIMARY KEY('Id'))");
                db.Execute("INSERT INTO preview VALUES ('ROW1', '', 'L1', ?)", "{\"title\":\"Recommended\",\"type\":\"Category\"}");
                db.Execute("INSERT INTO preview VALUES ('L1', 'ROW1', 'T1,T2', ?)", "{\"title\":\"Movies\",\"type\":\"Layer\"}");
                db.Execute("INSERT INTO preview VALUES ('T1', 'L1', '', ?)", "{\"title\":\"First film\",\"type\":\"ImagePreview\",\"extension\":{\"is_progress\":\"0\"}}");
                // T2 is a progress tile whose display window runs from 1 to 2; the assertion below
                // expects that window to have passed.
                db.Execute("INSERT INTO preview VALUES ('T2', 'L1', '', ?)", "{\"title\":\"Second film\",\"type\":\"ImagePreview\",\"extension\":{\"is_progress\":\"1\",\"display_from\":\"1\",\"display_until\":\"2\"}}");
            }

            // The layer's tiles are all in once its child list is.
            var run = Run.Start(Host, new[] { "items=d/dhcategory@ROW1" }, settings.ToArray(), "until ID[d/dhcategory.layer@L1], ChildCount[\nquit\n");

            // The run stops only once the layer's ChildCount is logged, so all tile entities have
            // been created by the time these checks run.
            Assert.Contains("EntityID(d/dhcategory@ROW1)", run.Err);
            Assert.Contains("EntityID(d/dhcategory.layer@L1)", run.Err);
            Assert.Contains("EntityID(d/dhcategory.layer.tile@T1)", run.Err);
            // A time-limited tile whose window has passed is not shown.
            Assert.DoesNotContain("EntityID(d/dhcategory.layer.tile@T2)", run.Err);
        }

        [Fact]
        public void TheVisualControllerTileLaunchesTheVisualControllerForQuickSettings()
        {
            var settings = Install(("com.quavilor.tv.coba.visualcontroller", "CompVisualController.dll"));
            // Turns on the multiview feature flag and the flex move screen setting for this run.
            settings.Add("com.quavilor/featureconf/multiview.visual_controller_support=true");
            settings.Add("memory/visualcontroller/flex_move_screen=enable");

            // uid 5 is the first given item; the 7 s delay gives the host time to build its screen
            // before the choice arrives.
            var select = Select("5", "s/setting.layer.flexmovescreen", 7000);
            var run = Run.Start(Host, new[] { "items=s/setting.layer.flexmovescreen" }, settings.ToArray(), "until launch: com.quavilor.tv.visualcontroller\nquit\n");
            // Run.Start has already returned, so only a short wait for the selecting task follows,
            // and its outcome is not checked.
            select.Wait(1000);

            Assert.Contains("launch: com.quavilor.tv.visualcontroller http://tizen.org/appcontrol/operation/default mode=quicksetting", run.Out);
        }

        [Fact]
        public void TheRemoteGuideTileLaunchesTheRemoteGuideBelowItsCaller()
        {
            var settings = Install(("com.quavilor.tv.coba.remoteguide", "CompRemoteGuide.dll"));
            settings.Add("com.quavilor/featureconf/broadcasting.remote_guide.support=true");

            var select = Select("5", "s/source.layer.remotekeyguide", 7000);
            var run = Run.Start(Host, new[] { "items=s/source.layer.remotekeyguide" }, settings.ToArray(), "until launch: com.quavilor.tv.remoteguide\nquit\n");
            select.Wait(1000);

            // The launch carries the caller's id and asks for the guide to be placed below the
            // host.
            Assert.Contains("launch: com.quavilor.tv.remoteguide http://tizen.org/appcontrol/operation/default called_app=com.quavilor.tv.coba.componenthost __K_RELOCATE_BELOW=com.quavilor.tv.coba.componenthost", run.Out);
        }

        [Fact]
        public void TheRemoteWorkspaceTileOpensTheWorkspace()
        {
            var settings = Install(("com.quavilor.tv.coba.remoteworkspace", "CompRemoteworkspace.dll"));

            var select = Select("5", "s/source.layer.remoteworkspace", 7000);
            var run = Run.Start(Host, new[] { "items=s/source.layer.remoteworkspace" }, settings.ToArray(), "until launch: com.quavilor.tv.coba.pconscreen\nquit\n");
            select.Wait(1000);

            // The workspace launch carries no caller id, only the placement below the host.
            Assert.Contains("launch: com.quavilor.tv.coba.pconscreen http://tizen.org/appcontrol/operation/default __K_RELOCATE_BELOW=com.quavilor.tv.coba.componenthost", run.Out);
        }

        [Fact]
        public void TheRemoteGuideShowsItsPagesMovesByKeysAndGoesBackToItsCallerOnExit()
        {
            string root = Run.NewRoot();
            string config = Path.Combine(root, "shared", "res", "Config");
            Directory.CreateDirectory(config);
            // The guide config names index.json as its index and one category holding the power
            // and volume pages; its pre-pairing condition depends on a feature that is not set.
            File.WriteAllText(Path.Combine(config, "guide_norm.json"),
                "{\"KPIServiceName\":\"remoteguide\",\"keyPosConfig\":{\"default\":{}},\"indexConfig\":\"index.json\","
                // The pre-pairing pages show only on TVs with the (unset) feature below.
                + "\"preEmpEnabled\":[{\"conditionType\":1,\"name\":\"com.quavilor/featureconf/remoteguide.preemptive\",\"validValueList\":[\"true\"],\"value\":true}],"
                + "\"resources\":{\"controller\":{\"default\":\"rc.json\"},\"effect\":{},\"prePair\":{},\"screen\":{},\"solar\":{},\"usbc\":{}},"
                + "\"categoryList\":[{\"categorySID\":[{\"format\":\"COM_SID_GUIDE\"}],\"pageList\":[\"power.json\",\"volume.json\"]}]}");
            // Each page file has the same minimal shape and differs only in pageId.
            foreach (var page in new[] { "index", "power", "volume" })
            {
                File.WriteAllText(Path.Combine(config, page + ".json"),
                    "{\"pageId\":\"" + page + "\",\"pageNameSID\":[{\"format\":\"COM_SID_GUIDE\"}],\"pageType\":\"TType2\",\"validCondition\":[],"
                    + "\"isSubPage\":false,\"buttonConfig\":{\"isEnabled\":false},\"keyArray\":[],\"neckInfo\":{\"titleType\":0,\"titleSID\":[{\"format\":\"COM_SID_GUIDE\"}]}}");
            }

            // The guide was shown before at these reset counts: it opens on its pages, not the first-entry index.
            string data = "/opt/usr/home/owner/apps_rw/com.quavilor.tv.remoteguide/data/";
            Directory.CreateDirectory(data);
            // Both first-entry records hold 0, the reset counts at which the guide counts as
            // already shown.
            File.WriteAllText(data + "guide_norm.json_factory_first_entry.txt", "0");
            File.WriteAllText(data + "guide_norm.json_service_first_entry.txt", "0");
            // Waits for the show timer to stop, then Return opens the page, Right and Left move
            // between power and volume, and Exit closes the app; the run is given 60000 ms.
            var run = Run.Start("160", new[] { "called_app=com.quavilor.tv.coba.componenthost" }, new[] { "appid=com.quavilor.tv.remoteguide" },
                "until StopShowTimer\nkey Return\nuntil GotoPage done\nkey Right\nuntil next done\nkey Left\nuntil previous done\nkey XF86Exit\nuntil OnTerminate\n", root, 60000);

            Assert.Contains("#1, [page] power", run.Err);
            Assert.Contains("GotoPage done, current = power", run.Err);
            Assert.Contains("next done, current = volume", run.Err);
            Assert.Contains("previous done, current = power", run.Err);
            // On exit the guide launches the app named in called_app again.
            Assert.Contains("launch: com.quavilor.tv.coba.componenthost http://tizen.org/appcontrol/operation/default", run.Out);
            Assert.Contains("OnTerminate", run.Err);
        }
    }
}
