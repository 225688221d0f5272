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
    /// The workspace components (018, CompPConScreen.dll) as the home's Work category program (143)
    /// creates them: its first screen lists d/work.category, whose component is loaded from the
    /// installed workspace package (shared/res/CompPConScreen.dll, metadata
    /// support-fs-external-component) and lays out the workspace rows in the view DB (147).
    /// </summary>
    public class WorkspaceComponentTests
    {
        const string Home = "/home/owner/apps_rw/com.quavilor.tv.home.work/";

        class Row
        {
            public int UID { get; set; }
            public int parentUID { get; set; }
            public int visible { get; set; }
            public string componentID { get; set; }
        }

        static Row Entity(string componentId)
        {
            try
            {
                using var db = new SQLiteConnection(Home + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
                var rows = db.Query<Row>("SELECT UID, parentUID, visible, componentID FROM TableEntity WHERE componentID = ?", componentId);
                return rows.Count == 0 ? null : rows[0];
            }
            catch (SQLiteException)
            {
                return null;
            }
        }

        /// <summary>Once the component's entity is shown, the home UI chooses it over the program's socket.</summary>
        static Task Select(string componentId)
        {
            return Task.Run(() =>
            {
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < deadline)
                {
                    var row = Entity(componentId);
                    if (row != null && row.visible == 1)
                    {
                        Thread.Sleep(1000);
                        using var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
                        socket.Connect(new UnixDomainSocketEndPoint(Home + "shared/trusted/home.sock"));
                        socket.Send(Encoding.ASCII.GetBytes("{\"eventType\":\"SELECT\",\"uid\":\"" + row.UID + "\",\"componentId\":\"" + componentId + "\",\"remoteType\":\"0\"}"));
                        socket.Shutdown(SocketShutdown.Send);
                        return;
                    }
                    Thread.Sleep(300);
                }
            });
        }

        /// <summary>A fresh home with the workspace package installed: the settings that say so, then the given ones.</summary>
        static string[] Installed(params string[] more)
        {
            if (Directory.Exists(Home))
            {
                Directory.Delete(Home, true);
            }
            Directory.CreateDirectory(Home + "data");
            Directory.CreateDirectory(Home + "shared/trusted");
            string package = Path.Combine(Run.NewRoot(), "pconscreen");
            Directory.CreateDirectory(Path.Combine(package, "shared", "res"));
            File.CreateSymbolicLink(Path.Combine(package, "shared", "res", "CompPConScreen.dll"), Path.Combine(AppContext.BaseDirectory, "CompPConScreen.dll"));
            var settings = new List<string>
            {
                "appid=com.quavilor.tv.home.work", "db/factory/factory_reset_count=3", "db/factory/service_reset_count=1",
                "app.com.quavilor.tv.coba.pconscreen.package=com.quavilor.tv.coba.pconscreen",
                "app.com.quavilor.tv.coba.pconscreen.metadata.http://developer.quavilor.com/tizen/metadata/support-fs-external-component=true",
                "package.com.quavilor.tv.coba.pconscreen.path=" + package,
            };
            settings.AddRange(more);
            return settings.ToArray();
        }

        [Fact]
        public void TheWorkspaceShowsItsRowsTheRemotePCTileAndItsEditButtonWhichOpensTheDeviceMenu()
        {
            var settings = Installed(
                // The viewer agreed to the disclaimer and saved one Windows PC (RDP) for remote access.
                "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree=1",
                "remotepc.0.name=Office PC", "remotepc.0.user=kim", "remotepc.0.host=pc.example", "remotepc.0.protocol=1");

            var select = Select("d/pconscreen.edit");
            var run = Run.Start("143", new string[0], settings, "until kpi: 23_workspace CLICKSERVICE\nuntil OnSelected d/pconscreen.edit RequestMenu\nquit\n");
            select.Wait(1000);

            // The work category, its device and service rows, the saved PC's tile in the device
            // layer, the how-to-use and service tiles.
            var device = Entity("d/pconscreen.layer@device");
            Assert.NotNull(Entity("d/work.category"));
            Assert.NotNull(device);
            Assert.Equal(device.UID, Entity("d/pconscreen.layer.tile@rpOffice PC")?.parentUID);
            Assert.NotNull(Entity("d/pconscreen.layer.tile@windows"));
            Assert.NotNull(Entity("d/pconscreen.layer.tile@mycontents"));
            // With a device there, the edit layer shows; its button opens the last device's menu.
            Assert.Equal(1, Entity("d/pconscreen.edit.layer")?.visible);
            Assert.Contains("kpi: 23_workspace CLICKSERVICE EV002 {sv=Edit_Btn;dv=0}", run.Out);
            Assert.Contains("OnSelected d/pconscreen.edit RequestMenu d/pconscreen.layer.tile@rpOffice PC", run.Err);
        }

        [Fact]
        public void UninstallingAWebAppRemovesItsOwnEntryFromTheWorkspaceList()
        {
            // The workspace lists two web apps; the first one's id holds the second one's.
            string App(string id) => "{\"id\":\"" + id + "\",\"preloading\":false,\"component_id\":\"d/webapp@" + id + "\",\"t\":\"app\"}";
            var settings = Installed("db/workspace/launcher/list={\"version\":\"1.0.0\",\"app_layer\":{\"max_tile\":40,\"list\":[" + App("Video.Player") + "," + App("Player") + "],\"count\":2}}");

            // The web app service tells of the app Player uninstalled.
            var run = Run.Start("143", new string[0], settings, "until d/work.category\nwait 3000\nsetting memory/was/app_uninstall=Player\nuntil setting: db/workspace/launcher/list=\nquit\n");

            Assert.Contains("setting: db/workspace/launcher/list={\"version\":\"1.0.0\",\"app_layer\":{\"max_tile\":40,\"list\":[" + App("Video.Player") + "],\"count\":1}}", run.Out);
        }

        [Fact]
        public void ClearingTheConnectionHistoryKeepsTheSavedDeviceList()
        {
            // The disclaimer is not agreed, so the work category clears the connection history at start.
            var settings = Installed("db/workspace/devices/eclist={\"version\":\"1.0.0\",\"easyconn\":[{\"id\":1,\"pcName\":\"Office PC\"}],\"count\":1}");
            var run = Run.Start("143", new string[0], settings, "until SetConnHistory\nwait 500\nquit\n");

            Assert.Contains("setting: db/workspace/devices/conn_history=false", run.Out);
            Assert.DoesNotContain("setting: db/workspace/devices/eclist=", run.Out);
        }
    }
}
