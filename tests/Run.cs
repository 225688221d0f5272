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

        public static string NewRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "tizen-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(root);
            return root;
        }

        /// <summary>
        /// Starts part with its arguments, settings lines and standard-input commands; waits for it to end.
        /// An input line "until TEXT" is not sent: the lines after it wait until TEXT is printed on standard output.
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
            var err = p.StandardError.ReadToEndAsync();
            var reader = new System.Threading.Thread(() =>
            {
                string line;
                while ((line = p.StandardOutput.ReadLine()) != null)
                {
                    lock (output)
                    {
                        output.Append(line).Append('\n');
                        System.Threading.Monitor.PulseAll(output);
                    }
                }
            });
            reader.Start();
            var clock = Stopwatch.StartNew();
            int seen = 0;
            foreach (var line in input.Split('\n'))
            {
                // "until <text>": the next commands wait for the program to print that text (after
                // what an earlier "until" saw), not for a fixed time.
                if (line.StartsWith("until "))
                {
                    seen = Until(output, line.Substring(6).TrimEnd('\r'), seen, timeoutMs - (int)clock.ElapsedMilliseconds);
                    continue;
                }
                try
                {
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
            reader.Join();
            return new Run { Out = output.ToString(), Err = err.Result, Code = p.HasExited ? p.ExitCode : -1, Root = root };
        }

        /// <summary>Waits until text stands in the output after position from; returns the position after it (from on time-out).</summary>
        static int Until(System.Text.StringBuilder output, string text, int from, int timeoutMs)
        {
            var clock = Stopwatch.StartNew();
            lock (output)
            {
                while (true)
                {
                    int at = output.ToString().IndexOf(text, from, StringComparison.Ordinal);
                    if (at >= 0)
                    {
                        return at + text.Length;
                    }
                    int left = timeoutMs - (int)clock.ElapsedMilliseconds;
                    if (left <= 0)
                    {
                        return from;
                    }
                    System.Threading.Monitor.Wait(output, left);
                }
            }
        }
    }
}
