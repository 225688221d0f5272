using System;
using System.IO;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Picture calibration with a phone: EzcalApp (032) and SPDeviceManager (175) over
    /// the SmartView channel (043). The phone's side is played through the MSF server stand-in
    /// (`message msf ...`); what the TV answers prints as `msf: ...`, picture settings as `avoc: ...`.
    /// </summary>
    public class EzcalTests
    {
        const string Connect = "message msf connect=phone1\nuntil Client is connected.\n";
        const string Reply = "msf: com.quavilor.tv.ezcalapp /sec/tv/appdata/ezcalapp to=broadcast ";
        const string SdmReply = "msf: com.quavilor.tv.sdm /sec/tv/appdata/sdm to=broadcast ";
        /// <summary>The apps' own ids: their data folders are /opt/data/&lt;appid&gt;.</summary>
        const string EzcalApp = "appid=com.quavilor.tv.ezcalapp", SdmApp = "appid=com.quavilor.tv.sdm";

        /// <summary>A phone command to 032 on its channel, then its answer; value is a JSON value written with single quotes.</summary>
        static string Ezcal(string param, string value) =>
            "message msf event=/sec/tv/appdata/ezcalapp \"data={'Mobile':{'param':'" + param + "','value':" + value + "}}\"\nuntil " + Reply + "{\"TV\":{\"param\":\"" + param + "\"\n";

        static string Sdm(string cmd, string arg1, string arg2 = null) =>
            "message msf event=/sec/tv/appdata/sdm \"data={'cmd':'" + cmd + "','arg1':'" + arg1 + "'" + (arg2 == null ? "" : ",'arg2':'" + arg2 + "'") + "}\"\nuntil " + SdmReply + "{\"cmd\":\"" + cmd + "\"\n";

        /// <summary>
        /// A basic calibration: the guide and the pattern show, the camera readings and matrix are
        /// taken, white balance, gamma and backlight are written, a check step is scored into the
        /// report, and every command is answered; an unknown command is answered as not supported.
        /// </summary>
        [Fact]
        public void GuidedCalibrationWritesThePictureAndTheReport()
        {
            string report = "/opt/data/com.quavilor.tv.ezcalapp/report/report_basic";
            if (File.Exists(report))
            {
                File.Delete(report);
            }
            var run = Run.Start("032", new string[0], new[] { EzcalApp, "tv.sourcestate=1" },
                Connect +
                Ezcal("showGuideView", "'basic'") +
                Ezcal("setCalibrationMode", "'basic'") +
                Ezcal("showMGAPattern", "'WHITE,100'") +
                Ezcal("cameracal", "'200,10,5/10,200,10/5,10,200/220,230,210/50,52,48'") +
                Ezcal("setmatrix", "'0.4,0.35,0.18,0.21,0.72,0.07,0.02,0.12,0.95/3.2,-1.5,-0.5,-0.97,1.88,0.04,0.06,-0.2,1.06/1,1,1/1,1,1'") +
                Ezcal("set2pwb", "'1024,1000,980,0,2,-1'") +
                Ezcal("set20pwb", "'3,-2,1/50/1'") +
                Ezcal("setGammaType", "'2.2'") +
                Ezcal("setbacklight", "'45'") +
                Ezcal("checktargetinfo", "'100,0,1,0,2.2,1.5/0.3127,0.329,150/0.3127,0.329,150/10,12,8,0,0,0/-50,50'") +
                Ezcal("finishCalibration", "'done'") +
                Ezcal("foo", "''"));

            Assert.Contains(Reply + "{\"TV\":{\"param\":\"showGuideView\",\"value\":\"basic\"}}", run.Out);
            Assert.Contains("avoc: avoc_set_master_value 201 4 100 0", run.Out);
            Assert.Contains(Reply + "{\"TV\":{\"param\":\"cameracal\"", run.Out);
            Assert.Contains(Reply + "{\"TV\":{\"param\":\"setmatrix\"", run.Out);
            Assert.Contains("avoc: avoc_set_white_balance 0 gain 1024 1000 980 offset 0 2 -1", run.Out);
            Assert.Contains("avoc: avoc_set_20p_white_balance_by_interval 0 10 0 3 1", run.Out);
            Assert.Contains("avoc: avoc_set_gamma_config 4 1", run.Out);
            Assert.Contains("avoc: avoc_set_backlight 0 45 1", run.Out);
            Assert.Contains("\\\"isComplete\\\":true", run.Out);
            Assert.Contains(Reply + "{\"TV\":{\"param\":\"finishCalibration\",\"value\":\"done\"}}", run.Out);
            Assert.Contains(Reply + "{\"TV\":{\"param\":\"Mobile\",\"value\":\"NotSupportedCmd_foo\"}}", run.Out);
            string text = File.ReadAllText(report);
            Assert.Contains("Mode: basic", text);
            Assert.Contains("[IRE: 100][retry: 0]", text);
        }

        /// <summary>A target luminance below the search range's minimum turns the backlight to 0 and reports that minimum.</summary>
        [Fact]
        public void ATargetBelowTheRangeReportsTheMinimumLuminance()
        {
            var run = Run.Start("032", new string[0], new[] { EzcalApp },
                Connect +
                // target 50, minimum 100, maximum 400, current 200
                Ezcal("startFindLuminance", "'50,100,400,200'") + "until " + Reply + "{\"TV\":{\"param\":\"reportBestLuminance\"\n");

            Assert.Contains("avoc: avoc_set_backlight 0 0 1", run.Out);
            Assert.Contains(Reply + "{\"TV\":{\"param\":\"reportBestLuminance\",\"value\":\"{\\\"luminance\\\":100.0,\\\"backlight\\\":0,", run.Out);
        }

        /// <summary>The set's information is answered, and the picture stored (backlight 30) comes back after a change.</summary>
        [Fact]
        public void PictureInfoIsStoredAndRecovered()
        {
            var run = Run.Start("032", new string[0], new[] { EzcalApp, "tv.sourcestate=1", "com.quavilor/featureconf/product.osd_resolution_width=1920" },
                Connect +
                Ezcal("getsysteminfo", "''") +
                Ezcal("getBasicInfo", "''") +
                Ezcal("getFmsInfo", "''") +
                Ezcal("setbacklight", "'30'") +
                // The stored picture is written to the app's folder after the answer.
                Ezcal("storePictureInfo", "''") + "until END  : WriteAllText checkTime\n" +
                Ezcal("setbacklight", "'50'") +
                Ezcal("recoverPictureInfo", "''"));

            string output = run.Out.Replace("\r", "");
            Assert.Contains(Reply + "{\"TV\":{\"param\":\"getsysteminfo\"", output);
            Assert.Contains("\\\"rgbGainMax\\\":50", output);
            Assert.Contains("\\\"osdWidth\\\":1920", output);
            int changed = output.IndexOf("avoc: avoc_set_backlight 0 50 1");
            int restored = output.IndexOf("avoc: avoc_set_backlight 0 30 1", changed + 1);
            int answered = output.IndexOf(Reply + "{\"TV\":{\"param\":\"recoverPictureInfo\"");
            Assert.True(changed > 0 && restored > changed && answered > restored, output);
        }

        /// <summary>On a signage display (LFD) the medical, DICOM, user and TDDG settings from the phone are applied and answered.</summary>
        [Fact]
        public void ProfessionalModesAreApplied()
        {
            var run = Run.Start("032", new string[0], new[] { EzcalApp, "com.quavilor/featureconf/product.product_type=4" },
                Connect +
                Ezcal("setDicomMode", "'1'") +
                Ezcal("setMedicalData", "{'version':'1.0','DetailInfo':[{'index':0,'Backlight':35,'ColorTone':{'target':{'x':0.31,'y':0.33}}}]}") +
                Ezcal("setUserSetting", "{'SDR':[{'key':'Gamma','value':'2.4'}]}") +
                Ezcal("setTDDG", "'tddg_on/tddg_level_3'"));

            Assert.Contains("avoc: avoc_set_dicom_mode 1 1", run.Out);
            Assert.Contains("avoc: avoc_set_backlight 0 35 1", run.Out);
            Assert.Contains(Reply + "{\"TV\":{\"param\":\"setMedicalData\",\"value\":\"0.31,0.33,150.0\"}}", run.Out);
            Assert.Contains(Reply + "{\"TV\":{\"param\":\"setUserSetting\",\"value\":\"\"}}", run.Out);
            Assert.Contains("setting: memory/ezcal/setTDDG=tddg_level_3", run.Out);
        }

        /// <summary>Extra data of an app control are debug commands: a backlight, a pattern, then everything hidden.</summary>
        [Fact]
        public void DebugCommandsComeAsAppControlExtras()
        {
            var run = Run.Start("032", new string[0], new[] { EzcalApp },
                "appcontrol default setbacklight=40\nuntil avoc: avoc_set_backlight\nappcontrol default mgapattern=4_50\nuntil avoc: avoc_set_master_value 201\n" +
                "appcontrol default hideAll=1\nuntil " + Reply + "{\"TV\":{\"param\":\"hideAll\"\n");

            Assert.Contains("avoc: avoc_set_backlight 0 40 1", run.Out);
            Assert.Contains("avoc: avoc_set_master_value 201 4 50 0", run.Out);
            Assert.Contains(Reply + "{\"TV\":{\"param\":\"hideAll\",\"value\":\"\"}}", run.Out);
        }

        /// <summary>An emergency broadcast warning while the app runs ends it: the phone is told to exit, the run ends before its input does.</summary>
        [Fact]
        public void EmergencyWarningExitsTheApp()
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            var run = Run.Start("032", new string[0], new[] { EzcalApp }, Connect + "setting memory/ewbs-app/input_window_id=1\nwait 30000\n");

            Assert.Contains(Reply + "{\"TV\":{\"param\":\"requestExit\",\"value\":\"\"}}", run.Out);
            Assert.Contains("IsEWBSWarning is true. Exit app", run.Err);
            Assert.True(watch.ElapsedMilliseconds < 30000, "the app did not exit");
        }

        /// <summary>175: the phone's commands show the guide, drive the panel's test patterns and hide the guide again.</summary>
        [Fact]
        public void PanelServiceFollowsThePhone()
        {
            var run = Run.Start("175", new string[0], new[] { SdmApp },
                Connect +
                Sdm("showGuideView", "on") + "dump\n" +
                Sdm("showTconPattern", "RED", "128") +
                Sdm("showDotPattern", "on") +
                Sdm("showGuideView", "off"));

            Assert.Contains(SdmReply + "{\"id\":\"notify.sdm.status\",\"response\":{\"status\":\"ready\"}}", run.Out);
            Assert.Contains("View \"GuideView\"", run.Out);
            Assert.Contains("panel: show_tcon_color_pattern 0 128", run.Out);
            Assert.Contains(SdmReply + "{\"cmd\":\"showTconPattern\",\"arg1\":\"0\",\"arg2\":\"RED\",\"arg3\":\"128\"}", run.Out);
            Assert.Contains("panel: show_tcon_dot_pattern 1", run.Out);
            Assert.Contains(SdmReply + "{\"cmd\":\"showGuideView\",\"arg1\":\"off\"", run.Out);
        }

        /// <summary>
        /// 175: the phone's demura data comes in parts (a 1024-character header
        /// *22DEMURA/part/total size/part size/, then the bytes in base64), each answered and put
        /// together in the app's data folder; then the joined file is written to the panel.
        /// </summary>
        [Fact]
        public void DemuraPartsAreJoinedAndWrittenToThePanel()
        {
            static string Part(int part, string bytes) =>
                "message msf event=/sec/tv/appdata/sdm \"data=" + ("*22DEMURA/" + part + "/6/4/").PadRight(1024, '/') + Convert.ToBase64String(Encoding.ASCII.GetBytes(bytes)) + "\"\n" +
                "until " + SdmReply + "{\"cmd\":\"demuraUpdate\",\"arg1\":\"" + (part + 1) + "\"\n";
            var run = Run.Start("175", new string[0], new[] { SdmApp }, Connect + Part(0, "ABCD") + Part(1, "EF") + Sdm("writeDemuraLUT", ""));

            Assert.Contains("Finish!!! write Demura Data", run.Err);
            Assert.Equal("ABCDEF", File.ReadAllText("/opt/data/com.quavilor.tv.sdm/Data.bin"));
            Assert.Contains("panel: write_tcon_demura_data /opt/data/com.quavilor.tv.sdm/Data.bin", run.Out);
            Assert.Contains(SdmReply + "{\"cmd\":\"writeDemuraLUT\",\"arg1\":\"0\"", run.Out);
        }
    }
}
