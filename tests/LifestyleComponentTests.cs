/*
 * Builds an art home scenario. It clears the home's app folder, writes the art app's home data
 * with a banner row and an artwork row, installs the CompArt.dll component package and runs
 * program 139 until it launches the browser. A background task polls the home's SQLite view DB
 * until the banner tile entity appears, then presses OK on it. It hands back all entities so the
 * test can check each row's UI JSON and the launch line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The lifestyle components (053 with 086, CompArt.dll) installed as the component
    /// package com.quavilor.tv.coba.art and created by the art home (139) as its d/art.category, on a
    /// Frame TV, from the home data the art app writes (homeDataDB.txt). The tiles are read from the
    /// home's view DB (147); the home UI's OK on a tile comes over the view DB's socket.
    /// </summary>
    public class LifestyleComponentTests
    {
        const string Home = "/home/owner/apps_rw/com.quavilor.tv.home.art/";

        /// <summary>
        /// Maps each componentID in TableEntity to its UID and UI JSON; a repeated componentID
        /// keeps the last row read. A SQLiteException, such as the DB not existing yet while the
        /// home starts, yields whatever was read so far, often an empty map, so the poll simply
        /// tries again.
        /// </summary>
        static Dictionary<string, (int uid, string ui)> Entities()
        {
            var result = new Dictionary<string, (int, string)>();
            try
            {
                using var db = new SQLiteConnection(Home + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
                foreach (var row in db.Query<QuickSettingsHost.EntityRow>("SELECT UID, componentID, UIJson FROM TableEntity"))
                {
                    result[row.componentID] = (row.UID, row.UIJson);
                }
            }
            catch (SQLiteException)
            {
            }
            return result;
        }

        [Fact]
        public void TheArtHomeShowsTheBannerAndArtworkRowsOfTheArtAppsDataAndOKOnABannerOpensItsPage()
        {
            // Wiping the home's folder first keeps entities left by an earlier run from satisfying
            // the poll below.
            if (Directory.Exists(Home))
            {
                Directory.Delete(Home, true);
            }
            Directory.CreateDirectory(Home + "data");
            Directory.CreateDirectory(Home + "shared/trusted");
            string root = Run.NewRoot();
            string artApp = Path.Combine(root, "org.tizen.art-app");
            Directory.CreateDirectory(artApp + "/shared/trusted");
            File.WriteAllBytes(root + "/art.png", new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            string tile = "{\"tile_id\":\"1\",\"title\":\"Water Lilies\",\"image_path\":\"" + root + "/art.png\",\"type\":\"STATIC_IMAGE\"}";
            string banner = "{\"tile_id\":\"1\",\"title\":\"Spring\",\"image_path\":\"" + root + "/art.png\",\"banner_info\":{\"bnr_desc\":\"New artworks\"},"
                + "\"deep_link_info\":{\"deep_link_mode\":\"WebBrowser\",\"deep_link_id\":\"http://localhost/spring\"}}";
            // The file holds a first line of 1, the rows JSON on one line, then EOFCOBA. Each
            // tile's tile_id of 1 shows up as the suffix of the entity names checked below, e.g.
            // section mine with tile 1 gives minetile_1.
            File.WriteAllText(artApp + "/shared/trusted/homeDataDB.txt.1", "1\n{\"rows\":["
                + "{\"row_id\":\"row_banner\",\"position\":0,\"property\":\"BannerLayer\",\"sections\":[{\"section_id\":\"banner\",\"tiles\":[" + banner + "]}]},"
                + "{\"row_id\":\"row_art\",\"position\":1,\"property\":\"ArtAppLayer\",\"sections\":[{\"section_id\":\"mine\",\"title\":\"My Collection\",\"tiles\":[" + tile + "]}]}]}\nEOFCOBA\n");
            var settings = new List<string>
            {
                "appid=com.quavilor.tv.home.art", "db/factory/factory_reset_count=3", "db/factory/service_reset_count=1",
                "com.quavilor/featureconf/frame_tv=true", "db/first_screen/type=com.quavilor.tv.csfs",
                "app.org.tizen.art-app.package=org.tizen.art-app", "package.org.tizen.art-app.path=" + artApp,
                "app.org.tizen.browser.package=org.tizen.browser",
            };
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.art", QuickSettingsHost.Package(root, "com.quavilor.tv.coba.art", new[] { "CompArt.dll" })));

            const string bannerTile = "d/art.category.banner.layer.tile@bannertile_1";
            // Polls every 300 ms for at most 60 s, then waits 1.5 s more so the other rows have
            // time to land before the final read. If the banner never shows, no OK is sent and the
            // missing keys make the indexers below throw.
            var shown = Task.Run(() =>
            {
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < deadline && !Entities().ContainsKey(bannerTile))
                {
                    Thread.Sleep(300);
                }
                Thread.Sleep(1500);
                var entities = Entities();
                if (entities.TryGetValue(bannerTile, out var entity))
                {
                    QuickSettingsHost.Select(bannerTile, entity.uid, Home);
                }
                return entities;
            });
            var run = Run.Start("139", new string[0], settings.ToArray(), "until launch: org.tizen.browser\nquit\n");
            var shownEntities = shown.Result;

            // Spaces are removed so that the check doesn't depend on how the UI JSON is spaced.
            Assert.Contains("\"type\":\"MultiMediaLayer\"", shownEntities["d/art.category"].ui.Replace(" ", ""));
            Assert.Contains("VPLifestyleBannerTypeTwo", shownEntities[bannerTile].ui);
            Assert.Contains("My Collection", shownEntities["d/art.category.content.layer@mine"].ui);
            Assert.Contains("Water Lilies", shownEntities["d/art.category.content.artpreview@minetile_1"].ui);
            // The banner's WebBrowser deep link must turn into a browser launch that carries the
            // deep_link_id as its uri.
            Assert.Contains("launch: org.tizen.browser http://tizen.org/appcontrol/operation/default uri=http://localhost/spring", run.Out);
        }
    }
}
