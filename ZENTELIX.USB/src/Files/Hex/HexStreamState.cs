/*
 * Three addressing modes: plain, extended segment or extended linear addressing.
 */
namespace ZENTELIX.Files.Hex
{
    public enum HexStreamState
    {
        Normal,
        ExtendedSegmentAddressing,
        ExtendedLinearAddressing
    }
}
