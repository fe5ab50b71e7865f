namespace ZENTELIX.USB
{
    public sealed class HardwareID
    {
        public HardwareID(short vendorID, short productID)
        {
            this.VendorID = vendorID;
            this.ProductID = productID;
        }

        public short VendorID
        {
            get;
            private set;
        }

        public short ProductID
        {
            get;
            private set;
        }

        public override bool Equals(object obj)
        {
            HardwareID other = obj as HardwareID;
            return other != null && other.VendorID == this.VendorID && other.ProductID == this.ProductID;
        }

        public override int GetHashCode()
        {
            return ((ushort)this.VendorID << 16) | (ushort)this.ProductID;
        }
    }
}
