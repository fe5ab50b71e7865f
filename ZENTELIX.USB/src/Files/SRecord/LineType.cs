/*
 * Coarse S-record categories; SRecordLine.Type maps each record digit onto one.
 */
namespace ZENTELIX.Files.SRecord
{
    public enum LineType
    {
        Header,
        DataSequence,
        Count,
        Termination
    }
}
