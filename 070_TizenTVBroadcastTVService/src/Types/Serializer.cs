using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Serializer;
using TreeNodeType = Tizen.TV.Broadcast.TVService.Core.Formatter.TreeNodeType;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Writes values as message nodes (layout: see Serializer.ValueCodec). Leaf values, lists,
    /// dictionaries and the [Tag] fields of classes are written by default; an ISpecialMarshal
    /// writes itself through WriteHeader, WriteDummyLength, WriteStructedObject and Writelenth.
    /// </summary>
    internal class Serializer
    {
        private readonly Stream stream;
        private readonly BinaryWriter writer;

        internal Serializer(Stream stream)
        {
            this.stream = stream;
            writer = new BinaryWriter(stream);
        }

        internal void WriteHeader(TreeNodeType type, TagAttribute tag)
        {
            writer.Write((byte)type);
            writer.Write(tag?.Tag ?? 0);
        }

        internal long GetStreamPosition()
        {
            writer.Flush();
            return stream.Position;
        }

        internal long GetStreamLength()
        {
            writer.Flush();
            return stream.Length;
        }

        /// <summary>
        /// Reserves four bytes, for a length written later with Writelenth.
        /// </summary>
        internal void WriteDummyLength()
        {
            writer.Write(0);
        }

        /// <summary>
        /// Writes the length at position, then goes on writing at the end.
        /// </summary>
        internal void Writelenth(long position, int length)
        {
            writer.Flush();
            stream.Position = position;
            writer.Write(length);
            writer.Flush();
            stream.Position = stream.Length;
        }

        /// <summary>
        /// Writes a value's bytes with no node around them, inside a node that its type writes.
        /// </summary>
        internal void WriteStructedObject(object value)
        {
            ValueCodec.WriteBytes(writer, value);
        }

        /// <summary>
        /// Writes one value as a node tagged tag.
        /// </summary>
        internal void Serialize(object value, TagAttribute tag)
        {
            if (value is ISpecialMarshal special)
            {
                special.Serialize(this, tag);
                return;
            }
            if (value == null)
            {
                WriteHeader(TreeNodeType.Null, tag);
                writer.Write(0);
                return;
            }
            Type type = value.GetType();
            if (ValueCodec.IsLeafType(type))
            {
                WriteNode(TreeNodeType.LeafVariable, tag, () => ValueCodec.WriteValue(writer, value));
            }
            else if (value is IDictionary map)
            {
                WriteNode(TreeNodeType.Map, tag, () =>
                {
                    foreach (DictionaryEntry entry in map)
                    {
                        Serialize(entry.Key, new TagAttribute(CommonTag.Key));
                        Serialize(entry.Value, new TagAttribute(CommonTag.Value));
                    }
                });
            }
            else if (value is IList list)
            {
                WriteNode(TreeNodeType.List, tag, () =>
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        Serialize(list[i], new TagAttribute((short)i));
                    }
                });
            }
            else
            {
                WriteNode(TreeNodeType.Structure, tag, () =>
                {
                    foreach (var field in TaggedFields(type))
                    {
                        Serialize(field.Value.GetValue(value), new TagAttribute(field.Key));
                    }
                });
            }
        }

        private void WriteNode(TreeNodeType type, TagAttribute tag, Action writePayload)
        {
            WriteHeader(type, tag);
            long lengthPosition = GetStreamPosition();
            WriteDummyLength();
            writePayload();
            Writelenth(lengthPosition, (int)(GetStreamLength() - lengthPosition) - 4);
        }

        /// <summary>
        /// The fields of a type (and its bases) that carry a [Tag], by tag.
        /// </summary>
        internal static SortedDictionary<short, FieldInfo> TaggedFields(Type type)
        {
            var fields = new SortedDictionary<short, FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var attr = field.GetCustomAttributes(typeof(TagAttribute), false).OfType<TagAttribute>().FirstOrDefault();
                    if (attr != null && !fields.ContainsKey(attr.Tag))
                    {
                        fields[attr.Tag] = field;
                    }
                }
            }
            return fields;
        }
    }
}
