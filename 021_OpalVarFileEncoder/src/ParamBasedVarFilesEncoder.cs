/*
 * Encodes and decodes a fixed-size byte block whose layout comes from two enums: each content
 * attribute's parent Id names a member in both, giving that field's byte offset and byte width.
 * Encoding takes the description text (third content element) as the block, or a zeroed block when
 * its encoded length differs from the requested size. It then overwrites each field from the
 * starting index with the bytes GetBytesOfAttribute produces. WriteInFile runs the reverse: it
 * sets the description from the whole block, slices each field back out, restores machine byte
 * order and hands the bytes to UpdateBytesOfAttribute, which converts them by data type.
 */
using System;
using System.Collections.Generic;
using OpalFilesEncoders;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Files;

namespace OpalVarFileEncoder
{
    /// <summary>
    /// TBytePosionEnum and TByteSizeEnum must each define a member named after every field
    /// attribute's parent Id; the member's integer value is the field's start offset in the block
    /// and its width in bytes. Enum.Parse throws ArgumentException for an Id missing from either
    /// enum.
    /// </summary>
    public abstract class ParamBasedVarFilesEncoder<TBytePosionEnum, TByteSizeEnum> : OpalFilesEncoders.OpalFilesEncoders
    { 
        #region Properties
        private ushort fileSize;
        /// <summary>
        /// GetByteArray sizes its result to this width; the encode path takes its size from its own
        /// parameter instead.
        /// </summary>
        public ushort FileSize{
            get { return fileSize; }
            set { fileSize = value; }
        }

        const Int32 sourceIndex = 0;
        #endregion
        /// <summary>
        /// Reports 3, so field attributes are taken to begin after the header, size and description
        /// elements.
        /// </summary>
        protected override int GetStartingIndexOfData()
        {
            return this.startingIndexOfData;
        }

        protected override byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort localFileSize, int startingIndex, string confName)
        {
            // We call the overriden method
            return this.GetEncodedData(fileContentElements, localFileSize, startingIndex, confName, new object[0]);
        }

        #region Methods

