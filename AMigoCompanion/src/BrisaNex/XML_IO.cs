/*
 * Helpers around XmlSerializer that turn a value of type T into XML and back, either as an
 * in-memory XElement or as a file on disk.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml.Linq;

namespace BrisaNex
{
    public static class XML_IO
    {
        /// <summary>
        /// Serializes into a memory stream through a StreamWriter and parses the bytes back as
        /// UTF-8, the encoding StreamWriter writes by default.
        /// </summary>
        public static XElement ToXElement<T>(this T obj)
        {
            using (var ms = new MemoryStream())
            {
                using (TextWriter writer = new StreamWriter(ms))
                {
                    var xmlSerializer = new XmlSerializer(typeof(T));
                    xmlSerializer.Serialize(writer, obj);
                    return XElement.Parse(Encoding.UTF8.GetString(ms.ToArray()));
                }
            }
        }

        /// <summary>
        /// Serializes an XElement back to type T
        /// </summary>
        /// <typeparam name="T">Class type of the XML element</typeparam>
        /// <param name="xElement">An XElement from an LINQ query or search of an XML document matching <typeparamref name="T"/></param>
        /// <returns>Class Type T object</returns>
        public static T FromXElement<T>(this XElement xElement)
        {
            // The element must be the root that XmlSerializer expects for T; otherwise Deserialize
            // throws InvalidOperationException.
            using (var xmlReader = new MemoryStream(Encoding.UTF8.GetBytes(xElement.ToString())))
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                return (T)xmlSerializer.Deserialize(xmlReader);
            }
        }

        /// <summary>
        /// Reads and parses the whole file, and exceptions propagate to the caller.
        /// </summary>
        public static void DeserializeFromXML<T>(out T item, string path)
        {
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(T));
                using (TextReader reader = new StreamReader(path))
                {
                    item = (T)ser.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Overwrites the file at path. If the directory is missing, it is created and the write
        /// retried, so "db/g5.xml" creates db first. Other system exceptions propagate to the
        /// caller.
        /// </summary>
        public static void SerializeToXML<T>(T item, string path)
        {


            try
            {

                XmlSerializer ser = new XmlSerializer(typeof(T));
                using (TextWriter writer = new StreamWriter(path))
                {
                    ser.Serialize(writer, item);
                }
            }
            catch (DirectoryNotFoundException)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                SerializeToXML<T>(item, path);
            }
            catch (SystemException sex)
            {

                throw sex;
            }
        }


    }
}
