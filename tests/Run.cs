using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

// Programs write the device's fixed paths (/home/owner/..., /opt/usr/...), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Runs a program through the launcher, as its README command does, in a process of its own.</summary>
    public class Run
    {
        public string Out;
        public string Err;
        public int Code;
        public string Root;

        public static string Repo
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "Apps.sln")))
                {
                    dir = dir.Parent;
                }
                return dir.FullName;
            }
        }

        /// <summary>Tests make files in the owner's home before a program runs: it is there as the launcher provides it.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ProvideOwnerHome() => Launcher.Program.ProvideOwnerHome();

        public static string NewRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "tizen-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(root);
            return root;
        }

        /// <summary>
        /// Starts part with its arguments, settings lines and standard-input commands; waits for it to end.
        /// An input line "until TEXT" is not sent: the lines after it wait until TEXT is printed on standard output or logged
        /// (standard error) after the last command was sent.
        /// </summary>
        public static Run Start(string part, string[] args, string[] settings = null, string input = "", string root = null, int timeoutMs = 120000)
        {
            root ??= NewRoot();
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Launcher.dll"));
            if (settings != null)
            {
                string file = Path.Combine(root, "settings.txt");
                File.WriteAllLines(file, settings);
                psi.ArgumentList.Add("--settings");
                psi.ArgumentList.Add(file);
            }
            psi.ArgumentList.Add("--root");
            psi.ArgumentList.Add(root);
            psi.ArgumentList.Add(part);
            foreach (var a in args)
            {
                psi.ArgumentList.Add(a);
            }
            using var p = Process.Start(psi);
            var output = new System.Text.StringBuilder();
            var log = new System.Text.StringBuilder();
            // What "until" looks in: standard output and the log, a line at a time as they come.
            var seen = new System.Text.StringBuilder();
            int open = 2;
            System.Threading.Thread Read(StreamReader stream, System.Text.StringBuilder into)
            {
                var thread = new System.Threading.Thread(() =>
                {
                    string line;
                    while ((line = stream.ReadLine()) != null)
                    {
                        lock (seen)
                        {
                            into.Append(line).Append('\n');
                            seen.Append(line).Append('\n');
                            System.Threading.Monitor.PulseAll(seen);
                        }
                    }
                    lock (seen)
                    {
                        open--;
                        System.Threading.Monitor.PulseAll(seen);
                    }
                });
                thread.Start();
                return thread;
            }
            var readers = new[] { Read(p.StandardOutput, output), Read(p.StandardError, log) };
            var clock = Stopwatch.StartNew();
            int sent = 0;
            foreach (var line in input.Split('\n'))
            {
                // "until <text>": the next commands wait for the program to print or log that text
                // (since the last command was sent), not for a fixed time; no longer once it has ended.
                if (line.StartsWith("until "))
                {
                    Until(seen, line.Substring(6).TrimEnd('\r'), sent, timeoutMs - (int)clock.ElapsedMilliseconds, () => open == 0);
                    continue;
                }
                try
                {
                    lock (seen)
                    {
                        sent = seen.Length;
                    }
                    p.StandardInput.Write(line + "\n");
                    p.StandardInput.Flush();
                }
                catch (IOException)
                {
                    break;
                }
            }
            try
            {
                p.StandardInput.Close();
            }
            catch (IOException)
            {
            }
            if (!p.WaitForExit(Math.Max(0, timeoutMs - (int)clock.ElapsedMilliseconds)))
            {
                p.Kill(true);
            }
            foreach (var reader in readers)
            {
                reader.Join();
            }
            return new Run { Out = output.ToString(), Err = log.ToString(), Code = p.HasExited ? p.ExitCode : -1, Root = root };
        }

        /// <summary>Waits until text stands in the output after position from (or the time is out, or the program has ended).</summary>
        static void Until(System.Text.StringBuilder output, string text, int from, int timeoutMs, Func<bool> ended)
        {
            var clock = Stopwatch.StartNew();
            lock (output)
            {
                // Only what came since the last look (and the text's length before it) is searched again.
                while (output.ToString(from, output.Length - from).IndexOf(text, StringComparison.Ordinal) < 0)
                {
                    from = Math.Max(from, output.Length - text.Length);
                    int left = timeoutMs - (int)clock.ElapsedMilliseconds;
                    if (left <= 0 || ended())
                    {
                        return;
                    }
                    System.Threading.Monitor.Wait(output, left);
                }
            }
        }
    }
}
