using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.Core
{
    /// <summary>
    /// Writes objects into a message stream (layout: see Serializer.ValueCodec) through a
    /// Types.Serializer.
    /// </summary>
    internal class Formatter : IDisposable
    {
        /// <summary>
        /// The kind of each node of a message; the value is the node's first byte.
        /// </summary>
        internal enum TreeNodeType : byte
        {
            Null = 0,
            LeafVariable = 1,
            Structure = 2,
            List = 3,
            Map = 4,
        }

        private MemoryStream stream = new MemoryStream();
        private Types.Serializer serializer;

        internal Formatter()
        {
            serializer = new Types.Serializer(stream);
        }

        /// <summary>
        /// Writes one node tagged attr that holds the objects: one object is written as itself,
        /// several as a list.
        /// </summary>
        internal void Serialize(TagAttribute attr, List<object> objects)
        {
            if (objects.Count == 1)
            {
                serializer.Serialize(objects[0], attr);
            }
            else
            {
                serializer.Serialize(objects, attr);
            }
        }

        /// <summary>
        /// The bytes written so far.
        /// </summary>
        internal byte[] GetInputStream()
        {
            return stream.ToArray();
        }

        public void Dispose()
        {
            stream?.Dispose();
            stream = null;
        }
    }
}
