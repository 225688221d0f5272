using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.API.Bridges;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.Core
{
    /// <summary>
    /// Builds one call to the TV service: the inputs and the output slots are pushed in the order
    /// of the remote function's arguments; Run writes the inputs into a message (one node an
    /// input, tagged with its position among the inputs), sends it, and fills the outputs from the
    /// reply (one node an output, tagged with its position among the outputs). An output that the
    /// reply does not name keeps the value it had.
    /// </summary>
    internal class MarshalHelperProxy : IDisposable
    {
        private List<object> inputs = new List<object>();
        private List<object> outputs = new List<object>();

        internal void PushIn(object value)
        {
            inputs.Add(value);
        }

        /// <summary>
        /// An output is a ValueWrapper for a value slot, or an object that the reply fills in
        /// place.
        /// </summary>
        internal void PushOut(object value)
        {
            outputs.Add(value);
        }

        /// <summary>
        /// Sends the call; false when the message cannot be written, the service cannot be
        /// reached, or the reply cannot be read. logArguments adds the sizes of the call to the
        /// debug log.
        /// </summary>
        internal bool Run(TVServiceAPIConnection connection, string interfaceName, string methodName, int functionCode, bool logArguments = true)
        {
            if (connection == null || inputs == null)
            {
                Logger.Error("no connection or destroyed helper: " + interfaceName + "." + methodName);
                return false;
            }
            try
            {
                byte[] request;
                using (Formatter formatter = new Formatter())
                {
                    for (int i = 0; i < inputs.Count; i++)
                    {
                        formatter.Serialize(new TagAttribute((short)i), new List<object>() { inputs[i] });
                    }
                    request = formatter.GetInputStream();
                }
                if (logArguments)
                {
                    Logger.Debug(string.Format("{0}.{1}({2}): {3} inputs, {4} bytes, {5} outputs", interfaceName, methodName, functionCode, inputs.Count, request.Length, outputs.Count));
                }

                byte[] reply;
                if (!connection.Call(interfaceName, methodName, functionCode, request, out reply))
                {
                    return false;
                }

                Deserializer deserializer = new Deserializer();
                foreach (var node in Deserializer.Parse(reply))
                {
                    if (node.Tag >= 0 && node.Tag < outputs.Count)
                    {
                        deserializer.Fill(outputs[node.Tag], node);
                    }
                }
                return true;
            }
            catch (global::System.Exception e)
            {
                Logger.Error(interfaceName + "." + methodName + " failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Drops the pushed arguments; the helper cannot run again after this.
        /// </summary>
        internal void Destroy()
        {
            inputs = null;
            outputs = null;
        }

        public void Dispose()
        {
            Destroy();
        }
    }
}
