/*
 * Intel hex record types by their numeric code, 0 through 5.
 */
namespace ZENTELIX.Files.Hex
{
    public enum HexLineType
    {
        DataRecord = 0,
        EndOfFileRecord = 1,
        ExtendedSegmentAddress = 2,
        StartSegmentAddress = 3,
        ExtendedLinearAddress = 4,
        StartLinearAddress = 5
    }
}
