using Xunit;

namespace Tests
{
    public class SoundWallTests
    {
        const string Port = "message GLRingEqualizerMsgPort ";
        const string ToHmp = "message: com.quavilor.tv.voiceassistant-music/com.quavilor.tv.voiceassistant-music_inPort MusicFlex=";

        /// <summary>The app tells the player it listens, then draws the bands, sound class, speakers and track changes the player sends.</summary>
        [Fact]
        public void AnnouncesListeningAndDrawsWhatThePlayerSends()
        {
            var run = Run.Start("154", new string[0], null,
                Port + "msg=update_bands_info band_num:i32=4 band_data:f32=0.5,0.25,0.125,1\nuntil visualiser: bands\n" +
                Port + "msg=soundclass genre:i32=3\nuntil visualiser: soundclass\n" +
                Port + "msg=3dsound spkconfg:i32=6\nuntil visualiser: speaker\n" +
                Port + "msg=track_change\nuntil visualiser: track change\n");

            Assert.StartsWith("message: org.tizen.bmplayer/BmPlayer_inPort SoundWallApp=Listening", run.Out);
            Assert.Contains("visualiser: bands 4 0.5 0.25 0.125 1\nvisualiser: soundclass 3\nvisualiser: speaker 6\nvisualiser: track change\n", run.Out.Replace("\r", ""));
        }

        /// <summary>A soundclass message without a genre carries beats: an int level, then the float value after it (here 1 and 2.0).</summary>
        [Fact]
        public void DrawsTheBeatLevelAndValueThePlayerSends()
        {
            var run = Run.Start("154", new string[0], null,
                Port + "msg=soundclass beats:hex=0100000000000040\nuntil visualiser: beats\n");

            Assert.Contains("visualiser: beats 1 2\n", run.Out.Replace("\r", ""));
        }

        /// <summary>Resume sends Active, pause Pause, and launchstyle=exit ends the app and sends TerminatedByHMP.</summary>
        [Fact]
        public void ReportsActivePauseAndTerminatedByHMPOnLaunchstyleExit()
        {
            var run = Run.Start("154", new string[0], null, "appcontrol default launchstyle=exit\ndump\n");

            Assert.Contains(ToHmp + "Active\n" + ToHmp + "Pause\n" + ToHmp + "TerminatedByHMP\n", run.Out.Replace("\r", ""));
            Assert.DoesNotContain("Window size=", run.Out);
        }

        /// <summary>bmplayer=deinit ends the app without reporting the pause, and sends TerminatedByBMP.</summary>
        [Fact]
        public void DeinitFromThePlayerExitsWithoutPause()
        {
            var run = Run.Start("154", new string[0], null, "appcontrol default bmplayer=deinit\ndump\n");

            Assert.Contains(ToHmp + "TerminatedByBMP", run.Out);
            Assert.DoesNotContain(ToHmp + "Pause", run.Out);
            Assert.DoesNotContain("Window size=", run.Out);
        }

        /// <summary>While the home UI shows (memory/volt/firstscreen_state=1) nothing is drawn; once it hides, the held bands are drawn.</summary>
        [Fact]
        public void TheHomeUIPausesRendering()
        {
            var run = Run.Start("154", new string[0], null,
                "setting memory/volt/firstscreen_state=1\n" +
                Port + "msg=update_bands_info band_num:i32=2 band_data:f32=0.75,0.5\nwait 200\ndump\n" +
                "setting memory/volt/firstscreen_state=0\nuntil visualiser: bands\n");

            int shown = run.Out.IndexOf("Window size=");
            int drawn = run.Out.IndexOf("visualiser: bands 2 0.75 0.5");
            Assert.True(shown > 0 && drawn > shown, run.Out);
        }
    }
}
