// Stand-in for the TV service daemon (the tuner and its channel list) at the other end of the
// native TV service connection (libtvs-api: TCIPCConnection_Call in stubs/native/stub.c). It reads
// each call's request message, answers the channel-list and TV-mode calls from the run's settings,
// and answers every other call with result 0 and no outputs.
//
// Settings:
//   tuner.channels=<file>   the channel list: a JSON array of objects, one a channel, e.g.
//                           [{"service_id": 1001, "channel_type": 2, "major": 7, "minor": 1,
//                             "onid": 8916, "tsid": 4097, "sid": 1025, "name": "News 7"}]
//                           Keys are the column names below or column numbers ("13": 7); values
//                           are numbers, strings or booleans.
//   tuner.antenna=<n|name>  and tuner.service_mode=<n|name>: what GetTvMode answers (else nothing,
//                           and the caller keeps its defaults).
//   tv.source=<n|name>      the current source, what ISourceControl.GetCurrentSourceInfo answers
//                           (result 1); else result 0 and no output.
//   ISourceControl.SetSource prints `tvservice: SetSource <source number> <appId>` and answers 0.
//   tv.sourcestate=<n>      the state of the current source, what ISourceControl.GetSourceState
//                           answers (result 1); else result 0 and no output (the caller keeps None).
//   ISourceControl.SetPreviewSource (the home's video tile) prints `tvservice: SetPreviewSource
//   <source number> [<service id>] <appId>` and answers 1; a service id tunes that channel (it
//   becomes tuner.current), and until tv.sourcestate says otherwise the source's state is then
//   2 (signal) for a channel of the list, 3 (no signal) for any other.
//   tuner.current=<id>      the service on air, what IServiceNavigation.GetCurrentServiceInfo
//                           answers (default: the first channel of the current antenna).
//   A channel may say which antenna and service mode it is on ("antenna": n, "service_mode": n);
//   the service list and count for a TV mode then hold the channels of that mode (and those that
//   say none). SetTvMode keeps
//   the new mode in tuner.antenna / tuner.service_mode, prints `tvservice: SetTvMode <antenna>
//   <service_mode> <appId>` and answers 1. A service always carries its identity columns
//   (channel_type, service_id, major, minor, name) besides the fetched ones.
//
// Columns (the numbers of the client's CriteriaHelper.Column / ServiceData.Tag): channel_type 1,
// service_id 12, major 13, minor 14, version 16, service_type 22, onid 60, tsid 61, sid 62,
// channel_number 86, name 87.
//
// Message layout (the client's Serializer.ValueCodec): nodes of type (1 byte: 0 null, 1 leaf,
// 2 structure, 3 list, 4 map), tag (2 bytes), length (4 bytes), payload; a leaf's payload is a
// value code (1 byte) and the value's bytes. A request holds one node an input, tagged with its
// position; the reply holds one node an output (output 0 is the call's result).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;

namespace StubHost
{
    public static class TVServiceDaemon
    {
        const byte NullNode = 0, LeafNode = 1, StructureNode = 2, ListNode = 3;
        const byte CodeBool = 1, CodeInt32 = 6, CodeInt64 = 8, CodeDouble = 11, CodeString = 12;

        // CriteriaHelper.Tag and CriteriaHelper.Comparison of the client.
        const short TagFetch = 0, TagWhere = 1, TagOrderBy = 2, TagColumn = 3, TagComparison = 4, TagValue = 5;
        const int CompareEqual = 0, CompareNotEqual = 1, CompareIn = 2;

        // Results: a lookup that finds returns the count found; Error.ElementNotFound otherwise.
        const int ResultNone = 0, ResultElementNotFound = -2;

        static readonly Dictionary<string, int> Columns = new Dictionary<string, int>
        {
            { "channel_type", 1 }, { "service_id", 12 }, { "major", 13 }, { "minor", 14 }, { "version", 16 },
            { "service_type", 22 }, { "onid", 60 }, { "tsid", 61 }, { "sid", 62 }, { "channel_number", 86 }, { "name", 87 },
        };

