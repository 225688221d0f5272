/*
 * Drives the phone gateway service 122 through launcher runs whose scripts send IoT and SmartView
 * messages, then matches the responses, settings and log lines each run printed. The first class
 * runs 122 alone; a request id with no handler makes the dependency-injection kernel throw and
 * gets no answer. The second class shares one long-running home media launcher (141) carrying the
 * mobile-BFF component across all its tests through a class fixture. The fixture's constructor
 * starts that process and waits for the component's socket in the shared RPC folder, and each
 * test's 122 run points rpc.shared at that same folder to reach it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The phone gateway service 122 (with 123, 135, 137) on its own: the phone's requests come over
    /// the IoT server's channel mobilebff and the SmartView channel; no Eden IPC peer runs.
    /// </summary>
    public class MobileBFFTests
    {
        /// <summary>
        /// Base settings of a standalone 122 run under the given package root; any extra settings
        /// are appended after the three fixed ones.
        /// </summary>
        internal static string[] Settings(string root, params string[] more)
        {
            var list = new System.Collections.Generic.List<string>
            {
                "appid=mobilebff",
                "package.mobilebff.path=" + root,
                "memory/iot/thing/thing_status=1",
            };
            list.AddRange(more);
            return list.ToArray();
        }

        /// <summary>
        /// One launcher script line that sends a request on the IoT channel mobilebff. The JSON
        /// uses single quotes, and parameters is inserted as raw JSON text. For example,
        /// Iot("get.nothing", "9") gives message iot channel=mobilebff
        /// "data={'version':'0.1','id':'get.nothing','seqId':'9','params':{}}" followed by a
        /// newline.
        /// </summary>
        internal static string Iot(string id, string seq, string parameters = "{}")
        {
            return "message iot channel=mobilebff \"data={'version':'0.1','id':'" + id + "','seqId':'" + seq + "','params':" + parameters + "}\"\n";
        }

        [Fact]
        public void IoTRequestsGoToTheHandlerOfTheirIdAndTheResponseGoesBackOnTheChannel()
        {
            string root = Run.NewRoot();
            // Each until waits for the answer carrying that seqId before the next request goes
            // out, so the requests are handled one at a time. The last request waits for the
            // activation error instead, since it gets no answer.
            var run = Run.Start("122", new string[0], Settings(root, "com.quavilor/featureconf/product.manufacturer=Quavilor"),
                "wait 2000\n"
                + Iot("get.system.info.string", "7", "{'key':'com.quavilor/featureconf/product.manufacturer'}") + "until \"seqId\":\"7\",\"statusCode\"\n"
                + Iot("set.aitech.enable", "8", "{'value':'true'}") + "until \"seqId\":\"8\",\"statusCode\"\n"
                + Iot("get.nothing", "9") + "until Error activating IRequestHandler\n"
                + "quit\n", root);

            Assert.Contains("iot: mobilebff {\"version\":\"0.1\",\"id\":\"get.system.info.string\",\"seqId\":\"7\",\"statusCode\":\"100\",\"response\":{\"value\":\"Quavilor\"}}", run.Out);
            // The string 'true' is stored as the setting value 1 and answered as the JSON boolean
            // true.
            Assert.Contains("setting: db/aitech/enable=1", run.Out);
            Assert.Contains("\"id\":\"set.aitech.enable\",\"seqId\":\"8\",\"statusCode\":\"100\",\"response\":{\"value\":true}", run.Out);
            // An id without a handler: the kernel finds no binding of that name; no response.
            Assert.Contains("Ninject.ActivationException: Error activating IRequestHandler", run.Err);
            // Nothing mentioning the unmatched id reaches standard output, so no response went
            // back on the channel.
            Assert.DoesNotContain("get.nothing", run.Out);
        }

        [Fact]
        public void ALaunchWhoseUseCaseFailsIsAnsweredFail()
        {
            string root = Run.NewRoot();
            // No requestId: the use case reports an error.
            var run = Run.Start("122", new string[0], Settings(root),
                "wait 2000\n" + Iot("launch.function", "4") + "until \"seqId\":\"4\",\"statusCode\"\nquit\n", root);

            // A failed use case still gets statusCode 100; the failure shows only in
            // response.status.
            Assert.Contains("\"id\":\"launch.function\",\"seqId\":\"4\",\"statusCode\":\"100\",\"response\":{\"status\":\"fail\"}", run.Out);
        }

        [Fact]
        public void ASetLuxRequestWithoutAValueIsAnsweredFail()
        {
            string root = Run.NewRoot();
            // The default params '{}' carries no value to set.
            var run = Run.Start("122", new string[0], Settings(root),
                "wait 2000\n" + Iot("set.lux.value", "5") + "until \"seqId\":\"5\",\"statusCode\"\nquit\n", root);

            Assert.Contains("\"id\":\"set.lux.value\",\"seqId\":\"5\",\"statusCode\":\"100\",\"response\":{\"status\":\"fail\"}", run.Out);
        }

        [Fact]
        public void AnIconRequestForAFileThatNoTileNamesReadsNothing()
        {
            string root = Run.NewRoot();
            // A real, readable file is named as the requestId, yet the answer has an empty
            // requestId and base64 and a null statusCode, so its content is not returned.
            string file = Path.Combine(root, "notes.txt");
            File.WriteAllText(file, "notes");
            var run = Run.Start("122", new string[0], Settings(root),
                "wait 2000\n" + Iot("get.icon", "6", "{'requestId':'" + file + "'}") + "until \"id\":\"get.icon\",\"seqId\":\"6\"\nquit\n", root);

            Assert.Contains("\"id\":\"get.icon\",\"seqId\":\"6\",\"statusCode\":null,\"response\":{\"requestId\":\"\",\"base64\":\"\"}", run.Out);
        }

        [Fact]
        public void SmartViewRequestsAreAnsweredToThePhoneThatSentThem()
        {
            string root = Run.NewRoot();
            // With frame_tv set to true, the bool query for that key answers true. The phone
            // connects as phone1 before sending, and the answer is addressed to=phone1 rather than
            // broadcast.
            var run = Run.Start("122", new string[0], Settings(root, "com.quavilor/featureconf/frame_tv=true"),
                "wait 3000\nmessage msf connect=phone1\nwait 500\n"
                + "message msf event=/sec/tv/appdata/mobilebff \"data={'version':'0.1','id':'get.system.info.bool','seqId':'3','params':{'key':'com.quavilor/featureconf/frame_tv'}}\"\n"
                + "until /sec/tv/appdata/mobilebff to=phone1\nquit\n", root);

            Assert.Contains("msf: com.quavilor.tv.mobilebff /sec/tv/appdata/mobilebff to=phone1 {\"version\":\"0.1\",\"id\":\"get.system.info.bool\",\"seqId\":\"3\",\"statusCode\":\"100\",\"response\":{\"value\":true}}", run.Out);
        }

        [Fact]
        public void ShutdownDisposesTheFileProviderEdenAndAITechSingletons()
        {
            string root = Run.NewRoot();
            var run = Run.Start("122", new string[0], Settings(root), "wait 1000\nquit\n", root);

            // All three markers must appear on the error stream in this order: file provider, then
            // Eden connection, then AI tech info. A missing marker gives -1 and fails the check,
            // which reports the error log.
            int files = run.Err.IndexOf("FileProvider. Dispose", StringComparison.Ordinal);
            int eden = run.Err.IndexOf("Connection State :: 0}} [Dispose]", StringComparison.Ordinal);
            int aiTech = run.Err.IndexOf("AITechInfo. Dispose", StringComparison.Ordinal);
            Assert.True(files > 0 && eden > files && aiTech > eden, run.Err);
            Assert.Contains("On OnTerminate Get Called", run.Err);
        }

        [Fact]
        public void TheTestAppRunsTheFixturesOfItsAssemblyAndWritesTheResult()
        {
            // A fixed file outside the run root; deleting it first means the final read can only
            // see a result written by this run.
            string result = "/tmp/038_MobileBFFAppTest.xml";
            File.Delete(result);
            string root = Run.NewRoot();
            var run = Run.Start("038", new string[0], new[] { "package.mobilebff.App.Test.path=" + root }, "until Results (nunit3) saved as\nquit\n", root);

            Assert.Contains("NUnitLite: 038_MobileBFFAppTest", run.Err);
            Assert.Contains("Results (nunit3) saved as " + result, run.Err);
            Assert.Contains("<test-run", File.ReadAllText(result));
        }
    }

    /// <summary>
    /// 122 with its Eden IPC peer: the home media app (141) with the CompMobileBFF component (014)
    /// installed as a CoBA component package, in a launcher run of its own; the two runs share their
    /// RPC stubs through the folder of the setting rpc.shared.
    /// </summary>
    public class MobileBFFWithComponentTests : IClassFixture<MobileBFFWithComponentTests.HomeMedia>
    {
        /// <summary>
        /// One home media launcher process for every test of the class, started by the constructor
        /// and stopped by Dispose.
        /// </summary>
        public sealed class HomeMedia : IDisposable
        {
            public readonly string Shared;
            readonly Process process;
            /// <summary>
            /// Standard output of the home process. The output event handler writes it and Command
            /// reads it, always under a lock on the builder itself.
            /// </summary>
            readonly StringBuilder output = new StringBuilder();

            public HomeMedia()
            {
                string dir = Run.NewRoot();
                Shared = Path.Combine(dir, "rpc");
                string package = Path.Combine(dir, "mobilebff-component");
                Directory.CreateDirectory(Path.Combine(package, "shared/res"));
                File.CreateSymbolicLink(Path.Combine(package, "shared/res/CompMobileBFF.dll"), Path.Combine(AppContext.BaseDirectory, "CompMobileBFF.dll"));
                // These folders are created but not emptied, so files from earlier runs stay in
                // place.
                Directory.CreateDirectory("/home/owner/apps_rw/com.quavilor.tv.home.media/data");
                Directory.CreateDirectory("/home/owner/apps_rw/com.quavilor.tv.home.media/shared/trusted");
                string settings = Path.Combine(dir, "settings.txt");
                File.WriteAllLines(settings, new[]
                {
                    "appid=com.quavilor.tv.home.media",
                    "rpc.shared=" + Shared,
                    "app.com.quavilor.tv.coba.mobilebff.package=com.quavilor.tv.coba.mobilebff",
                    "app.com.quavilor.tv.coba.mobilebff.metadata.http://developer.quavilor.com/tizen/metadata/support-fs-external-component=true",
                    "package.com.quavilor.tv.coba.mobilebff.path=" + package,
                });
                // All three streams are redirected: input carries commands, output is collected,
                // and error is read and dropped so the child never blocks on a full error pipe.
                var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
                psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Launcher.dll"));
                foreach (var a in new[] { "--settings", settings, "--root", dir, "141" })
                {
                    psi.ArgumentList.Add(a);
                }
                process = Process.Start(psi);
                process.OutputDataReceived += (s, e) => { lock (output) { output.AppendLine(e.Data); } };
                process.ErrorDataReceived += (s, e) => { };
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                // The component's stub listens once the home app has run it.
                string socket = Path.Combine(Shared, "com.quavilor.tv.home.media#MOBILE_BFF_PORT");
                // Waits up to 600 × 100 ms = 60 s for the component's stub socket file. If it
                // never appears, the constructor still returns and the tests fail on their own
                // checks.
                for (int i = 0; i < 600 && !File.Exists(socket); i++)
                {
                    Thread.Sleep(100);
                }
            }

            /// <summary>A launcher command to the home app; what it printed since, once text shows (at most 10 s).</summary>
            public string Command(string line, string text)
            {
                // Records the buffer length before the command is sent, so only text printed after
                // it is searched.
                int from;
                lock (output)
                {
                    from = output.Length;
                }
                process.StandardInput.WriteLine(line);
                process.StandardInput.Flush();
                // Polls 100 times with 100 ms pauses, about 10 s in all. Returns as soon as the
                // new text contains the wanted string, or otherwise whatever arrived in that time.
                for (int i = 0; i < 100; i++)
                {
                    lock (output)
                    {
                        string since = output.ToString(from, output.Length - from);
                        if (since.Contains(text))
                        {
                            return since;
                        }
                    }
                    Thread.Sleep(100);
                }
                lock (output)
                {
                    return output.ToString(from, output.Length - from);
                }
            }

            public void Dispose()
            {
                try
                {
                    // Asks the launcher to quit and closes its input, then gives it 15 s to exit
                    // before killing the whole process tree.
                    process.StandardInput.WriteLine("quit");
                    process.StandardInput.Close();
                    if (!process.WaitForExit(15000))
                    {
                        process.Kill(true);
                    }
                }
                catch (InvalidOperationException)
                {
                }
                // The Process object is disposed even when the quit steps threw
                // InvalidOperationException.
                process.Dispose();
            }
        }

        readonly HomeMedia home;

        public MobileBFFWithComponentTests(HomeMedia home)
        {
            this.home = home;
        }

        /// <summary>
        /// Standalone settings plus the fixture's RPC folder, so this 122 run connects to the
        /// component stub in the shared home process. With the sidebar package path and
        /// add_to_home_type set, the Eden IPC goes to the home media app.
        /// </summary>
        string[] Settings(string root)
        {
            return MobileBFFTests.Settings(root,
                "rpc.shared=" + home.Shared,
                // The sidebar is installed: the Eden IPC goes to the add-to-home app, the home media app.
                "package.com.quavilor.tv.home.sidebar.path=" + root,
                "db/first_screen/add_to_home_type=com.quavilor.tv.home.media");
        }

        /// <summary>
        /// Restarts the search one character after each hit, so overlapping matches count:
        /// Count("aaa", "aa") is 2.
        /// </summary>
        static int Count(string text, string part)
        {
            int n = 0;
            for (int i = text.IndexOf(part, StringComparison.Ordinal); i >= 0; i = text.IndexOf(part, i + 1, StringComparison.Ordinal))
            {
                n++;
            }
            return n;
        }

        /// <summary>
        /// The unsolicited ready notice, with null seqId and statusCode, expected both on the IoT
        /// channel and as a SmartView broadcast.
        /// </summary>
        const string Ready = "{\"version\":\"0.1\",\"id\":\"notify.service.status\",\"seqId\":null,\"statusCode\":null,\"response\":{\"status\":\"ready\"}}";

        [Fact]
        public void StartReportsReadyOnBothDispatchersOnceTheEdenIpcConnects()
        {
            string root = Run.NewRoot();
            var run = Run.Start("122", new string[0], Settings(root), "until iot: mobilebff " + Ready + "\nuntil to=broadcast " + Ready + "\nquit\n", root);

            Assert.Contains("rpc: connect com.quavilor.tv.home.media/MOBILE_BFF_PORT", run.Out);
            Assert.Contains("MobileBFF Component IPC IS READY", run.Err);
            Assert.Contains("iot: mobilebff " + Ready, run.Out);
            Assert.Contains("msf: com.quavilor.tv.mobilebff /sec/tv/appdata/mobilebff to=broadcast " + Ready, run.Out);
        }

        [Fact]
        public void AnAppControlWithinAMinuteOfTheLastSendsNoStatusAgain()
        {
            string root = Run.NewRoot();
            // An app control sent right after the ready notice must not trigger a second one, so
            // exactly one ready notice may appear on the IoT channel.
            var run = Run.Start("122", new string[0], Settings(root), "until iot: mobilebff " + Ready + "\nappcontrol default\nuntil OnAppControlReceived Called With No OCF ready sent\nquit\n", root);

            Assert.Equal(1, Count(run.Out, "iot: mobilebff " + Ready));
            Assert.Contains("OnAppControlReceived Called With No OCF ready sent", run.Err);
        }

        [Fact]
        public void TheComponentIsLoadedAndAnswersThroughItsIpc()
        {
            // Sent to the shared home process, not to a 122 run; the reply line shows the
            // component's return value.
            string answer = home.Command("message MOBILE_BFF_PORT command=SetSelectedItem 1st_param=s/unknown", "rpc: MOBILE_BFF_PORT SetSelectedItem");

            // No component here gives the launcher layer to select from: the component answers "fail".
            Assert.Contains("rpc: MOBILE_BFF_PORT SetSelectedItem return_value=fail", answer);
        }
    }
}
