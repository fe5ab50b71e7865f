/*
 * Serializes an object's public instance fields to a flat little-endian byte layout and reads that
 * layout back into a new object. GetBytes and GetObject walk the same ordered field list, and
 * WriteValue and ReadValue mirror each other per type. Both sides must therefore see identical
 * field types and order for the bytes to line up. Strings and arrays carry a two-byte length
 * prefix, and arrays recurse per element.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ZENTELIX.USB
{
    /// <summary>
    /// Converts the public instance fields of a message object to and from its payload bytes.
    /// </summary>
    public static class DataReflector
    {
        /// <summary>
        /// Writes the public instance fields of an object in declaration order, little-endian.
        /// </summary>
        /// <param name="data">The message object.</param>
        /// <returns>The payload bytes.</returns>
        public static byte[] GetBytes(object data)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                foreach (FieldInfo field in GetFields(data.GetType()))
                {
                    WriteValue(writer, field.FieldType, field.GetValue(data));
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the public instance fields of a new object in declaration order. Fields past the
        /// end of the data keep their defaults.
        /// </summary>
        /// <typeparam name="T">The message type.</typeparam>
        /// <param name="data">The payload bytes.</param>
        /// <returns>The message object.</returns>
        public static T GetObject<T>(byte[] data) where T : new()
        {
            // Held as object so that, when T is a struct, every SetValue writes into the same
            // boxed copy that is unboxed at the end. A T-typed local would be boxed afresh on each
            // call and keep none of the fields. A null payload returns the new T untouched.
            object result = new T();
            if (data != null)
            {
                BinaryReader reader = new BinaryReader(new MemoryStream(data));
                // Running out of bytes ends the loop. Fields already read keep their values, the
                // field being read and all later ones stay default, and extra trailing bytes are
                // ignored.
                try
                {
                    foreach (FieldInfo field in GetFields(typeof(T)))
                    {
                        field.SetValue(result, ReadValue(reader, field.FieldType));
                    }
                }
                catch (EndOfStreamException)
                {
                }
            }
            return (T)result;
        }

        private static FieldInfo[] GetFields(Type type)
        {
            // Sorted by metadata token, which follows the type's field table, because GetFields
            // returns fields in no guaranteed order; properties and non-public fields are skipped.
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(field => field.MetadataToken).ToArray();
        }

        private static void WriteValue(BinaryWriter writer, Type type, object value)
        {
            // Enums report their underlying type's code, so an enum field is written as that
            // integer. Any unlisted type code falls to the array branch, so fields must be these
            // primitives, enums over them, strings or arrays of these, or the Array cast throws.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: writer.Write(Convert.ToByte(value)); break;
                case TypeCode.SByte: writer.Write(Convert.ToSByte(value)); break;
                case TypeCode.Int16: writer.Write(Convert.ToInt16(value)); break;
                case TypeCode.UInt16: writer.Write(Convert.ToUInt16(value)); break;
                case TypeCode.Int32: writer.Write(Convert.ToInt32(value)); break;
                case TypeCode.UInt32: writer.Write(Convert.ToUInt32(value)); break;
                case TypeCode.Single: writer.Write(Convert.ToSingle(value)); break;
                case TypeCode.String:
                    // ASCII encoding writes each non-ASCII character as a question mark. Null is
                    // written as an empty string and reads back as empty. Example: "Hi" becomes 02
                    // 00 48 69.
                    byte[] text = Encoding.ASCII.GetBytes((string)value ?? string.Empty);
                    // The prefix is a two-byte byte count, so text must stay under 65536 bytes for
                    // the reader to stay aligned.
                    writer.Write((UInt16)text.Length);
                    writer.Write(text);
                    break;
                default:
                    Array array = (Array)value;
                    // A null array is written as a zero count and comes back as an empty array.
                    // Example: int[] {1, 2} becomes 02 00 01 00 00 00 02 00 00 00.
                    writer.Write((UInt16)(array == null ? 0 : array.Length));
                    if (array != null)
                    {
                        foreach (object element in array)
                        {
                            WriteValue(writer, type.GetElementType(), element);
                        }
                    }
                    break;
            }
        }

        private static object ReadValue(BinaryReader reader, Type type)
        {
            object value;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: value = reader.ReadByte(); break;
                case TypeCode.SByte: value = reader.ReadSByte(); break;
                case TypeCode.Int16: value = reader.ReadInt16(); break;
                case TypeCode.UInt16: value = reader.ReadUInt16(); break;
                case TypeCode.Int32: value = reader.ReadInt32(); break;
                case TypeCode.UInt32: value = reader.ReadUInt32(); break;
                case TypeCode.Single: value = reader.ReadSingle(); break;
                case TypeCode.String:
                    int length = reader.ReadUInt16();
                    // Returns before the enum step. ReadBytes returns fewer bytes rather than
                    // throwing at the end of the data, so a cut-off string comes back shortened
                    // instead of stopping the read.
                    return Encoding.ASCII.GetString(reader.ReadBytes(length));
                default:
                    // The count prefix sizes the array first. If the data ends partway through,
                    // the exception discards the whole array and the field keeps its default.
                    Array array = Array.CreateInstance(type.GetElementType(), reader.ReadUInt16());
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(ReadValue(reader, type.GetElementType()), i);
                    }
                    return array;
            }
            // Enum.ToObject turns the raw integer back into the field's enum type, mirroring how
            // WriteValue wrote the underlying value.
            return type.IsEnum ? Enum.ToObject(type, value) : value;
        }
    }
}