        class Node
        {
            public byte Type;
            public short Tag;
            public byte[] Payload;
            public List<Node> Children = new List<Node>();
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int CallHandler(IntPtr iface, IntPtr method, int code, IntPtr request, int length, out IntPtr reply, out int replyLength);

        [DllImport("libtizenstub.so")]
        static extern void stub_set_tvs_handler(CallHandler handler);

        [DllImport("libtizenstub.so")]
        static extern IntPtr stub_alloc(int size);

        /// <summary>The pseudo-column of a channel's antenna ("antenna" in the channel file).</summary>
        const int AntennaColumn = -1;
        /// <summary>The pseudo-column of a channel's service mode ("service_mode" in the channel file).</summary>
        const int ServiceModeColumn = -2;
        static readonly int[] IdentityColumns = { 1, 12, 13, 14, 34, 87 };

        static CallHandler handler;
        static List<Dictionary<int, object>> channels;
        /// <summary>The state of the source since a preview tuned a channel (null before).</summary>
        static long? previewState;

        /// <summary>Answers the native TV service connection's calls from now on.</summary>
        public static void Attach()
        {
            if (handler == null)
            {
                handler = Handle;
                stub_set_tvs_handler(handler);
            }
        }

        static int Handle(IntPtr ifacePtr, IntPtr methodPtr, int code, IntPtr requestPtr, int length, out IntPtr reply, out int replyLength)
        {
            reply = IntPtr.Zero;
            replyLength = 0;
            string iface = Marshal.PtrToStringUTF8(ifacePtr) ?? "";
            string method = Marshal.PtrToStringUTF8(methodPtr) ?? "";
            try
            {
                byte[] request = new byte[Math.Max(0, length)];
                if (length > 0)
                {
                    Marshal.Copy(requestPtr, request, 0, length);
                }
                List<Node> inputs = Parse(request);
                byte[] answer = Answer(iface.Substring(iface.LastIndexOf('.') + 1), method, inputs);
                reply = stub_alloc(answer.Length);
                Marshal.Copy(answer, 0, reply, answer.Length);
                replyLength = answer.Length;
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("E/TVSERVICE: " + iface + "." + method + ": " + e.Message);
                return -1;
            }
        }

