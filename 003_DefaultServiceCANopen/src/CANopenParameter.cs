/*
 * Holds one CANopen object-dictionary entry, addressed by index and sub-index, whose value travels
 * as text.
 */
namespace DefaultServiceCANopen
{
    public class CANopenParameter
    {
        public uint index;
        public uint subIndex;
        public string value;

        public CANopenParameter(uint index, uint subIndex, string value)
        {
            this.index = index;
            this.subIndex = subIndex;
            this.value = value;
        }
    }
}
