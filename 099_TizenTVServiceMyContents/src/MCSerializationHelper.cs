/*
 * Saves and loads one object of type T with DataContractSerializer, so T must be serializable by
 * it. The using blocks close the stream even when serialization throws.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Tizen.TV.Service.MyContents
{
    public static class MCSerializationHelper
    {
        /// <summary>
        /// FileMode.Create truncates an existing file unless append is requested.
        /// </summary>
        public static void WriteBinaryFile<T>(string filePath, T objectToWrite, bool append = false)
        {
            using (Stream stream = File.Open(filePath, append ? FileMode.Append : FileMode.Create))
            {
                var serializer = new DataContractSerializer(typeof(T));
                serializer.WriteObject(stream, objectToWrite);
            }
        }

        /// <summary>
        /// Unlike MCFileHelper, exceptions such as a missing file or unreadable content reach the
        /// caller.
        /// </summary>
        public static T ReadBinaryFile<T>(string filePath)
        {
            using (Stream stream = File.Open(filePath, FileMode.Open))
            {
                var serializer = new DataContractSerializer(typeof(T));
                var obj = (T)serializer.ReadObject(stream);
                return obj;
            }
        }
    }
}