        static byte[] Answer(string iface, string method, List<Node> inputs)
        {
            var reply = new MemoryStream();
            switch (iface + "." + method)
            {
                case "IService.FindService":
                    {
                        Node criteria = Input(inputs, 0);
                        var found = Select(criteria);
                        Console.Error.WriteLine("I/TVSERVICE: FindService " + Describe(criteria) + ": " + found.Count + " found");
                        if (found.Count > 0)
                        {
                            WriteLeaf(reply, 0, 1);
                            WriteChannel(reply, 1, found[0], Fetched(criteria));
                        }
                        else
                        {
                            WriteLeaf(reply, 0, ResultElementNotFound);
                        }
                    }
                    break;
                case "IService.GetServiceCount":
                    WriteLeaf(reply, 0, ResultNone);
                    WriteLeaf(reply, 1, Select(Input(inputs, 0)).Count);
                    break;
                case "IServiceNavigation.GetServiceList":
                    {
                        Node criteria = Input(inputs, 2);
                        var found = OnAntenna(Select(criteria), Input(inputs, 3));
                        var fetched = Fetched(criteria);
                        WriteLeaf(reply, 0, ResultNone);
                        WriteNode(reply, ListNode, 1, body =>
                        {
                            for (int i = 0; i < found.Count; i++)
                            {
                                WriteChannel(body, (short)i, found[i], fetched);
                            }
                        });
                    }
                    break;
                case "IServiceNavigation.GetServiceCount":
                    WriteLeaf(reply, 0, ResultNone);
                    WriteLeaf(reply, 1, OnAntenna(Select(Input(inputs, 2)), Input(inputs, 3)).Count);
                    break;
                case "IServiceNavigation.GetCurrentServiceInfo":
                    {
                        string current = Host.Setting("tuner.current");
                        long.TryParse(Host.Setting("tuner.antenna"), out long antenna);
                        var onAir = Channels().FirstOrDefault(ch => current != null ? Canonical(ch.GetValueOrDefault(12)) == current
                            : !ch.ContainsKey(AntennaColumn) || Convert.ToInt64(ch[AntennaColumn], CultureInfo.InvariantCulture) == antenna);
                        if (onAir == null)
                        {
                            WriteLeaf(reply, 0, ResultElementNotFound);
                        }
                        else
                        {
                            WriteLeaf(reply, 0, ResultNone);
                            WriteChannel(reply, 1, onAir, Fetched(Input(inputs, 2)));
                        }
                    }
                    break;
                case "IServiceNavigation.SetTvMode":
                    {
                        object antenna = Leaf(Input(inputs, 2)), serviceMode = Leaf(Input(inputs, 3));
                        lock (Host.Settings)
                        {
                            Host.Settings["tuner.antenna"] = Canonical(antenna);
                            Host.Settings["tuner.service_mode"] = Canonical(serviceMode);
                        }
                        Host.Print("tvservice", "SetTvMode " + Canonical(antenna) + " " + Canonical(serviceMode) + " " + Text(Input(inputs, 4)));
                        WriteLeaf(reply, 0, 1);
                    }
                    break;
                case "ISourceControl.SetSource":
                    // The input set on the screen (the TV service's number of it) and the app
                    // that sets it; answered 0 (done).
                    Host.Print("tvservice", "SetSource " + Canonical(Leaf(Input(inputs, 2))) + " " + Text(Input(inputs, 3)));
                    WriteLeaf(reply, 0, ResultNone);
                    break;
                case "ISourceControl.SetPreviewSource":
                case "ISourceControl.SetPreviewSource_2":
                    {
                        string source = Canonical(Leaf(Input(inputs, 2)));
                        bool tunes = method.EndsWith("_2");
                        string service = tunes ? Canonical(Leaf(Input(inputs, 3))) : null;
                        if (tunes)
                        {
                            lock (Host.Settings)
                            {
                                Host.Settings["tuner.current"] = service;
                            }
                            previewState = Channels().Any(ch => Canonical(ch.GetValueOrDefault(12)) == service) ? 2 : 3;
                        }
                        Host.Print("tvservice", "SetPreviewSource " + source + (tunes ? " " + service : "") + " " + Text(Input(inputs, tunes ? 4 : 3)));
                        WriteLeaf(reply, 0, 1);
                    }
                    break;
                case "IServiceNavigation.GetTvMode":
                    WriteLeaf(reply, 0, ResultNone);
                    WriteSetting(reply, 1, "tuner.antenna");
                    WriteSetting(reply, 2, "tuner.service_mode");
                    break;
                case "ISourceControl.GetSourceState":
                    // The state of the current source that tv.sourcestate gives (a number); else
                    // no outputs (the caller keeps None).
                    if (!string.IsNullOrEmpty(Host.Setting("tv.sourcestate")))
                    {
                        WriteLeaf(reply, 0, 1);
                        WriteSetting(reply, 1, "tv.sourcestate");
                    }
                    else if (previewState != null)
                    {
                        WriteLeaf(reply, 0, 1);
                        WriteLeaf(reply, 1, previewState.Value);
                    }
                    else
                    {
                        WriteLeaf(reply, 0, ResultNone);
                    }
                    break;
                case "ISourceControl.GetCurrentSourceInfo":
                    // Found (1) with the source that tv.source names; else no outputs.
                    if (!string.IsNullOrEmpty(Host.Setting("tv.source")))
                    {
                        WriteLeaf(reply, 0, 1);
                        WriteSetting(reply, 1, "tv.source");
                    }
                    else
                    {
                        WriteLeaf(reply, 0, ResultNone);
                    }
                    break;
                default:
                    WriteLeaf(reply, 0, ResultNone);
                    break;
            }
            return reply.ToArray();
        }

        static Node Input(List<Node> inputs, int index)
        {
            return inputs.FirstOrDefault(n => n.Tag == index);
        }

        static Node Child(Node node, short tag)
        {
            return node?.Children.FirstOrDefault(c => c.Tag == tag);
        }

        // ---- the channel list ----

