/*
 * Update stages in the order FirmwareUpdateWorker reports them as progress user state.
 */
namespace ZENTELIX.USB
{
    public enum FirmwareUpdateOperation
    {
        StartingBootloader,
        Erasing,
        Programming,
        Verifying,
        StartingApplication
    }
}
