/*
 * Fetches service names from the native TV service library as UTF-16 big-endian text. Each call
 * hands the library a fixed 1024-byte buffer and a size it can update, then cuts the decoded text
 * to that size. The multilingual variant first serializes the ServiceData into a MessageBuffer and
 * passes the buffer's native handle in place of a service id.
 */
namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    using global::System;
    using global::System.Runtime.InteropServices;
    using global::System.Collections.Generic;
    using Tizen.TV.Broadcast.TVService.API.Interface;
    using Tizen.TV.Broadcast.TVService.Core;
    using Tizen.TV.Broadcast.TVService.Types;

    internal class ServiceDataUtility : TVSDisposable, IServiceDataUtility
    {
        [DllImport("libtvs-api.so", EntryPoint = "TCServiceDataUtility_GetServiceName")]
        public static extern bool TCServiceDataUtility_GetServiceName(ulong serviceId, ref uint sizeOfData, byte[] pData, bool remebered);

        [DllImport("libtvs-api.so", EntryPoint = "TCServiceDataUtility_GetMultilanguageServiceName")]
        public static extern bool TCServiceDataUtility_GetMultilanguageServiceName(global::System.IntPtr serviceDataHandle, ref uint sizeOfData, byte[] pData, int preferLang);

        internal ServiceDataUtility()
        {
        }

        public bool GetServiceName(ulong serviceId, ref string serviceName, bool remembered = true)
        {
            Logger.Debug(string.Format("serviceId={0} remembered={1}", serviceId, remembered));

            // The library may change sizeOfData, and after the call it is used as a count of
            // UTF-16 characters rather than bytes. 1024 bytes decode to 512 characters, so a
            // returned size above 512 makes Substring throw ArgumentOutOfRangeException.
            uint sizeOfData = 1024;
            byte[] pData = new byte[sizeOfData];
            bool ret = TCServiceDataUtility_GetServiceName(serviceId, ref sizeOfData, pData, remembered);
            Logger.Debug("ret=" + ret);

            string temp = global::System.Text.Encoding.BigEndianUnicode.GetString(pData);
            // For example, if the library sets sizeOfData to 5, the name is the first 5 decoded
            // characters. Any trailing zero bytes in the buffer decode to '\0' characters and are
            // cut off here.
            serviceName = temp.Substring(0, (int)sizeOfData);
            Logger.Debug("serviceName=" + serviceName);

            return ret;
        }

        public bool GetMultilanguageServiceName(ServiceData serviceData, ref string serviceName, LanguageCode preferLang)
        {
            Logger.Debug(string.Format("preferLang={0}", preferLang));
            bool ret = false;

            using (Formatter formatter = new Formatter())
            {
                uint sizeOfData = 1024;
                byte[] pData = new byte[sizeOfData];
                MessageBuffer msgBuffer = new MessageBuffer();

                // The ServiceData is wrapped in a one-element list under tag 10. The formatter's
                // stream is then copied into msgBuffer, so the native side reads it through
                // msgBuffer.Handle.
                formatter.Serialize(new TagAttribute { Tag = 10 }, new List<object>() { serviceData });
                msgBuffer.PushConcatenated(formatter.GetInputStream());

                // The language enum is passed as its integer value. The size and decoding rules
                // are the same as in GetServiceName.
                ret = TCServiceDataUtility_GetMultilanguageServiceName(msgBuffer.Handle, ref sizeOfData, pData, (int)preferLang);
                Logger.Info("ret=" + ret);

                string temp = global::System.Text.Encoding.BigEndianUnicode.GetString(pData);
                serviceName = temp.Substring(0, (int)sizeOfData);
                Logger.Debug("serviceName=" + serviceName);
            }

            return ret;
        }
    }
}