        /// <summary>
        /// Returns a block of exactly m_fileSize bytes; null input or fewer than three elements
        /// give all zeros.
        /// </summary>
        protected override byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort m_fileSize, int startingIndex, string confName, params object[] arguments)
        {
            byte[] dataByteArray = new byte[m_fileSize];

            // At least 3 content elements should be present i.e. File header, File size, Description
            if (fileContentElements != null && fileContentElements.Count >= 3)
            {
                // Description bytes seed the block, so bytes that no field covers keep the
                // description text; Encoding.Default matches GetString on the decode side.
                byte[] descriptionBytes = this.GetBytes(fileContentElements[2].GetAttribute().AsString());

                // A length mismatch discards the description entirely rather than truncating or
                // padding it. For example, size 16 and a 12-byte description give a 16-byte zero
                // block before the fields are written.
                if (m_fileSize != descriptionBytes.Length)
                {
                    descriptionBytes = new byte[m_fileSize];
                }

                // When the lengths match, the description array itself becomes the output and
                // field writes land in it.
                dataByteArray = descriptionBytes;

                if (fileContentElements.Count >= 3)
                {
                    // With the value GetStartingIndexOfData reports (3), the header, size and
                    // description elements are skipped here.
                    for (int index = startingIndex; index < fileContentElements.Count; index++)
                    {
                        var attribute = fileContentElements[index].GetAttribute();
                        // Elements without an attribute or parent have no Id to look up, so they
                        // are skipped and their bytes stay as they were.
                        if (attribute != null && attribute.Parent != null)
                        {
                            string attributeId = attribute.Parent.Id;
                            var bytePositionOfAttribute = (int)Enum.Parse(typeof(TBytePosionEnum), attributeId);
                            var byteSizeOfAttribute = (int)Enum.Parse(typeof(TByteSizeEnum), attributeId);

                            // Numeric values come back big-endian and strings as is, sized to the
                            // field width, or null when the attribute has no value.
                            var actualAttributeValue = this.GetBytesOfAttribute(attribute, byteSizeOfAttribute, confName);

                            // Check if null and add to final output array dataByteArray.
                            if (actualAttributeValue != null)
                            {
                                // Add actualAttributeValue to dataByteArray starting at bytePositionOfAttribute using byteSizeOfAttribute
                                for (int dataByteArrayIndex = bytePositionOfAttribute, actualAttributeValueIndex = 0; dataByteArrayIndex < (bytePositionOfAttribute + byteSizeOfAttribute) && actualAttributeValueIndex < byteSizeOfAttribute; dataByteArrayIndex++, actualAttributeValueIndex++)
                                {
                                    // Elements are written in list order, so a field whose range
                                    // overlaps an earlier one overwrites those bytes.
                                    dataByteArray[dataByteArrayIndex] = actualAttributeValue[actualAttributeValueIndex];
                                }
                            }

                        }

                    }
                }
            }

            return dataByteArray;
        }

        /// <summary>
        /// Does nothing when the block, the data GetActualData returns, the file or its content is
        /// null or empty.
        /// </summary>
        public override void WriteInFile(IFileContent fileToEncode, byte[] fileData, string confName, string currentUsecase)
        {
            if (fileData != null && fileData.Length != 0)
            {
                // All field offsets below index into this array, not into fileData.
                var currentFileData = this.GetActualData(fileData);

                // Get the actual data from the datablock
                if (currentFileData != null && currentFileData.Length != 0 && fileToEncode != null)
                {
                    var fileContent = fileToEncode.GetContent();

                    if (fileContent != null)
                    {
                        if (fileContent.Count >= 3)
                        {
                            // File description
                            var fileDescriptionAttribute = fileContent[2].GetAttribute();

                            if (fileDescriptionAttribute != null)
                            {
                                // Derived classes update their related parameters from the block
                                // through this hook before the description is set; the default
                                // returns the data unchanged.
                                this.UpdateParamteresOfVariableFile(currentFileData, confName, currentUsecase);

                                // The whole block, not a slice, is decoded as the description, so
                                // field bytes appear in the description text too; this mirrors
                                // GetEncodedData seeding the block with the description.
                                String actualDescription = this.GetString(currentFileData);
                                fileDescriptionAttribute.ChangeFrom(this, actualDescription, true);
                            }
                        }

                        // first parameter is File header and 2nd one is File Size and third parameter is File Description
                        if (fileContent.Count >= 3)
                        {

                            // Field elements start at a fixed 3 here, independent of the
                            // startingIndex passed to GetEncodedData.
                            for (int index = 3; index < fileContent.Count; index++)
                            {
                                var attribute = fileContent[index].GetAttribute();

                                if (attribute != null && attribute.Parent != null)
                                {
                                    string attributeId = attribute.Parent.Id;
                                    var bytePositionOfAttribute = (int)Enum.Parse(typeof(TBytePosionEnum), attributeId);
                                    var byteSizeOfAttribute = (int)Enum.Parse(typeof(TByteSizeEnum), attributeId);

                                    // The current value is read only for its length, which sets
                                    // the numeric buffer width below; a null value skips the
                                    // field.
                                    var attributeBytes = attribute.AsBytes();
                                    byte[] actualBytes = null;

                                    if (attributeBytes != null)
                                    {
                                        if (attribute.DataType is StringType)
                                        {
                                            // String fields are read at their full declared width,
                                            // whatever the current value's length. Numeric fields
                                            // keep the width of the current value.
                                            actualBytes = new byte[byteSizeOfAttribute];
                                        }
                                        else
                                        {
                                            actualBytes = new byte[attributeBytes.Length];
                                        }

                                        // A big-endian numeric field ends at the value's low-order
                                        // end: a narrower field is preceded by zeros, and the high
                                        // bytes of a wider one beyond the value's width are left
                                        // out, as GetBytesOfAttribute writes them.
                                        int offset = actualBytes.Length - byteSizeOfAttribute;

                                        // copy bytes from currentFileData to actualBytes starting at bytePositionOfAttribute with byteSizeOfAttribute
                                        for (int actualBytesIndex = bytePositionOfAttribute, currentFileDataIndex = 0; actualBytesIndex < currentFileData.Length && currentFileDataIndex < byteSizeOfAttribute; actualBytesIndex++, currentFileDataIndex++)
                                        {
                                            // Reading stops at the end of currentFileData, so a
                                            // field running past the block keeps zeros in its
                                            // unread bytes. Example: a 4-byte UInt32 value with a
                                            // 2-byte field gives offset 2, so the block bytes fill
                                            // actualBytes[2] and [3]; a 2-byte value with a 4-byte
                                            // field gives offset -2, and the first two block bytes
                                            // are skipped.
                                            if (currentFileDataIndex + offset >= 0)
                                                actualBytes[currentFileDataIndex + offset] = currentFileData[actualBytesIndex];
                                        }

                                        // Numeric fields are reversed: the block holds them
                                        // big-endian, and BitConverter reads them in machine order,
                                        // so on a little-endian host the bytes must be flipped first.
                                        if (!(attribute.DataType is StringType) && BitConverter.IsLittleEndian)
                                        {
                                            Array.Reverse(actualBytes);
                                        }

                                        // String fields pass all byteSizeOfAttribute bytes,
                                        // trailing zeros included.
                                        this.UpdateBytesOfAttribute(attribute, actualBytes, confName, currentUsecase);
                                    }

                                }
                            }
                        }
                    }

                }

            }
        }

        ///<summary>
        /// Updates the varfiles related ECUParameters for and with the given file data.
        /// </summary>
        /// <param name="fileData">The file data.</param>
        /// <param name="confName">The configuration name of the updated project.</param>
        /// <param name="currentUsecase">The current tool usecase.</param>
        protected virtual byte[] UpdateParamteresOfVariableFile(byte[] fileData, string confName, string currentUsecase) 
        { 
            return fileData; 
        }
        /// <summary>
        /// Produces exactly byteSize bytes for a field: numeric values are put into big-endian
        /// order on a little-endian host, and strings are copied as is. A null from
        /// GetAttributeValue yields null, which GetEncodedData skips. The string test here is on
        /// the attribute type, while WriteInFile tests the data type.
        /// </summary>
        public virtual byte[] GetBytesOfAttribute(IAttribute attribute, int byteSize, string confName)
        {
            byte[] targetBytes;
            byte[] localBytes = this.GetAttributeValue(attribute, confName, false); // This method gives the actual field data, also conversion base is done.

            if (localBytes == null)
            {
                return null;
            }
            if (localBytes.Length == byteSize)
            {
                if (BitConverter.IsLittleEndian && !(attribute is StringAttribute))
                {
                    // Equal widths are reversed in place, and the same array is returned.
                    Array.Reverse(localBytes);
                }
                targetBytes = localBytes;
            }
            else
            {
                targetBytes = new byte[byteSize];

                if (BitConverter.IsLittleEndian && !(attribute is StringAttribute))
                {
                    // A longer or shorter value is rebuilt with its low-order end taken from the
                    // local bytes. For example, byteSize 2 and four local bytes copy local[1] then
                    // local[0]; when byteSize exceeds the local length, the leading bytes the value
                    // does not reach stay zero.
                    for (int targetByteCounter = 0, localByteCounter = byteSize - 1; targetByteCounter < byteSize; targetByteCounter++, localByteCounter--)
                    {
                        if (localByteCounter < localBytes.Length)
                            targetBytes[targetByteCounter] = localBytes[localByteCounter];
                    }
                }
                else // for big endian, or for itereation for char array in string we don't need reverse the sequence while copying
                {
                    // Strings, and numbers on a big-endian host, are copied from the front: a
                    // longer value is cut at byteSize and a shorter one is padded with trailing
                    // zeros.
                    for (int targetByteCounter = 0, localByteCounter = 0; targetByteCounter < byteSize && localByteCounter < localBytes.Length; targetByteCounter++, localByteCounter++)
                    {
                        targetBytes[targetByteCounter] = localBytes[localByteCounter];
                    }
                }
            }

            return targetBytes;
        }

        /// <summary>
        /// Converts decoded bytes, which must already be in machine order, to a value chosen by the
        /// attribute's data type and passes it to UpdateAttribute. 16-bit types read bytes 0 to 1
        /// and 32-bit types bytes 0 to 3, so a shorter array makes BitConverter throw and extra
        /// bytes are ignored.
        /// </summary>
        public void UpdateBytesOfAttribute(IAttribute attribute, byte[] valueBytes, string confName, string currentUsecase)
        {
            if (attribute != null)
            {
                object convertedValue = null;
                IDataType dataType = attribute.DataType;

                if (dataType is UInt16Type || dataType is ParametersManager.Descriptors.DataTypes.Enums.EnumType<UInt16> || dataType is ParametersManager.Descriptors.DataTypes.Mixed.MixedType<UInt16> || dataType is RegisterDataTypeTemplate<UInt16>)
                {
                    convertedValue = BitConverter.ToUInt16(valueBytes, 0);
                }
                else if (dataType is Int16Type || dataType is ParametersManager.Descriptors.DataTypes.Enums.EnumType<Int16> || dataType is ParametersManager.Descriptors.DataTypes.Mixed.MixedType<Int16> || dataType is RegisterDataTypeTemplate<Int16>)
                {
                    convertedValue = BitConverter.ToInt16(valueBytes, 0);
                }
                else if (dataType is UInt32Type || dataType is ParametersManager.Descriptors.DataTypes.Enums.EnumType<UInt32> || dataType is ParametersManager.Descriptors.DataTypes.Mixed.MixedType<UInt32> || dataType is RegisterDataTypeTemplate<UInt32>)
                {
                    convertedValue = BitConverter.ToUInt32(valueBytes, 0);
                }
                else if (dataType is Int32Type || dataType is ParametersManager.Descriptors.DataTypes.Enums.EnumType<Int32> || dataType is ParametersManager.Descriptors.DataTypes.Mixed.MixedType<Int32> || dataType is RegisterDataTypeTemplate<Int32>)
                {
                    convertedValue = BitConverter.ToInt32(valueBytes, 0);

                }
                else
                {
                    // Only in this fallback branch are register attributes unwrapped, through
                    // Value, until a non-register attribute remains; that innermost attribute is
                    // the one updated.
                    while (attribute is RegisterBaseAttribute)
                    {
                        attribute = ((RegisterBaseAttribute)attribute).Value;
                    }

                    // Any type not matched above is decoded as UTF-8, and zero padding bytes
                    // become NUL characters in the string.
                    convertedValue = System.Text.Encoding.UTF8.GetString(valueBytes);
                }

                this.UpdateAttribute(attribute, convertedValue, confName, currentUsecase);
            }
        }

        /// <summary>
        /// Copies everything from localSourceIndex to the end; an index at or past the end gives
        /// null.
        /// </summary>
        public byte[] CopyBytesFrom(byte[] bytes, int localSourceIndex)
        {
            int maxBytes = bytes.Length - localSourceIndex;

            var result = this.CopyBytesFrom(bytes, localSourceIndex, maxBytes);

            return result;
        }

        /// <summary>
        /// Returns maxBytes bytes when maxBytes is positive, zero-filling past the source end. For
        /// example, a 10-byte source with index 7 and maxBytes 5 copies three bytes and leaves two
        /// zeros. A non-positive maxBytes returns null.
        /// </summary>
        public byte[] CopyBytesFrom(byte[] bytes, int m_sourceIndex, int maxBytes)
        {
            if (maxBytes > 0)
            {
                var resultBytes = new byte[maxBytes];

                for (int index = 0, sourceIndexer = m_sourceIndex; index < maxBytes && sourceIndexer < bytes.Length; index++, sourceIndexer++)
                {
                    resultBytes[index] = bytes[sourceIndexer];
                }

                return resultBytes;
            }


            return null;
        }

        /// <summary>
        /// Returns the first content element's bytes only when their length equals FileSize;
        /// otherwise a zeroed FileSize array replaces them, with no truncation or padding.
        /// </summary>
        public byte[] GetByteArray(IFileContent fileToEncode)
        {
            var content = fileToEncode.GetContent();

            byte[] fileNameByteArray = content[0].GetAttribute().AsBytes();

            if (this.fileSize != fileNameByteArray.Length)
            {
                fileNameByteArray = new byte[this.fileSize];
            }

            return fileNameByteArray;
        }

        /// <summary>
        /// Encoding.Default depends on the runtime and the system code page, unlike the UTF-8 that
        /// UpdateBytesOfAttribute uses for string fields.
        /// </summary>
        private String GetString(byte[] byteArray)
        {
            return System.Text.Encoding.Default.GetString(byteArray);
        }

        /// <summary>
        /// Counterpart of GetString, used to seed the encoded block with the description.
        /// </summary>
        private byte[] GetBytes(String data)
        {
            return System.Text.Encoding.Default.GetBytes(data);
        }

        #endregion

        /// <summary>
        /// GetStartingIndexOfData returns this value; field elements follow the three leading
        /// elements.
        /// </summary>
        private int startingIndexOfData = 3;
    }

}
