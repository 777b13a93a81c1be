using ParametersManager.Valorizations.Model;

namespace EtherNet.EtherNet
{
    /// <summary>
    /// The header at the start of the file (FileHeader_DataSize bytes, big-endian): the CRC-32 of the rest of the
    /// file, which the encoder computes once every other section is encoded, the file's length and the board type.
    /// </summary>
    public class FileHeader : EtherNetSection
    {
        private uint crc;

        public FileHeader(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }

        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    data = new byte[EtherNetConfConstants.FileHeader_DataSize];
                }

                return data;
            }
        }

        public void SetCRC(uint checksum)
        {
            crc = checksum;
        }

        public override void EncodeData(ref byte[] datatoEncode)
        {
            Data[0] = (byte)(crc >> 24);
            Data[1] = (byte)(crc >> 16);
            Data[2] = (byte)(crc >> 8);
            Data[3] = (byte)crc;
            Data[4] = (byte)(datatoEncode.Length >> 8);
            Data[5] = (byte)datatoEncode.Length;
            Data[6] = 0;
            Data[7] = (byte)AdvancedBoardType;
            base.EncodeData(ref datatoEncode);
        }
    }
}
