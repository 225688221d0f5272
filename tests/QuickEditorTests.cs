/*
 * Drives the quick-settings editor through one scripted run. Settings copies two built
 * text-resource assemblies into a package tree under the run's root, renaming them, and returns
 * setting lines that point both packages at that tree, so it must run before Run.Start. The test
 * then feeds the editor the replies to its list requests and a string of key presses, and answers
 * its save request. Finally it checks the outgoing requests, the focused Save button and the
 * saved-success text, and that the app terminated.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class QuickEditorTests
    {
        /// <summary>The settings app's and the hotel app's text resources, where the editor loads them from.</summary>
        internal static string[] Settings(string root)
        {
            // Each tuple holds the package folder, the assembly name in the test output directory
            // and the name it must carry under shared/res.
            foreach (var (pkg, part, dll) in new[] { ("setting", "183_TizenTvAppCoBATextSetting", "TextResourceSetting"), ("hotel", "177_TizenTvAppCoBATextHotel", "TextResourceHotel") })
            {
                string res = Path.Combine(root, "pkgs", pkg, "shared", "res");
                Directory.CreateDirectory(res);
                // Overwrite is true, so running twice over the same root does not throw on an
                // existing file.
                File.Copy(Path.Combine(System.AppContext.BaseDirectory, part + ".dll"), Path.Combine(res, dll + ".dll"), true);
            }
            // The two package path lines must name the same directories the loop created, or the
            // editor finds no resources.
            return new[]
            {
                "appid=com.quavilor.tv.hotel.quickeditor",
                "caller=com.quavilor.tv.home.sidebar",
                "app.com.quavilor.tv.home.sidebar.running=1",
                "package.com.quavilor.tv.coba.setting.path=" + Path.Combine(root, "pkgs", "setting"),
                "package.com.quavilor.ep.coba.hotel.path=" + Path.Combine(root, "pkgs", "hotel"),
            };
        }

        [Fact]
        public void AddsAPickedDefaultThenSavesTheClassIdsAndExitsOnTheReply()
        {
            string root = Run.NewRoot();
            // The first two messages answer the Get requests asserted below. The Success reply to
            // the save is what lets "until OnTerminate()" finish.
            var run = Run.Start("158", new string[0], Settings(root),
                "message QuickSettingMessagePort externalRequest=SendDefaultSettingList responce[]=s/hotel.setting.layer.alarm,s/setting.layer.picturemode\n" +
                "message QuickSettingMessagePort externalRequest=SendCurrentSettingList responce[]=s/setting.layer.picturemode\n" +
                // [Add], pick the first default not shown (alarm), then up to the buttons and Save.
                "key Right\nkey Return\nkey Return\nkey Right\nkey Up\nkey Right\nkey Return\n" +
                "message QuickSettingMessagePort externalRequest=SavedCurrentSettingList responce=Success\ndump\nuntil OnTerminate()\n", root);

            Assert.Contains("message: com.quavilor.tv.home.sidebar/QuickSettingMessagePort externalRequest=GetDefaultSettingList", run.Out);
            Assert.Contains("message: com.quavilor.tv.home.sidebar/QuickSettingMessagePort externalRequest=GetCurrentSettingList", run.Out);
            // The existing current item stays first and the picked default is appended after it.
            Assert.Contains("message: com.quavilor.tv.home.sidebar/QuickSettingMessagePort externalRequest=SaveCurrentSettingList ExtraData=[\"s/setting.layer.picturemode\",\"s/hotel.setting.layer.alarm\"]", run.Out);
            Assert.Matches("ButtonBasicText \"SaveButton\" pos=1408,40 size=232x72 .*\\[focused\\]", run.Out);
            Assert.Contains("text=\"TV_SID_HOTEL_SAVED_SUCCESSFULLY\"", run.Out);
            Assert.Contains("OnTerminate()", run.Err);
        }
    }
}
