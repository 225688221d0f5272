using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Tizen.TV.Broadcast.TVService.Serializer
{
    /// <summary>
    /// Byte layout of the messages exchanged with the TV service.
    ///
    /// A message is a sequence of nodes, one an argument, tagged with the argument's position:
    ///   node    = type (1 byte, Formatter.TreeNodeType) | tag (2 bytes) | length (4 bytes) | payload
    ///   Null, LeafVariable, Structure, List, Map are the node types (0 to 4).
    ///   leaf    = value code (1 byte, ValueCode) | value bytes (little-endian; strings in UTF-8)
    ///   structure = the child nodes of the tagged fields, tagged with the field's tag
    ///   list    = the child nodes of the items, tagged with the item's index
    ///   map     = key node then value node for each entry (tags CommonTag.Key, CommonTag.Value)
    /// A leaf whose value code is Raw carries bytes that only its own type reads (ISpecialMarshal).
    /// </summary>
    public enum ValueCode : byte
    {
        Raw = 0,
        Bool = 1,
        SByte = 2,
        Byte = 3,
        Int16 = 4,
        UInt16 = 5,
        Int32 = 6,
        UInt32 = 7,
        Int64 = 8,
        UInt64 = 9,
        Single = 10,
        Double = 11,
        String = 12,
    }

    /// <summary>
    /// Writes and reads the leaf values of a message.
    /// </summary>
    public static class ValueCodec
    {
        /// <summary>
        /// True for the values that go out as one leaf: primitives, enums and strings.
        /// </summary>
        public static bool IsLeafType(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string);
        }

        /// <summary>
        /// Writes the value code and the value bytes of a leaf.
        /// </summary>
        public static void WriteValue(BinaryWriter writer, object value)
        {
            writer.Write((byte)CodeOf(value));
            WriteBytes(writer, value);
        }

        /// <summary>
        /// The value code of a leaf value; an enum goes out as its underlying integer.
        /// </summary>
        public static ValueCode CodeOf(object value)
        {
            switch (Unwrap(value))
            {
                case bool _: return ValueCode.Bool;
                case sbyte _: return ValueCode.SByte;
                case byte _: return ValueCode.Byte;
                case short _: return ValueCode.Int16;
                case ushort _: return ValueCode.UInt16;
                case char _: return ValueCode.UInt16;
                case int _: return ValueCode.Int32;
                case uint _: return ValueCode.UInt32;
                case long _: return ValueCode.Int64;
                case ulong _: return ValueCode.UInt64;
                case float _: return ValueCode.Single;
                case double _: return ValueCode.Double;
                case string _: return ValueCode.String;
                default:
                    throw new global::Tizen.TV.Broadcast.TVService.Exception.MarshalException("not a leaf value: " + value?.GetType());
            }
        }

        /// <summary>
        /// Writes only the value bytes of a leaf value.
        /// </summary>
        public static void WriteBytes(BinaryWriter writer, object value)
        {
            switch (Unwrap(value))
            {
                case bool v: writer.Write(v); break;
                case sbyte v: writer.Write(v); break;
                case byte v: writer.Write(v); break;
                case short v: writer.Write(v); break;
                case ushort v: writer.Write(v); break;
                case char v: writer.Write((ushort)v); break;
                case int v: writer.Write(v); break;
                case uint v: writer.Write(v); break;
                case long v: writer.Write(v); break;
                case ulong v: writer.Write(v); break;
                case float v: writer.Write(v); break;
                case double v: writer.Write(v); break;
                case string v: writer.Write(Encoding.UTF8.GetBytes(v)); break;
                default:
                    throw new global::Tizen.TV.Broadcast.TVService.Exception.MarshalException("not a leaf value: " + value?.GetType());
            }
        }

        private static object Unwrap(object value)
        {
            return value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())) : value;
        }

        /// <summary>
        /// Reads a leaf's payload back into a boxed value; Raw payloads come back as their bytes.
        /// </summary>
        public static object ReadValue(byte[] payload)
        {
            if (payload == null || payload.Length == 0)
            {
                return null;
            }
            var code = (ValueCode)payload[0];
            switch (code)
            {
                case ValueCode.Bool: return payload[1] != 0;
                case ValueCode.SByte: return (sbyte)payload[1];
                case ValueCode.Byte: return payload[1];
                case ValueCode.Int16: return BitConverter.ToInt16(payload, 1);
                case ValueCode.UInt16: return BitConverter.ToUInt16(payload, 1);
                case ValueCode.Int32: return BitConverter.ToInt32(payload, 1);
                case ValueCode.UInt32: return BitConverter.ToUInt32(payload, 1);
                case ValueCode.Int64: return BitConverter.ToInt64(payload, 1);
                case ValueCode.UInt64: return BitConverter.ToUInt64(payload, 1);
                case ValueCode.Single: return BitConverter.ToSingle(payload, 1);
                case ValueCode.Double: return BitConverter.ToDouble(payload, 1);
                case ValueCode.String: return Encoding.UTF8.GetString(payload, 1, payload.Length - 1);
                default: return payload;
            }
        }

        /// <summary>
        /// Converts a value read from a message to the type of the slot it fills: enums from their
        /// number or their name, numbers between widths, strings from anything.
        /// </summary>
        public static object ConvertTo(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (type.IsEnum)
            {
                if (value is string name)
                {
                    return Enum.Parse(type, name, true);
                }
                return Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            }
            if (type == typeof(bool) && value is string text)
            {
                return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
