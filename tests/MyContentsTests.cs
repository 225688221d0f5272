/*
 * Runs the media-browsing app 099 through end-to-end scenarios. Each test gets a fresh root from
 * Run.NewRoot, starts the app with Run.Start and searches the captured output for the lines it
 * prints. Run.Start takes launch arguments, settings lines and a script of wait, key, until, dump
 * and other commands. Media builds the drive folders and the settings, Browse builds the arguments
 * for browsing a drive, and Keys turns a list of keys into a script. No test reads another test's
 * files or state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// MyContents (099) on SAF (039, 109). Each test runs the app through the launcher on a
    /// USB stand-in folder of media files made here (`usb.<n>.mount=`).
    /// </summary>
    public class MyContentsTests
    {
        /// <summary>A run root with usb/ (movie, photo, record, song) and an empty usb2/; the settings name both drives.</summary>
        static (string root, string usb, string[] settings) Media(string caller, string photo = "photo.png")
        {
            // The drive folders and every file made below live under the root that Run.NewRoot
            // returns.
            string root = Run.NewRoot();
            string usb = Path.Combine(root, "usb");
            Directory.CreateDirectory(usb);
            // usb2 starts empty, so any file found there after the send test can only have been
            // copied in.
            Directory.CreateDirectory(Path.Combine(root, "usb2"));
            // A PNG header of 640x360: the content service reads a picture's size from it.
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 2, 0x80, 0, 0, 1, 0x68, 8, 2, 0, 0, 0, 0, 0, 0, 0 });
            // The photo's name is a parameter so that a caller can make it unique, as the art test
            // does.
            File.WriteAllBytes(Path.Combine(usb, photo), png.ToArray());
            foreach (var name in new[] { "movie.mp4", "record.srf", "song.mp3" })
            {
                // These three files hold 200 zero bytes each; the tests only check their names and
                // where they end up.
                File.WriteAllBytes(Path.Combine(usb, name), new byte[200]);
            }
            // usb.0 is the drive being browsed. usb.1, named BackupUSB, is the drive the send test
            // copies to and the voice test switches to.
            var settings = new[]
            {
                "appid=com.quavilor.tv.mycontents", "caller=" + caller,
                "usb.0.mount=" + usb, "usb.0.name=MyUSB", "usb.1.mount=" + Path.Combine(root, "usb2"), "usb.1.name=BackupUSB",
                "com.quavilor/featureconf/pvr.pvr_support=true", "com.quavilor/featureconf/frame_tv=true",
                "systeminfo.65536=true", // COPY_TO_TV_SUPPORT_FOR_CHINA: the Send to USB drive option
            };
            // Every caller also passes root as the last argument of Run.Start.
            return (root, usb, settings);
        }

        /// <summary>
        /// device_path points at the drive folder whose files the tests expect to see. called_app
        /// defaults to the USB launcher's id, and the art test overrides it.
        /// </summary>
        static string[] Browse(string usb, string calledApp = "org.tizen.usb-launcher-tv") =>
            new[] { "launch_type=mycontents", "device_type=USB", "device_name=MyUSB", "device_path=" + usb, "called_app=" + calledApp };

        /// <summary>Waits for the first page, then presses the keys (a number is a wait in ms, "until ..." waits for what is printed).</summary>
        static string Keys(int firstWait, params string[] keys)
        {
            // The first wait gives the app time to show its first page before any key is pressed.
            var input = new StringBuilder("wait " + firstWait + "\n");
            foreach (var k in keys)
            {
                // The checks run in order: a leading digit means a wait, "until ..." is passed
                // through, and anything else becomes a key press followed by a 400 ms wait. For
                // example, Keys(3000, "Right", "1000", "until x") gives "wait 3000, key Right,
                // wait 400, wait 1000, until x, quit", one command per line. An empty string would
                // throw on k[0], so every key needs at least one character.
                input.Append(char.IsDigit(k[0]) ? "wait " + k + "\n" : k.StartsWith("until ") ? k + "\n" : "key " + k + "\nwait 400\n");
            }
            // quit always ends the script, so the run stops after the last command.
            return input.Append("quit\n").ToString();
        }

        [Fact]
        public void BrowsingAUsbDriveLaunchesThePhotoPlayerOnTheChosenPhoto()
        {
            var (root, usb, settings) = Media("org.tizen.usb-launcher-tv");

            // The final until line waits for the launch line itself instead of a fixed delay
            // before quitting.
            var run = Run.Start("099", Browse(usb), settings, Keys(3000, "Right", "Return", "until launch: org.tizen.mycontent-photo-player-tv"), root);

            // The expected line pins the target app, the source type and the chosen file name all
            // at once.
            Assert.Contains("launch: org.tizen.mycontent-photo-player-tv http://tizen.org/appcontrol/operation/default app_id=mycontents source_type=SOURCE_MSC file_name=photo.png", run.Out);
        }

        [Fact]
        public void ADlnaServersVideoShowsItsTileAndPlaysInTheVideoPlayer()
        {
            string root = Run.NewRoot();
            string server = Path.Combine(root, "dlna");
            Directory.CreateDirectory(server);
            File.WriteAllBytes(Path.Combine(server, "movie.mp4"), new byte[200]);
            var settings = new[] { "appid=com.quavilor.tv.mycontents", "dlna.0.id=dlna0", "dlna.0.name=MyServer", "dlna.0.path=" + server };

            // This test builds its own root and has no USB drive. The dump before Return prints
            // the widget tree that the tile check below searches.
            var run = Run.Start("099", new[] { "launch_type=mycontents", "device_type=DLNA", "device_name=MyServer", "device_id=dlna0" }, settings,
                "wait 4000\ndump\nkey Return\nwait 1500\nquit\n", root);

            Assert.Contains("TextLabel \"\" text=\"movie.mp4\"", run.Out);
            Assert.Contains("launch: org.tizen.mycontent-video-player-tv http://tizen.org/appcontrol/operation/default app_id=mycontents source_type=SOURCE_DLNA", run.Out);
            // file_name is checked on its own, so other arguments may sit between source_type and
            // it.
            Assert.Contains("file_name=movie.mp4", run.Out);
        }

        [Fact]
        public void SendToUsbFromTheOptionsMenuPutsTheSelectedFileOnTheOtherDrive()
        {
            var (root, usb, settings) = Media("org.tizen.usb-launcher-tv");

            // Options > Send to USB drive, select the first item (movie.mp4), Send, the first other drive.
            var run = Run.Start("099", Browse(usb), settings,
                Keys(3000, "Down", "Down", "Down", "Return", "Down", "Down", "Return", "1000", "Return", "Down", "Right", "Return", "1000", "Return", "1500"), root);

            // run.Out is the failure message, so a failed send shows the app's output.
            Assert.True(File.Exists(Path.Combine(root, "usb2", "movie.mp4")), run.Out);
            // The photo is still on the source drive, so the send leaves the original files in
            // place.
            Assert.True(File.Exists(Path.Combine(usb, "photo.png")));
        }

        [Fact]
        public void TheArtAppLaunchSendsTheChosenPhotoToArtMode()
        {
            // The target folder lies outside the run root and outlives the run, so each run uses a
            // new random name and never meets a file from an earlier run.
            string photo = "art-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".png";
            var (root, usb, settings) = Media("org.tizen.art-app", photo);
            // The folder the code names for the art app's photos.
            string sent = Path.Combine("/home/owner/apps_rw/org.tizen.art-app/shared/trusted/data/my_photo", photo);
            // The finally block removes the sent photo even when an assertion fails.
            try
            {
                // The edit view opens at once on the photos; with one photo the focus starts on Cancel.
                var run = Run.Start("099", Browse(usb, "org.tizen.art-app"), settings, Keys(4000, "Up", "Return", "Down", "Right", "Return", "until launch: org.tizen.art-app"), root);

                Assert.Contains("launch: org.tizen.art-app http://tizen.org/appcontrol/operation/default mode=image_copied", run.Out);
                Assert.True(File.Exists(sent));
            }
            finally
            {
                // File.Delete does not throw when the file is missing, so cleanup also works when
                // nothing was sent.
                File.Delete(sent);
            }
        }

        [Fact]
        public void TheMusicPlayerPlaysTheGivenSongAndAVControlStopsIt()
        {
            var (root, usb, settings) = Media("org.tizen.AVControl");
            string song = Path.Combine(usb, "song.mp3");

            // The script sends a stop command only after playback has started, then waits for the
            // stop line before quitting.
            var run = Run.Start("099", new[] { "launch_type=music_player", "called_app=org.tizen.avcontrol-app", "device_type=USB", "device_path=" + usb, "music_url=" + song, "music_title=Song" },
                settings, "until player: start\nappcontrol player_control_command=stop\nuntil mediacontrol: stop\nquit\n", root);

            Assert.Contains("mediacontrol: metadata title=Song", run.Out);
            Assert.Contains("player: start " + song, run.Out);
            // Carriage returns are removed so that the \n in the expected text matches either line
            // ending. The Stopped state line must come just before the stop line.
            Assert.Contains("mediacontrol: state Stopped 0\nmediacontrol: stop\n", run.Out.Replace("\r", ""));
        }

        [Fact]
        public void NextOnTheLastSongShowsTheLastFileToastEachTime()
        {
            var (root, usb, settings) = Media("org.tizen.usb-launcher-tv");
            string song = Path.Combine(usb, "song.mp3");

            // The first toast hides itself after 3 s; the second Next must show it again.
            var run = Run.Start("099", new[] { "launch_type=music_player", "called_app=org.tizen.usb-launcher-tv", "device_type=USB", "device_path=" + usb, "music_url=" + song },
                settings, "until player: start\nwait 1000\nkey XF86NextChapter\nwait 3500\nkey XF86NextChapter\nwait 500\ndump\nquit\n", root);

            // The dump comes 4 s after the first press, which is past the first toast's 3 s, so
            // the label seen here comes from the second press.
            Assert.Contains("TextLabel \"\" text=\"TV_SID_THIS_LAST_FILE\"", run.Out);
        }

        [Fact]
        public void MusicPushedOverDlnaPlaysAndReportsToTheRenderer()
        {
            var (root, usb, settings) = Media("org.tizen.usb-launcher-tv");
            string song = Path.Combine(usb, "song.mp3");

            var run = Run.Start("099", new[] { "app_id=dmr", "device_type=DLNA", "uri=" + song, "title=Track", "playerInstanceId=7", "called_app=dmr_service_app" },
                settings, "until player: start\nquit\n", root);

            // Contains checks only that the attach, start and detach lines are present, not their
            // order.
            Assert.Contains("mediacontrol: command dmrAttachPlayer -> dmr_service_app dmrPlayerId=7", run.Out);
            Assert.Contains("player: start " + song, run.Out);
            Assert.Contains("mediacontrol: command dmrDetachPlayer -> dmr_service_app dmrPlayerId=7", run.Out);
        }

        [Fact]
        public void BackFromTheDlnaMusicPlayerTurnsThePictureBackOn()
        {
            var (root, usb, settings) = Media("org.tizen.usb-launcher-tv");

            var run = Run.Start("099", new[] { "app_id=dmr", "device_type=DLNA", "uri=" + Path.Combine(usb, "song.mp3"), "playerInstanceId=7", "called_app=dmr_service_app" },
                settings, "until player: start\nwait 1000\nkey XF86Back\nuntil power:\nquit\n", root);

            // The picture-on state, 0, prints under any of its names.
            Assert.Matches("power: (Normal|Zero|NORMAL) 1", run.Out);
        }

        [Fact]
        public void TheBrowserLaunchedAfterDlnaMusicEndedReportsItselfActive()
        {
            var (root, usb, settings) = Media("org.tizen.usb-launcher-tv");

            // Pausing the DLNA music without a browser ends the content; then the browser is launched.
            var run = Run.Start("099", new[] { "app_id=dmr", "device_type=DLNA", "uri=" + Path.Combine(usb, "song.mp3"), "playerInstanceId=7", "called_app=dmr_service_app" },
                settings, "until player: start\nwait 1000\npause\nwait 1000\nappcontrol " + string.Join(" ", Browse(usb)) + "\nwait 500\nresume\nwait 3000\nquit\n", root);

            // The fragment requires active to follow device_name directly in the printed JSON.
            Assert.Contains("\"device_name\":\"MyUSB\",\"active\":\"yes\"", run.Out);
        }

        [Fact]
        public void VoiceSetsRepeatAndChangesToAnotherUsbDrive()
        {
            var (root, usb, settings) = Media("org.tizen.voice-client");
            string song = Path.Combine(usb, "song.mp3");

            // The first until waits for the repeat reply before the drive-change message is sent.
            // The wait and dump then capture the screen after the switch.
            var run = Run.Start("099", new[] { "launch_type=music_player", "called_app=org.tizen.usb-launcher-tv", "device_type=USB", "device_path=" + usb, "music_url=" + song },
                settings, "until player: start\nmessage bixby action=tvMediaControl.SetRepeat mode=one\nuntil bixby: tvMediaControl.SetRepeat\nmessage bixby action=tvControl.ChangeUSB uniqueKey=usb-serial-1\nwait 2500\ndump\nquit\n", root);

            // The repeat mode is written to the stored player info, and shuffle stays false.
            Assert.Contains("setting: db/mycontents/playerInfo={\"shuffleMode\":\"false\",\"repeatMode\":\"one\"}", run.Out);
            Assert.Contains("bixby: tvMediaControl.SetRepeat {\"result_code\":\"SUCCESS\",\"description\":\"SUCCESS MediaControl_TV_28_1_RepeatAsongCurretlyPlaying_Function_AlreadySet_N\"", run.Out);
            Assert.Contains("bixby: tvControl.ChangeUSB {\"result_code\":\"SUCCESS\"}", run.Out);
            // The BackupUSB label shows that the app moved to the usb.1 drive.
            Assert.Contains("TextLabel \"\" text=\"BackupUSB\"", run.Out);
        }

        [Fact]
        public void APreloadStaysHiddenUntilTheRealLaunch()
        {
            var (root, usb, settings) = Media("org.tizen.usb-launcher-tv");
            var args = Browse(usb);

            // preloading=true is put in front of the normal browse arguments. The later appcontrol
            // line resends those arguments without it, as the real launch.
            var run = Run.Start("099", new[] { "preloading=true" }.Concat(args).ToArray(), settings,
                "until MEMORY_MYCONTENTS_PRELOADING=1\ndump\nappcontrol " + string.Join(" ", args) + "\nwait 3000\ndump\nquit\n", root);

            // Carriage returns are removed so that the hidden-window line, which ends in \n,
            // matches.
            string output = run.Out.Replace("\r", "");
            Assert.Contains("setting: systemsettings.MEMORY_MYCONTENTS_PRELOADING=1", output);
            // The first dump, taken while preloading, has to show the full-size window hidden.
            Assert.Contains("Window size=1920x1080 bg=transparent transparent hidden\n", output);
            Assert.Contains("setting: systemsettings.MEMORY_MYCONTENTS_PRELOADING=0", output);
            // After the real launch the preload flag is cleared and the drive's files are listed.
            Assert.Contains("text=\"movie.mp4\"", output);
        }
    }
}
