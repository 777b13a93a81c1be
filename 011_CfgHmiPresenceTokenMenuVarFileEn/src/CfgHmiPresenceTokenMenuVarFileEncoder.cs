using OpalFilesEncoders;
using OpalVarFileEncoder;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CfgHmiPresenceTokenMenuVarFileEncoder
{
    /// <summary>
    /// Encoder of the HMI presence token menu variable file
    /// </summary>
    public class CfgHmiPresenceTokenMenuVarEncoder : ParamBasedVarFilesEncoder<CfgHmiPresenceTokenMenuVarBytePosition, CfgHmiPresenceTokenMenuVarByteSize>
    {
        /// <summary>
        ///  "NumberOfMenus" field of type UInt16
        /// </summary>
        private const ushort NumberOfItemsInFile = 2;

        /// <summary>
        /// NumberIndex of HmiPresenceTokenMenuValue file 
        /// </summary>
        private const ushort HmiPresenceTokenMenuIndex = 2;
        private const string MODEL_PATH = "OPAL#DEV#Drive#DeviceModule.CD.ParameterModel";
        /// <summary>
        /// The menu values begin right after the count field, whose size is NoOfMenus in the byte
        /// size enum.
        /// </summary>
        private const int ParamterValueStartIndex = (int)CfgHmiPresenceTokenMenuVarByteSize.NoOfMenus;

        /// <summary>
        ///  Get NumberOfItemsInTheFile 
        /// </summary>
        /// <param name="fileContentElements"> list of FileContentElement </param>
        /// <returns> number of items in the file </returns>
        protected override ushort GetNumberOfItemsInTheFile(IList<FileContentElement> fileContentElements)
        {
            // The item count is fixed and does not depend on the elements passed in.
            return NumberOfItemsInFile;
        }

        /// <summary>
        ///  GetEncodedData 
        /// </summary>
        /// <param name="fileContentElements">List of FileContentElement </param>
        /// <param name="fileSize">size of file </param>
        /// <param name="startingIndex">starting index</param>
        /// <param name="confName">configuration name</param>
        /// <returns>encoded data </returns>
        protected override byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort fileSize, int startingIndex, string confName)
        {
            // Forwards with an empty argument list so both overloads share one encoding path.
            return GetEncodedData(fileContentElements, fileSize, startingIndex, confName, new object[0]);
        }

        /// <summary>
        /// GetEncodedData
        /// </summary>
        /// <param name="fileContentElements">List of FileContentElement</param>
        /// <param name="fileSize">size of file</param>
        /// <param name="staringIndex">staring index</param>
        /// <param name="confName">configuration name</param>
        /// <param name="arguments">object arguments</param>
        /// <returns>encoded data</returns>
        protected override byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort fileSize, int staringIndex, string confName, object[] arguments)
        {
            // The base encoder fills the file first; the menu bytes are then written over it from
            // offset HmiPresenceTokenMenuIndex onward, leaving the leading count field as the base
            // wrote it.
            byte[] fileData = base.GetEncodedData(fileContentElements, fileSize, staringIndex, confName, arguments);
            fileData = EnocdeParametersOfVariableFile(fileData);
            return fileData;
        }

        /// <summary>
        /// Gets the hmiMenuValues  value from "CfgHmiPresenceTokenMenuVar" config and copies it 
        /// to the encoded data array at StartingIndex
        /// </summary>
        /// <param name="encodedData">variable file's values</param>
        /// <returns>encoded data</returns>
        private byte[] EnocdeParametersOfVariableFile(byte[] encodedData)
        {
            // Any missing link in the model chain leaves the base-encoded data unchanged rather
            // than failing.
            ParametersManagerBrick element = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            if (element != null)
            {
                IModel model = element.GetModel("DeviceParameters");
                if (model != null)
                {
                    IConfiguration config = model.GetConfiguration("CfgHmiPresenceTokenMenuVar");
                    if (config != null)
                    {
                        IParameter parameter = config.GetParameter("HmiMenuValues");
                        if (parameter != null)
                        {
                            IExtendedAttribute attr = parameter.GetAttribute("Value");
                            if (attr != null)
                            {
                               // The stored value is Base64 text; a malformed string makes
                               // FromBase64String throw a FormatException rather than return null.
                               byte[] hmiMenuValues = Convert.FromBase64String(attr.AsString());
                                if (hmiMenuValues != null)
                                {
                                    // Copies at most the bytes that fit after the two-byte menu
                                    // count, so a longer stored value is cut off instead of
                                    // overrunning the file. Example: 10 stored bytes into a 6-byte
                                    // file copies 4.
                                    int length = (hmiMenuValues.Length <= (encodedData.Length - HmiPresenceTokenMenuIndex)) ? hmiMenuValues.Length : (encodedData.Length - HmiPresenceTokenMenuIndex);
                                    Array.Copy(hmiMenuValues, 0, encodedData, HmiPresenceTokenMenuIndex, length);
                                }
                            }
                        }
                    }
                }
            }
            return encodedData;
        }

        /// <summary>
        /// This method will use SW data coming as string and use it to update configuration parameters
        /// </summary>
        /// <param name="fileData">bytearray for updation values </param>
        /// <param name="confName">name of configuration </param>
        /// <param name="currentUsecase">the selected usecase </param>
        /// <returns>file data</returns>
        protected override byte[] UpdateParamteresOfVariableFile(byte[] fileData, string confName, string currentUsecase)
        {
            var paramFilesDecoder = this;
            ParametersManagerBrick element = paramFilesDecoder.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            if (element != null)
            {
                IModel model = element.GetModel("DeviceParameters");
                if (model != null)
                {
                    IConfiguration config = model.GetConfiguration("CfgHmiPresenceTokenMenuVar");
                    if (config != null)
                    {
                        IParameter parameter = config.GetParameter("HmiMenuValues");
                        // Everything after the two-byte count is taken as menu data, so fileData
                        // must hold at least HmiPresenceTokenMenuIndex bytes; a shorter array
                        // gives a negative length and throws.
                        byte[] hmiMenuValues = new byte[fileData.Length-HmiPresenceTokenMenuIndex];
                        Array.Copy(fileData, HmiPresenceTokenMenuIndex, hmiMenuValues, 0, hmiMenuValues.Length);
                        // Stored as Base64 so the encode path can read it back with
                        // Convert.FromBase64String unchanged.
                        string sectionsString = System.Convert.ToBase64String(hmiMenuValues);
                        // The parameter and its "Value" attribute are not null-checked here,
                        // unlike in the encode path, so this step needs both to exist in the
                        // configuration.
                        parameter.GetAttribute("Value").ChangeFrom(this, sectionsString, true);
                    }
                }
            }
            return fileData;
        }

        /// <summary>
        /// BitArrayToByteArray
        /// </summary>
        /// <param name="bits">bits</param>
        /// <returns>ByteArray</returns>
        public byte[] BitArrayToByteArray(BitArray bits)
        {
            // Rounds up to whole bytes. Example: 10 bits give 1 + 1 = 2 bytes, the last six bits
            // of the second byte left zero; an empty list gives an empty array.
            int numBytes = bits.Count / 8;
            if ((bits.Count % 8) != 0)
                numBytes++;
            byte[] bytes = new byte[numBytes];
            int byteIndex = 0, bitIndex = 0;

            for (int i = 0; i < bits.Count; i++)
            {
                if (bits[i])
                    bytes[byteIndex] |= (byte)(1 << (7 - bitIndex));

                bitIndex++;

                if (bitIndex == 8)
                {
                    bitIndex = 0;
                    byteIndex++;
                }
            }

            return bytes;
        }

    }

    /// <summary>
    /// Byte positions of the fields in the variable file
    /// </summary>
    public enum CfgHmiPresenceTokenMenuVarBytePosition
    {
        NoOfMenus                   = 0,
    }

    /// <summary>
    /// Byte sizes of the fields in the variable file
    /// </summary>
    public enum CfgHmiPresenceTokenMenuVarByteSize
    {
        NoOfMenus                   = 2,
    }
}
