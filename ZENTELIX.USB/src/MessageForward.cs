using System.Runtime.Serialization;

namespace ZENTELIX.USB
{
    [DataContract]
    public sealed class MessageForward
    {
        [DataMember]
        public string Path
        {
            get;
            set;
        }

        [DataMember]
        public USBMessage[] Messages
        {
            get;
            set;
        }
    }
}
