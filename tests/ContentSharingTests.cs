/*
 * Drives the content sharing service end to end: each test builds launcher settings with Settings,
 * feeds a script of port calls built by Message, and checks the service's stdout and stderr.
 * Settings always writes the ready marker and creates the shared folder before it returns, so
 * every run sees the app manager as ready and the local provider as registered by its metadata
 * line and resource path. Tests append their own settings, such as reset counts or the FTP
 * provider's lines. The FTP tests first start a loopback FTP server in this process and pass its
 * port in the configuration data. Tests share fixed paths under /home/owner/share, so each one
 * uses a unique subfolder or deletes the files it depends on before it runs.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The content sharing service (025) with the local-storage provider (029), called over its RPC
    /// port through the launcher's `message CoSSIPCPort command=... data=...`.
    /// </summary>
    public class ContentSharingTests
    {
        /// <summary>
        /// Path whose absence, together with a small memory size setting, makes the service refuse
        /// to run; the small-memory test deletes it first so that the refusal is reached.
        /// </summary>
        const string ForceFile = "/home/owner/share/coss";

        /// <summary>
        /// Builds the launcher settings: the app id, the local provider's metadata entry that names
        /// its assembly, and its shared resource path set to the test output folder so that
        /// assembly can be found; the extra key=value entries in more are appended after these.
        /// </summary>
        static string[] Settings(params string[] more)
        {
            // The service's stub listens once the app manager is ready.
            File.WriteAllText("/run/.amd_ready", "");
            // The local provider queries this folder, and the reset history and the per-test
            // folders are written under it, so it has to exist before any run.
            Directory.CreateDirectory("/home/owner/share");
            var list = new System.Collections.Generic.List<string>
            {
                "appid=com.quavilor.tv.coss",
                "app.com.quavilor.tv.coss.provider.local.metadata.http://developer.quavilor.com/tizen/metadata/support-content-provider=Tizen.TV.Service.ContentSharing.ContentProvider.Local.dll",
                "package.com.quavilor.tv.coss.provider.local.sharedres=" + AppContext.BaseDirectory,
            };
            list.AddRange(more);
            return list.ToArray();
        }

        /// <summary>A call on the service's port, then its answer.</summary>
        static string Message(string command, string pairs = "") => "message CoSSIPCPort command=" + command + " " + pairs + "\nuntil rpc: CoSSIPCPort " + command + "\n";

        [Fact]
        public void AFactoryResetCountAboveTheHistoryWipesTheProvidersDataAndRewritesTheHistory()
        {
            // All three starts below pass the same root, so the provider's data folder persists
            // from one start to the next.
            string root = Run.NewRoot();
            // The history (a versioned file pair) is global: the first run finds none and writes it.
            File.Delete("/home/owner/share/.coss-reset.1");
            // Deleting both history files makes the first start find no history, so it records
            // count 3 instead of comparing against a leftover value from another run.
            File.Delete("/home/owner/share/.coss-reset.2");
            var counts = Settings("db/factory/factory_reset_count=3", "db/factory/service_reset_count=1");
            Run.Start("025", new string[0], counts, "", root);
            // The stale file is created after the first start, so only a later reset decision can
            // remove it.
            Directory.CreateDirectory(Path.Combine(root, "data/coss/cache/local-provider"));
            File.WriteAllText(Path.Combine(root, "data/coss/cache/local-provider/old.txt"), "x");

            // Second start with unchanged counts: factory count 3 equals the stored 3, so no reset
            // happens and the file must survive.
            Run.Start("025", new string[0], counts, "", root);
            Assert.True(File.Exists(Path.Combine(root, "data/coss/cache/local-provider/old.txt")));

            // Third start with factory count 4: the stored history of 3 is lower, so the log
            // reports 3 against 4 and the whole data/coss folder is removed, not only the
            // provider's cache file.
            var reset = Run.Start("025", new string[0], Settings("db/factory/factory_reset_count=4", "db/factory/service_reset_count=1"), "", root);
            Assert.Contains("FactoryReset => History : 3, Vconf : 4", reset.Err);
            Assert.False(Directory.Exists(Path.Combine(root, "data/coss")));
        }

        [Fact]
        public void ASmallMemoryModelWithoutTheForceFileExitsElseTheServiceAnswers()
        {
            // Both files are removed so the refused run begins with neither the force override nor
            // a marker left over from an earlier normal start.
            File.Delete(ForceFile);
            File.Delete("/tmp/coss-normal");
            // With a memory size setting of 3 and no force file, the service exits before it
            // serves: no rpc answer appears and no normal-start marker is written.
            var refused = Run.Start("025", new string[0], Settings("com.quavilor/featureconf/ddr_memory_size=3"), Message("GetContentSharingFrameworkInfo"));
            Assert.Contains("CoSS not running on this model", refused.Err);
            Assert.DoesNotContain("rpc: CoSSIPCPort", refused.Out);
            Assert.False(File.Exists("/tmp/coss-normal"));

            // Without that setting the service starts, writes 1 into the marker file, and answers
            // with a list whose first provider is the local one.
            var started = Run.Start("025", new string[0], Settings(), Message("GetContentSharingFrameworkInfo"));
            Assert.Equal("1", File.ReadAllText("/tmp/coss-normal"));
            Assert.Contains("rpc: CoSSIPCPort GetContentSharingFrameworkInfo done-args=[{\"ID\":\"local-provider\"", started.Out);
        }

        [Fact]
        public void InfoCallsAnswerTheProvidersAndTheChosenOneOrTheException()
        {
            // The first GetContentProviderInfo comes before any provider is chosen, so it answers
            // with an exception; after local-provider is chosen, the same call returns its id and
            // name. The last setting names an unknown provider, and the error reports it by id.
            var run = Run.Start("025", new string[0], Settings(),
                Message("GetContentProviderInfo")
                + Message("SetUserConfigurationInfo", "\"data={'PackageName':'t','ContentProviderID':'local-provider'}\"")
                + Message("GetContentProviderInfo")
                + Message("SetUserConfigurationInfo", "\"data={'ContentProviderID':'no-provider'}\""));

            Assert.Contains("rpc: CoSSIPCPort GetContentProviderInfo exception=", run.Out);
            // A successful SetUserConfigurationInfo answers with no arguments, so its rpc line
            // ends right after the command name.
            Assert.Contains("rpc: CoSSIPCPort SetUserConfigurationInfo\n", run.Out);
            Assert.Contains("rpc: CoSSIPCPort GetContentProviderInfo done-args={\"ID\":\"local-provider\",\"Name\":\"Local Content Provider\"", run.Out);
            Assert.Contains("Unknown content provider: no-provider", run.Out);
        }

        [Fact]
        public void DataRequestsListCopyAndDeleteFilesUnderTheSharedFolder()
        {
            // Unique folder named from the first 8 hex digits of a new Guid, so repeated runs
            // never collide in the shared folder.
            string dir = "/home/owner/share/coss-test-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(dir + "/out");
            File.WriteAllText(dir + "/a.txt", "hello");
            File.WriteAllText(dir + "/b.txt", "bye");
            string uri = "content://local-provider" + dir;

            // Requests are numbered in the order they are sent: Query gets 1, CopyTo 2 and Delete
            // 3, so GetResponseInfo for 3 returns the delete's result. Only three ids were issued,
            // so cancelling id 9 answers with an exception.
            var run = Run.Start("025", new string[0], Settings(),
                Message("SetUserConfigurationInfo", "\"data={'ContentProviderID':'local-provider'}\"")
                + Message("Query", "\"data={'Uri':'" + uri + "'}\"")
                + Message("CopyTo", "\"data={'Sources':['" + dir + "/a.txt'],'TargetUri':'" + uri + "/out'}\"")
                + Message("Delete", "\"data={'Uri':'" + uri + "/b.txt'}\"")
                + Message("GetResponseInfo", "\"requestID={'ID':'3'}\"")
                + Message("CancelRequest", "\"requestID=[{'ID':'9'}]\""));

            Assert.Contains("rpc: CoSSIPCPort Query requestID={\"ID\":\"1\"}", run.Out);
            // A listing row is type, size, name and full path; a.txt holds "hello", which is 5
            // bytes.
            Assert.Contains("[\"File\",\"5\",\"a.txt\",\"" + dir + "/a.txt\"]", run.Out);
            Assert.Equal("hello", File.ReadAllText(dir + "/out/a.txt"));
            Assert.False(File.Exists(dir + "/b.txt"));
            Assert.Contains("rpc: CoSSIPCPort GetResponseInfo data={\"RequestID\":\"3\",\"ErrorType\":0", run.Out);
            Assert.Contains("rpc: CoSSIPCPort CancelRequest exception=", run.Out);
            // Removes the test folder together with the out copy.
            Directory.Delete(dir, true);
        }

        /// <summary>A file copied into the folder it is in keeps its contents.</summary>
        [Fact]
        public void ACopyIntoTheSourcesOwnFolderKeepsTheFile()
        {
            // The copy's target URI is the source's own folder, so the destination path is the
            // same as the source path.
            string dir = "/home/owner/share/coss-test-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "/a.txt", "hello");

            var run = Run.Start("025", new string[0], Settings(),
                Message("SetUserConfigurationInfo", "\"data={'ContentProviderID':'local-provider'}\"")
                + Message("CopyTo", "\"data={'Sources':['" + dir + "/a.txt'],'TargetUri':'content://local-provider" + dir + "'}\""));

            Assert.Contains("rpc: CoSSIPCPort CopyTo", run.Out);
            // The file must still read hello, so a copy onto the same path must neither truncate
            // nor remove the source.
            Assert.Equal("hello", File.ReadAllText(dir + "/a.txt"));
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// An FTP server on this machine (user alice, password s3cret) whose /pub/docs holds two
        /// files: it answers what the FTP provider (028) sends, and lists on a passive data port.
        /// </summary>
        static int FtpServer(string head = "")
        {
            // Port 0 lets the operating system choose a free loopback port, which is returned for
            // the test to put in HostInfo.
            var control = new TcpListener(IPAddress.Loopback, 0);
            control.Start();
            // Serves a single client on a background thread, so an unfinished session does not
            // keep the test process alive.
            new Thread(() =>
            {
                using var client = control.AcceptTcpClient();
                var reader = new StreamReader(client.GetStream());
                // FTP replies end in CRLF, and AutoFlush sends each reply as soon as it is
                // written, so the client never waits on a buffered line.
                var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                TcpListener data = null;
                writer.WriteLine("220 ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Dispatches on the command word; any command not listed, QUIT included, gets
                    // 221, and reading continues until the client closes.
                    switch (line.Split(' ')[0])
                    {
                        case "USER": writer.WriteLine("331 password"); break;
                        // Only one exact PASS line gets 230; any other password gets 530.
                        case "PASS": writer.WriteLine(line == "PASS s3cret" ? "230 logged in" : "530 denied"); break;
                        case "SYST": writer.WriteLine("215 UNIX Type: L8"); break;
                        case "PWD": writer.WriteLine("257 \"/\""); break;
                        case "TYPE": writer.WriteLine("200 binary"); break;
                        // Only /pub/docs exists; a change to any other folder answers 501.
                        case "CWD": writer.WriteLine(line == "CWD /pub/docs" ? "250 ok" : "501 No such file or directory"); break;
                        case "PASV":
                            // Each PASV opens a new listener on a free port for the LIST that
                            // follows.
                            data = new TcpListener(IPAddress.Loopback, 0);
                            data.Start();
                            int port = ((IPEndPoint)data.LocalEndpoint).Port;
                            // The port is sent as high and low bytes: port 50000 is 195*256+80 and
                            // goes out as (127,0,0,1,195,80).
                            writer.WriteLine("227 Entering Passive Mode (127,0,0,1," + port / 256 + "," + port % 256 + ")");
                            break;
                        case "LIST":
                            // LIST needs a PASV before it, because only PASV sets data.
                            using (var list = data.AcceptTcpClient())
                            {
                                writer.WriteLine("150 listing");
                                // head is written before the two fixed entries so a caller can put
                                // a line ahead of them; the sizes 5 and 2048 are the values the
                                // tests expect in the parsed rows.
                                list.GetStream().Write(Encoding.ASCII.GetBytes(head + "-rw-r--r-- 1 ftp ftp 5 Jan 01 12:00 notes.txt\r\n-rw-r--r-- 1 ftp ftp 2048 Jan 01 12:00 plan.pdf\r\n"));
                            }
                            // The data listener is stopped after each listing, so every LIST needs
                            // its own PASV.
                            data.Stop();
                            // 226 is sent only after the data connection is closed, which marks
                            // the listing as complete.
                            writer.WriteLine("226 done");
                            break;
                        default: writer.WriteLine("221 bye"); break;
                    }
                }
            }) { IsBackground = true }.Start();
            // Returns the control port; the data ports are handed out later in the PASV replies.
            return ((IPEndPoint)control.LocalEndpoint).Port;
        }

        /// <summary>The service with the FTP provider (028) beside the local one.</summary>
        static string[] FtpSettings() => Settings(
            "app.com.quavilor.tv.coss.provider.ftp.metadata.http://developer.quavilor.com/tizen/metadata/support-content-provider=Tizen.TV.Service.ContentSharing.ContentProvider.FTP.dll",
            "package.com.quavilor.tv.coss.provider.ftp.sharedres=" + AppContext.BaseDirectory);

        /// <summary>
        /// The FTP provider set without its host, a query (refused), then set again with the
        /// host and the credentials: the second setting is taken (the first provider's failed
        /// disconnect does not stop it) and a query lists the server's folder.
        /// </summary>
        [Fact]
        public void AnFtpProviderSetAgainAfterAFailedConnectListsTheServersFolder()
        {
            // The first setting has no host, so its query cannot connect; the second setting,
            // which carries host and credentials, must still be taken, and its query lists both
            // files.
            int port = FtpServer();
            string query = Message("Query", "\"data={'Uri':'content://ftp-provider/pub/docs'}\"");
            // The final until waits for the Request event, so the listing rows are in the output
            // before the run ends.
            var run = Run.Start("025", new string[0], FtpSettings(),
                Message("SetUserConfigurationInfo", "\"data={'ContentProviderID':'ftp-provider'}\"") + query
                + Message("SetUserConfigurationInfo", "\"data={'ContentProviderID':'ftp-provider','HostInfo':{'host':'localhost','port':'" + port
                    + "'},'UserCredentials':{'username':'alice','password':'s3cret'}}\"")
                + query + "until messagetype=Request\n");

            // The query's exception comes back as JSON with the class name and message.
            Assert.Contains("rpc: CoSSIPCPort Query exception={\"ClassName\":\"System.InvalidOperationException\",\"Message\":\"Fail to connect", run.Out);
            Assert.DoesNotContain("SetUserConfigurationInfo exception", run.Out);
            Assert.Contains("[\"File\",\"5\",\"notes.txt\",\"/pub/docs/notes.txt\"]", run.Out);
            Assert.Contains("[\"File\",\"2048\",\"plan.pdf\",\"/pub/docs/plan.pdf\"]", run.Out);
        }

        /// <summary>A listing that begins with the "total" line that Unix servers send still lists the folder.</summary>
        [Fact]
        public void AnFtpListingThatBeginsWithATotalLineListsTheFolder()
        {
            // Puts a Unix-style total line before the listing; the parser has to skip it and still
            // produce both rows.
            int port = FtpServer("total 8\r\n");
            var run = Run.Start("025", new string[0], FtpSettings(),
                Message("SetUserConfigurationInfo", "\"data={'ContentProviderID':'ftp-provider','HostInfo':{'host':'localhost','port':'" + port
                    + "'},'UserCredentials':{'username':'alice','password':'s3cret'}}\"")
                + Message("Query", "\"data={'Uri':'content://ftp-provider/pub/docs'}\"") + "until messagetype=Request\n");

            Assert.Contains("[\"File\",\"5\",\"notes.txt\",\"/pub/docs/notes.txt\"]", run.Out);
            Assert.Contains("[\"File\",\"2048\",\"plan.pdf\",\"/pub/docs/plan.pdf\"]", run.Out);
        }

        [Fact]
        public void EventsReachTheRegisteredListener()
        {
            // After a query, a package update for the local provider is sent, then the script
            // waits for a framework event.
            var run = Run.Start("025", new string[0], Settings(),
                Message("SetUserConfigurationInfo", "\"data={'ContentProviderID':'local-provider'}\"")
                + Message("Query", "\"data={'Uri':'content://local-provider/home/owner/share'}\"")
                + "package update com.quavilor.tv.coss.provider.local\nuntil messagetype=ContentSharingFrameworkEvent\n");

            // The update produces a provider event for local-provider, while the query's result
            // arrives as a Request event.
            Assert.Contains("rpc-event: CoSSIPCPort messagetype=ContentProviderEvent done-args={\"ID\":\"local-provider\",\"EventType\":0", run.Out);
            Assert.Contains("rpc-event: CoSSIPCPort messagetype=Request done-args={\"RequestID\":\"1\"", run.Out);
            // An event line with no message type carries the provider list.
            Assert.Contains("rpc-event: CoSSIPCPort done-args=[{\"ID\":\"local-provider\"", run.Out);
            Assert.Contains("messagetype=ContentSharingFrameworkEvent", run.Out);
        }
    }
}