        static List<Dictionary<int, object>> Channels()
        {
            if (channels != null)
            {
                return channels;
            }
            channels = new List<Dictionary<int, object>>();
            string file = Host.Setting("tuner.channels");
            if (string.IsNullOrEmpty(file))
            {
                return channels;
            }
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (var item in doc.RootElement.EnumerateArray())
                {
                    var channel = new Dictionary<int, object>();
                    foreach (var property in item.EnumerateObject())
                    {
                        int column;
                        if (property.Name == "antenna")
                        {
                            column = AntennaColumn;
                        }
                        else if (property.Name == "service_mode")
                        {
                            column = ServiceModeColumn;
                        }
                        else if (!Columns.TryGetValue(property.Name, out column) && !int.TryParse(property.Name, out column))
                        {
                            continue;
                        }
                        channel[column] = Value(property.Value);
                    }
                    channels.Add(channel);
                }
            }
            Console.Error.WriteLine("I/TVSERVICE: " + channels.Count + " channels from " + file);
            return channels;
        }

        static object Value(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Number:
                    return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return e.ToString();
            }
        }

        /// <summary>The channels on the antenna of the TV mode (a structure: 0 antenna, 1 service mode); all without one.</summary>
        static List<Dictionary<int, object>> OnAntenna(List<Dictionary<int, object>> found, Node tvMode)
        {
            object antenna = Leaf(Child(tvMode, 0)), serviceMode = Leaf(Child(tvMode, 1));
            return found.Where(ch => (antenna == null || !ch.ContainsKey(AntennaColumn) || Canonical(ch[AntennaColumn]) == Canonical(antenna))
                && (serviceMode == null || !ch.ContainsKey(ServiceModeColumn) || Canonical(ch[ServiceModeColumn]) == Canonical(serviceMode))).ToList();
        }

        /// <summary>The text of a string input (a string leaf, or the first one inside a structure).</summary>
        static string Text(Node node)
        {
            if (node == null)
            {
                return "";
            }
            return node.Type == LeafNode ? Leaf(node) as string ?? "" : node.Children.Select(Text).FirstOrDefault(t => t.Length > 0) ?? "";
        }

        /// <summary>The channels that meet every condition of the criteria, in the criteria's order.</summary>
        static List<Dictionary<int, object>> Select(Node criteria)
        {
            var conditions = Child(criteria, TagWhere)?.Children ?? new List<Node>();
            var found = Channels().Where(ch => conditions.All(c => Meets(ch, c))).ToList();
            foreach (var column in (Child(criteria, TagOrderBy)?.Children ?? new List<Node>()).Select(n => Convert.ToInt32(Leaf(n))).Reverse())
            {
                found = found.OrderBy(ch => ch.TryGetValue(column, out var v) ? v : null, Comparer<object>.Create(CompareValues)).ToList();
            }
            return found;
        }

        static bool Meets(Dictionary<int, object> channel, Node condition)
        {
            int column = Convert.ToInt32(Leaf(Child(condition, TagColumn)));
            int comparison = Convert.ToInt32(Leaf(Child(condition, TagComparison)) ?? CompareEqual);
            Node valueNode = Child(condition, TagValue);
            bool has = channel.TryGetValue(column, out object actual);
            string text = has ? Canonical(actual) : null;
            switch (comparison)
            {
                case CompareNotEqual:
                    return !has || text != Canonical(Leaf(valueNode));
                case CompareIn:
                    return has && (valueNode?.Children ?? new List<Node>()).Any(n => Canonical(Leaf(n)) == text);
                default:
                    return has && text == Canonical(Leaf(valueNode));
            }
        }

        /// <summary>One form for equal values of different types: integers, then other numbers, then text.</summary>
        static string Canonical(object value)
        {
            switch (value)
            {
                case null: return null;
                case bool b: return b ? "1" : "0";
                case string s: return s;
                case double d: return d.ToString("R", CultureInfo.InvariantCulture);
                case float f: return ((double)f).ToString("R", CultureInfo.InvariantCulture);
                default: return Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
        }

        static int CompareValues(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null ? (b == null ? 0 : -1) : 1;
            }
            if (!(a is string) && !(b is string))
            {
                return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
            }
            return string.CompareOrdinal(Canonical(a), Canonical(b));
        }

