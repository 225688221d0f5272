using System.Collections.Generic;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The core's component loader (197 ComponentManager, ComponentFileManager, ComponentLoader)
    /// as the quick-settings host starts it: which installed packages it loads, which of their
    /// files, and which registration of a class id creates the component.
    /// </summary>
    [Collection("QuickSettingsHost")]
    public class ComponentLoaderTests
    {
        [Fact]
        public void MarkedPackagesComponentsAreRegisteredTheirNativeImagesSkippedUnmarkedPackagesLeftAndTheHighestVersionWins()
        {
            string root = Run.NewRoot();
            var settings = new List<string> { "appid=com.quavilor.tv.quicksettings", "com.quavilor/featureconf/ai_tech.support=off" };
            // The hotel package also ships a native image beside its component: not an assembly.
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.ep.coba.hotel",
                QuickSettingsHost.Package(root, "hotel", new[] { "CompHotel.dll" }, ("CompHotel.ni.dll", Encoding.ASCII.GetBytes("not an assembly")))));
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.setting.networksettings",
                QuickSettingsHost.Package(root, "network", new[] { "CompSettingnetworksettings.dll" })));
            // Installed, but its app is not marked as an external component package.
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.setting.screenratio",
                QuickSettingsHost.Package(root, "screenratio", new[] { "CompSettingScreenRatio.dll" }), marked: false));
            // The screen ratio tile is in the layer's list only on a game-screen monitor.
            settings.Add("com.quavilor/featureconf/product.is_game_screen_monitor=true");
            QuickSettingsHost.CleanHome();

            // The first screen's two children (the settings root and the mobile connection tile) are in
            // the view DB, and so is the screen-ratio tile (the layer's tiles load on their own threads).
            var run = Run.Start(QuickSettingsHost.Part, new string[0], settings.ToArray(),
                "until ID[s/firstscreen], ChildCount[2]), EntityData List Count\nuntil :s/setting.layer.screenratio) is created\nquit\n", root);

            // CompHotel.dll's factory registered the setting root and the layer (the native image
            // was never loaded); the network package's factory its tile.
            Assert.Equal("COM_SID_SETTINGS", (string)QuickSettingsHost.Entity("s/setting")?.ui["title"]);
            Assert.Equal("SettingPreview", (string)QuickSettingsHost.Entity("s/setting.layer.network")?.ui["type"]);
            Assert.DoesNotContain("CompHotel.ni.dll", run.Err);
            // The unmarked package was not loaded: its tile has no factory and stays a dummy.
            Assert.Equal("Dummy", (string)QuickSettingsHost.Entity("s/setting.layer.screenratio")?.ui["type"]);
            Assert.DoesNotContain("ScreenRatio GetComponents", run.Err);
            // The host's first screen (version 2) is created, not the core's own (version 1).
            Assert.Equal("Quick Settings", (string)QuickSettingsHost.Entity("s/firstscreen")?.ui["title"]);
        }
    }
}
