/*
 * Builds named, typed parameters into one JSON object and reads them back, with a platform
 * privilege check run on every construction. Setters add {"type":...,"value":...} entries to a
 * root object that stays open in the shared JsonParam stream through JWriter. Each getter and each
 * GetJson first closes that root and flushes it, then parses the bytes. It then calls
 * ReadJsonParam, which copies every entry into a fresh stream and writer with the root reopened,
 * so setters and getters can alternate. PisaIPCFunc wraps the parameters with a method name and
 * timeout, and PisaIPCBundle wraps them under a "bundle" key.
 */
using System;
using System.Text.Json;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Service.Pisa.IPC
{
    /// <summary>
    /// Constructing an instance is the whole check. The constructor returns normally only when
    /// Cynara grants the platform privilege to this process, and it throws otherwise.
    /// </summary>
    class PisaPrivilegeCheck
    {
        /// <summary>
        /// Result of CynaraCheck that counts as granted; any other result is treated as a denial.
        /// </summary>
        private const int CynaraAccessAllowed = 2;

        public PisaPrivilegeCheck()
        {
            string process_smack_label = "";
            // The session stays empty and is passed to CynaraCheck unchanged.
            string process_session = "";
            string user = "";

            try
            {
                // A nonzero result aborts before the label is read or any check is made.
                if(Tizen.TV.Security.Privilege.Cynara.CynaraInitialize(false) != 0)
                {
                    Tizen.TV.Service.Pisa.IPC.InternalLog.Info("PISA_DOT_NET_IPC", "Failed to initialize Cynara API");
                    throw new Exception ("Cynara Initialization Fail");
                }

                // The process's own SMACK label, read from procfs, is the client identity given to
                // the check.
                process_smack_label = File.ReadAllText("/proc/self/attr/current");
                user = Tizen.TV.Security.Privilege.Cynara.GetUid();
                if(Cynara.CynaraCheck(process_smack_label, process_session, user, "http://tizen.org/privilege/internal/default/platform") == CynaraAccessAllowed)
                {
                    Tizen.TV.Service.Pisa.IPC.InternalLog.Info("PISA_DOT_NET_IPC", "Cynara Privilege Check success : App has privilege");
                    // Cynara is finished on both outcomes, before returning here and before
                    // throwing in the else branch.
                    Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
                }
                else
                {
                    Tizen.TV.Service.Pisa.IPC.InternalLog.Info("PISA_DOT_NET_IPC", "Cynara Privilege Check success : App doesn't have privilege");
                    Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
                    throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                }
            } catch (ObjectDisposedException e) {
                // Only ObjectDisposedException is logged and rethrown here. The Exception and
                // MethodAccessException thrown above are not caught and propagate unchanged.
                Tizen.TV.Service.Pisa.IPC.InternalLog.Info("PISA_DOT_NET_IPC", "Failed to initialize Cynara API : Failed to perform privilege check (" + e.Message + ")");
                throw;
            }
        }
    }
    /// <summary>
    /// Holds the parameter object under construction. Between public calls JsonParam holds an
    /// unclosed root object that JWriter can keep appending to.
    /// </summary>
    public class PisaIPCBase
    {
        /// <summary>
        /// Output stream of JWriter. CreateJsonWriter replaces both together, and
        /// IsJsonObjectExists requires both to be set.
        /// </summary>
        protected MemoryStream JsonParam = null;
        protected Utf8JsonWriter JWriter = null;
        internal const int DefaultTimeoutInMs = 10000;
        /// <summary>
        /// Set to DefaultTimeoutInMs by the constructor. PisaIPCFunc.GetJson emits it as "timeout".
        /// </summary>
        protected int TimeoutInMs = 0;
        public PisaIPCBase()
        {
            // The instance is discarded; creating it runs the check. A denial throws here, so no
            // PisaIPCBase or subclass is built without the privilege.
            PisaPrivilegeCheck privilegeCheck = new PisaPrivilegeCheck();
            TimeoutInMs = DefaultTimeoutInMs;
        }
        /// <summary>
        /// Copies JSON tokens from a stream into JWriter. With a stream given, its entries are
        /// merged into the current writer, which is created only if missing. With none, the current
        /// JsonParam is copied into a brand-new stream and writer.
        /// </summary>
        internal void PisaIPCJsonReader(MemoryStream param = null)
        {
            if (param != null)
            {
                if (!IsJsonObjectExists())
                {
                    CreateJsonWriter();
                }
            }
            else
            {
                // The old stream is kept in param before CreateJsonWriter replaces JsonParam, so
                // the source bytes survive the swap.
                param = JsonParam;
                CreateJsonWriter();
            }

            var options = new JsonReaderOptions{CommentHandling = JsonCommentHandling.Allow};
            var reader = new Utf8JsonReader(param.ToArray(), options);
            int ObjDepth = 0;

            // The first Read consumes the source's root StartObject without copying it, because
            // the target writer already has its own root open.
            reader.Read();
            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonTokenType.StartObject:
                        JWriter.WriteStartObject();
                        ObjDepth++;
                        break;
                    case JsonTokenType.EndObject:
                        // Only the source root's EndObject arrives at depth zero, so it is dropped
                        // and the target root stays open. Tracing {"a":{"type":"int","value":5}}:
                        // the inner object raises the depth to 1 and closes back to 0, and the
                        // final brace is skipped.
                        if(ObjDepth != 0)
                        {
                            JWriter.WriteEndObject();
                            ObjDepth--;
                        }
                        break;
                    case JsonTokenType.StartArray:
                        JWriter.WriteStartArray();
                        break;
                    case JsonTokenType.EndArray:
                        JWriter.WriteEndArray();
                        break;
                    case JsonTokenType.PropertyName:
                        var propName = reader.GetString();
                        // A null or empty property name is written as "Empty", so {"":1} is copied
                        // as {"Empty":1}.
                        JWriter.WritePropertyName(string.IsNullOrEmpty(propName) ? "Empty" : propName);
                        break;
                    case JsonTokenType.String:
                        // Readers are tried in order and the first that succeeds decides the
                        // output. Any string that is valid base64 is re-emitted as base64 of the
                        // same bytes, and date or guid strings are written back as their original
                        // text.
                        if (reader.TryGetBytesFromBase64(out var bytes))
                            JWriter.WriteBase64StringValue(bytes);
                        else if (reader.TryGetDateTime(out var datetime))
                            JWriter.WriteStringValue(reader.GetString());
                        else if (reader.TryGetDateTimeOffset(out var datetimeOffset))
                            JWriter.WriteStringValue(reader.GetString());
                        else if (reader.TryGetGuid(out var guid))
                            JWriter.WriteStringValue(reader.GetString());
                        else
                            JWriter.WriteStringValue(reader.GetString());
                        break;
                    case JsonTokenType.Number:
                        // Integers within the long range are written by this first branch. Values
                        // such as 1.5 or 1e3 fail it and are written by the decimal branch, and
                        // only numbers beyond decimal's range go on to double.
                        if (reader.TryGetInt64(out var longValue))
                            JWriter.WriteNumberValue(longValue);
                        else if (reader.TryGetInt16(out var shortValue))
                            JWriter.WriteNumberValue(shortValue);
                        else if (reader.TryGetByte(out var ubyteValue))
                            JWriter.WriteNumberValue(ubyteValue);
                        else if (reader.TryGetSByte(out var byteValue))
                            JWriter.WriteNumberValue(byteValue);
                        else if (reader.TryGetUInt16(out var ushortValue))
                            JWriter.WriteNumberValue(ushortValue);
                        else if (reader.TryGetInt32(out var intValue))
                            JWriter.WriteNumberValue(intValue);
                        else if (reader.TryGetDecimal(out var decimalValue))
                            JWriter.WriteNumberValue(decimalValue);
                        else if (reader.TryGetDouble(out var doubleValue))
                            JWriter.WriteNumberValue(doubleValue);
                        else if (reader.TryGetUInt32(out var uintValue))
                            JWriter.WriteNumberValue(uintValue);
                        else if (reader.TryGetUInt64(out var ulongValue))
                            JWriter.WriteNumberValue(ulongValue);
                        else if (reader.TryGetSingle(out var singleValue))
                            JWriter.WriteNumberValue(singleValue);
                        break;
                    case JsonTokenType.Null:
                        JWriter.WriteNullValue();
                        break;
                    case JsonTokenType.True:
                        JWriter.WriteBooleanValue(reader.GetBoolean());
                        break;
                    case JsonTokenType.False:
                        JWriter.WriteBooleanValue(reader.GetBoolean());
                        break;
                    case JsonTokenType.Comment:
                        JWriter.WriteCommentValue(reader.GetComment());
                        break;
                    case JsonTokenType.None:
                        break;
                    default:
                        // Any other token type aborts the copy with an ArgumentException that has
                        // no message.
                        throw new ArgumentException();
                }
            }
        }
        /// <summary>
        /// Reopens the parameter object after a getter has closed it, by copying JsonParam into a
        /// fresh writer.
        /// </summary>
        internal void ReadJsonParam()
        {
            PisaIPCJsonReader();
        }
        /// <summary>
        /// Parses the finished entry object in ms and writes it into JWriter under the property
        /// name str. ms must already be flushed, because only the bytes present in it are parsed.
        /// </summary>
        internal virtual void PisaIPCJsonSerializer(MemoryStream ms, string str)
        {
            JsonDocument document = JsonDocument.Parse(ms.ToArray());
            JsonElement model = document.RootElement;

            if (!IsJsonObjectExists())
            {
                CreateJsonWriter();
            }

            JWriter.WritePropertyName(str);
            JsonSerializer.Serialize(this.JWriter, model);
            document.Dispose();
        }
        /// <summary>
        /// Builds {"type":"int","value":param} in a scratch stream, then hands it to
        /// PisaIPCJsonSerializer to be stored under name.
        /// </summary>
        public void SetParamInt(string name, int param)
        {
            MemoryStream ms = new MemoryStream();
            Utf8JsonWriter obj = new Utf8JsonWriter(ms);
            obj.WriteStartObject();
            obj.WriteString("type", "int");
            obj.WriteNumber("value", param);
            obj.WriteEndObject();
            // The scratch writer buffers its output. Without this Flush, ms would still be empty
            // and JsonDocument.Parse would throw.
            obj.Flush();

            PisaIPCJsonSerializer(ms, name);
            obj.Dispose();
        }

        public void SetParamString(string name, string param)
        {
            MemoryStream ms = new MemoryStream();
            Utf8JsonWriter obj = new Utf8JsonWriter(ms);
            obj.WriteStartObject();
            obj.WriteString("type", "string");
            obj.WriteString("value", param);
            obj.WriteEndObject();
            obj.Flush();

            PisaIPCJsonSerializer(ms, name);
            obj.Dispose();
        }

        /// <summary>
        /// Writes the same {"type":...,"value":[...]} shape as the other setters, but streams it
        /// straight into JWriter without a scratch stream. For example, [1,2] becomes
        /// {"type":"int_array","value":[1,2]}.
        /// </summary>
        public void SetParamIntArray(string name, int[] param)
        {
            if (!IsJsonObjectExists())
            {
                CreateJsonWriter();
            }

            JWriter.WriteStartObject(name);
            JWriter.WriteString("type", "int_array");
            JWriter.WriteStartArray("value");
            foreach (int item in param)
            {
                JWriter.WriteNumberValue(item);
            }
            JWriter.WriteEndArray();
            JWriter.WriteEndObject();
        }

        /// <summary>
        /// Stores {"type":"string_array","value":[...]} under name. JsonWriterStringValue builds
        /// and flushes it in the scratch stream first.
        /// </summary>
        public void SetParamStringArray(string name, string[] param)
        {
            MemoryStream ms = new MemoryStream();
            Utf8JsonWriter obj = new Utf8JsonWriter(ms);
            JsonWriterStringValue(obj, param);
            PisaIPCJsonSerializer(ms, name);
            obj.Dispose();
        }

        /// <summary>
        /// Writes a complete string_array entry object to obj and flushes it, so the bytes are in
        /// obj's stream when this returns.
        /// </summary>
        internal void JsonWriterStringValue(Utf8JsonWriter obj, string[] param)
        {
            obj.WriteStartObject();
            obj.WriteString("type", "string_array");
            obj.WriteStartArray("value");
            foreach (string item in param)
            {
                obj.WriteStringValue(item);
            }
            obj.WriteEndArray();
            obj.WriteEndObject();
            obj.Flush();
        }

        internal void SetJsonParam(MemoryStream param)
        {
            PisaIPCJsonReader(param);
        }

        /// <summary>
        /// Stored without any range check. Zero and negative values are kept and sent as given.
        /// </summary>
        public void SetTimeout(int timeoutInMs)
        {
            TimeoutInMs = timeoutInMs;
        }

        /// <summary>
        /// Returns false when nothing has been set or the name is missing. It returns true when the
        /// name exists, even if its type is not "int", in which case value stays -1. Every path
        /// that gets past the existence check reopens the writer before returning.
        /// </summary>
        public bool GetParamInt(string name, out int value)
        {
            // Closes the root object so JsonParam holds complete JSON for parsing. A setter called
            // after this without ReadJsonParam would hit a closed writer.
            FlushJsonWriter();

            value = -1;
            if (!IsJsonObjectExists())
            {
                return false;
            }

            JsonDocument jsonDoc = JsonDocument.Parse(this.JsonParam.ToArray());
            JsonElement reader = jsonDoc.RootElement;

            try
            {
                // The entry's raw JSON text is parsed again as its own document. GetProperty
                // throws KeyNotFoundException for a missing name, which the catch turns into
                // false.
                using (JsonDocument readerText = JsonDocument.Parse(reader.GetProperty(name).ToString()))
                {
                    JsonElement root = readerText.RootElement;
                    if (root.GetProperty("type").ToString().CompareTo("int") == 0)
                    {
                        // If "value" is not an Int32, TryGetInt32 sets value to 0 and the method
                        // still returns true.
                        root.GetProperty("value").TryGetInt32(out value);
                    }
                    // Reopens the writer. On the exception path the catch block reopens it
                    // instead.
                    ReadJsonParam();
                }
            }
            catch (Exception e)
            {
                Tizen.TV.Service.Pisa.IPC.InternalLog.Error("PISA_DOT_NET_IPC", string.Format("GetProperty Fail Exception : {0}, {1}", e.GetType(), e.Message));
                ReadJsonParam();
                return false;
            }
            finally
            {
                jsonDoc.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Closes the root object and pushes buffered bytes into JsonParam. Each call must be
        /// followed by ReadJsonParam before JWriter is written again.
        /// </summary>
        internal void FlushJsonWriter()
        {
            if(JsonParam != null) {
                JWriter.WriteEndObject();
                JWriter.Flush();
            }
        }

        /// <summary>
        /// Same flow as GetParamInt. The default is "", which is also what a type mismatch returns
        /// together with true.
        /// </summary>
        public bool GetParamString(string name, out string value)
        {
            FlushJsonWriter();

            value = "";
            if (!IsJsonObjectExists())
            {
                return false;
            }

            JsonDocument jsonDoc = JsonDocument.Parse(this.JsonParam.ToArray());
            JsonElement reader = jsonDoc.RootElement;

            try
            {
                using (JsonDocument readerText = JsonDocument.Parse(reader.GetProperty(name).ToString()))
                {
                    JsonElement root = readerText.RootElement;
                    if (root.GetProperty("type").ToString().CompareTo("string") == 0)
                    {
                        // For a JSON string this yields the unescaped text. For other kinds it
                        // yields their raw JSON, so a value of 5 comes back as "5".
                        value = root.GetProperty("value").ToString();
                    }
                    ReadJsonParam();
                }
            }
            catch (Exception e)
            {
                Tizen.TV.Service.Pisa.IPC.InternalLog.Error("PISA_DOT_NET_IPC", string.Format("GetProperty Fail Exception : {0}, {1}", e.GetType(), e.Message));
                ReadJsonParam();
                return false;
            }
            finally
            {
                jsonDoc.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Same flow as GetParamInt. value stays null on a type mismatch, and the method still
        /// returns true.
        /// </summary>
        public bool GetParamIntArray(string name, out int[] value)
        {
            FlushJsonWriter();

            value = null;
            if (!IsJsonObjectExists())
            {
                return false;
            }

            // Logs the whole parameter object, and below the entry, at error level on every call.
            Tizen.TV.Service.Pisa.IPC.InternalLog.Error("PISA_DOT_NET_IPC", "value of root object : " + global::System.Text.Encoding.UTF8.GetString(this.JsonParam.ToArray()));
            JsonDocument jsonDoc = JsonDocument.Parse(this.JsonParam.ToArray());
            JsonElement reader = jsonDoc.RootElement;

            try
            {
                JsonElement item = reader.GetProperty(name);
                using (JsonDocument readerText = JsonDocument.Parse(item.ToString()))
                {
                    Tizen.TV.Service.Pisa.IPC.InternalLog.Error("PISA_DOT_NET_IPC", "value of array object : " + item.ToString());
                    JsonElement root = readerText.RootElement;
                    if (root.GetProperty("type").ToString().CompareTo("int_array") == 0)
                    {
                        // The first pass only counts elements to size the array, and the second
                        // pass fills it. For [4,7], the count is 2 and then value[0]=4 and
                        // value[1]=7.
                        var array = root.GetProperty("value").EnumerateArray();
                        int item_idx = 0;
                        while (array.MoveNext())
                        {
                            item_idx++;
                        }
                        value = new int[item_idx];
                        array = root.GetProperty("value").EnumerateArray();
                        item_idx = 0;
                        while (array.MoveNext())
                        {
                            var cur = array.Current;
                            // A non-Int32 element throws into the catch, which returns false while
                            // value keeps the partly filled array.
                            value[item_idx] = cur.GetInt32();
                            item_idx++;
                        }
                    }
                    ReadJsonParam();
                }
            }
            catch (Exception e)
            {
                Tizen.TV.Service.Pisa.IPC.InternalLog.Error("PISA_DOT_NET_IPC", string.Format("GetProperty Fail Exception : {0}, {1}", e.GetType(), e.Message));
                ReadJsonParam();
                return false;
            }
            finally
            {
                jsonDoc.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Same flow as GetParamIntArray for "string_array" entries. Elements are converted by
        /// ToString, so numbers or objects in the array do not throw.
        /// </summary>
        public bool GetParamStringArray(string name, out string[] value)
        {
            FlushJsonWriter();

            value = null;
            if (!IsJsonObjectExists())
            {
                return false;
            }

            JsonDocument jsonDoc = JsonDocument.Parse(this.JsonParam.ToArray());
            JsonElement reader = jsonDoc.RootElement;

            try
            {
                using (JsonDocument readerText = JsonDocument.Parse(reader.GetProperty(name).ToString()))
                {
                    JsonElement root = readerText.RootElement;
                    if (root.GetProperty("type").ToString().CompareTo("string_array") == 0)
                    {
                        var array = root.GetProperty("value").EnumerateArray();
                        int item_idx = 0;
                        while (array.MoveNext())
                        {
                            item_idx++;
                        }
                        value = new string[item_idx];
                        item_idx = 0;
                        array = root.GetProperty("value").EnumerateArray();
                        while (array.MoveNext())
                        {
                            var cur = array.Current;
                            value[item_idx] = cur.ToString();
                            item_idx++;
                        }
                    }
                    ReadJsonParam();
                }
            }
            catch (Exception e)
            {
                Tizen.TV.Service.Pisa.IPC.InternalLog.Error("PISA_DOT_NET_IPC", string.Format("GetProperty Fail Exception : {0}, {1}", e.GetType(), e.Message));
                ReadJsonParam();
                return false;
            }
            finally
            {
                jsonDoc.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Closes the root and returns the finished stream itself. ReadJsonParam then switches this
        /// object to a fresh copy, so later setters do not write into the returned stream.
        /// </summary>
        internal MemoryStream GetParamJson()
        {
            if(JsonParam != null) {
                JWriter.WriteEndObject();
                JWriter.Flush();
            }

            MemoryStream ms = this.JsonParam;
            ReadJsonParam();

            return ms;
        }

        public int GetTimeout()
        {
            return TimeoutInMs;
        }

        /// <summary>
        /// Starts a new stream and writer with the root object already open. Any stream and writer
        /// held before are simply replaced.
        /// </summary>
        internal void CreateJsonWriter()
        {
            JsonParam = new MemoryStream();
            JWriter = new Utf8JsonWriter(JsonParam);
            JWriter.WriteStartObject();
        }

        /// <summary>
        /// True only when both the stream and its writer are set.
        /// </summary>
        internal bool IsJsonObjectExists()
        {
            if (JsonParam == null)
            {
                return false;
            }
            else if (JWriter == null)
            {
                return false;
            }
            return true;
        }
    }

    public class PisaIPCBundle : PisaIPCBase
    {
        public void SetParamBinary(string name, byte[] param)
        {
            MemoryStream ms = new MemoryStream();
            Utf8JsonWriter obj = new Utf8JsonWriter(ms);
            obj.WriteStartObject();
            obj.WriteString("type", "binary");
            // Bytes are stored base64-encoded. When ReadJsonParam later copies them, the base64
            // branch decodes and re-encodes the same bytes.
            obj.WriteBase64String("value", param);
            obj.WriteEndObject();
            obj.Flush();

            PisaIPCJsonSerializer(ms, name);
            obj.Dispose();
        }

        /// <summary>
        /// The flush is done inline here. Only JsonParam is checked before parsing, and a name that
        /// is missing throws into the catch and returns false.
        /// </summary>
        public bool GetParamBinary(string name, out byte[] value)
        {
            if(JsonParam != null) {
                JWriter.WriteEndObject();
                JWriter.Flush();
            }

            value = null;
            if (JsonParam == null)
            {
                return false;
            }
            
            JsonDocument jsonDoc = JsonDocument.Parse(this.JsonParam.ToArray());
            JsonElement reader = jsonDoc.RootElement;

            try
            {
                JsonDocument readerText = JsonDocument.Parse(reader.GetProperty(name).ToString());
                JsonElement root = readerText.RootElement;
                if (root.GetProperty("type").ToString().CompareTo("binary") == 0)
                {
                    // If "value" is not valid base64, value stays null and the method still
                    // returns true.
                    root.GetProperty("value").TryGetBytesFromBase64(out value);
                }
                readerText.Dispose();
                ReadJsonParam();
            }
            catch (Exception e)
            {
                Tizen.TV.Service.Pisa.IPC.InternalLog.Error("PISA_DOT_NET_IPC", string.Format("GetProperty Fail Exception : {0}, {1}", e.GetType(), e.Message));
                ReadJsonParam();
                return false;
            }
            finally
            {
                jsonDoc.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Returns a new stream with {"bundle": &lt;parameters&gt;} and reopens the writer
        /// afterwards. When nothing has been set, the stream is empty and ReadJsonParam is not
        /// called.
        /// </summary>
        internal MemoryStream GetJson()
        {
            if(JsonParam != null) {
                JWriter.WriteEndObject();
                JWriter.Flush();
            }

            var ms   = new MemoryStream();

            if(JsonParam != null) {
                var writer = new Utf8JsonWriter(ms);
                JsonDocument document = JsonDocument.Parse(this.JsonParam.ToArray());
                JsonElement model = document.RootElement;

                writer.WriteStartObject();
                writer.WritePropertyName("bundle");
                JsonSerializer.Serialize(writer, model);
                writer.WriteEndObject();
                writer.Flush();

                document.Dispose();
                ReadJsonParam();
            }

            return ms;
        }
    }

    /// <summary>
    /// Pairs the parameter object with a method name to form a call payload.
    /// </summary>
    public class PisaIPCFunc : PisaIPCBase
    {
        private string Method = null;

        /// <summary>
        /// The base constructor, with its privilege check, runs before the method name is stored.
        /// </summary>
        public PisaIPCFunc(string method)
        {
            SetMethodName(method);
        }

        public void SetMethodName(string method)
        {
            Method = method;
        }

        public string GetMethodName()
        {
            return Method;
        }

        /// <summary>
        /// Produces {"method":..., "params":{...}, "timeout":...}, and omits "params" when nothing
        /// has been set. For example, PisaIPCFunc("m") with SetParamInt("a",5) gives
        /// {"method":"m","params":{"a":{"type":"int","value":5}},"timeout":10000}.
        /// </summary>
        internal MemoryStream GetJson()
        {
            if(JsonParam != null) {
                JWriter.WriteEndObject();
                JWriter.Flush();
            }
            var ms       = new MemoryStream();

            var writer = new Utf8JsonWriter(ms);

            writer.WriteStartObject();
            writer.WriteString("method", Method);

            if(JsonParam != null) {
                JsonDocument document = JsonDocument.Parse(this.JsonParam.ToArray());
                JsonElement model = document.RootElement;

                writer.WritePropertyName("params");
                JsonSerializer.Serialize(writer, model);

                document.Dispose ();
                ReadJsonParam();
            }

            // The timeout is written last, after "params", using the current SetTimeout value or
            // the default of 10000.
            writer.WriteNumber("timeout", TimeoutInMs);
            writer.WriteEndObject();
            writer.Flush();
            writer.Dispose();

            return ms;
        }
    }
}