        /// <summary>The fetched columns; none named means all.</summary>
        static HashSet<int> Fetched(Node criteria)
        {
            var columns = (Child(criteria, TagFetch)?.Children ?? new List<Node>()).Select(n => Convert.ToInt32(Leaf(n))).ToList();
            return columns.Count == 0 ? null : new HashSet<int>(columns);
        }

        static string Describe(Node criteria)
        {
            var parts = (Child(criteria, TagWhere)?.Children ?? new List<Node>())
                .Select(c =>
                {
                    int comparison = Convert.ToInt32(Leaf(Child(c, TagComparison)) ?? CompareEqual);
                    Node value = Child(c, TagValue);
                    return Leaf(Child(c, TagColumn)) + (comparison == CompareIn
                        ? " in (" + string.Join(",", (value?.Children ?? new List<Node>()).Select(n => Canonical(Leaf(n)))) + ")"
                        : (comparison == CompareNotEqual ? "!=" : "=") + Canonical(Leaf(value)));
                });
            return "where " + string.Join(" and ", parts);
        }

        static void WriteChannel(Stream to, short tag, Dictionary<int, object> channel, HashSet<int> fetched)
        {
            WriteNode(to, StructureNode, tag, body =>
            {
                foreach (var column in channel.Keys.OrderBy(k => k))
                {
                    if (column >= 0 && (fetched == null || fetched.Contains(column) || IdentityColumns.Contains(column)))
                    {
                        WriteLeaf(body, (short)column, channel[column]);
                    }
                }
            });
        }

        static void WriteSetting(Stream to, short tag, string key)
        {
            string value = Host.Setting(key);
            if (!string.IsNullOrEmpty(value))
            {
                WriteLeaf(to, tag, long.TryParse(value, out long number) ? (object)number : value);
            }
        }

        // ---- the message layout ----

        static List<Node> Parse(byte[] message)
        {
            var nodes = new List<Node>();
            var reader = new BinaryReader(new MemoryStream(message));
            while (reader.BaseStream.Position + 7 <= reader.BaseStream.Length)
            {
                var node = new Node { Type = reader.ReadByte(), Tag = reader.ReadInt16() };
                byte[] payload = reader.ReadBytes(reader.ReadInt32());
                if (node.Type == LeafNode)
                {
                    node.Payload = payload;
                }
                else if (node.Type != NullNode)
                {
                    node.Children = Parse(payload);
                }
                nodes.Add(node);
            }
            return nodes;
        }

        static object Leaf(Node node)
        {
            byte[] p = node?.Payload;
            if (p == null || p.Length == 0)
            {
                return null;
            }
            switch (p[0])
            {
                case 1: return p[1] != 0;
                case 2: return (sbyte)p[1];
                case 3: return p[1];
                case 4: return BitConverter.ToInt16(p, 1);
                case 5: return BitConverter.ToUInt16(p, 1);
                case 6: return BitConverter.ToInt32(p, 1);
                case 7: return BitConverter.ToUInt32(p, 1);
                case 8: return BitConverter.ToInt64(p, 1);
                case 9: return BitConverter.ToUInt64(p, 1);
                case 10: return BitConverter.ToSingle(p, 1);
                case 11: return BitConverter.ToDouble(p, 1);
                case 12: return Encoding.UTF8.GetString(p, 1, p.Length - 1);
                default: return null;
            }
        }

        static void WriteNode(Stream to, byte type, short tag, Action<Stream> body)
        {
            var payload = new MemoryStream();
            body(payload);
            var w = new BinaryWriter(to);
            w.Write(type);
            w.Write(tag);
            w.Write((int)payload.Length);
            w.Write(payload.ToArray());
            w.Flush();
        }

        static void WriteLeaf(Stream to, short tag, object value)
        {
            WriteNode(to, LeafNode, tag, body =>
            {
                var w = new BinaryWriter(body);
                switch (value)
                {
                    case bool b: w.Write(CodeBool); w.Write(b); break;
                    case int i: w.Write(CodeInt32); w.Write(i); break;
                    case long l: w.Write(CodeInt64); w.Write(l); break;
                    case double d: w.Write(CodeDouble); w.Write(d); break;
                    default: w.Write(CodeString); w.Write(Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture) ?? "")); break;
                }
                w.Flush();
            });
        }
    }
}
