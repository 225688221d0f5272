// Stand-in for the TV's Seal server at the other end of the Seal client library's websocket (the
// native StartConnect/SendMessage of stubs/native/stub.c that parts 060 and 111 call). A connect is
// answered a moment later, from another thread, with the init callback; each message
// ({"id": ..., "module": ..., "func": ..., ...}) prints `seal: <module> <func>` and is answered the
// same way with {"id": <its id>, "rsp": <answer>}. The answer is the text of the file that the
// run's setting seal.<module>.<func> names (e.g. seal.EBHelper.GetItems=/data/continue.json, a
// JSON array: the items of the entertainment bar, continue watching), else "".
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace StubHost
{
    public static class SealServer
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void SendHandler(IntPtr message);

        [DllImport("libtizenstub.so")]
        static extern void stub_set_seal_handler(SendHandler handler);

        [DllImport("libtizenstub.so")]
        static extern void stub_seal_init([MarshalAs(UnmanagedType.LPUTF8Str)] string version);

        [DllImport("libtizenstub.so")]
        static extern void stub_seal_deliver([MarshalAs(UnmanagedType.LPUTF8Str)] string message);

        static SendHandler handler;

        /// <summary>Answers the Seal client library's connection from now on.</summary>
        public static void Attach()
        {
            if (handler == null)
            {
                handler = Receive;
                stub_set_seal_handler(handler);
            }
        }

        static void Receive(IntPtr messagePtr)
        {
            string message = messagePtr == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(messagePtr);
            Task.Run(() =>
            {
                Thread.Sleep(50);
                try
                {
                    if (message == null)
                    {
                        stub_seal_init("stub");
                        return;
                    }
                    var request = JsonNode.Parse(message) as JsonObject;
                    string module = request?["module"]?.ToString() ?? "";
                    string func = request?["func"]?.ToString() ?? "";
                    Host.Print("seal", module + " " + func);
                    string file = Host.Setting("seal." + module + "." + func);
                    // The answer goes as text: the client hands "rsp" to its caller as a string.
                    JsonNode answer = JsonValue.Create(!string.IsNullOrEmpty(file) && File.Exists(file) ? File.ReadAllText(file) : "");
                    var reply = new JsonObject { ["id"] = request?["id"]?.ToString(), ["rsp"] = answer };
                    stub_seal_deliver(reply.ToJsonString());
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("E/SEAL: " + e.Message);
                }
            });
        }
    }
}
