namespace ZENTELIX.USB
{
    internal sealed class HIDIdentity
    {
        public string Path
        {
            get;
            set;
        }

        public short VendorID
        {
            get;
            set;
        }

        public short ProductID
        {
            get;
            set;
        }
    }
}
