/*
 * Runs library examples built beside the tests as separate dotnet processes and checks the lines
 * they print. It also starts programs 149 and 155 on inputs made here: a one-shot local HTTP
 * server that serves a recommendation list, and a copied scan log. Example reads standard error on
 * a task while it reads standard output to the end. It then requires a clean exit within two
 * minutes and puts the error text in the failure message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>Each library's example (examples/), and the starts of 149 and 155, run as their README commands run them.</summary>
    public class LibraryExampleTests
    {
        /// <summary>Runs an example built beside the tests, in a process of its own; its standard output and error.</summary>
        static (string Out, string Err) Example(string name, params string[] args)
        {
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, name + ".dll"));
            foreach (var a in args)
            {
                psi.ArgumentList.Add(a);
            }
            using var p = Process.Start(psi);
            // Standard error is read asynchronously while standard output is read to the end.
            // Reading both synchronously, one after the other, could stall if the child fills the
            // error pipe first.
            var err = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit(120000);
            // HasExited is false if the 120 s wait ran out, so a hung example fails here too, not
            // only one with a nonzero exit code.
            Assert.True(p.HasExited && p.ExitCode == 0, name + " failed: " + err.Result);
            return (output, err.Result);
        }

        [Fact]
        public void VAPolicyFailsWithoutADeviceListAndLogsTheListItIsGiven()
        {
            var run = Example("027_VAPolicyExample");
            Assert.Contains("GetVAOOBEPolicy: -1", run.Out);
            Assert.Contains("I/CSAPI_VA_POLICY: VAId:guide", run.Err);
            Assert.Contains("I/CSAPI_VA_POLICY: VALanguage:de", run.Err);
        }

        [Fact]
        public void MagicinfoListsTheAttachedUsbStickAndFindsItsPathById()
        {
            var run = Example("040_MagicinfoExample");
            // The path is the run of non-space characters after "at". If the line is missing, the
            // group is empty and the StartsWith check below fails.
            var path = Regex.Match(run.Out, @"USB: SIGNAGE id usb0 partition 1 at (\S+)").Groups[1].Value;
            Assert.StartsWith(Path.GetTempPath(), path);
            Assert.Contains("GetUSBPathByID(usb0): " + path, run.Out);
        }

        [Fact]
        public void DpmsGoesToPowerSavingWithThePrivilege()
        {
            Assert.Contains("GoToDPMS(1): 0", Example("066_DPMSExample").Out);
        }

        [Fact]
        public void MediaContentFilterKeepsItsCondition()
        {
            Assert.Contains("Filter.GetCondition: None, condition MEDIA_TYPE=1", Example("081_MediaContentExample").Out);
        }

        [Fact]
        public void ExternalSpeakerKeepsModeWooferAndEqualizerAndRefusesAnUnknownLevel()
        {
            var run = Example("082_ExternalSpeakerExample");
            Assert.Contains("GetMode: Cinema", run.Out);
            Assert.Contains("GetWooferLevel: Plus3", run.Out);
            Assert.Contains("SetWooferLevel(3): refused", run.Out);
            Assert.Contains("GetEqualizerLevel: 6,7,8,9,8,7,6", run.Out);
        }

        [Fact]
        public void BroadcastAppUtilReadsBackTheCurrentCategory()
        {
            var run = Example("124_BroadcastAppUtilExample");
            Assert.Contains("GetCurrentCategory before: False", run.Out);
            Assert.Contains("GetCurrentCategory: True, category Favorite", run.Out);
        }

        [Fact]
        public void AudiosyncRunsBetweenStartAndStopOnlyForAKnownPacketType()
        {
            // Lines are trimmed so that carriage returns or padding don't stop whole-line matches
            // in Contains and Equal.
            var lines = Example("186_AudiosyncExample").Out.Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Contains("StartAudiodataReceiving(7): 0", lines);
            Assert.Contains("StartAudiodataReceiving(M_PACKET_TYPE_48): 1", lines);
            // There must be exactly two running lines, in this order: 1 before stop and 0 after
            // it. Any extra running line fails the test.
            Assert.Equal(new[] { "AudiosyncRXisRunning: 1", "AudiosyncRXisRunning: 0" }, lines.Where(l => l.StartsWith("AudiosyncRXisRunning")));
        }

        [Fact]
        public void P2PLegacyRefusesCallsAfterDeInitialize()
        {
            var run = Example("050_P2PLegacyExample");
            Assert.Contains("State: Deactivated", run.Out);
            Assert.Contains("State after DeInitialize: refused, NotSupportedException", run.Out);
        }

        [Fact]
        public void IoTClientFromTheFactoryServesTheHomeModel()
        {
            var run = Example("078_IoTClientExample");
            Assert.Contains("status: Connected, connected: True", run.Out);
            Assert.Contains("place: Home, groups: Living room (2 devices)", run.Out);
            Assert.Contains("lights: Lamp, Bulb", run.Out);
            Assert.Contains("modes: Movie night [Lamp]", run.Out);
            Assert.Contains("FindDevice(dev-none-09): Device ID[dev-none-09] is Invalid.", run.Out);
        }

        [Fact]
        public void GarvoTixClientConnectsReadsTheCloudAndRunsAScene()
        {
            var run = Example("091_GarvoTixClientExample");
            Assert.Contains("ConnectAsync: Connected, signed in: True as user-7", run.Out);
            Assert.Contains("device: dev-2 Plug '' Disconnected types oic.d.smartplug", run.Out);
            Assert.Contains("group: Living room devices dev-1 subgroups Desk(dev-2)", run.Out);
            Assert.Contains("scene result: scene-1 {\"name\":\"Movie time\"}", run.Out);
        }

        [Fact]
        public void EzblendingWarpMovesTheMarksToTheFrameCorners()
        {
            var run = Example("206_EzblendingWarpExample");
            // Single requires exactly one "warped marks:" line. Each (x,y) pair on it becomes a
            // tuple, e.g. (389.4,10.2) gives X 389.4 and Y 10.2.
            var warped = Regex.Matches(run.Out.Split('\n').Single(l => l.StartsWith("warped marks:")), @"\(([\d.]+),([\d.]+)\)")
                .Select(m => (X: double.Parse(m.Groups[1].Value), Y: double.Parse(m.Groups[2].Value))).ToArray();
            // Marks are compared with corners by index, and each coordinate may be off by up to 1.
            // For the second corner, an X of 388.2 passes and 387.9 fails.
            var corners = new[] { (10.0, 10.0), (389.0, 10.0), (10.0, 289.0), (389.0, 289.0) };
            Assert.Equal(4, warped.Length);
            for (int i = 0; i < 4; i++)
            {
                Assert.InRange(warped[i].X, corners[i].Item1 - 1, corners[i].Item1 + 1);
                Assert.InRange(warped[i].Y, corners[i].Item2 - 1, corners[i].Item2 + 1);
            }
        }

        [Fact]
        public void LiveRecommendDownloaderParsesTheServedList()
        {
            // The second item has no virtual_channel or image_height and an empty image_width. Its
            // line therefore shows an empty channel and " x " for the size, as the last assert
            // expects.
            const string List = "{\"rsp\":{\"stat\":\"ok\",\"data\":[" +
                "{\"title\":\"Evening News\",\"start\":\"100\",\"end\":\"200\",\"virtual_channel\":\"7-1\",\"image_width\":640,\"image_height\":360,\"position\":\"1\"}," +
                "{\"title\":\"Late Movie\",\"start\":\"200\",\"end\":\"300\",\"image_width\":\"\",\"position\":\"2\"}]}}";
            // Binding port 0 lets the OS pick a free port. The probe is stopped at once so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Serves exactly one request with the list, whatever its path, then ends. If the
            // listener is closed first, GetContext throws HttpListenerException, which is dropped
            // so the thread ends quietly.
            var serving = new Thread(() =>
            {
                try
                {
                    var context = server.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes(List);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (HttpListenerException)
                {
                }
            });
            serving.Start();

            // The only setting points the program's list URL at the local server, and the program
            // gets no arguments.
            var run = Run.Start("149", new string[0], new[] { "db/liverecommend/url=http://127.0.0.1:" + port + "/list.json" });

            // Only lines that start with "recommendation: " count, and there must be exactly one
            // per served item, in the order served.
            var lines = run.Out.Split('\n').Where(l => l.StartsWith("recommendation: ")).ToArray();
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("recommendation: Evening News [100-200] channel 7-1 640x360 position 1", lines[0]);
            Assert.StartsWith("recommendation: Late Movie [200-300] channel  x position 2", lines[1]);
        }

        [Fact]
        public void OTPDebugAnalysesAScanLog()
        {
            string root = Run.NewRoot();
            string log = Path.Combine(root, "scan.log");
            // The example's scan log is copied into a fresh root, so the run reads its own copy
            // through the log= argument.
            File.Copy(Path.Combine(Run.Repo, "examples", "155_OTPDebug", "scan.log"), log);

            var run = Run.Start("155", new[] { "log=" + log }, null, "", root);

            // The tab runs are part of the printed report and must match exactly. The trailing
            // newline pins the first two checks as whole lines.
            Assert.Contains("[DTV Air]\n", run.Out);
            Assert.Contains("Found services\t\t\t\t\t\t : 3\n", run.Out);
            Assert.Contains("Lock time(Success)\t\t : Min 0.500000 Max 0.500000 Avg 0.500000", run.Out);
            Assert.Contains("SI Process time\t\t\t\t\t : Min 2.000000 Max 2.000000 Avg 2.000000", run.Out);
            Assert.Contains("Total tuning time(with lock)\t : 3.000000", run.Out);
        }
    }
}
