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

        /// <summary>Starts part with its arguments, settings lines and standard-input commands; waits for it to end.</summary>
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
            var err = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEndAsync();
            p.StandardInput.Write(input);
            p.StandardInput.Close();
            if (!p.WaitForExit(timeoutMs))
            {
                p.Kill(true);
            }
            return new Run { Out = output.Result, Err = err.Result, Code = p.HasExited ? p.ExitCode : -1, Root = root };
        }
    }
}
