using System.IO;
using System.Text.RegularExpressions;
using OpenCvSharp;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The art app (067) through the launcher, on a frame TV in art mode (ambient mode on, frame
    /// art), with the network up and the terms agreed. The run root holds content files made here:
    /// the default data (a free collection, My Photos and the membership store), the polar mat
    /// texture with its bevels (what a photo's default mat composes from) and one picture the USB
    /// copier left in the photo folder.
    /// </summary>
    [Collection("ArtApp")]
    public class ArtAppTests
    {
        static readonly string[] FrameTv =
        {
            "appid=org.tizen.art-app",
            "com.quavilor/featureconf/frame_tv=true",
            "ambient.mode=On",
            "ambient.type=1",
            "memory/dnet/status=3",
            "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree=1",
            "memory/iot/thing/thing_status=1",
            "sourcelist=[{\"sourceType\":0,\"detectedName\":\"TV\",\"connectionState\":true}]",
        };

        const string Data = @"{
 ""category"": [
  { ""CategoryID"": ""SAM21_C0001"", ""ParentID"": ""ROOT"", ""CategoryType"": ""C_SAM_CATEGORY"", ""Name"": ""Free"", ""EnglishName"": ""Free"", ""Version"": ""1"", ""CategoryOrder"": ""1"", ""Deleted"": ""0"" },
  { ""CategoryID"": ""MY-C0002"", ""ParentID"": ""M0004"", ""CategoryType"": ""C_MYPHOTOS"", ""Name"": ""My Photos"", ""EnglishName"": ""My Photos"", ""Version"": ""1"", ""CategoryOrder"": ""2"", ""Deleted"": ""0"" },
  { ""CategoryID"": ""MY-C0006"", ""ParentID"": ""M0004"", ""CategoryType"": ""C_STORE_SUBSCRIBE"", ""Name"": ""Membership"", ""EnglishName"": ""Membership"", ""Version"": ""1"", ""CategoryOrder"": ""3"", ""Deleted"": ""0"" }
 ],
 ""contentList"": [ { ""CategoryID"": ""SAM21_C0001"", ""ParentID"": ""ROOT"", ""CategoryType"": ""C_SAM_CATEGORY"", ""ContentID"": ""SAM-F0001"", ""ContentOrder"": ""1"", ""CategoryVersion"": ""1"" } ],
 ""content"": [ { ""ContentID"": ""SAM-F0001"", ""FileType"": ""jpg"", ""FileSize"": ""100"", ""DefaultLandscapeMat"": ""none"", ""Deleted"": ""0"", ""ContentVersion"": ""1"", ""ArtworkTitle"": ""Lake"", ""PreInstalled"": ""1"", ""ContentType"": ""0"", ""ImageWidth"": ""3840"", ""ImageHeight"": ""2160"" } ]
}";

        /// <summary>A run root with the content files; the window manager's ready file is there.</summary>
        static string ArtRoot()
        {
            File.WriteAllText("/run/.wm_ready", "");
            string root = Run.NewRoot();
            Directory.CreateDirectory(Path.Combine(root, "res/data/default_json"));
            File.WriteAllText(Path.Combine(root, "res/data/default_json/Frame_23_0001.json"), Data);
            string mat = Path.Combine(root, "res/art/mat/Original");
            Directory.CreateDirectory(Path.Combine(mat, "Uncut_mat"));
            Directory.CreateDirectory(Path.Combine(mat, "Bevel/Flexible"));
            Picture(Path.Combine(mat, "Uncut_mat/lifestyle_uncutmat_polar.jpg"), 3840, 2160, MatType.CV_8UC3);
            foreach (var part in new[] { "TopLt", "TopCtr", "TopRt", "CenterLt", "CenterRt", "bottomLt", "bottomCtr", "bottomRt" })
            {
                Picture(Path.Combine(mat, "Bevel/Flexible/Flexible_Bevel_Dark_" + part + ".webp"), 64, 64, MatType.CV_8UC4);
            }
            Directory.CreateDirectory(Path.Combine(root, "shared/trusted/data/my_photo"));
            Picture(Path.Combine(root, "shared/trusted/data/my_photo/holiday.jpg"), 1920, 1080, MatType.CV_8UC3);
            return root;
        }

        static void Picture(string path, int width, int height, MatType type)
        {
            using (var picture = new Mat(height, width, type, new Scalar(40, 120, 200, 255)))
            {
                Cv2.ImWrite(path, picture);
            }
        }

        static Run Art(string[] args, string input, string[] settings = null)
        {
            return Run.Start("067", args, settings ?? FrameTv, input, ArtRoot());
        }

        const string ShowMyPhoto = "appcontrol default mode=fullscreen contentid=MY_F0001 categoryid=MY-C0002\nuntil kpi: 23_artstore FULLSCREEN_IN\n";

        // The app is the frame/ambient feature's: without it the program ends before any window.
        [Fact]
        public void WithoutTheFrameOrAmbientFeatureTheAppQuits()
        {
            var run = Run.Start("067", new[] { "mode=init" }, new[] { "appid=org.tizen.art-app" }, "dump\n");

            Assert.DoesNotContain("ArtSubWindow", run.Out);
            Assert.DoesNotContain("wm_ready", run.Err);
        }

        // image_copied then fullscreen: the copied picture becomes my photo MY_F0001; shown full
        // screen it is composed with its mat, drawn on the picture plane, and the phone is told.
        [Fact]
        public void ACopiedPictureIsShownFullScreenAndThePhoneIsTold()
        {
            var run = Art(new[] { "mode=image_copied" }, "wait 4000\n" + ShowMyPhoto);

            Assert.Contains("kpi: 23_artstore MYPHOTO_COPY EV008 {source=usb;count=1", run.Out);
            Assert.Contains("unipicture: render", run.Out);
            Assert.Matches("iot: ambientapp \\{\\s*\"event\": \"image_selected\",\\s*\"content_id\": \"MY_F0001\"", run.Out);
            Assert.Contains("kpi: 23_artstore FULLSCREEN_IN EV001 {content_id=MY_F0001", run.Out);
        }

        // exit, then art boot: the app leaves, and booting into art mode shows the last artwork
        // again (not the default one).
        [Fact]
        public void ArtBootShowsTheLastArtworkAgain()
        {
            var run = Art(new[] { "mode=image_copied" }, "wait 4000\n" + ShowMyPhoto +
                "appcontrol default mode=exit\nwait 2000\nappcontrol default mode=artboot\nuntil kpi: 23_artstore FULLSCREEN_IN\n");

            string boot = run.Out.Substring(run.Out.IndexOf("screen: terminate reason RequestedByAnotherApp"));
            Assert.Contains("unipicture: render", boot);
            Assert.Contains("kpi: 23_artstore FULLSCREEN_IN EV001 {content_id=MY_F0001", boot);
        }

        // A grid deep link opens the collection's grid with its artworks.
        [Fact]
        public void AGridDeepLinkOpensTheCollection()
        {
            var run = Art(new[] { "mode=image_copied" }, "wait 4000\n" +
                "appcontrol default deeplink={\\\"mode\\\":\\\"deeplink\\\",\\\"command\\\":\\\"grid\\\",\\\"content_type\\\":\\\"C_MYPHOTOS\\\",\\\"id\\\":\\\"MY-C0002\\\"}\nwait 3000\ndump\n");

            Assert.Contains("TextBox \"GridView_Title\"", run.Out);
            Assert.Contains("text=\"My Photos\"", run.Out);
            Assert.Matches("ArtGridItemView \"GridItem_\\(0\\)\"[\\s\\S]*image=\"[^\"]*/small_MY_F0001.jpg\"", run.Out);
        }

        // launch_app with a category opens that category's grid.
        [Fact]
        public void LaunchAppWithACategoryOpensItsGrid()
        {
            var run = Art(new[] { "mode=launch_app", "type=CategoryType", "data=MY-C0002" }, "wait 4000\ndump\n");

            Assert.Contains("TextBox \"GridView_Title\"", run.Out);
            Assert.Contains("text=\"My Photos\"", run.Out);
        }

        // membership opens the store's membership page for a TV that is not a member.
        [Fact]
        public void MembershipOpensTheStorePageForANonMember()
        {
            var run = Art(new[] { "mode=membership" }, "wait 4000\ndump\n");

            Assert.Contains("text=\"Membership\"", run.Out);
            Assert.Contains("CouponCard", run.Out);
        }

        // Voice control: asked by the voice assistant, actions answer with JSON; closing art mode
        // asks the app to exit.
        [Fact]
        public void VoiceActionsAnswerWithJson()
        {
            var settings = new System.Collections.Generic.List<string>(FrameTv) { "caller=org.tizen.voice-client" };
            var run = Art(new[] { "mode=init" }, "wait 4000\nmessage bixby action=tvAmbient.IsSupportsAmbientMode\nuntil bixby: tvAmbient.IsSupportsAmbientMode\nmessage bixby action=tvLauncher.Close\nuntil launch: org.tizen.art-app\n", settings.ToArray());

            Assert.Matches("bixby: tvAmbient.IsSupportsAmbientMode \\[\\{\\s*\"result_code\": \"SUCCESS\"", run.Out);
            Assert.Contains("bixby: tvLauncher.Close [{\"result_code\":\"SUCCESS\"}]", run.Out);
            Assert.Contains("launch: org.tizen.art-app http://tizen.org/appcontrol/operation/default mode=exit", run.Out);
        }

        // clone: a backup request copies the DB and the photos to the hotel cloning folder; any
        // other folder is refused.
        [Fact]
        public void CloneBacksUpOnlyToTheHotelCloningFolder()
        {
            const string backup = "/opt/usr/apps/org.tizen.ephotel-cloning/data/Clone/art-app/backup.db";
            if (File.Exists(backup))
            {
                File.Delete(backup);
            }
            var run = Art(new[] { "mode=init" }, "wait 4000\n" +
                "appcontrol default mode=clone externalRequest=request_clone_backup path=/tmp/elsewhere/\nuntil SEND k:response_clone v:failed\n" +
                "appcontrol default mode=clone externalRequest=request_clone_backup path=/opt/usr/apps/org.tizen.ephotel-cloning/data/Clone/art-app/\nuntil SEND k:response_clone v:success\n");

            Assert.Contains("SEND k:response_clone v:failed", run.Err);
            Assert.Contains("SEND k:response_clone v:success", run.Err);
            Assert.True(File.Exists(backup));
        }

        /// <summary>A run started by image_copied on the frame TV with more settings.</summary>
        static Run ArtWith(string input, string root = null, params string[] more)
        {
            var settings = new System.Collections.Generic.List<string>(FrameTv);
            settings.AddRange(more);
            return Run.Start("067", new[] { "mode=image_copied" }, settings.ToArray(), "wait 4000\n" + input, root ?? ArtRoot());
        }

        // instanton (standby wake-up): welcome mode is ended and the last artwork is shown again.
        [Fact]
        public void InstantOnShowsTheLastArtworkAgain()
        {
            var run = ArtWith(ShowMyPhoto + "appcontrol default mode=exit\nwait 2000\nappcontrol default mode=instanton\nuntil kpi: 23_artstore FULLSCREEN_IN\n");

            string wake = run.Out.Substring(run.Out.IndexOf("screen: terminate reason RequestedByAnotherApp"));
            Assert.Contains("launch: org.tizen.welcome-mode http://tizen.org/appcontrol/operation/default mode=terminate", wake);
            Assert.Contains("unipicture: render", wake);
            Assert.Contains("kpi: 23_artstore FULLSCREEN_IN EV001 {content_id=MY_F0001", wake);
        }

        // Voice: a setting action changes the screen's brightness, a mood colour opens the
        // collection the colour table names; both answer with JSON.
        [Fact]
        public void VoiceSettingAndMoodActionsChangeWhatIsShown()
        {
            string root = ArtRoot();
            File.WriteAllText(Path.Combine(root, "res/colortable.txt"), "red, Free\n");
            var run = ArtWith(ShowMyPhoto + "message bixby action=tvSettings.BrightnessUp\nuntil bixby: tvSettings.BrightnessUp\n" +
                "message bixby action=tvMoodExpression.SetColor moodColor=red\nwait 2000\ndump\n", root, "caller=org.tizen.voice-client");

            Assert.Contains("screen: picture setting Brightness=1 (Frame)", run.Out);
            Assert.Contains("bixby: tvSettings.BrightnessUp [{\"result_code\":\"SUCCESS\"}]", run.Out);
            Assert.Contains("bixby: tvMoodExpression.SetColor [{\"result_code\":\"SUCCESS\"}]", run.Out);
            Assert.Matches("TextBox \"GridView_Title\"[^\n]*\n\\s*TextLabel \"\" text=\"Free\"", run.Out);
        }

        // Voice: on a photo (not ambient content) resetting the photos and a random mood colour
        // still answer: not ambient mode, and unsupported.
        [Fact]
        public void VoiceResetAndRandomColourAnswerOnAPhoto()
        {
            var run = ArtWith(ShowMyPhoto + "message bixby action=tvAmbient.DeleteAllMyAmbientPhoto\nuntil bixby: tvAmbient.DeleteAllMyAmbientPhoto\n" +
                "message bixby action=tvMoodExpression.SetColorRandom\nuntil bixby: tvMoodExpression.SetColorRandom\n", null, "caller=org.tizen.voice-client");

            Assert.Matches("bixby: tvAmbient.DeleteAllMyAmbientPhoto \\[\\{\\s*\"result_code\": \"NOT_AMBIENT_MODE\"", run.Out);
            Assert.Matches("bixby: tvMoodExpression.SetColorRandom \\[\\{\\s*\"result_code\": \"EXCEPTION\"", run.Out);
        }

        // Remote keys: Return on the grid's tile shows it, Return there opens its quick info,
        // Down + Return opens mat and filter, Right + Return picks the shadow box mat.
        [Fact]
        public void RemoteKeysDriveGridQuickInfoAndMatSettings()
        {
            var run = ArtWith("appcontrol default deeplink={\\\"mode\\\":\\\"deeplink\\\",\\\"command\\\":\\\"grid\\\",\\\"content_type\\\":\\\"C_MYPHOTOS\\\",\\\"id\\\":\\\"MY-C0002\\\"}\nwait 3000\n" +
                "key Return\nwait 3000\nkey Return\nwait 2000\nkey Down\nwait 300\nkey Return\nwait 3000\nkey Right\nwait 500\nkey Return\nwait 2000\n");

            Assert.Contains("kpi: 23_artstore FULLSCREEN_IN EV001 {content_id=MY_F0001", run.Out);
            Assert.Contains("btn_action=MattePhotoFilter}", run.Out);
            Assert.Matches("\"event\": \"matte_changed\",\\s*\"content_id\": \"MY_F0001\",\\s*\"matte_id\": \"shadowbox_polar\"", run.Out);
        }

        // Mat and filter on a landscape panel: its preview frame is landscape, wider than tall.
        [Fact]
        public void MatAndFilterPreviewIsLandscapeOnALandscapePanel()
        {
            var run = ArtWith("appcontrol default deeplink={\\\"mode\\\":\\\"deeplink\\\",\\\"command\\\":\\\"grid\\\",\\\"content_type\\\":\\\"C_MYPHOTOS\\\",\\\"id\\\":\\\"MY-C0002\\\"}\nwait 3000\n" +
                "key Return\nwait 3000\nkey Return\nwait 2000\nkey Down\nwait 300\nkey Return\nwait 3000\ndump\n");

            var preview = Regex.Match(run.Out, "Layout \"1-2-1-1\"[^\n]* size=([\\d.]+)x([\\d.]+)");
            Assert.True(double.Parse(preview.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) > double.Parse(preview.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture), preview.Value);
        }

        // image: a local picture is shown full screen on a signed-in TV; signed out, the frame TV
        // shows only its detail page with a sign-in button.
        [Fact]
        public void ALocalPictureIsShownOnlyWhenSignedIn()
        {
            string Show(string root) => "appcontrol default mode=image imagepath=" + Path.Combine(root, "local.jpg") + " matteid=none\nwait 4000\ndump\n";
            string signedIn = ArtRoot(), signedOut = ArtRoot();
            Picture(Path.Combine(signedIn, "local.jpg"), 1920, 1080, MatType.CV_8UC3);
            Picture(Path.Combine(signedOut, "local.jpg"), 1920, 1080, MatType.CV_8UC3);

            var shown = ArtWith(Show(signedIn), signedIn, "sso.login=1");
            var refused = ArtWith(Show(signedOut), signedOut);

            Assert.Contains("unipicture: render", shown.Out);
            Assert.Contains("kpi: 23_artstore FULLSCREEN_IN EV001 {content_id=" + Path.Combine(signedIn, "local.jpg"), shown.Out);
            Assert.DoesNotContain("FULLSCREEN_IN", refused.Out);
            Assert.Contains("DetailViewBasicButton \"ArtDetailViewBasicButton_COM_TV_SID_SIGN_IN\"", refused.Out);
        }

        // A launch whose deep link is not JSON opens on the unexpected-error popup.
        [Fact]
        public void ADeepLinkThatIsNotJsonShowsTheErrorPopup()
        {
            var run = Art(new[] { "deeplink=notjson" }, "wait 4000\ndump\n");

            Assert.Contains("RootLayout \"ArtPopupLayout\"", run.Out);
            Assert.Contains("text=\"PJT_SID_MIX_UNEXPECTED_PROBLEM_OCCURRED_KR_MP\"", run.Out);
        }
    }

    [CollectionDefinition("ArtApp", DisableParallelization = true)]
    public class ArtAppCollection
    {
    }
}
