/*
 * Converts between raw EEPROM bytes and the five instrument configuration models: PressureProduct,
 * G5EepromModel, G5DualProduct, V3PressureProduct and F4PressureProduct. Reading hands the bytes
 * to a BinaryFormatter whose EepromModelBinder resolves only model types and two list types.
 * Writing serializes the model to XML in temp.xml, reloads it as an XDocument and walks the
 * elements in document order. Each value is packed into bytes according to its type attribute. Any
 * other type argument gives null on reading and false on writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using BraretecInstrumentEepromModels3;
using BraretecInstrumentEepromModels1;
using BraretecInstrumentEepromModels2;
using LanvoTor;
using BraretecInstrumentEepromModels5;
using BrisaNex;
using System.Xml.Linq;
namespace AlteRen
{
    /// <summary>
    /// Utility class used by Product Access to convert eeprom binary into a Model and vice versa
    /// </summary>
    /// <typeparam name="T">Eeprom configuration Model</typeparam>
    public class EepromToModel <T> where T:class
    {
        /// <summary>
        /// Picks a branch by comparing T2 with each supported model type; every branch copies the
        /// bytes into the memory stream, rewinds it and deserializes. A stream whose root object is
        /// another type yields null through the as cast. Any exception, including the binder's
        /// SerializationException for a refused type name, is caught and also yields null, so
        /// callers must treat null as a failed read.
        /// </summary>
        public virtual T2 GetInstrumentData<T2>(List<Byte> byteStream) where T2: class
        {
            MemoryStream stream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            // With the binder in place, type names outside the model namespaces and the two list
            // types are refused instead of being created.
            formatter.Binder = new EepromModelBinder();
            T2 output = default(T2);
            if (typeof(T2) == typeof(PressureProduct)) // we have oam2b serial metadata
            {
                try
                {
                    stream.Write(byteStream.ToArray(), 0, byteStream.Count);
                    // Rewinding is required: after Write the position sits at the end, and
                    // Deserialize would find no data.
                    stream.Position = 0;
                    PressureProduct result = formatter.Deserialize(stream) as PressureProduct;
                    output = result as T2;
                    return output;
                }
                catch (Exception ex)
                {
                    return output;
                }

            }

            else if (typeof(T2) == typeof(G5EepromModel)) // we have g5 serial metadata
            {
                try
                {
                    stream.Write(byteStream.ToArray(), 0, byteStream.Count);
                    stream.Position = 0;
                    G5EepromModel result = formatter.Deserialize(stream) as G5EepromModel;
                    output = result as T2;
                    return output;
                }
                catch (Exception ex)
                {
                    return output;
                }

            }
            else if (typeof(T2) == typeof(G5DualProduct)) // we have g5 serial metadata
            {
                try
                {
                    stream.Write(byteStream.ToArray(), 0, byteStream.Count);
                    stream.Position = 0;
                    G5DualProduct result = formatter.Deserialize(stream) as G5DualProduct;
                    output = result as T2;
                    return output;
                }
                catch (Exception ex)
                {
                    return output;
                }

            }
            else if (typeof(T2) == typeof(V3PressureProduct)) // we have v3 serial metadata
            {
                try
                {
                    stream.Write(byteStream.ToArray(), 0, byteStream.Count);
                    stream.Position = 0;
                    V3PressureProduct result = formatter.Deserialize(stream) as V3PressureProduct;
                    output = result as T2;
                    return output;
                }
                catch (Exception ex)
                {
                    return output;
                }

            }
            else if (typeof(T2) == typeof(F4PressureProduct)) // we have f4 serial metadata
            {
                try
                {
                    stream.Write(byteStream.ToArray(), 0, byteStream.Count);
                    stream.Position = 0;
                    F4PressureProduct result = formatter.Deserialize(stream) as F4PressureProduct;
                    output = result as T2;
                    return output;
                }
                catch (Exception ex)
                {
                    return output;
                }

            }
            else
            {
                // Unsupported T2: output is still default(T2), which is null under the class
                // constraint.
                return output;
            }

        }

        /// <summary>
        /// Produces the bytes through an XML round trip. The model is written with XmlSerializer to
        /// temp.xml in the current working directory, read back and flattened by BuildEepromMap.
        /// Returns true with the list on success. On any exception, or for an unsupported T2,
        /// byteStream is null and the result is false. Every call uses the same temp.xml file.
        /// </summary>
        public virtual bool SetInstrumentData<T2>(T2 instrumentData, out List<byte> byteStream) where T2: class
        {
            if (typeof(T2) == typeof(PressureProduct))
            {
                try
                {

                    BrisaNex.XML_IO.SerializeToXML<T2>(instrumentData, "temp.xml");
                    XDocument xdoc = XDocument.Load("temp.xml");
                    
                    List<Byte> result = new List<byte>();
                    // The byte layout follows the order of elements in the XML document.
                    BuildEepromMap(xdoc, ref result);
                    byteStream = result;
                    return true;
                }
                catch (Exception ex)
                {
                    byteStream = null;
                    return false;
                }

            }
            else if (typeof(T2) == typeof(G5EepromModel))
            {
                try
                {

                    XML_IO.SerializeToXML<T2>(instrumentData, "temp.xml");
                    XDocument xdoc = XDocument.Load("temp.xml");

                    List<Byte> result = new List<byte>();
                    BuildEepromMap(xdoc, ref result);
                    byteStream = result;
                    return true;
                }
                catch (Exception ex)
                {
                    byteStream = null;
                    return false;
                }

            }
            else if (typeof(T2) == typeof(G5DualProduct))
            {
                try
                {

                    XML_IO.SerializeToXML<T2>(instrumentData, "temp.xml");
                    XDocument xdoc = XDocument.Load("temp.xml");

                    List<Byte> result = new List<byte>();
                    BuildEepromMap(xdoc, ref result);
                    byteStream = result;
                    return true;
                }
                catch (Exception ex)
                {
                    byteStream = null;
                    return false;
                }

            }
            else if (typeof(T2) == typeof(V3PressureProduct))
            {
                try
                {

                    XML_IO.SerializeToXML<T2>(instrumentData, "temp.xml");
                    XDocument xdoc = XDocument.Load("temp.xml");

                    List<Byte> result = new List<byte>();
                    BuildEepromMap(xdoc, ref result);
                    byteStream = result;
                    return true;
                }
                catch (Exception ex)
                {
                    byteStream = null;
                    return false;
                }

            }
            else if (typeof(T2) == typeof(F4PressureProduct))
            {
                try
                {

                    XML_IO.SerializeToXML<T2>(instrumentData, "temp.xml");
                    XDocument xdoc = XDocument.Load("temp.xml");

                    List<Byte> result = new List<byte>();
                    BuildEepromMap(xdoc, ref result);
                    byteStream = result;
                    return true;
                }
                catch (Exception ex)
                {
                    byteStream = null;
                    return false;
                }

            }
            else
            {
                byteStream = null;
                return false;
            }


        }

        /// <summary>
        /// Expects three levels: the root, its child groups, and under each group the fields. Each
        /// field carries a ControlSetup child with a ControlType attribute, plus the type, value,
        /// stringlength and cellname attributes that ElementInfo serializes. A field without
        /// ControlSetup or a needed attribute throws NullReferenceException, which
        /// SetInstrumentData turns into false.
        /// </summary>
        void BuildEepromMap(XDocument xdoc, ref List<byte> byteStream)
        {
           IEnumerable<XElement> controlUse = xdoc.Root.Elements();
           foreach(XElement x in controlUse)
           {
            IEnumerable<XElement> xes = x.Elements();
            foreach (XElement xe in xes)
            {
                XElement xel = xe.Element("ControlSetup");
                // A DataGridView field contributes no bytes of its own; only the DataGridControl
                // entries under ControlArrayTitles are packed, in list order.
                if (xel.Attribute("ControlType").Value.Equals("DataGridView"))
                {
                    IEnumerable<XElement> arrayElements = xel.Element("ControlArrayTitles").Elements("DataGridControl");
                    foreach (XElement element in arrayElements)
                    {
                        AddRangeToByteArray(element, ref byteStream);
                        
                    }
                }
                else
                {
                    if (xe.Attribute("type").Value == "String")
                    {
                        // Strings are stored as fixed-width ASCII: the bytes are zero-padded or
                        // cut to stringlength. "AB" with stringlength 4 gives 41 42 00 00, and
                        // "ABCDEF" with 4 keeps only the first four bytes.
                        byte[] outData = Encoding.ASCII.GetBytes(xe.Attribute("value").Value);
                        Array.Resize<byte>(ref outData, Convert.ToUInt16(xe.Attribute("stringlength").Value));
                        byteStream.AddRange(outData);
                    }
                    else
                    {
                        Console.WriteLine(xe.Attribute("cellname").Value);
                        AddRangeToByteArray(xe, ref byteStream);
                    }
                }
            }
        }
        }

        void AddRangeToByteArray(XElement xe, ref List<byte> byteStream)
        {

            byteStream.AddRange(GetData(xe.Attribute("type").Value, xe.Attribute("value").Value, xe));
        }

        /// <summary>
        /// Maps a type name to its packed bytes: Boolean and Byte take 1 byte, UInt16 and Int16
        /// take 2, and Float, UInt32 and Int32 take 4. BitConverter packs them in the machine's
        /// byte order. An unknown type name returns null.
        /// </summary>
        byte[] GetData(string type, string value, XElement x)
        {
            byte[] outData = new byte[1];
            // An empty value is packed as zero, so an unset field still takes its full width in
            // the map.
            if(value.Equals(string.Empty))
            {
                value = "0";
            }
            try
            {
                switch (type)
                {
                    case "Boolean":
                        outData = new byte[1];
                        // Boolean is parsed as a number, like Byte, so the value text must be
                        // numeric, such as "0" or "1".
                        outData[0] = Convert.ToByte(value);
                        break;
                    case "UInt16":
                        // For example "300" is 0x012C and becomes 2C 01 on a little-endian
                        // machine.
                        outData = BitConverter.GetBytes(Convert.ToUInt16(value));
                        break;
                    case "Float":
                        // Convert.ToSingle parses with the current culture, so the decimal
                        // separator in the value must match it.
                        outData = BitConverter.GetBytes(Convert.ToSingle(value));
                        break;
                    case "UInt32":
                        outData = BitConverter.GetBytes(Convert.ToUInt32(value));
                        break;
                    case "Int32":
                        outData = BitConverter.GetBytes(Convert.ToInt32(value));
                        break;
                    case "Int16":
                        outData = BitConverter.GetBytes(Convert.ToInt16(value));
                        break;
                    case "Byte":
                        outData = new byte[1];
                        outData[0] = Convert.ToByte(value);
                        break;
                    default:
                        return null;
                }
                return outData;
                
            }
            catch(Exception ex)
            {
                // Parse and range errors are rethrown with the element name so the failing field
                // can be found; for example, "70000" as UInt16 raises OverflowException.
                throw new Exception("Cannot format number into serial stream: " + x.Name.ToString() + "\n" + ex.Message);
            }


        }
    }

    /// <summary>
    /// Lets the formatter create only the EEPROM model classes, their parts and the lists they hold.
    /// </summary>
    internal sealed class EepromModelBinder : SerializationBinder
    {
        /// <summary>
        /// The only generic types allowed outside the model namespaces, matched by exact full name.
        /// </summary>
        private static readonly Type[] listTypes = { typeof(List<LanvoTor.DataGridControl>), typeof(List<string>) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // assemblyName is ignored. Names with a model namespace prefix are looked up only in
            // the assembly that holds this binder, and a name not found there gives null. Any
            // other name must equal the full name of one of the two list types.
            Type type = typeName.StartsWith("LanvoTor.") || typeName.StartsWith("BraretecInstrumentEepromModels")
                ? typeof(EepromModelBinder).Assembly.GetType(typeName)
                : listTypes.FirstOrDefault(t => t.FullName == typeName);
            if (type == null)
            {
                // Throwing here aborts the whole deserialization, which GetInstrumentData catches
                // and reports as null.
                throw new SerializationException("Not an EEPROM model type: " + typeName);
            }
            return type;
        }
    }
}
