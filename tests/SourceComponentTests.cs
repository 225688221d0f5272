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
    /// The source component (023 with 172, CompSource.dll) installed as a component package and
    /// created by the example host (examples/197_ComponentHost) under its first screen: the source
    /// menu s/source lists the TV's inputs in its source layer, and the home UI's choice of an
    /// input's tile (over the view-DB plug-in's socket) sets that input on the TV service.
    /// </summary>
    public class SourceComponentTests
    {
        const string Host = "examples/197_ComponentHost";
        const string HostHome = "/home/owner/apps_rw/com.quavilor.tv.coba.componenthost/";

        [Fact]
        public void TheSourceMenuListsTheInputsAndSelectingOneSetsItOnTheTVService()
        {
            if (Directory.Exists(HostHome))
            {
                Directory.Delete(HostHome, true);
            }
            string package = Run.NewRoot();
            Directory.CreateDirectory(Path.Combine(package, "shared", "res"));
            File.CreateSymbolicLink(Path.Combine(package, "shared", "res", "CompSource.dll"), Path.Combine(AppContext.BaseDirectory, "CompSource.dll"));
            var settings = new[]
            {
                "appid=com.quavilor.tv.coba.componenthost",
                "app.com.quavilor.tv.coba.source.package=com.quavilor.tv.coba.source",
                "app.com.quavilor.tv.coba.source.metadata.http://developer.quavilor.com/tizen/metadata/support-fs-external-component=true",
                "package.com.quavilor.tv.coba.source.path=" + package,
                // The TV, a game box on HDMI1 (source type 19) and an unnamed HDMI2 (20).
                "sourcelist=[{\"sourceType\":0,\"detectedName\":\"TV\",\"connectionState\":true},{\"sourceType\":19,\"detectedName\":\"Game Box\",\"connectionState\":true},{\"sourceType\":20,\"detectedName\":\"\",\"connectionState\":true}]",
                "tv.source=0",
            };

            string shownTitle = null;
            var ui = Task.Run(() =>
            {
                var deadline = DateTime.UtcNow.AddSeconds(40);
                while (DateTime.UtcNow < deadline)
                {
                    try
                    {
                        using var db = new SQLiteConnection(HostHome + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
                        var rows = db.Query<QuickSettingsHost.EntityRow>("SELECT UID, UIJson FROM TableEntity WHERE componentID = ?", "s/source.layer.hdmi@HDMI1");
                        if (rows.Count > 0)
                        {
                            shownTitle = (string)Newtonsoft.Json.Linq.JObject.Parse(rows[0].UIJson)["title"];
                            Thread.Sleep(1500);
                            using var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
                            socket.Connect(new UnixDomainSocketEndPoint(HostHome + "shared/trusted/home.sock"));
                            socket.Send(Encoding.ASCII.GetBytes("{\"eventType\":\"SELECT\",\"uid\":\"" + rows[0].UID + "\",\"componentId\":\"s/source.layer.hdmi@HDMI1\",\"remoteType\":\"0\"}"));
                            socket.Shutdown(SocketShutdown.Send);
                            return;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    Thread.Sleep(300);
                }
            });
            var run = Run.Start(Host, new[] { "items=s/source" }, settings, "until tvservice: SetSource\nquit\n");
            ui.Wait(1000);

            Assert.Contains("[s/source.layer] s/source.layer.tv@TV,s/source.layer.hdmi@HDMI1,s/source.layer.hdmi@HDMI2", run.Err);
            Assert.Equal("Game Box", shownTitle);
            // HDMI1 is the TV service's input 17 (Port1HDMI).
            Assert.Contains("tvservice: SetSource 17 NoAppId", run.Out);
        }
    }
}
