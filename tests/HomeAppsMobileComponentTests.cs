using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// CoBA components: each component DLL installed as a component
    /// package (shared/res/Comp*.dll, metadata support-fs-external-component), loaded by 197's
    /// ComponentManager and created by a host program: the media home (141) creates the media
    /// category, the example host (examples/197_ComponentHost) the apps entry and the menu
    /// category. The tiles are read from the host's view DB (147); the home UI's OK on a tile comes
    /// over the view DB's socket.
    /// </summary>
    [Collection("MediaHome")]
    public class HomeAppsMobileComponentTests
    {
        /// <summary>The host's data folders, emptied; the settings that install the component packages (package id, DLL).</summary>
        static List<string> Install(string appId, string home, params (string package, string dll)[] components)
        {
            if (Directory.Exists(home))
            {
                Directory.Delete(home, true);
            }
            Directory.CreateDirectory(home + "data");
            Directory.CreateDirectory(home + "shared/trusted");
            var settings = new List<string> { "appid=" + appId };
            foreach (var (package, dll) in components)
            {
                settings.AddRange(QuickSettingsHost.Install(package, QuickSettingsHost.Package(Run.NewRoot(), package, new[] { dll })));
            }
            return settings;
        }

        /// <summary>The view DB's entities of the host at home by "parent&gt;component" id: UID, parent's component id, UIJson.</summary>
        internal static Dictionary<string, (int uid, string parent, JObject ui)> Entities(string home)
        {
            var result = new Dictionary<string, (int, string, JObject)>();
            try
            {
                using var db = new SQLiteConnection(home + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
                var rows = db.Query<Row>("SELECT e.UID, e.componentID, p.componentID AS parentID, e.UIJson FROM TableEntity e LEFT JOIN TableEntity p ON p.UID = e.parentUID");
                foreach (var row in rows)
                {
                    result[row.parentID + ">" + row.componentID] = (row.UID, row.parentID, string.IsNullOrEmpty(row.UIJson) ? new JObject() : JObject.Parse(row.UIJson));
                }
            }
            catch (SQLiteException)
            {
            }
            return result;
        }

        public class Row
        {
            public int UID { get; set; }
            public string componentID { get; set; }
            public string parentID { get; set; }
            public string UIJson { get; set; }
        }

        /// <summary>Waits until the entity is in the host's view DB (then reads all), and chooses it on the home UI's socket when select.</summary>
        static Task<Dictionary<string, (int uid, string parent, JObject ui)>> ShownThenSelect(string home, string id, bool select)
        {
            return Task.Run(() =>
            {
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < deadline && !Entities(home).ContainsKey(id))
                {
                    Thread.Sleep(300);
                }
                Thread.Sleep(1500);
                var shown = Entities(home);
                if (select && shown.TryGetValue(id, out var entity))
                {
                    QuickSettingsHost.Select(id.Substring(id.IndexOf('>') + 1), entity.uid, home);
                }
                return shown;
            });
        }

        [Fact]
        public void TheMediaHomeShowsTheMediaCategoryWithItsLauncherRowOfTheSourcesAddedToHome()
        {
            const string home = "/home/owner/apps_rw/com.quavilor.tv.home.media/";
            var settings = Install("com.quavilor.tv.home.media", home, ("com.quavilor.tv.coba.newhome", "CompHome.dll"));
            settings.Add("db/factory/factory_reset_count=3");
            settings.Add("db/factory/service_reset_count=1");

            var shown = ShownThenSelect(home, "d/launcher.layer>s/livetv@HDMI2", false);
            Run.Start("141", new string[0], settings.ToArray(),
                "wait 1000\nappcontrol addToHomeType=source addToHomeId=s/livetv@HDMI1|s/livetv@HDMI2 addToHomeFrom=InitialLaunch\nwait 12000\nquit\n");
            var entities = shown.Result;

            Assert.Equal("MultiMediaLayer", (string)entities["s/firstscreen>d/media.category"].ui["type"]);
            Assert.Equal("com.quavilor.tv.home.media", (string)entities["s/firstscreen>d/media.category"].ui["extension"]["bp_id"]);
            Assert.Equal("Launcher", (string)entities["d/media.category>d/launcher.layer"].ui["type"]);
            Assert.True(entities.ContainsKey("d/launcher.layer>s/livetv@HDMI1"));
        }

        [Fact]
        public void TheAppsEntryOpensTheStoreAndTheMenuCategoryHoldsTheSystemMenus()
        {
            // The host under a package of its own: its view DB apart from other runs of the host.
            const string home = "/home/owner/apps_rw/com.quavilor.tv.coba.componenthost.apps/";
            var settings = Install("com.quavilor.tv.coba.componenthost.apps", home,
                ("com.quavilor.tv.coba.apps", "CompApps.dll"), ("com.quavilor.tv.coba.newhome", "CompHome.dll"));
            // The store is installed; the TV's use mode 1 lets the store open without the
            // disclaimer's warning (the agreement itself is not in this host's configuration).
            settings.Add("app.com.quavilor.tv.store.package=com.quavilor.tv.store");
            settings.Add("db/menu/support/use_mode=1");

            var shown = ShownThenSelect(home, "d/menu.category>d/demo", false);
            var select = Task.Run(() =>
            {
                var entities = shown.Result;
                if (entities.TryGetValue("s/firstscreen>s/apps", out var apps))
                {
                    QuickSettingsHost.Select("s/apps", apps.uid, home);
                }
            });
            var run = Run.Start("examples/197_ComponentHost", new[] { "items=s/apps,d/menu.category", "package=com.quavilor.tv.coba.componenthost.apps" }, settings.ToArray(), "until launch: com.quavilor.tv.store\nquit\n");
            select.Wait(1000);
            var shownEntities = shown.Result;

            Assert.Equal("SysMultiLayer", (string)shownEntities["s/firstscreen>d/menu.category"].ui["type"]);
            Assert.True(shownEntities.ContainsKey("d/menu.category>s/setting"));
            Assert.Equal("AppsLauncher", (string)shownEntities["s/firstscreen>s/apps"].ui["type"]);
            Assert.Contains("launch: com.quavilor.tv.store http://tizen.org/appcontrol/operation/default", run.Out);
        }

        [Fact]
        public void TheMobileComponentShowsItsMobileAndPCTilesAndOKOnTheMobileTileLaunchesMultiView()
        {
            // The mobile multi-view package (017): its shared/res holds the resource DLLs its factory loads (168, 085).
            const string home = "/home/owner/apps_rw/com.quavilor.tv.coba.componenthost.mvmobile/";
            var settings = Install("com.quavilor.tv.coba.componenthost.mvmobile", home);
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.mvmobile", QuickSettingsHost.Package(Run.NewRoot(), "mvmobile",
                new[] { "CompMVMobile.dll", "ResourceMVMobile.dll", "TextResourceMVMobile.dll" })));

            var shown = ShownThenSelect(home, "s/mvmobile.layer@Left>s/mvmobile.tile@Mobile", true);
            var run = Run.Start("examples/197_ComponentHost", new[] { "items=s/mvmobile", "package=com.quavilor.tv.coba.componenthost.mvmobile" }, settings.ToArray(), "until launch: com.quavilor.tv.multiscreen\nquit\n");
            var entities = shown.Result;

            // The titles come from the text resource DLL (its values are the SIDs).
            Assert.Equal("COM_IDWS_MOIP_MOBILE_KR_MO", (string)entities["s/mvmobile.layer@Left>s/mvmobile.tile@Mobile"].ui["title"]);
            Assert.Equal("COM_SID_PC", (string)entities["s/mvmobile.layer@Left>s/mvmobile.tile@PC"].ui["title"]);
            Assert.Equal("MVAddPreview", (string)entities["s/mvmobile.layer@Left>s/mvmobile.tile@PC"].ui["type"]);
            Assert.Contains("launch: com.quavilor.tv.multiscreen http://tizen.org/appcontrol/operation/default LaunchBy=APP LaunchData=Mobile", run.Out);
        }
    }

    [CollectionDefinition("MediaHome", DisableParallelization = true)]
    public class MediaHomeCollection
    {
    }
}
