/*
 * Discovers devices on the local network by repeatedly reading the kernel ARP table, turning each
 * listed IP into an HTTP API URI and probing it through Service.GetByURI with a shared result
 * handler. Start builds that handler and a background thread, stops any earlier run, clears state
 * and launches the thread, while Stop clears state and lowers the Searching flag. The handler and
 * the thread share three dictionaries under a static lock: hosts that answered, per-host error
 * counts and per-service-id entries. Answering hosts become services, and an error for a host that
 * had answered removes its service and notifies.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;
using Tizen;

namespace SmartView
{
    public class MSFServiceFinder : SearchProvider
    {
        private const string LogTag = "smartviewsdk-api";

        /// <summary>
        /// Keyed by service id. UpdateAlive stores an absolute expiry time in epoch milliseconds,
        /// the result handler stores a per-id number, and the entry is removed when that service is
        /// lost.
        /// </summary>
        volatile Dictionary<string, long> aliveMap = new Dictionary<string, long>();
        /// <summary>
        /// Keyed by the URI host (the IP string) of each service that answered. A host present here
        /// is not probed again by the scan loop, and ReapServices re-probes every entry.
        /// </summary>
        volatile Dictionary<string, Service> responseSent = new Dictionary<string, Service>();
        /// <summary>
        /// Counts failed probes per error name, which the handler treats as the host string. Once a
        /// host's count exceeds MAX_DISCOVER_NUM, the scan loop stops probing it.
        /// </summary>
        volatile Dictionary<string, int> uriErrorComes = new Dictionary<string, int>();
        OnResultHandler<Service> handler = null;

        private const int SOCKET_TImeOUT = 500;

        private const long DISCOVER_Start_DELAY = 100;

        private const long DISCOVER_INTERVAL = 1000;

        /// <summary>
        /// This is used twice: a host is skipped from its fourth failure on (more than 3), and
        /// ReapServices runs on every third scan pass.
        /// </summary>
        private const int MAX_DISCOVER_NUM = 3;

        /// <summary>
        /// Timeout in milliseconds passed to every GetByURI probe, both in the scan loop and in
        /// ReapServices.
        /// </summary>
        private const int SERVICE_CHECK_TImeOUT = 2000;

        private const string KEY_TYPE_STATE = "type";
        private const string KEY_TTL = "ttl";
        private const string KEY_SID = "sid";
        private const string KEY_DATA = "data";
        private const string KEY_VERSION_1 = "v1";
        private const string KEY_VERSION_2 = "v2";
        private const string KEY_URI = "uri";

        private const string TYPE_DISCOVER = "discover";

        private const string STATE_UP = "up";
        private const string STATE_DOWN = "down";
        private const string STATE_ALIVE = "alive";
        private const string ArpTablePath = "/proc/net/arp";
        /// <summary>
        /// Matches a /proc/net/arp row. Group 1 is the dotted IPv4 address, the two
        /// whitespace-separated word columns after it (hardware type and flags) are skipped, and
        /// group 2 is a six-octet MAC with colon or dash separators. Only group 1 is used by the
        /// parser.
        /// </summary>
        private static readonly string pattern =
            // IP address part
            @"^((?:[0-9]{1,3}\.){3}[0-9]{1,3})"
            + @"(?:\s+\w+){2}"
            // mac part
            + @"\s+((?:[0-9A-Fa-f]{2}[:-]){5}(?:[0-9A-Fa-f]{2}))";
        private const bool resolveName = true;

        private static int upCount = 0;

        /// <summary>
        /// This is static, so one lock is shared by every instance. It guards the three
        /// dictionaries across the scan thread, the probe callbacks and ClearServices.
        /// </summary>
        private static object lockObj = new object();

        /// <summary>
        /// Identity token of the current scan. Each Start installs a fresh object, and a thread
        /// whose captured token no longer matches leaves its loop even if Searching is true again.
        /// </summary>
        private volatile object currentRun = null;

        public bool Searching { get; private set; }

        public MSFServiceFinder(Search.ISearchListener searchListener) : base(searchListener)
        {

        }

        public MSFServiceFinder()
        {

        }

        public static SearchProvider Create()
        {
            return new MSFServiceFinder();
        }
        /// <summary>
        /// As a static field, its constructor runs once, when the class is first used. A Cynara
        /// failure there surfaces as a TypeInitializationException.
        /// </summary>
        private static PrivilegeUtil privTest = new PrivilegeUtil();
        /// <summary>
        /// Checks the platform privilege before constructing. A MethodAccessException is logged and
        /// rethrown, so no finder is returned without the privilege.
        /// </summary>
        public static SearchProvider Create(Search.ISearchListener searchListener)
        {
            try
            {
                privTest.PrivilegeChecker();
            }
            catch(MethodAccessException ex)
            {
                Log.Fatal(LogTag, "MethodAccessException , Access Denied for Method");
                throw ex;
            }
            return new MSFServiceFinder(searchListener);
        }

        public static long GetTime()
        {

            DateTime Jan1St1970 = new DateTime(1970, 1, 1);
            // Returns milliseconds since the Unix epoch, rounded to the nearest value by adding
            // 0.5 before the cast truncates. For example, 1234.6 becomes 1235.1 and then 1235.
            return (long)((DateTime.Now.ToUniversalTime() - Jan1St1970).TotalMilliseconds + 0.5);
        }

        /// <summary>
        /// Stores now plus ttl as the expiry. An existing entry is removed first because
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        private void UpdateAlive(string id, long ttl)
        {
            long currTime = GetTime();
            long timeout = currTime + ttl;
            if (aliveMap.ContainsKey(id))
            {
                aliveMap.Remove(id);
                Log.Fatal(LogTag, " updated service " + id + " to " + timeout);
            }
            aliveMap.Add(id, timeout);
        }

        /// <summary>
        /// Re-probes every host that answered earlier through the same handler, so a host that now
        /// fails reaches the handler's error path and is removed. Nothing is probed before Start
        /// has created the handler.
        /// </summary>
        private void ReapServices()
        {
            try
            {
                Log.Fatal(LogTag, "Reap Services MSF Finders");
                if (handler != null)
                {
                    lock (lockObj)
                    {
                    foreach (KeyValuePair<string, Service> _sentResponce in responseSent)
                    {

                        Log.Fatal(LogTag, string.Format("URI {0}", _sentResponce.Value.Uri));
                        Service.GetByURI(_sentResponce.Value.Uri, SERVICE_CHECK_TImeOUT, handler);
                    }
                    }
                }
                else
                {
                    Log.Fatal(LogTag, "Handler is empty");
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(LogTag, "Exception in Reap Services");
            }
        }

        /// <summary>
        /// Returns the IPv4 addresses of the rows that match the pattern. The header row is
        /// consumed first, and rows containing "huart" are skipped. On any exception the outer
        /// catch returns the addresses gathered so far.
        /// </summary>
        private List<string> ParseProcNetArp(Stream content)
        {
            List<string> possibleDevice = null;
            try
            {
                possibleDevice = new List<string>();
                StreamReader reader = new StreamReader(content);

                //ignore first line
                reader.ReadLine();

                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();

                    // An empty row is only logged here. It then fails the pattern below and is
                    // skipped.
                    if (string.IsNullOrWhiteSpace(line))
                    {
                        Log.Fatal(LogTag, "Line is Empty");
                    }

                    try
                    {
                        if (line.Contains("huart"))
                        {
                            continue;
                        }
                        Match match = Regex.Match(line, pattern);
                        // A successful match has three groups: the whole match plus the two
                        // capture groups.
                        if (!match.Success || match.Groups.Count != 3)
                        {
                            Log.Fatal(LogTag, "Line not support arp format");
                            continue;
                        }
                        Log.Fatal(LogTag, "IPs : " + match.Groups[1].Value);
                        possibleDevice.Add(match.Groups[1].Value);                        
                    }
                    catch (FormatException ex)
                    {
                        throw new PlatformNotSupportedException();
                    }
                }
               
            }
            catch (Exception ex)
            {
                Log.Fatal(LogTag, "Exception");
                return possibleDevice;
            }
            return possibleDevice;
        }

        public override void Start()
        {
            string uri_result;
            int timer_service = 0;
            List <string> arpFinding = null;
            Log.Fatal(LogTag, " -------------  Search Start is Called -----------");
            try
            {
                // Runs for each probe result. er.Name is used as the host key, the same string the
                // scan loop uses in uriErrorComes and responseSent.
                handler = new OnResultHandler<Service>(delegate (Service result, Error er)
                {
                    lock (lockObj)
                    {
                    Log.Fatal(LogTag, "Result Handler of getbyuri Name [" + result?.Name +"]");
                    if (er != null)
                    {
                        Log.Fatal(LogTag, "Error comes " + er.Name);
                        int value = 0;
                        if(uriErrorComes.ContainsKey(er.Name))
                        {
                            value = uriErrorComes[er.Name];
                        }
                        value++;
                        Log.Fatal(LogTag, string.Format("{0} :: {1}", er.Name,value));
                        uriErrorComes[er.Name] = value;
                        // Only a host that answered before is removed. Its service is looked up by
                        // IP, removed with notification and dropped from aliveMap. The host then
                        // leaves responseSent, so a later pass can probe it again while its error
                        // count allows.
                        if (responseSent.ContainsKey(er.Name))
                        {
                            Log.Fatal(LogTag, "Error For :   " + er.Name);
                            Service service = GetServiceByIP(er.Name);
                            if (service != null)
                            {
                                Log.Fatal(LogTag, string.Format("on lost call for  Name [{0}]  &&  URI [{1}]", service.Name, service.Uri));
                                RemoveServiceAndNotify(service);
                                aliveMap.Remove(service.Id);
                            }
                            else
                            {
                                Log.Fatal(LogTag, "Service Not found" );
                            }
                            responseSent.Remove(er.Name);

                        }
                    }
                    else if (result != null)
                    {
                        long value;
                         try
                        {
                            // A service id not yet in aliveMap throws KeyNotFoundException here.
                            // The catch then sets value to 0, so the id still gets an entry below.
                            value = aliveMap[result.Id];
                            Log.Fatal(LogTag, string.Format("resultID {0} - result.Uri.Host -{1}:: count_till {2}", result.Id,result.Uri.Host,value));
                            aliveMap[result.Id] = value + 1;                           
                        }
                        catch(Exception ex)
                        {
                            Log.Fatal(LogTag, string.Format("{0}", ex));
                            value = 0;
                        }
                        aliveMap[result.Id] = value;
                        // Marking the host as answered stops the scan loop from probing it again.
                        responseSent.Add(result.Uri.Host, result);
                        AddService(result);
                    }
                    }
                });

                // Fresh token for this run. The thread captures it and compares it with currentRun
                // on every pass.
                object run = new object();
                Thread thread = new Thread(() =>
                {
                    Log.Fatal(LogTag, string.Format(" -------------  New Thread Creation {0} -----------", Thread.CurrentThread.ManagedThreadId));
                    while (Searching && run == currentRun)
                    {
                        Log.Fatal(LogTag, string.Format("Reading all IPs {0}", timer_service++));


                        if (File.Exists(ArpTablePath))
                        {
                            // The ARP table is reread on every pass, so newly listed neighbours
                            // get probed.
                            FileStream fileStream = new FileStream(ArpTablePath, FileMode.Open, FileAccess.Read);
                            arpFinding = ParseProcNetArp(fileStream);
                            fileStream.Close();
                        }
                        else
                        {
                            Log.Fatal(LogTag, "File is not exist");
                        }

                        Log.Fatal(LogTag, string.Format(" ip found ::  {0}  ", arpFinding?.Count));
                        if (arpFinding != null)
                        {
                            foreach (var bytes in arpFinding)
                            {
                                try
                                {
                                    int value = 0;
                                    // Builds the probe URI from the IP with a fixed port and API
                                    // path. An invalid string makes the Uri constructor throw, and
                                    // only that entry is skipped.
                                    uri_result = "http://"+bytes+":8001/api/v2/";
                                    Uri uri = new Uri(uri_result);
                                    bool known;
                                    lock (lockObj)
                                    {
                                    if (uriErrorComes.ContainsKey(bytes))
                                    {
                                        try
                                        {
                                             value = uriErrorComes[bytes];
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Fatal(LogTag, "Try GetVale exception for " + bytes);
                                        }
                                    }
                                    known = responseSent.ContainsKey(bytes);
                                    }

                                    // Skips hosts that already answered and hosts with more than
                                    // MAX_DISCOVER_NUM failures. A host with 4 recorded errors is
                                    // not probed again until ClearServices resets the counts.
                                    if (known || value > MAX_DISCOVER_NUM)
                                    {
                                        Log.Fatal(LogTag, "Service Sent to Process || Not Reachable already " + bytes);
                                        continue;
                                    }
                                    else
                                    {
                                        Log.Fatal(LogTag, "Request for URI :  " + uri.ToString());
                                        Service.GetByURI(uri, SERVICE_CHECK_TImeOUT, handler);
                                    }                                 
                                }
                                catch (Exception ex)
                                {
                                    Log.Fatal(LogTag, "Exception occurs for " + bytes);
                                }
                            }
                        }
                        if (Searching && run == currentRun)
                        {
                            Thread.Sleep(5000);

                            // timer_service is incremented once at the top of each pass, so it
                            // equals 3 after the third pass and the reap runs. With 5 s plus 20 s
                            // of sleep per pass, that is about every 75 s.
                            if ((timer_service % MAX_DISCOVER_NUM) == 0)
                            {
                                ReapServices();

                            }

                            //Giving extra sleep to reduce CPU train on Continous scanning by default

                            Thread.Sleep((int)DISCOVER_INTERVAL * 20);
                        }
                        else
                        {
                            break;
                        }
                    }
                    Log.Fatal(LogTag, string.Format(" -------------  Exit Thread {0} -----------", Thread.CurrentThread.ManagedThreadId));
                });

                // Stopping first clears the previous run's state. Replacing currentRun below then
                // makes the old thread exit at its next check.
                if (Searching)
                {
                    Stop();
                }
                ClearServices();
                // The token and the flag are set before thread.Start, so the new loop's first
                // condition check passes.
                currentRun = run;
                Searching = true;
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception e)
            {
                Log.Fatal(LogTag, e.ToString());
            }

            Log.Fatal(LogTag, " -------------  Return Function to Caller -----------");
        }

        /// <summary>
        /// Hides the base ClearServices: it calls it and then empties the three local dictionaries
        /// under the shared lock.
        /// </summary>
        private void ClearServices()
        {
            Log.Fatal(LogTag, " Clear Services ");
            base.ClearServices();
            lock (lockObj)
            {
                responseSent.Clear();
                uriErrorComes.Clear();
                aliveMap.Clear();
            }
        }

        /// <summary>
        /// Returns without waiting for the scan thread. The thread sees the lowered flag only at
        /// its next loop check, up to about 25 s later, and may run one reap before that.
        /// </summary>
        public override bool Stop()
        {
            Log.Fatal(LogTag, " STOP Discovery ");
            ClearServices();
            Searching = false;
            return true;
        }

        /// <summary>
        /// Key/value pair that XmlSerializer writes as two XML attributes rather than child
        /// elements.
        /// </summary>
        internal class Item
        {
            [XmlAttribute]
            public string Key;
            [XmlAttribute]
            public string Value;
        }
    }
}
