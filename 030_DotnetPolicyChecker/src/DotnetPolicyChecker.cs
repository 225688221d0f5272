/*
 * Runs the checker's request loop. It hands a callback to a native pipe server in
 * libdotnet_plugin.so, parses each text message it receives, and replies through
 * create_pipe_client with "PASS" or "FAIL". The constructor resolves the framework paths, builds
 * the whitelists and the signature checker, then registers the callback on a background task. Two
 * message kinds are handled: AddAppLibsToWhiteList registers an app's dll and so files under its
 * pid and validates them, and RequestForDllValidation validates single assembly paths. While
 * SignatureChecker reports a skip signature, every message gets PASS without being parsed.
 */
namespace DotnetPolicyChecker
{
    using Tizen;
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;

    /// <summary>
    /// Class of <c>DotnetPolicyChecker</c> in DotnetPolicyChecker namespace which will check policies, such as DllValidation.
    /// </summary>
    internal class DotnetPolicyChecker
    {
        /// <summary>
        /// The delegate which is called when events occurs. 
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="userData">userData</param>
        internal delegate void PolicyCheckerCallBack(string message, IntPtr userData);

        /// <summary>
        /// The method declared in the dll library to create the server.
        /// </summary>
        /// <param name="pipe_message_changed_cb">pipe_message_changed_cb</param>
        [DllImport("libdotnet_plugin.so", EntryPoint = "create_pipe_server")]
        internal static extern void create_pipe_server(PolicyCheckerCallBack pipe_message_changed_cb);

        /// <summary>
        /// The method declared in the dll library to create a client with messages.
        /// </summary>
        /// <param name="message">message</param>
        [DllImport("libdotnet_plugin.so", EntryPoint = "create_pipe_client")]
        internal static extern void create_pipe_client(string message);

        /// <summary>
        /// The method registers a delegate as an event handler.
        /// </summary>
        /// <param name="callback">Delegate to catch the events</param>
        internal void RegisterPolicyCheckerCallback(PolicyCheckerCallBack callback)
        {
            // The delegate is stored in a static field before it is handed to native code. This
            // keeps it reachable, so the garbage collector does not reclaim it while the pipe
            // server still holds its function pointer.
            Log.Info(ComData.LogTag, "RegistePolicyCheckerCallback()");
            policyCheckerCB = callback;
            create_pipe_server(callback);
        }

        /// <summary>
        /// Delegate for registPolicyChecker.
        /// </summary>
        private static PolicyCheckerCallBack policyCheckerCB;

        /// <summary>
        /// This is a WhiteListManager entity.
        /// </summary>
        private WhiteListManager whiteListManager = null;

        /// <summary>
        /// This is a SignatureChecker entity.
        /// </summary>
        private SignatureChecker signatureChecker = null;

        /// <summary>
        /// The Constructor. To run the server, this method must be executed by Task.
        /// </summary>
        internal DotnetPolicyChecker()
        {
            // Order matters: GetFXPath must update the framework paths before WhiteListManager
            // scans them to build the default whitelist.
            ComData.GetFXPath();
            whiteListManager = new WhiteListManager();
            signatureChecker = new SignatureChecker();
            // Callbacks can arrive once this task reaches create_pipe_server. whiteListManager and
            // signatureChecker are assigned before the task starts, so the handler never sees them
            // null.
            Task.Run(() => RegisterPolicyCheckerCallback(PolicyCheckMessageReceived));
        }

        /// <summary>
        /// The method will be called when the client sends the message via pipe communication.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="userData">userData</param>
        internal void PolicyCheckMessageReceived(string message, IntPtr userData)
        {
            // With a skip signature the reply is one PASS per message. On the normal path each
            // handler replies once per line, so a multi-line request gets a single reply only
            // here.
            if (signatureChecker.CurrentSignatureStatus == SignatureStatus.Exist)
            {
                Log.Info(ComData.LogTag, "Skip Dll Validating! - This TV has Dll Validator Skip Signature.");
                create_pipe_client("PASS");
            }
            else
            {
                Log.Info(ComData.LogTag, "PolicyCheck Message Received");
                if (String.IsNullOrWhiteSpace(message))
                {
                    // An empty message gets no reply at all, and so does a message that starts
                    // with neither known prefix.
                    Log.Error(ComData.LogTag, "Message is Empty");
                    return;
                }

                Log.Info(ComData.LogTag, "Full Message : " + message);

                if (message.StartsWith("AddAppLibsToWhiteList:"))
                {
                    TaskForAddingDLLToWhiteList(message);
                }
                else if (message.StartsWith("RequestForDllValidation:"))
                {
                    TaskForValidatingDll(message);
                }
            }
        }

