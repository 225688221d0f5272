/*
 * Turns a reply message into a tree of Nodes and then copies that tree into the objects a call
 * supplied as outputs. Parse reads headers and recurses into every non-leaf payload. Fill
 * dispatches on the target's kind: a pointer slot, a self-reading ISpecialMarshal, a dictionary, a
 * list, or the tagged fields of a plain object. Create and FillFields feed back into Fill for
 * nested values. The field current is the only state carried between calls: it points at the node
 * of the ISpecialMarshal being read, so that object can call DeserializeRunnerTypes to read its
 * own fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Serializer;
using TreeNodeType = Tizen.TV.Broadcast.TVService.Core.Formatter.TreeNodeType;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Reads a reply message (layout: see Serializer.ValueCodec) and fills the objects and value
    /// slots that a call pushed as its outputs.
    /// </summary>
    internal class Deserializer
    {
        /// <summary>
        /// One node of a message: a leaf's payload, or the child nodes of the others.
        /// </summary>
        internal class Node
        {
            internal TreeNodeType Type;
            internal short Tag;
            /// <summary>
            /// Set only for leaf nodes. Structure, list and map nodes hold their content in
            /// Children, and a Null node keeps both empty.
            /// </summary>
            internal byte[] Payload;
            internal List<Node> Children = new List<Node>();
        }

        /// <summary>
        /// The node whose object is being filled, for an ISpecialMarshal that reads itself.
        /// </summary>
        private Node current;

        /// <summary>
        /// Splits a message into its top-level nodes.
        /// </summary>
        internal static List<Node> Parse(byte[] message)
        {
            var nodes = new List<Node>();
            if (message == null)
            {
                return nodes;
            }
            using (var reader = new BinaryReader(new MemoryStream(message)))
            {
                // Seven is the header size: 1 type byte, 2 tag bytes and 4 length bytes. Trailing
                // bytes too short for a header are ignored. For example, a 10-byte message with a
                // 3-byte payload yields one node and stops at position 10.
                while (reader.BaseStream.Position + 7 <= reader.BaseStream.Length)
                {
                    nodes.Add(ReadNode(reader));
                }
            }
            return nodes;
        }

        private static Node ReadNode(BinaryReader reader)
        {
            var node = new Node { Type = (TreeNodeType)reader.ReadByte(), Tag = reader.ReadInt16() };
            int length = reader.ReadInt32();
            byte[] payload = reader.ReadBytes(length);
            // At the end of the stream ReadBytes returns fewer bytes than requested. This check
            // turns a truncated payload into a MarshalException instead of returning a short node.
            if (payload.Length != length)
            {
                throw new Exception.MarshalException("message ends inside a node");
            }
            if (node.Type == TreeNodeType.LeafVariable)
            {
                node.Payload = payload;
            }
            else if (node.Type != TreeNodeType.Null)
            {
                // The payload of a structure, list or map is itself a node sequence, so nesting
                // depth follows the value's depth.
                node.Children = Parse(payload);
            }
            return node;
        }

        /// <summary>
        /// Fills target from node: a ValueWrapper's slot, an ISpecialMarshal, a list, a
        /// dictionary, or the [Tag] fields of an object.
        /// </summary>
        internal void Fill(object target, Node node)
        {
            if (target == null || node == null || node.Type == TreeNodeType.Null)
            {
                return;
            }
            if (target is ValueWrapper slot)
            {
                // The leaf is first converted to the slot's declared type, because WriteSlot
                // unboxes to exactly that type.
                WriteSlot(slot, ValueCodec.ConvertTo(ValueCodec.ReadValue(node.Payload), slot.ValueType));
            }
            else if (target is ISpecialMarshal special)
            {
                // The outer node is saved and restored so that a nested ISpecialMarshal does not
                // leave current pointing at the inner node once it returns.
                Node outer = current;
                current = node;
                special.Deserialize(this);
                current = outer;
            }
            else if (target is IDictionary map)
            {
                map.Clear();
                Type[] args = target.GetType().GetGenericArguments();
                // Children come in key/value pairs, and an unpaired last child is skipped. With 5
                // children, pairs start at 0 and 2, and child 4 is ignored. A null key drops its
                // entry, and a repeated key keeps the last value.
                for (int i = 0; i + 1 < node.Children.Count; i += 2)
                {
                    object key = Create(args[0], node.Children[i]);
                    if (key != null)
                    {
                        map[key] = Create(args[1], node.Children[i + 1]);
                    }
                }
            }
            else if (target is IList list)
            {
                list.Clear();
                // A non-generic list receives items as they are read, without conversion.
                Type itemType = target.GetType().IsGenericType ? target.GetType().GetGenericArguments()[0] : typeof(object);
                foreach (var child in node.Children)
                {
                    list.Add(Create(itemType, child));
                }
            }
            else
            {
                FillFields(target, node);
            }
        }

        /// <summary>
        /// Fills the [Tag] fields of obj from the node being read; used by the types that read
        /// themselves.
        /// </summary>
        internal void DeserializeRunnerTypes(object obj)
        {
            FillFields(obj, current);
        }

        private void FillFields(object obj, Node node)
        {
            if (node == null)
            {
                return;
            }
            var fields = Types.Serializer.TaggedFields(obj.GetType());
            foreach (var child in node.Children)
            {
                // Children whose tags match no field of the type are skipped.
                if (!fields.TryGetValue(child.Tag, out FieldInfo field))
                {
                    continue;
                }
                object existing = field.GetValue(obj);
                // An existing collection or object is filled in place, so a field initialized in
                // the type keeps its instance. Leaf fields, object-typed fields and null fields
                // are replaced with a newly created value.
                if (existing != null && !ValueCodec.IsLeafType(field.FieldType) && field.FieldType != typeof(object))
                {
                    Fill(existing, child);
                }
                else
                {
                    field.SetValue(obj, Create(field.FieldType, child));
                }
            }
        }

        /// <summary>
        /// Makes a value of type from a node: a leaf converted to the type, or a new object filled
        /// from the node.
        /// </summary>
        private object Create(Type type, Node node)
        {
            if (node.Type == TreeNodeType.Null)
            {
                // A Null node yields the type's default value: zero for value types, null
                // otherwise.
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (node.Type == TreeNodeType.LeafVariable)
            {
                object value = ValueCodec.ReadValue(node.Payload);
                // An object-typed target keeps the value as decoded, with no conversion.
                return type == typeof(object) ? value : ValueCodec.ConvertTo(value, type);
            }
            // Passing true allows non-public parameterless constructors, such as those of the
            // internal and nested types.
            object obj = Activator.CreateInstance(type, true);
            Fill(obj, node);
            return obj;
        }

        private static unsafe void WriteSlot(ValueWrapper slot, object value)
        {
            // An enum slot is written as its underlying integer. The enum value from ConvertTo is
            // changed to that width first, so an int-based enum goes through the Int32 case and
            // writes 4 bytes.
            Type type = slot.ValueType.IsEnum ? Enum.GetUnderlyingType(slot.ValueType) : slot.ValueType;
            if (value is Enum)
            {
                value = Convert.ChangeType(value, type);
            }
            void* p = slot.Value;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: *(bool*)p = (bool)value; break;
                case TypeCode.SByte: *(sbyte*)p = (sbyte)value; break;
                case TypeCode.Byte: *(byte*)p = (byte)value; break;
                case TypeCode.Int16: *(short*)p = (short)value; break;
                case TypeCode.UInt16: *(ushort*)p = (ushort)value; break;
                case TypeCode.Int32: *(int*)p = (int)value; break;
                case TypeCode.UInt32: *(uint*)p = (uint)value; break;
                case TypeCode.Int64: *(long*)p = (long)value; break;
                case TypeCode.UInt64: *(ulong*)p = (ulong)value; break;
                case TypeCode.Single: *(float*)p = (float)value; break;
                case TypeCode.Double: *(double*)p = (double)value; break;
                // Strings, decimals and other types with no fixed-size case cannot be written
                // through a slot pointer.
                default:
                    throw new Exception.MarshalException("no value slot of type " + slot.ValueType);
            }
        }
    }
}
