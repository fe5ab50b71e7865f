/*
 * Reads S-records line by line: an empty line or the end of the file yields null, and a malformed
 * line throws from SRecordLine. The new ReadLine only hides the base method.
 */
namespace ZENTELIX.Files.SRecord
{
    using System.IO;

    internal class SRecordStreamReader : StreamReader
    {
        public SRecordStreamReader(string path) : base(path)
        {
        }

        public new SRecordLine ReadLine()
        {
            string str = base.ReadLine();
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }
            return new SRecordLine(str);
        }
    }
}
