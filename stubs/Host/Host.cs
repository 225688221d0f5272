// Stand-in for the TV platform's process host: the launch context that the launcher (or a test)
// sets before a program's Main runs, the main loop that runs posted work and timers, the run's
// settings (vconf and system information), and the lines printed for what the app sends out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace StubHost
{
    public static class Host
    {
        static readonly object printLock = new object();

        /// <summary>The run's system settings and information, read from the launcher's --settings file.</summary>
        public static Dictionary<string, string> Settings { get; } = new Dictionary<string, string>();

        /// <summary>The folder that holds the app's res/, data/ and shared/ folders.</summary>
        public static string Root { get; set; }

        /// <summary>The application id of the program that runs.</summary>
        public static string AppId { get; set; } = "org.tizen.stub";

        /// <summary>The first app control: operation and extra data.</summary>
        public static string LaunchOperation { get; set; } = "http://tizen.org/appcontrol/operation/default";
        public static List<KeyValuePair<string, string>> LaunchExtraData { get; } = new List<KeyValuePair<string, string>>();

        /// <summary>The app that launched this one, and that sends the launcher's messages.</summary>
        public static string CallerAppId { get; set; } = "launcher";

        /// <summary>Commands to the running app, one a line; null runs the app until it exits.</summary>
        public static TextReader Commands { get; set; }

        /// <summary>Where the lines for what the app sends out go.</summary>
        public static TextWriter Out { get; set; } = Console.Out;

        public static MainLoop Loop { get; private set; } = new MainLoop();

        /// <summary>Set by the app framework stand-ins: a new app control, a key, a message, a dump.</summary>
        public static Action<string, List<KeyValuePair<string, string>>> AppControlHandler;
        public static Action<string> KeyHandler;
        /// <summary>The device the launcher's current key comes from (`key <Name> <device>`), "" when none.</summary>
        public static string KeyDevice { get; set; } = "";
        public static Action<string, List<KeyValuePair<string, string>>> MessageHandler;
        public static Action<TextWriter> DumpHandler;
        /// <summary>Set by the event manager stand-in: a system or user event by name, with its data.</summary>
        public static Action<string, List<KeyValuePair<string, string>>> EventHandler;
        /// <summary>Set by the running application: the system's low-memory signal with its status (1 normal, 2 soft, 4 hard warning).</summary>
        public static Action<int> LowMemoryHandler;
        /// <summary>The system language changes: `locale <ll_CC>` (the app hears its locale-changed event).</summary>
        public static Action<string> LocaleHandler;
        /// <summary>Another app takes the screen (`pause`) or gives it back to the app (`resume`): the app is paused or resumed, its window loses or gains the focus.</summary>
        public static Action<bool> ResumeHandler;

        /// <summary>Prints one line for something the app sends out.</summary>
        public static void Print(string kind, string text)
        {
            lock (printLock)
            {
                Out.WriteLine(kind + ": " + text);
                Out.Flush();
            }
        }

        public static string Setting(string key, string fallback = null)
        {
            lock (Settings)
            {
                return Settings.TryGetValue(key, out var v) ? v : fallback;
            }
        }

        public static void LoadSettings(string file)
        {
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    lock (Settings)
                    {
                        Settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
        }

        /// <summary>Makes the root's folders; a fresh folder under the system's temp when none is given.</summary>
        public static string EnsureRoot()
        {
            if (string.IsNullOrEmpty(Root))
            {
                Root = Path.Combine(Path.GetTempPath(), "tizen-stub-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            }
            Root = Path.GetFullPath(Root);
            foreach (var sub in new[] { "res", "data", "cache", "shared/res", "shared/data", "shared/trusted" })
            {
                Directory.CreateDirectory(Path.Combine(Root, sub));
            }
            return Root;
        }

        /// <summary>A new main loop for the next program run in this process.</summary>
        public static void ResetLoop()
        {
            Loop = new MainLoop();
        }

        /// <summary>Reads the commands on a thread of its own and posts each to the main loop.</summary>
        public static void StartCommandReader(Action quit)
        {
            var reader = Commands;
            if (reader == null)
            {
                return;
            }
            var loop = Loop;
            var thread = new Thread(() =>
            {
                string line;
                while ((line = SafeReadLine(reader)) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    var words = SplitWords(line);
                    string cmd = words[0];
                    if (cmd == "quit")
                    {
                        break;
                    }
                    if (cmd == "wait")
                    {
                        int ms = words.Count > 1 && int.TryParse(words[1], out var w) ? w : 0;
                        Thread.Sleep(ms);
                        continue;
                    }
                    loop.Post(() => RunCommand(cmd, words));
                    loop.WaitIdle();
                }
                loop.Post(quit);
            });
            thread.IsBackground = true;
            thread.Name = "launcher-commands";
            thread.Start();
        }

        static string SafeReadLine(TextReader reader)
        {
            try
            {
                return reader.ReadLine();
            }
            catch (ObjectDisposedException)
            {
                return null;
            }
        }

        static void RunCommand(string cmd, List<string> words)
        {
            switch (cmd)
            {
                case "key":
                    // key <Name> [device]: the device the key comes from (e.g. wheel), else none.
                    if (words.Count > 1)
                    {
                        KeyDevice = words.Count > 2 ? words[2] : "";
                        KeyHandler?.Invoke(words[1]);
                    }
                    break;
                case "appcontrol":
                    {
                        bool hasOperation = words.Count > 1 && !words[1].Contains("=");
                        AppControlHandler?.Invoke(hasOperation ? Operation(words[1]) : Operation(null), Pairs(words, hasOperation ? 2 : 1));
                    }
                    break;
                case "message":
                    if (words.Count > 1)
                    {
                        MessageHandler?.Invoke(words[1], Pairs(words, 2));
                    }
                    break;
                case "setting":
                    // Another app writes system settings: setting key=value ...
                    foreach (var pair in Pairs(words, 1))
                    {
                        Tizen.TV.System.Vconf.WriteFromOutside(pair.Key, pair.Value);
                    }
                    // The source list or a USB device changed: the source list service tells it.
                    if (Pairs(words, 1).Exists(pair => pair.Key == "sourcelist" || pair.Key.StartsWith("usb.")))
                    {
                        Native.SourceListChanged();
                    }
                    break;
                case "package":
                    // The package manager installs, updates or uninstalls a package: package <install|update|uninstall> <pkgid>
                    if (words.Count > 2)
                    {
                        Tizen.Applications.PackageManager.ChangeFromOutside(words[1], words[2]);
                    }
                    break;
                case "app":
                    // Another app starts or ends: app <launch|terminate> <appid>
                    if (words.Count > 2)
                    {
                        Tizen.Applications.ApplicationManager.ChangeFromOutside(words[1], words[2]);
                    }
                    break;
                case "event":
                    if (words.Count > 1)
                    {
                        EventHandler?.Invoke(words[1], Pairs(words, 2));
                    }
                    break;
                case "lowmemory":
                    // The system runs low on memory: lowmemory <status>; as on the TV, the status is
                    // set in memory/sysman/low_memory and the app hears its low-memory event.
                    if (words.Count > 1 && int.TryParse(words[1], out int lowStatus))
                    {
                        Tizen.TV.System.Vconf.WriteFromOutside("memory/sysman/low_memory", words[1]);
                        LowMemoryHandler?.Invoke(lowStatus);
                    }
                    break;
                case "locale":
                    if (words.Count > 1)
                    {
                        LocaleHandler?.Invoke(words[1]);
                    }
                    break;
                case "pause":
                case "resume":
                    ResumeHandler?.Invoke(cmd == "resume");
                    break;
                case "dump":
                    if (DumpHandler != null)
                    {
                        lock (printLock)
                        {
                            DumpHandler(Out);
                            Out.Flush();
                        }
                    }
                    else
                    {
                        Print("dump", "(no window)");
                    }
                    break;
                default:
                    Console.Error.WriteLine("launcher: unknown command " + cmd);
                    break;
            }
        }

        /// <summary>An operation given by its last word ("default", "view") or in full.</summary>
        public static string Operation(string word)
        {
            if (string.IsNullOrEmpty(word))
            {
                return "http://tizen.org/appcontrol/operation/default";
            }
            return word.Contains("/") ? word : "http://tizen.org/appcontrol/operation/" + word;
        }

        /// <summary>key=value words from index on; a value may be quoted.</summary>
        public static List<KeyValuePair<string, string>> Pairs(IList<string> words, int from)
        {
            var list = new List<KeyValuePair<string, string>>();
            for (int i = from; i < words.Count; i++)
            {
                int eq = words[i].IndexOf('=');
                if (eq > 0)
                {
                    list.Add(new KeyValuePair<string, string>(words[i].Substring(0, eq), words[i].Substring(eq + 1)));
                }
            }
            return list;
        }

        /// <summary>Splits on spaces; double quotes keep spaces inside a word and are removed; \" is a double quote kept in the word.</summary>
        public static List<string> SplitWords(string line)
        {
            var words = new List<string>();
            var cur = new System.Text.StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '\\' && i + 1 < line.Length && line[i + 1] == '"')
                {
                    cur.Append('"');
                    any = true;
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (c == ' ' && !quoted)
                {
                    if (any)
                    {
                        words.Add(cur.ToString());
                        cur.Clear();
                        any = false;
                    }
                }
                else
                {
                    cur.Append(c);
                    any = true;
                }
            }
            if (any)
            {
                words.Add(cur.ToString());
            }
            return words;
        }

        public static string Format(IEnumerable<KeyValuePair<string, string>> pairs)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var p in pairs)
            {
                sb.Append(' ').Append(p.Key).Append('=').Append(p.Value);
            }
            return sb.ToString();
        }
    }
}
