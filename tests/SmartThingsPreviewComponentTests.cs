using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;
using Row = Tests.QuickSettingsHost.EntityRow;

namespace Tests
{
    /// <summary>
    /// The SmartThings preview (048, CompDigitalButlerPreview.dll) installed as a
    /// component package and created by the example host (examples/197_ComponentHost). Its cards
    /// layer shows the most-used devices and scenes of the signed-in account's SmartThings home (the
    /// IoT cloud stand-in's tests/data/iot_home.json; the uses counted in the preview's most-used
    /// database), most used first; the home UI's choice of a card (over the view-DB plug-in's
    /// socket) runs its main action in the cloud.
    /// </summary>
    public class SmartThingsPreviewComponentTests
    {
        const string Host = "examples/197_ComponentHost";
        const string Package = "com.quavilor.tv.coba.componenthost.smartthings";
        const string HostHome = "/home/owner/apps_rw/" + Package + "/";
        const string MostUsedDb = "/opt/usr/home/owner/share/smartthings-most-used-device.db";

        static List<Row> Cards()
        {
            try
            {
                using var db = new SQLiteConnection(HostHome + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
                return db.Query<Row>("SELECT e.UID, e.componentID, e.UIJson FROM TableEntity e JOIN TableEntity p ON p.UID = e.parentUID WHERE p.componentID = ? ORDER BY e.UID", "s/connect.layer.smartthings.cards");
            }
            catch (SQLiteException)
            {
                return new List<Row>();
            }
        }

        [Fact]
        public void SmartThingsPreviewShowsTheMostUsedDeviceAndSceneAndOkRunsTheirActions()
        {
            if (Directory.Exists(HostHome))
            {
                Directory.Delete(HostHome, true);
            }
            File.Delete("/opt/usr/home/owner/share/reset_config");
            File.Delete(MostUsedDb);
            // Kim used the floor lamp 3 times and the movie scene 5 times (the preview's database, version 6).
            using (var db = new SQLiteConnection(MostUsedDb))
            {
                db.Execute("PRAGMA user_version = 6");
                db.Execute("CREATE TABLE MostUsedCache (userAccount text not null, locationId varchar(40) not null, memberId varchar(40) not null, type varchar(7) not null, usedCount integer not null, primary key(userAccount, memberId))");
                db.Execute("INSERT INTO MostUsedCache VALUES (?, ?, ?, ?, ?)", "kim@example.com", "loc-home", "dev-lamp", "Device", 3);
                db.Execute("INSERT INTO MostUsedCache VALUES (?, ?, ?, ?, ?)", "kim@example.com", "loc-home", "scene-movie", "Mode", 5);
            }
            var settings = new List<string> { "appid=" + Package };
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.digitalbutler-preview",
                QuickSettingsHost.Package(Run.NewRoot(), "digitalbutler-preview", new[] { "CompDigitalButlerPreview.dll" })));
            settings.AddRange(new[]
            {
                "com.quavilor/featureconf/digitalbutler.support=true",
                "iotcloud.data=" + Path.Combine(Run.Repo, "tests", "data", "iot_home.json"),
                "sso.login=1",
                "sso.accounts=kim@example.com",
            });

            List<Row> shown = null, after = null;
            var ui = Task.Run(() =>
            {
                // The preview starts its SmartThings client 75 s after the layer is made.
                var deadline = DateTime.UtcNow.AddSeconds(150);
                while (DateTime.UtcNow < deadline && Cards().Count < 2)
                {
                    Thread.Sleep(500);
                }
                Thread.Sleep(1500);
                shown = Cards();
                foreach (var card in shown)
                {
                    QuickSettingsHost.Select(card.componentID, card.UID, HostHome);
                    Thread.Sleep(1500);
                }
                Thread.Sleep(1000);
                after = Cards();
            });
            var run = Run.Start(Host, new[] { "items=s/connect.layer.smartthings.cards", "package=" + Package }, settings.ToArray(), "wait 135000\nquit\n", timeoutMs: 170000);
            ui.Wait(1000);

            // The scene (used 5 times) comes before the lamp (3 times); the lamp is off in its room.
            Assert.Equal(new[] { "Movie time", "Floor lamp" }, shown.Select(c => (string)JObject.Parse(c.UIJson)["title"]).ToArray());
            Assert.StartsWith("d/digitalbutler.st_scene_tile@", shown[0].componentID);
            Assert.StartsWith("d/digitalbutler.st_tile@", shown[1].componentID);
            Assert.Equal("Off", (string)JObject.Parse(shown[1].UIJson)["subtitle"]);
            Assert.Equal("Living room", (string)JObject.Parse(shown[1].UIJson)["room"]);
            // OK on the scene runs it; OK on the lamp switches it on and its card shows it.
            Assert.Contains("iot: request smartthings st_execute_scene location_id=loc-home scene_id=scene-movie", run.Out);
            Assert.Contains("iot: request smartthings st_do_main_action device_id=dev-lamp action_url=/switch/main", run.Out);
            Assert.Equal("On", (string)JObject.Parse(after.Single(c => c.componentID == shown[1].componentID).UIJson)["subtitle"]);
        }
    }
}
