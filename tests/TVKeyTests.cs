/*
 * Checks that a run started as "209" keeps only list items whose onid, tsid and sid match a tuner
 * channel, stores them as preview tiles and then signals that it has finished. A one-shot
 * HttpListener on a loopback port serves the canned List JSON. The settings point both the list
 * URL and the proxy at that listener, and point the tuner's channel file at a list holding one
 * matching channel. The test then reads the run's standard output for the lines the run logs.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using Xunit;

namespace Tests
{
    public class TVKeyTests
    {
        /// <summary>
        /// Two items. The first has the onid/tsid/sid of the channel written to channels.json. The
        /// second matches no channel and must be dropped.
        /// </summary>
        const string List = "{\"rsp\":{\"stat\":\"ok\",\"data\":[" +
            "{\"title\":\"On Air\",\"start\":\"100\",\"end\":\"200\",\"onid\":\"8916\",\"tsid\":\"4097\",\"sid\":\"1025\",\"image_width\":\"640\",\"image_height\":\"360\",\"position\":\"1\"}," +
            "{\"title\":\"Elsewhere\",\"start\":\"100\",\"end\":\"200\",\"onid\":\"1\",\"tsid\":\"2\",\"sid\":\"3\",\"position\":\"2\"}]}}";

        [Fact]
        public void OnlyTheItemsOfAChannelOfTheTunerAreStoredThenTheEndIsSignalled()
        {
            // Port 0 makes the OS pick a free port. The probe is stopped at once so that
            // HttpListener can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Serves exactly one request. The HttpListenerException catch lets the thread end
            // quietly if the listener is disposed while GetContext is still waiting.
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
            string root = Run.NewRoot();
            File.WriteAllText(Path.Combine(root, "channels.json"),
                "[{\"service_id\": 1001, \"channel_type\": 2, \"major\": 7, \"minor\": 1, \"onid\": 8916, \"tsid\": 4097, \"sid\": 1025}]");
            string[] settings =
            {
                "db/tvkeyrecommend/url=http://127.0.0.1:" + port + "/list.json",
                "db/tvkeyrecommend/proxy=http://127.0.0.1:" + port + "/",
                "tuner.channels=" + Path.Combine(root, "channels.json"),
            };

            // No arguments and no input; everything checked comes from the run's logged output.
            var run = Run.Start("209", new string[0], settings, "", root);

            const string storing = "contentdb: SetPreviewMetadata livetv_tvkey ";
            // Single requires exactly one storing line. The text after the prefix is the stored
            // metadata JSON.
            string stored = run.Out.Split('\n').Single(l => l.StartsWith(storing)).Substring(storing.Length);
            var tiles = JsonDocument.Parse(stored).RootElement.GetProperty("sections")[0].GetProperty("tiles");
            Assert.Equal(new[] { "On Air" }, tiles.EnumerateArray().Select(t => t.GetProperty("title").GetString()));
            // The stored action data carries the tuner channel's service_id 1001, not the list's
            // onid/tsid/sid.
            Assert.Contains("\"serviceId\":\"1001\"", tiles[0].GetProperty("action_data").GetString());
            Assert.Contains("hybridcast: NotifyPreviewDownloaderFinish com.quavilor.tv.tvkey-preview", run.Out);
        }
    }
}
