// Stand-in for the TV's app launcher:
//   dotnet run --project stubs/Launcher -- [--settings FILE] [--root DIR] <part> [operation] [key=value ...]
// loads the program's assembly from out/, builds its app control from the arguments, calls its
// Main, and feeds it the commands read from standard input (see README.md).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using StubHost;

namespace Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The device's security label comes from the preloaded stand-in (stubs/native/preload):
            // the launcher starts itself again with it when it is not loaded yet.
            string preload = Path.Combine(AppContext.BaseDirectory, "libtizenpreload.so");
            if (File.Exists(preload) && !(Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "").Contains(preload))
            {
                var psi = new System.Diagnostics.ProcessStartInfo(Environment.ProcessPath) { UseShellExecute = false };
                if (Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet")
                {
                    psi.ArgumentList.Add(typeof(Program).Assembly.Location);
                }
                foreach (var a in args)
                {
                    psi.ArgumentList.Add(a);
                }
                psi.Environment["LD_PRELOAD"] = (preload + " " + Environment.GetEnvironmentVariable("LD_PRELOAD")).Trim();
                using var child = System.Diagnostics.Process.Start(psi);
                child.WaitForExit();
                return child.ExitCode;
            }

            string settings = null, root = null, part = null, operation = null;
            int i = 0;
            for (; i < args.Length; i++)
            {
                if (args[i] == "--settings" && i + 1 < args.Length)
                {
                    settings = args[++i];
                }
                else if (args[i] == "--root" && i + 1 < args.Length)
                {
                    root = args[++i];
                }
                else
                {
                    part = args[i++];
                    break;
                }
            }
            if (part == null)
            {
                Console.Error.WriteLine("usage: Launcher [--settings FILE] [--root DIR] <part> [operation] [key=value ...]");
                return 2;
            }
            if (i < args.Length && !args[i].Contains("="))
            {
                operation = args[i++];
            }
            var extra = Host.Pairs(args, i);

            string outDir = AppContext.BaseDirectory;
            string repo = FindRepo(outDir);
            string partDir = Directory.GetDirectories(repo).Select(Path.GetFileName)
                .FirstOrDefault(d => d == part || Regex.IsMatch(d, "^" + Regex.Escape(part) + "_"));
            // A program of its own in the repository (an example, e.g. examples/NAME) is named by its folder.
            if (partDir == null && part.Contains('/') && Directory.Exists(Path.Combine(repo, part)))
            {
                partDir = part;
            }
            if (partDir == null)
            {
                Console.Error.WriteLine("launcher: no part " + part);
                return 2;
            }
            string assemblyName = AssemblyNameOf(Path.Combine(repo, partDir));
            string assemblyPath = Path.Combine(outDir, assemblyName + ".dll");
            if (!File.Exists(assemblyPath))
            {
                Console.Error.WriteLine("launcher: " + assemblyPath + " is not built");
                return 2;
            }

            if (settings != null)
            {
                Host.LoadSettings(settings);
            }
            Host.Root = root;
            Install(Path.Combine(repo, partDir), Host.EnsureRoot());
            LinkBin(Host.Root, outDir);
            Host.LaunchOperation = Host.Operation(operation);
            Host.LaunchExtraData.AddRange(extra);
            Host.CallerAppId = Host.Setting("caller", "launcher");
            Host.Commands = Console.In;

            MarkPlatformReady();
            MsfServer.Start();
            Native.Install(outDir);
            Native.SetRoot(Host.Root);
            Native.ResolveAssembliesFrom(outDir);
            var assembly = Assembly.LoadFrom(assemblyPath);
            var main = FindMain(assembly);
            if (main == null)
            {
                Console.Error.WriteLine("launcher: " + assemblyName + " has no Main");
                return 2;
            }
            Host.AppId = Host.Setting("appid", main.DeclaringType.Namespace?.ToLowerInvariant() ?? assemblyName.ToLowerInvariant());
            Console.Error.WriteLine("launcher: " + main.DeclaringType.FullName + ".Main as " + Host.AppId + ", root " + Host.Root);
            ProvideDeviceFolders(Host.AppId);

            // The app's arguments are its extra data, key then value, as the platform passes a bundle.
            string[] appArgs = extra.SelectMany(p => new[] { p.Key, p.Value }).ToArray();
            try
            {
                object result = main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { appArgs });
                // The app's process ends with its Main, as the TV's launcher ends it: worker
                // threads the app leaves running (retry loops, delayed flags) are not waited for.
                Console.Out.Flush();
                Environment.Exit(result is int code ? code : 0);
                return 0;
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine("launcher: the program failed: " + e.InnerException);
                // As when Main returns: threads the program started do not keep the process.
                Console.Out.Flush();
                Environment.Exit(1);
                return 1;
            }
        }

        /// <summary>The platform's services are up: the app manager's, the window manager's, the source service's and the security labels' (smack) ready markers.</summary>
        static void MarkPlatformReady()
        {
            foreach (var marker in new[] { "/run/.amd_ready", "/run/.wm_ready", "/run/user/5001/source_service_ready", "/tmp/smack_early_ready" })
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(marker));
                    if (!File.Exists(marker))
                    {
                        File.WriteAllText(marker, "");
                    }
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    Console.Error.WriteLine("launcher: cannot mark " + marker + " ready: " + e.Message);
                }
            }
        }

        /// <summary>
        /// The folders that the TV image holds: the owner's home (below), the app's /opt/data/&lt;appid&gt;,
        /// and the data and shared/trusted folders of each installed package (the app's own and those the settings install).
        /// </summary>
        static void ProvideDeviceFolders(string appId)
        {
            ProvideOwnerHome();
            var packages = new System.Collections.Generic.List<string> { Host.Setting("app." + appId + ".package", appId) };
            lock (Host.Settings)
            {
                packages.AddRange(Host.Settings.Where(s => s.Key.StartsWith("app.") && s.Key.EndsWith(".package")).Select(s => s.Value));
            }
            try
            {
                Directory.CreateDirectory("/opt/data/" + appId);
                foreach (var package in packages.Distinct())
                {
                    Directory.CreateDirectory("/home/owner/apps_rw/" + package + "/data");
                    Directory.CreateDirectory("/home/owner/apps_rw/" + package + "/shared/trusted");
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Console.Error.WriteLine("launcher: cannot provide the app's folders: " + e.Message);
            }
        }

        /// <summary>
        /// The owner's home under its two names, one folder (the missing name becomes a link to the
        /// other), with its share/.voice, as the TV image holds it.
        /// </summary>
        public static void ProvideOwnerHome()
        {
            const string home = "/home/owner", usrHome = "/opt/usr/home/owner";
            try
            {
                if (Directory.Exists(usrHome) && !Directory.Exists(home))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(home));
                    Directory.CreateSymbolicLink(home, usrHome);
                }
                Directory.CreateDirectory(home + "/share/.voice");
                if (!Directory.Exists(usrHome))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(usrHome));
                    Directory.CreateSymbolicLink(usrHome, home);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Console.Error.WriteLine("launcher: cannot provide " + home + ": " + e.Message);
            }
        }

        static string FindRepo(string from)
        {
            var dir = new DirectoryInfo(from);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Apps.sln")))
            {
                dir = dir.Parent;
            }
            return dir?.FullName ?? Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// The AssemblyName that the part's csproj sets, else the folder's name. A part without a
        /// csproj of its own is built by the csproj of another part that compiles its folder
        /// (Include="../&lt;part folder&gt;/..."): that csproj's AssemblyName.
        /// </summary>
        static string AssemblyNameOf(string partPath)
        {
            var csproj = Directory.GetFiles(partPath, "*.csproj").FirstOrDefault();
            if (csproj == null)
            {
                string folder = Path.GetFileName(partPath);
                csproj = Directory.GetDirectories(Path.GetDirectoryName(partPath))
                    .SelectMany(d => Directory.GetFiles(d, "*.csproj"))
                    .FirstOrDefault(f => File.ReadAllText(f).Contains("Include=\"../" + folder + "/"));
            }
            if (csproj != null)
            {
                var m = Regex.Match(File.ReadAllText(csproj), "<AssemblyName>([^<]+)</AssemblyName>");
                if (m.Success)
                {
                    return m.Groups[1].Value.Trim();
                }
            }
            return Path.GetFileName(partPath);
        }

        /// <summary>
        /// The app's bin/ holds its assemblies and the libraries it ships (code loads some of them
        /// by path, as bin/Tizen.Bixby.dll): the run's root gets bin/ as a link to the built ones.
        /// </summary>
        static void LinkBin(string rootPath, string outDir)
        {
            string bin = Path.Combine(rootPath, "bin");
            if (!Directory.Exists(bin) && !File.Exists(bin))
            {
                Directory.CreateSymbolicLink(bin, Path.GetFullPath(outDir));
            }
        }

        /// <summary>Copies what the app ships in its part (res/, shared/res/) into the run's root, as installing it would.</summary>
        static void Install(string partPath, string rootPath)
        {
            foreach (var sub in new[] { "res", "shared/res" })
            {
                string from = Path.Combine(partPath, sub);
                if (!Directory.Exists(from))
                {
                    continue;
                }
                foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                {
                    string to = Path.Combine(rootPath, sub, Path.GetRelativePath(from, file));
                    if (!File.Exists(to))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(to));
                        File.Copy(file, to);
                    }
                }
            }
        }

        static MethodInfo FindMain(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types.Select(t => t.GetMethod("Main", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string[]) }, null)
                                     ?? t.GetMethod("Main", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null))
                        .FirstOrDefault(m => m != null);
        }
    }
}
