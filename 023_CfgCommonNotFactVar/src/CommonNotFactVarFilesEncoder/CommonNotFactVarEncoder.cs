/*
 * Produces a variable file whose layout comes from the position and size enums, and reads values
 * back from such a file. Encoding lets the base encoder build the bytes. It then looks up the
 * "RAM" configuration of the "DeviceParameters" model and writes the values of CODA, CODB and
 * CODC, two bytes each, starting at offset 4. Updating runs the base update, then reads those
 * bytes back two at a time and passes each value to UpdateAttribute. Both paths visit the
 * parameters in list order and skip a missing model, configuration, parameter or "Value"
 * attribute.
 */
using CfgCommonNotFactVar;
using FileSignatureManager;
using OpalFilesEncoders;
using OpalVarFileEncoder;
using Parameters;
using ParametersManager;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersMapping;
using ParametersVisitor;
using System;
using System.Collections.Generic;


namespace CommonNotFactVarFilesEncoder
{
    public class CommonNotFactVarEncoder : ParamBasedVarFilesEncoder<CfgCommonNotFactVarBytePosition, CfgCommonNotFactVarByteSize>
    {
        private const ushort NumberOfItemsInFile = 6;
        private const string MODEL_PATH = @"OPAL#DEV#Drive#DeviceModule.CD.ParameterModel";
        private readonly List<string> CodParamList = new List<string> { "CODA", "CODB", "CODC" };
        /// <summary>
        /// The first field's position plus all three sizes, 0 + 1 + 2 + 1 = 4, so the codes start
        /// right after the DRT field.
        /// </summary>
        private const int CODIndex = (int)CfgCommonNotFactVarBytePosition.BFR + (int)CfgCommonNotFactVarByteSize.BFR +
                                                                            (int)CfgCommonNotFactVarByteSize.STMO + (int)CfgCommonNotFactVarByteSize.DRT;
        private const int CODCounter = 3;

        /// <summary>
        /// The reported item count is two fewer than the number of content elements, so three
        /// elements give 1.
        /// </summary>
        protected override ushort GetNumberOfItemsInTheFile(IList<FileContentElement> fileContentElements)
        {
            return (ushort)(fileContentElements.Count - 2);
        }

        /// <summary>
        /// Forwards to the overload below with an empty argument array.
        /// </summary>
        protected override byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort fileSize, int startingIndex, string confName)
        {
            return GetEncodedData(fileContentElements, fileSize, startingIndex, confName, new object[0]);
        }

        protected override byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort fileSize, int staringIndex, string confName, object[] arguments)
        {
            // The base encoder fills the buffer first, and the code values are then written over
            // it, replacing whatever the base put at those offsets.
            byte[] encodedData = base.GetEncodedData(fileContentElements, fileSize, staringIndex, confName, arguments);
            encodedData = EnocdeParametersOfVariableFile(encodedData, confName);
            return encodedData;
        }

        private byte[] EnocdeParametersOfVariableFile(byte[] encodedData, string confName)
        {
            ParametersManagerBrick pmBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            if (pmBrick != null)
            {
                IModel devParModel = pmBrick.GetModel("DeviceParameters");
                if (devParModel != null)
                {
                    IConfiguration ramConfiguration = devParModel.GetConfiguration("RAM");
                    EncodePassword(ref encodedData, ramConfiguration, confName);
                }
            }
            return encodedData;
        }

        /// <summary>
        /// Nothing is written when the configuration is null. Otherwise all six assembled bytes are
        /// copied to offsets 4 to 9, even if some parameters were skipped.
        /// </summary>
        private void EncodePassword(ref byte[] encodedData, IConfiguration ramConfiguration, string confName)
        {
            if (ramConfiguration != null)
            {
                int index = CODIndex;
                // The buffer holds two bytes per parameter. The write position advances only for
                // parameters that have a value, so a skipped one moves later values forward and
                // leaves zeros at the end.
                byte[] separatedCODBytes = new byte[CODCounter * 2];
                int separatedByteArrayCounter = 0;
                for (int i = 0; i < CodParamList.Count; i++)
                {
                    IParameter param = ramConfiguration.GetParameter(CodParamList[i]);
                    if (param != null)
                    {
                        IExtendedAttribute attribute = param.GetAttribute("Value");
                        if (attribute != null)
                        {
                            byte[] attributDataInBytes = this.GetAttributeValue(attribute, confName, false);
                            // The attribute bytes a, b are swapped to b, a and then copied last to
                            // first, so they land in the buffer as a, b.
                            byte[] switchedDataArray = new byte[attributDataInBytes.Length];
                            switchedDataArray[0] = attributDataInBytes[1];
                            switchedDataArray[1] = attributDataInBytes[0];
                            for (int j = switchedDataArray.Length - 1; j >= 0; j--)
                            {
                                separatedCODBytes[separatedByteArrayCounter] = switchedDataArray[j];
                                separatedByteArrayCounter++;
                            }
                        }
                    }
                }
                // Copies the assembled codes to offsets 4 through 9; a shorter encodedData makes
                // this throw.
                for (int i = 0; i < separatedCODBytes.Length; i++)
                {
                    encodedData[index] = separatedCODBytes[i];
                    index++;
                }
            }
        }

        /// <summary>
        /// Runs the base update, whose returned array is not used, then reads the codes from the
        /// same fileData and returns that array.
        /// </summary>
        protected override byte[] UpdateParamteresOfVariableFile(byte[] fileData, string confName, string currentUsecase)
        {
            base.UpdateParamteresOfVariableFile(fileData, confName, currentUsecase);
            ParametersManagerBrick pmBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            if (pmBrick != null)
            {
                IModel devParModel = pmBrick.GetModel("DeviceParameters");
                if (devParModel != null)
                {
                    IConfiguration ramConfiguration = devParModel.GetConfiguration("RAM");
                    if (ramConfiguration != null)
                    {
                        UpdatePassword(fileData, confName, currentUsecase, ramConfiguration);
                    }
                }
            }
            return fileData;
        }

        private void UpdatePassword(byte[] fileData, string confName, string currentUsecase, IConfiguration ramConfiguration)
        {
            if (ramConfiguration != null)
            {
                // Reading starts at the encoder's offset 4 and advances two bytes only for
                // parameters with a "Value" attribute, matching the encoder's skipping rule.
                int index = CODIndex;
                for (int i = 0; i < CodParamList.Count; i++)
                {
                    IParameter param = ramConfiguration.GetParameter(CodParamList[i]);
                    if (param != null)
                    {
                        IExtendedAttribute attribute = param.GetAttribute("Value");
                        if (attribute != null)
                        {
                            // BitConverter uses the machine's byte order: on a little-endian
                            // machine fileData[index] is the low byte, so bytes 0x34, 0x12 give
                            // 0x1234.
                            UInt16 attribData = BitConverter.ToUInt16(new byte[] { fileData[index], fileData[index + 1] }, 0);
                            index += 2;
                            UpdateAttribute(attribute, attribData, confName, currentUsecase);
                        }
                    }
                }
            }
        }
    }
}
