/*
 * Writes each SRecordLine as its ToString text followed by the writer's line terminator.
 */
namespace ZENTELIX.Files.SRecord
{
    using System.IO;

    internal class SRecordStreamWriter : StreamWriter
    {
        public SRecordStreamWriter(string path) : base(path)
        {
        }

        public void WriteLine(SRecordLine line)
        {
            base.WriteLine(line.ToString());
        }
    }
}
