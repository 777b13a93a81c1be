using System;
using System.Collections.Generic;
using System.Text;
using EtherNet;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Files;

namespace OpalFilesEncoders
{
    /// <summary>
    /// Encoder of the drive's parameter files. A file is an 8-byte header (the 6 bytes of the file's header line,
    /// then the number of items, big-endian), the data block, then the CRC-32 of header and data (big-endian).
    /// Line 0 of the content is the header, line 1 the size of the data block, and the parameters start at
    /// GetStartingIndexOfData(); this base lays their values one after the other, each big-endian at its own width.
    /// </summary>
    public class OpalFilesEncoders : PrmFileEncoder.FileEncoder
    {
        private const int HeaderSize = 8;
        private const int HeaderIdSize = 6;
        private const int CrcSize = 4;

        public override byte[] EncodeContent(IFileContent fileToEncode, string confName, params object[] arguments)
        {
            IList<FileContentElement> content = fileToEncode.GetContent();
            ushort fileSize = Convert.ToUInt16(content[1].GetAttribute().AsObject());
            byte[] data = GetEncodedData(content, fileSize, GetStartingIndexOfData(), confName, arguments);
            var file = new byte[HeaderSize + data.Length + CrcSize];
            byte[] header = content[0].GetAttribute().AsBytes();
            Array.Copy(header, 0, file, 0, Math.Min(header.Length, HeaderIdSize));
            ushort numberOfItems = GetNumberOfItemsInTheFile(content);
            file[HeaderIdSize] = (byte)(numberOfItems >> 8);
            file[HeaderIdSize + 1] = (byte)numberOfItems;
            Array.Copy(data, 0, file, HeaderSize, data.Length);
            uint crc = CRC32.CalculateCRC(CopyOf(file, 0, file.Length - CrcSize));
            for (int index = 0; index < CrcSize; index++)
            {
                file[file.Length - CrcSize + index] = (byte)(crc >> (8 * (CrcSize - 1 - index)));
            }
            return file;
        }

        /// <summary>A whole file: header and CRC present, and the CRC matches.</summary>
        public override bool CanWriteData(IFileContent fileToWriteOn, byte[] fileData)
        {
            if (fileData == null || fileData.Length < HeaderSize + CrcSize)
            {
                return false;
            }
            uint stored = 0;
            for (int index = fileData.Length - CrcSize; index < fileData.Length; index++)
            {
                stored = (stored << 8) | fileData[index];
            }
            return stored == CRC32.CalculateCRC(CopyOf(fileData, 0, fileData.Length - CrcSize));
        }

        public override void WriteInFile(IFileContent fileToEncode, byte[] fileData, string confName, string currentUsecase)
        {
            byte[] data = GetActualData(fileData);
            IList<FileContentElement> content = fileToEncode.GetContent();
            int offset = 0;
            for (int index = GetStartingIndexOfData(); index < content.Count; index++)
            {
                IAttribute attribute = content[index].GetAttribute();
                byte[] valueBytes = GetAttributeValue(attribute, confName, false);
                if (offset + valueBytes.Length > data.Length)
                {
                    break;
                }
                byte[] fieldBytes = CopyOf(data, offset, valueBytes.Length);
                offset += valueBytes.Length;
                if (BitConverter.IsLittleEndian && !(attribute.AsObject() is string))
                {
                    Array.Reverse(fieldBytes);
                }
                UpdateAttribute(attribute, FromBytes(attribute.AsObject(), fieldBytes), confName, currentUsecase);
            }
        }

        /// <summary>Index of the first parameter line, after the header and size lines.</summary>
        protected virtual int GetStartingIndexOfData()
        {
            return 2;
        }

        protected virtual ushort GetNumberOfItemsInTheFile(IList<FileContentElement> fileContentElements)
        {
            return (ushort)(fileContentElements.Count - GetStartingIndexOfData());
        }

        protected virtual byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort fileSize, int startingIndex, string confName)
        {
            return GetEncodedData(fileContentElements, fileSize, startingIndex, confName, new object[0]);
        }

        /// <summary>The data block of fileSize bytes: the values one after the other, big-endian; what does not fit is left out.</summary>
        protected virtual byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort fileSize, int startingIndex, string confName, params object[] arguments)
        {
            var data = new byte[fileSize];
            int offset = 0;
            for (int index = startingIndex; index < fileContentElements.Count; index++)
            {
                byte[] value = GetAttributeValue(fileContentElements[index].GetAttribute(), confName, true);
                if (offset + value.Length > data.Length)
                {
                    break;
                }
                Array.Copy(value, 0, data, offset, value.Length);
                offset += value.Length;
            }
            return data;
        }

        /// <summary>The data block of a file: what lies between its header and its CRC.</summary>
        protected byte[] GetActualData(byte[] fileData)
        {
            return fileData == null || fileData.Length < HeaderSize + CrcSize ? new byte[0] : CopyOf(fileData, HeaderSize, fileData.Length - HeaderSize - CrcSize);
        }

        /// <summary>The value's bytes in the machine's order, or big-endian when asked (text keeps its order).</summary>
        protected byte[] GetAttributeValue(IAttribute attribute, string confName, bool bigEndian)
        {
            byte[] bytes = attribute.AsBytes();
            if (bigEndian && BitConverter.IsLittleEndian && !(attribute.AsObject() is string))
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        /// <summary>Sets a decoded value; in an online compare the model keeps its value and is told the drive's.</summary>
        protected virtual void UpdateAttribute(IAttribute attribute, object attributeValue, string confName, string currentUsecase)
        {
            if ("OnlineCompare".Equals(currentUsecase))
            {
                EtherNetSection.CompareValue(this, attribute, attributeValue);
            }
            else
            {
                attribute.ChangeFrom(this, attributeValue, true);
            }
        }

        /// <summary>A value of the same type as the current one from its bytes in the machine's order.</summary>
        private static object FromBytes(object current, byte[] bytes)
        {
            switch (current)
            {
                case byte _: return bytes[0];
                case bool _: return bytes[0] != 0;
                case short _: return BitConverter.ToInt16(bytes, 0);
                case ushort _: return BitConverter.ToUInt16(bytes, 0);
                case int _: return BitConverter.ToInt32(bytes, 0);
                case uint _: return BitConverter.ToUInt32(bytes, 0);
                case float _: return BitConverter.ToSingle(bytes, 0);
                case string _: return Encoding.ASCII.GetString(bytes);
                default: return bytes;
            }
        }

        private static byte[] CopyOf(byte[] bytes, int start, int length)
        {
            var copy = new byte[length];
            Array.Copy(bytes, start, copy, 0, length);
            return copy;
        }
    }
}
