/*
 * Maps a manufacturing record between a packed byte layout and a set of ElementInfo properties
 * that are serialized as XML elements. SetManufactureInfoData reads the XML file named by
 * GetMIPath to learn the width of each string field, then walks the input bytes with a running
 * index and fills every property in a fixed order. GetManufactureInfoData writes the same
 * properties back in that order. Both methods rely on the string FieldSize values that parsing
 * copies from the XML file, so a record must be parsed, or deserialized with those sizes, before
 * it is written back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace BrisaNex
{
    public class ManufactureInfo
    {
        /// <summary>
        /// Filled only by ProcessString, which appends one zero-padded string block per call;
        /// GetByteData returns a copy of it.
        /// </summary>
        List<byte> dataOut;

        [XmlIgnore]
        public byte[] GetByteData
        {
            get
            {
                byte[] tmp = new byte[dataOut.Count];
                dataOut.CopyTo(tmp);
                return tmp;
            }
        }

        public ManufactureInfo()
        {
            dataOut = new List<byte>();
        }

        /// <summary>
        /// Layout: a version byte, PartNumber, SerialNumber and VendorID strings, Major, Minor and
        /// Custom bytes, a two-byte year, then month, day, hour and minute bytes, a UniqueBoardInfo
        /// string, and BoardVariant and RamVariant bytes. That is 12 fixed bytes plus the four
        /// string widths, so widths of 10, 10, 4 and 16 need 52 bytes. A short array or an
        /// unreadable XML file throws, and any exception shows the error dialog, leaving the
        /// properties assigned so far.
        /// </summary>
        public void SetManufactureInfoData(byte[] dataIn)
        {
            int index = 0;
            string path = string.Empty;
            GetMIPath(ref path);
            try
            {
                ManufactureInfo tmp = this;
                // The out argument replaces tmp with the object read from the file, so the
                // FieldSize values below come from the XML and not from this instance.
                XML_IO.DeserializeFromXML(out tmp, path);

                MInfoVersion = new ElementInfo();
                MInfoVersion.Value = dataIn[index++].ToString();

                PartNumber = new ElementInfo();
                PartNumber.Value = System.Text.Encoding.UTF8.GetString(dataIn, index, tmp.PartNumber.FieldSize);
                // The width is kept on the new element because GetManufactureInfoData later pads
                // or truncates to it.
                PartNumber.FieldSize = tmp.PartNumber.FieldSize;
                index += tmp.PartNumber.FieldSize;

                SerialNumber = new ElementInfo();
                SerialNumber.Value = System.Text.Encoding.UTF8.GetString(dataIn, index, tmp.SerialNumber.FieldSize);
                SerialNumber.FieldSize = tmp.SerialNumber.FieldSize;
                index += tmp.SerialNumber.FieldSize;

                VendorID = new ElementInfo();
                VendorID.Value = System.Text.Encoding.UTF8.GetString(dataIn, index, tmp.VendorID.FieldSize);
                VendorID.FieldSize = tmp.VendorID.FieldSize;
                index += tmp.VendorID.FieldSize;

                Major = new ElementInfo();
                Major.Value = dataIn[index++].ToString();

                Minor = new ElementInfo();
                Minor.Value = dataIn[index++].ToString();

                Custom = new ElementInfo();
                Custom.Value = dataIn[index++].ToString();

                MYear = new ElementInfo();
                // BitConverter uses the machine byte order; on a little-endian machine, bytes
                // 0x01, 0x02 give 513.
                MYear.Value = BitConverter.ToUInt16(dataIn, index).ToString();
                index += 2;
                MMonth = new ElementInfo();
                MMonth.Value = dataIn[index++].ToString();

                MDay = new ElementInfo();
                MDay.Value = dataIn[index++].ToString();

                MHour = new ElementInfo();
                MHour.Value = dataIn[index++].ToString();

                MMinute = new ElementInfo();
                MMinute.Value = dataIn[index++].ToString();

                UniqueBoardInfo = new ElementInfo();
                UniqueBoardInfo.Value = System.Text.Encoding.UTF8.GetString(dataIn, index, tmp.UniqueBoardInfo.FieldSize);
                UniqueBoardInfo.FieldSize = tmp.UniqueBoardInfo.FieldSize;
                index += tmp.UniqueBoardInfo.FieldSize;

                BoardVariant = new ElementInfo();
                BoardVariant.Value = dataIn[index++].ToString();

                RamVariant = new ElementInfo();
                // The last field, so the index is not advanced.
                RamVariant.Value = dataIn[index].ToString();

            }
            catch (Exception){
                System.Windows.MessageBox.Show("Could not create manufacturing info file. Please check that the applications has full rights.",
                    "Error", System.Windows.MessageBoxButton.OK,System.Windows.MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// The target array must already hold the whole record, because CopyTo throws if it is
        /// shorter. Numeric Values must parse as 0 to 255 (the year as 0 to 65535), or Convert
        /// throws.
        /// </summary>
        public void GetManufactureInfoData(ref byte[] dataOut)
        {
            List<byte> dataTmp = new List<byte>();

            dataTmp.Add(Convert.ToByte(MInfoVersion.Value));

            byte[] b = System.Text.Encoding.ASCII.GetBytes(PartNumber.Value);
            // Resize pads with zero bytes or cuts the string's bytes to the field width, so each
            // string takes exactly FieldSize bytes.
            Array.Resize(ref b, PartNumber.FieldSize);
            dataTmp.AddRange(b);

            b = System.Text.Encoding.ASCII.GetBytes(SerialNumber.Value);
            Array.Resize(ref b, SerialNumber.FieldSize);
            dataTmp.AddRange(b);

            b = System.Text.Encoding.ASCII.GetBytes(VendorID.Value);
            Array.Resize(ref b, VendorID.FieldSize);
            dataTmp.AddRange(b);

            dataTmp.Add(Convert.ToByte(Major.Value));
            dataTmp.Add(Convert.ToByte(Minor.Value));
            dataTmp.Add(Convert.ToByte(Custom.Value));

            b = BitConverter.GetBytes(Convert.ToUInt16(MYear.Value));
            dataTmp.AddRange(b);

            dataTmp.Add(Convert.ToByte(MMonth.Value));
            dataTmp.Add(Convert.ToByte(MDay.Value));
            dataTmp.Add(Convert.ToByte(MHour.Value));
            dataTmp.Add(Convert.ToByte(MMinute.Value));

            b = System.Text.Encoding.ASCII.GetBytes(UniqueBoardInfo.Value);
            Array.Resize(ref b, UniqueBoardInfo.FieldSize);
            dataTmp.AddRange(b);

            dataTmp.Add(Convert.ToByte(BoardVariant.Value));
            dataTmp.Add(Convert.ToByte(RamVariant.Value));

            dataTmp.CopyTo(dataOut, 0);
        }

        /// <summary>
        /// With length 0 nothing is appended. A string longer than length is cut to length minus
        /// one characters, and the block is always length bytes with zeros after the text, so
        /// "ABCDE" with length 4 becomes "ABC" and one zero byte.
        /// </summary>
        private void ProcessString(string s, byte length, string local)
        {
            local = s;
            if (length > 0)
            {
                byte[] tmp = new byte[length];

                byte[] tmpS = System.Text.Encoding.ASCII.GetBytes(s);
                if (tmpS.Length > length)
                {
                    s = s.Remove(length - 1);
                    tmpS = System.Text.Encoding.ASCII.GetBytes(s);
                }

                tmpS.CopyTo(tmp, 0);
                dataOut.AddRange(tmp);
            }
            
        }

        /// <summary>
        /// Joins the directory of the executing assembly with the file name held in the application
        /// settings.
        /// </summary>
        public static void GetMIPath(ref string path)
        {
            path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), PridaRia.Properties.Settings.Default.ManufactureSettings);
        }
        

        /// <summary>
        /// Each element holds its text in Value and, for strings, its byte width in FieldSize. The
        /// XML file read in SetManufactureInfoData supplies those widths.
        /// </summary>
        [XmlElement]
        public ElementInfo MInfoVersion { get; set; }
        [XmlElement]
        public ElementInfo PartNumber { get; set; }
        [XmlElement]
        public ElementInfo SerialNumber { get; set; }
        [XmlElement]
        public ElementInfo VendorID { get; set; }
        [XmlElement]
        public ElementInfo Major { get; set; }
        [XmlElement]
        public ElementInfo Minor { get; set; }
        [XmlElement]
        public ElementInfo Custom { get; set; }
        [XmlElement]
        public ElementInfo MYear { get; set; }
        [XmlElement]
        public ElementInfo MMonth { get; set; }
        [XmlElement]
        public ElementInfo MDay { get; set; }
        [XmlElement]
        public ElementInfo MHour { get; set; }
        [XmlElement]
        public ElementInfo MMinute { get; set; }
        [XmlElement]
        public ElementInfo UniqueBoardInfo { get; set; }
        [XmlElement]
        public ElementInfo BoardVariant { get; set; }
        [XmlElement]
        public ElementInfo RamVariant { get; set; }

    }
}
