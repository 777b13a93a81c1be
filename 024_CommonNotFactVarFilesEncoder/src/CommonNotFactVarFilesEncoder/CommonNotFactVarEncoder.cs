#define TRACE

using System;
using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace CommonNotFactVarFilesEncoder
{
    /// <summary>
    /// This class gets all dependencies of Common not fact variable File  
    /// </summary>
    public class CommonNotFactVarEncoder : OpalVarFileEncoder.ParamBasedVarFilesEncoder<CfgCheckCompatNotFactVar.CfgCheckCompatNotFactVarBytePosition, CfgCheckCompatNotFactVar.CfgCheckCompatNotFactVarByteSize>
    {
        private const ushort NumberOfItemsInFile = 16;
        private const string MODEL_PATH = @"OPAL#DEV#Drive#DeviceModule.CD.ParameterModel";
        private string[] ParamArray = new string[] { "VGP", "VFD", "C1CT", "C1SV", "C1SB", "C1HV", "CTVU", "NCV", "VCAL", "PWVU" };


        /// <summary>
        /// Calculates the number of items in the file
        /// </summary>
        /// <param name="fileContentElements">The list of all config check compatible data filecontent elements</param>
        /// <returns>the number of items in the file</returns>
        protected override ushort GetNumberOfItemsInTheFile(IList<FileContentElement> fileContentElements)
        {
            // Adds 7 to the element count; for 9 elements it reports 16 items.
            return (ushort)(fileContentElements.Count + 0x07);
        }

        /// <summary>
        /// Functionality used for initializing parameters of cfgcheck compatibility file
        /// </summary>
        /// <param name="fileData">byte[] corresponding to file in the files collection</param>
        /// <param name="confName">Configuration name</param>
        /// <param name="currentUsecase">Current usecase</param>
        /// <returns> edited byte[]</returns>
        protected override byte[] UpdateParamteresOfVariableFile(byte[] fileData, string confName, string currentUsecase)
        {
            // If the brick, the model or the configuration is missing, the file bytes come back
            // unchanged.
            ParametersManagerBrick parameterModuleBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            if (parameterModuleBrick != null)
            {
                IModel cdModel = parameterModuleBrick.GetModel("DeviceParameters");
                if (cdModel != null)
                {
                    IConfiguration ramConfiguration = cdModel.GetConfiguration("RAM");

                    UpdateIdentificationParameters(ref fileData, ramConfiguration, confName, currentUsecase);
                }
            }
            return fileData;
        }

        /// <summary>
        /// Update Identification parameters
        /// </summary>
        /// <param name="fileData">byte array to be used for decoding of the selected data file.</param>
        /// <param name="ramConfiguration">IConfiguration:cd ram configuration </param>
        /// <param name="confName">The name of the customer configuration.</param>
        /// <param name="currentUsecase">The name of the currently selected usecase.</param>
        private void UpdateIdentificationParameters(ref byte[] fileData, IConfiguration ramConfiguration, string confName, string currentUsecase)
        {
            foreach (string paramName in ParamArray)
            {
                IParameter param = ramConfiguration.GetParameter(paramName);

                if (param != null)
                {
                    IAttribute attribute = param.GetAttribute("Value");

                    if (attribute != null)
                    {
                        string Id = param.Id;

                        // Enum.Parse throws if an Id has no member in the offset or size enum, so
                        // every name in ParamArray needs one in both.
                        var fileByteOffset = Enum.Parse(typeof(CommonNotFactVarFileInfoOffset), Id);
                        var fileByteSize = Enum.Parse(typeof(CommonNotFactVarFileInfoSize), Id);

                        var sizeByte = attribute.AsBytes();
                        byte[] paramValue = null;

                        if (sizeByte != null)
                        {
                            // The buffer takes the attribute's current length, not the field size;
                            // the copy stops at whichever of the two is shorter.
                            paramValue = new byte[sizeByte.Length];

                            // The copy stops at the end of fileData, so a short file leaves the
                            // trailing bytes of paramValue at zero.
                            for (int i = (int)fileByteOffset, j = 0; i < fileData.Length && j < (int)fileByteSize && j < paramValue.Length; i++, j++)
                            {
                                paramValue[j] = fileData[i];
                            }

                            // The bytes are reversed only when the attribute length equals the
                            // field size; otherwise they are passed on in file order.
                            if (sizeByte.Length == (int)fileByteSize)
                            {
                                // The file holds the value big-endian, so on a little-endian host
                                // the bytes are reversed into native order, e.g. file bytes 0x01
                                // 0x02 become 0x02 0x01.
                                if (BitConverter.IsLittleEndian)
                                {
                                    Array.Reverse(paramValue);
                                }
                            }
                            UpdateBytesOfAttribute(attribute, paramValue, confName, currentUsecase);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Functionality used for encoding one OpalConfCheck NotFactVar file Parameter
        /// </summary>
        /// <param name="fileContentElements">The file content parameter</param>
        /// <param name="fileSize">size of variable had encode files </param>
        /// <param name="staringIndex">File type header starting location</param>
        /// <param name="confName">Configuration Name</param>
        /// <returns>Return byte[] file content corresponding to encodec value</returns>
        protected override byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort fileSize, int staringIndex, string confName)
        {

            return GetEncodedData(fileContentElements, fileSize, staringIndex, confName, new object[] { });
        }

        /// <summary>
        /// Functionality used for encoding one OpalConfCheck NotFactVar file Parameter
        /// </summary>
        /// <param name="fileContentElements">The file content parameter</param>
        /// <param name="fileSize">size of variable had encode files </param>
        /// <param name="staringIndex">File type header starting location</param>
        /// <param name="confName">Configuration Name</param>
        /// <param name="arguments">contains extra arguments. .</param>
        /// <returns>Return byte[] file content corresponding to encodec value</returns>
        protected override byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort fileSize, int staringIndex, string confName, object[] arguments)
        {
            // The base encoder builds the buffer first, and the parameter bytes are then written
            // over it at their fixed offsets.
            byte[] encodedData = base.GetEncodedData(fileContentElements, fileSize, staringIndex, confName, arguments);


            encodedData = EnocdeParametersOfVariableFile(encodedData, confName);
            return encodedData;
        }


        /// <summary>
        /// Functionality used for encoding data specific to Cfg Check NotFactVar File
        /// </summary>
        /// <param name="encodedData">byte array to be used for encoding of the selected data file.</param>
        /// <param name="confName">The name of the customer configuration.</param>
        /// <returns>Returns the encoded byte array</returns>
        private byte[] EnocdeParametersOfVariableFile(byte[] encodedData, string confName)
        {
            ParametersManagerBrick parameterModuleBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            if (parameterModuleBrick != null)
            {
                IModel cdModel = parameterModuleBrick.GetModel("DeviceParameters");
                if (cdModel != null)
                {
                    IConfiguration ramConfiguration = cdModel.GetConfiguration("RAM");
                    // The result is discarded; only the configuration lookup on the line above
                    // feeds the encoding.
                    cdModel.GetGroup("MyMenu");

                    EncodeCompatibilityData(encodedData, ramConfiguration, confName);
                }
            }
            return encodedData;

        }

        /// <summary>
        /// Encode compatibilty Check parameters
        /// </summary>
        /// <param name="encodedData">byte array to be used for encoding of the selected data file.</param>
        /// <param name="ramConfiguration">IConfiguration:cd ram configuration </param>
        /// <param name="confName">The name of the customer configuration.</param>
        /// <returns>Returns the encoded byte array</returns>
        private byte[] EncodeCompatibilityData(byte[] encodedData, IConfiguration ramConfiguration, string confName)
        {

            foreach (string paramName in ParamArray)
            {
                IParameter param = ramConfiguration.GetParameter(paramName);

                if (param != null)
                {
                    IAttribute attribute = param.GetAttribute("Value");

                    if (attribute != null)
                    {
                        byte[] paramAttributeValue = GetAttributeValue(attribute, confName, false);

                        if (paramAttributeValue != null)
                        {
                            // The Id must name a member of both enums, or Enum.Parse throws and
                            // stops the encoding.
                            Int32 startIndex = (int)Enum.Parse(typeof(CommonNotFactVarFileInfoOffset), param.Id);
                            Int32 numberOfByte = (int)Enum.Parse(typeof(CommonNotFactVarFileInfoSize), param.Id);


                            // Bytes are read from the end of the value backwards: a 2-byte value
                            // {0x34, 0x12} at offset 0 is written as 0x12 at byte 0 and 0x34 at
                            // byte 1, giving big-endian order.
                            for (int posToWrite = startIndex, posToRead = numberOfByte; posToWrite < startIndex + numberOfByte && posToRead >= 0; posToWrite++, posToRead--)
                            {
                                // An attribute value shorter than numberOfByte is padded with
                                // zero in its high-order bytes.
                                encodedData[posToWrite] = posToRead - 1 < paramAttributeValue.Length ? paramAttributeValue[posToRead - 1] : (byte)0;
                            }
                        }
                        else
                        {
                            // A null value leaves that field as the base encoder wrote it, and
                            // only a trace line records the skip.
                            System.Diagnostics.Trace.WriteLine("KVT: Encoder cfgCommonNotFactVarfile value null " + param.Id);
                        }
                    }
                }
            }
            return encodedData;
        }
    }
}