        /// <summary>
        /// Each line after the prefix is read as "pid:path". For example,
        /// "AddAppLibsToWhiteList:123:/opt/app" yields the line "123:/opt/app", giving pid "123"
        /// and path "/opt/app". Each line with a non-blank path gets its own PASS or FAIL.
        /// </summary>
        internal void TaskForAddingDLLToWhiteList(string message)
        {
            string[] lines = message.Split(new string[] { "AddAppLibsToWhiteList:", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int count = 0; count < lines.Length; count++)
            {
                string[] splits = lines[count].Split(":");
                string pid = splits[0];
                string path = splits[1];
                Log.Info(ComData.LogTag, "App AppLibs to WhiteList : " + path);
                // Utils.RemoveAllNIFile runs on the bin and lib subdirectories before the app's
                // files are listed, so both the whitelist and the validation see the directory as
                // it is after that call.
                Utils.RemoveAllNIFile(path + "/bin");
                Utils.RemoveAllNIFile(path + "/lib");

                if (!String.IsNullOrWhiteSpace(path))
                {
                    try
                    {
                        // Registration must come before validation, because ValidateAppDll checks
                        // each app file against this pid's absolute-path list, which was just
                        // rebuilt here.
                        whiteListManager.AddAppDllAndSoFilesToWhiteList(pid, path);

                        if (!DllValidator.ValidateAppDll(pid, path, whiteListManager))
                        {
                            create_pipe_client("FAIL");
                        }
                        else
                        {
                            create_pipe_client("PASS");
                        }
                    }
                    catch (System.ArgumentNullException e)
                    {
                        Log.Error(ComData.LogTag, "Wrong Argument - " + e.Message);
                        create_pipe_client("FAIL");
                    }
                    catch (System.IO.DirectoryNotFoundException e)
                    {
                        Log.Error(ComData.LogTag, "Directory Not Found : " + e.Message);
                        create_pipe_client("FAIL");
                    }
                }
            }
        }

        /// <summary>
        /// Lines are parsed as "pid:path", as in the add request. A line without a colon is skipped
        /// with no reply, a blank path or pid gets FAIL, and every other line gets exactly one PASS
        /// or FAIL.
        /// </summary>
        internal void TaskForValidatingDll(string message)
        {
            string preString = "RequestForDllValidation:";//start-point
            string[] lines = message.Split(new string[] { preString, "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Log.Info(ComData.LogTag, "-DLL List-");

            foreach (var line in lines)
            {
                string[] splits = line.Split(":");
                if (splits.Length < 2)
                {
                    continue;
                }

                string pid = splits[0];
                string filePath = splits[1];
                int count = 0;

                if (String.IsNullOrWhiteSpace(filePath))
                {
                    // A blank path after the colon is treated as an assembly loaded without a file
                    // location, and it is rejected.
                    Log.Info(ComData.LogTag, "[FAIL] Assembly.Load is allowed when Assembly.Location is not null. :(");
                    Utils.ShowSyspopup("Fail to Launch your App.", "[FAIL] Not allowed usage of Reflection. - Assembly.Load is allowed when Assembly.Location is not null. :(");
                    create_pipe_client("FAIL");
                    continue;
                }

                if (String.IsNullOrWhiteSpace(pid))
                {
                    Log.Info(ComData.LogTag, "[FAIL] pid is null or empty. :(");
                    create_pipe_client("FAIL");
                    continue;
                }

                // The name goes through Utils.RemoveNIFromName before any prefix or whitelist
                // check.
                filePath = Utils.RemoveNIFromName(filePath);

                if (Utils.IsAbsolutePath(filePath) && !filePath.StartsWith(preString))
                {
                    Log.Info(ComData.LogTag, "(" + ++count + ") " + filePath);
                }

                // Absolute paths go through Path.GetFullPath, so ".." segments are resolved before
                // the prefix test. With the default TizenFxPath,
                // "/usr/share/dotnet.tizen/framework/../x.dll" becomes
                // "/usr/share/dotnet.tizen/x.dll" and no longer matches the framework prefix.
                string fullPath = Utils.IsAbsolutePath(filePath) ? Path.GetFullPath(filePath) : filePath;

                // Files under /opt/dotnet/runtime/ or the framework and system dll directories
                // pass without the assembly being read.
                if (Utils.StartWithAndNotNull(fullPath, "/opt/dotnet/runtime/") || Utils.StartWithAndNotNull(fullPath, ComData.TizenFxPath) || Utils.StartWithAndNotNull(fullPath, ComData.TizenFxTvPath) || Utils.StartWithAndNotNull(fullPath, ComData.SystemDllPath))
                {
                    Log.Info(ComData.LogTag, "[PASS] Skip! - It is Framework Assembly :)");
                    create_pipe_client("PASS");
                    continue;
                }

                // Names that Utils.IsAbsolutePath rejects, and that are not under a framework
                // prefix, get FAIL without validation.
                if (Utils.IsAbsolutePath(filePath))
                {
                    try
                    {
                        // Only FileNotFoundException is caught here. An ArgumentNullException or
                        // an assembly read error from ValidateDll leaves the loop, and the
                        // remaining lines get no reply.
                        if (!DllValidator.ValidateDll(pid, filePath, whiteListManager))
                        {
                            create_pipe_client("FAIL");
                            continue;
                        }
                    }
                    catch (System.IO.FileNotFoundException e)
                    {
                        Log.Error(ComData.LogTag, "File Not Found : " + e.Message);
                        create_pipe_client("FAIL");
                        continue;
                    }

                    create_pipe_client("PASS");
                }
                else
                {
                    create_pipe_client("FAIL");
                    continue;
                }
            }
        }
    }
}
