using System.IO;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Issue 16: the Edenview home (034) reads the sidebar's view DB (the sidebar program's
    /// s/firstscreen tree) and lists its visible categories in the sidebar, one tile each, in the
    /// tree's order.
    /// </summary>
    [Collection("HomeSidebarDB")]
    public class EdenviewHomeTests
    {
        [Fact]
        public void TheSidebarListsTheVisibleCategoriesOfTheSidebarDB()
        {
            string sidebar = "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/";
            if (Directory.Exists(sidebar))
            {
                Directory.Delete(sidebar, true);
            }
            Directory.CreateDirectory(sidebar + "data");
            Directory.CreateDirectory(sidebar + "shared/trusted");
            Directory.CreateDirectory("/home/owner/apps_rw/com.quavilor.tv.csfs/data");
            Directory.CreateDirectory("/home/owner/apps_rw/com.quavilor.tv.csfs/shared/trusted");
            File.WriteAllText(sidebar + "shared/trusted/db_ready", "");
            using (var db = new SQLiteConnection(sidebar + "shared/trusted/sqlite.db"))
            {
                db.Execute("CREATE TABLE TableEntity (componentID varchar, parentUID integer, visible integer, childEntityList varchar, childElementList varchar, elementCount integer, elementIndex integer, elementID varchar, UIJson varchar, elementFocusable integer, menuItemCount integer, childMenuItemList varchar, UID integer primary key autoincrement not null)");
                db.Execute("CREATE TABLE TableElement (entityUID integer, elementID varchar, UIJson varchar, elementFocusable integer, menuItemCount integer, childMenuItemList varchar, UID integer primary key autoincrement not null)");
                db.Execute("CREATE TABLE TableMenuItem (entityUID integer, elementUID integer, menuItemID varchar, TitleType integer, Title varchar, TitleImage varchar, enable integer, visible integer, VoiceType integer, UID integer primary key autoincrement not null)");
                const string insert = "INSERT INTO TableEntity (componentID, parentUID, visible, childEntityList, elementCount, elementIndex, UIJson, elementFocusable, menuItemCount, UID) VALUES (?, ?, ?, ?, 1, 0, ?, 1, 0, ?)";
                db.Execute(insert, "s/firstscreen", 0, 1, "2_3_4", "{\"title\":\"Smart Hub\",\"type\":\"Config\"}", 1);
                db.Execute(insert, "d/art.category", 1, 1, null, "{\"title\":\"Art\",\"type\":\"Category\"}", 2);
                db.Execute(insert, "s/searchtab", 1, 0, null, "{\"type\":\"Dummy\"}", 3);
                db.Execute(insert, "d/media.category", 1, 1, null, "{\"title\":\"Media\",\"type\":\"Category\"}", 4);
            }

            var run = Run.Start("034", new string[0], new[] { "appid=com.quavilor.tv.csfs" }, "wait 8000\ndump\nquit\n");

            int art = run.Out.IndexOf("text=\"Art\"");
            int media = run.Out.IndexOf("text=\"Media\"");
            Assert.True(art > 0 && media > art, run.Out + run.Err);
            Assert.Contains("CategoryTileView", run.Out);
            Assert.DoesNotContain("Smart Hub", run.Out);
        }
    }

    [CollectionDefinition("HomeSidebarDB", DisableParallelization = true)]
    public class HomeSidebarDBCollection
    {
    }
}
