namespace EtherNet
{
    /// <summary>
    /// The drive's CRC-32 of its configuration files: polynomial 0x04C11DB7, initial value 0xFFFFFFFF, bits not
    /// reflected, no final XOR (the CRC-32/MPEG-2 variant).
    /// </summary>
    public static class CRC32
    {
        private static readonly uint[] Table = BuildTable();

        public static uint CalculateCRC(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte value in data)
            {
                crc = (crc << 8) ^ Table[(crc >> 24) ^ value];
            }
            return crc;
        }

        private static uint[] BuildTable()
        {
            var table = new uint[256];
            for (uint index = 0; index < 256; index++)
            {
                uint crc = index << 24;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
                }
                table[index] = crc;
            }
            return table;
        }
    }
}
