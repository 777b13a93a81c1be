/*
 * Builds a variable file's bytes by letting the base encoder produce the data and then writing,
 * from byte 5, one protection bit per parameter of the "ProtectableParameterList" group in the
 * "DeviceParameters" model. UpdateParamteresOfVariableFile reads those bits back and writes each
 * one into the matching parameter's hidden attribute. Both directions fetch the parameters brick
 * at ModelPath through kernel.ElementsProvider. Each parameter's "ValRank" attribute gives its bit
 * position. The configuration name chooses between the "Hidden" and "OemHidden" attributes. When
 * any lookup returns null, the bytes pass through unchanged.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Files;
using OpalVarFileEncoder;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;
using System.Collections;

namespace CfgParametersProtectionVarFileEncoder
{
    public enum CfgParametersProtectionVarBytePosition
    {
        ULR = 0x00,
        DLR = 0x01,
        PCD = 0x02,
        LAC = 0x04,
    }

    public enum CfgParametersProtectionVarByteSize
    {
        ULR = 0x01,
        DLR = 0x01,
        PCD = 0x02,
        LAC = 0x01,
    }

    public class CommonNotFactVarEncoder : ParamBasedVarFilesEncoder<CfgParametersProtectionVarBytePosition, CfgParametersProtectionVarByteSize>
    {
        #region Constants Definition
        private const ushort NumberOfItemsInFile = 5;
        private const string ModelPath = "OPAL#DEV#Drive#DeviceModule.CD.ParameterModel";
        /// <summary>
        /// The flag bytes start right after the LAC byte, which sits at position 4 and is one byte
        /// long, so 4 + 1 = 5.
        /// </summary>
        private const ushort ParametersProtectFlagIndex = 5;
        
        #endregion

        #region Virtual implementation

        /// <summary>
        /// Returns the fixed count whatever elements are passed in.
        /// </summary>
        protected override ushort GetNumberOfItemsInTheFile(IList<FileContentElement> fileContentElements)
        {
            return NumberOfItemsInFile; ;
        }

        protected override byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort fileSize, int startingIndex, string confName)
        {
            // Delegates to the overload below with an empty argument array, so both entry points
            // add the protection flags.
            return GetEncodedData(fileContentElements, fileSize, startingIndex, confName, new object[] { });
        }

        protected override byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort fileSize,
            int staringIndex, string confName, object[] arguments)
        {
            byte[] fileData = base.GetEncodedData(fileContentElements, fileSize, staringIndex, confName, arguments);

            // Runs after the base encoding so the flag bytes overwrite whatever the base class
            // left from offset 5 onward.
            fileData = EnocdeParametersOfVariableFile(fileData, confName);

            return fileData;
        }


        private byte[] EnocdeParametersOfVariableFile(byte[] encodedData, string confName)
        {
            ParametersManagerBrick parametersManager = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(ModelPath);
            if (parametersManager != null)
            {
                IModel paramModel = parametersManager.GetModel("DeviceParameters");
                if (paramModel != null)
                {
                    IGroup group = paramModel.GetGroup("ProtectableParameterList");
                    if (group != null)
                    {
                        IList<IParameter> parameters = group.GetParameters();
                        if (parameters != null)
                        {
                            // One bit per parameter, all false at first, so a parameter lacking
                            // either attribute encodes as unprotected.
                            BitArray parameterProtectFlags = new BitArray(parameters.Count, false);
                            foreach (IParameter parameter in parameters)
                            {
                                string hiddenAttributeName = GetCorrectHiddenAttributeName(confName);

                                IExtendedAttribute attributeHidden = parameter.GetAttribute(hiddenAttributeName);
                                IExtendedAttribute attributeRank = parameter.GetAttribute("ValRank");
                                if ((attributeHidden != null) && (attributeRank != null))
                                {
                                    // ushort.Parse throws if the rank text is missing or is not a
                                    // number from 0 to 65535, which aborts the encoding. A rank
                                    // that is out of range for the bit array is skipped instead.
                                    // If two parameters share a rank, the later one in the list
                                    // wins.
                                    int rank = ushort.Parse(attributeRank.AsObject() as string);

                                    if (rank < parameterProtectFlags.Length)
                                    {
                                        parameterProtectFlags[rank] = attributeHidden.AsBoolean();

                                        bool value = attributeHidden.AsBoolean();
                                    }
                                }
                            }
                            // Buffer must hold at least 5 + ceil(count/8) bytes or CopyTo throws.
                            // With 10 parameters, 2 bytes are written at offsets 5 and 6, and rank
                            // 9 lands in bit 1 of byte 6.
                            BitArrayToByteArray(parameterProtectFlags).CopyTo(encodedData, (int)ParametersProtectFlagIndex);
                        }
                    }
                }
            }
            return encodedData;
        }
        

        protected override byte[] UpdateParamteresOfVariableFile(byte[] fileData, string confName, string currentUsecase)
        {
            ParametersManagerBrick parametersManager = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(ModelPath);
            if (parametersManager != null)
            {
                IModel paramModel = parametersManager.GetModel("DeviceParameters");
                if (paramModel != null)
                {
                    IGroup group = paramModel.GetGroup("ProtectableParameterList");
                    if (group != null)
                    {
                        IList<IParameter> parameters = group.GetParameters();
                        if (parameters != null)
                        {
                            // Rounds up to whole bytes; for example, 17 parameters need 17/8 = 2,
                            // plus 1 for the remainder, giving 3 bytes.
                            int byteSize = parameters.Count / 8;

                            if ((parameters.Count % 8) != 0)
                            {
                                byteSize++;
                            }

                            byte[] paramProtectFlag = CopyBytesFrom(fileData,
                                                                    (int)ParametersProtectFlagIndex,
                                                                    byteSize);
                            // A null result from CopyBytesFrom leaves every attribute untouched,
                            // because the rank check below then fails.
                            BitArray parameterProtectFlags = paramProtectFlag != null ? new BitArray(paramProtectFlag) : null;

                            foreach (IParameter parameter in parameters)
                            {
                                string hiddenAttributeName = GetCorrectHiddenAttributeName(confName);

                                IExtendedAttribute attributeHidden = parameter.GetAttribute(hiddenAttributeName);
                                IExtendedAttribute attributeRank = parameter.GetAttribute("ValRank");
                                if ((attributeHidden != null) && (attributeRank != null))
                                {
                                    ushort rank = ushort.Parse(attributeRank.AsObject() as string);

                                    if (parameterProtectFlags != null && rank < parameterProtectFlags.Length)
                                    {
                                        // Sets the hidden attribute from the stored bit, passing
                                        // this encoder as the source. Parameters without both
                                        // attributes, or whose rank exceeds the read bits, keep
                                        // their current value.
                                        attributeHidden.ChangeFrom(this, parameterProtectFlags[rank], true);
                                        bool value = attributeHidden.AsBoolean();
                                    }
                                }
                            }

                        }
                    }
                }

            }

            return fileData;
        }

        #endregion

        #region Utility function

        /// <summary>
        /// Picks "OemHidden" only when the first or second '/'-separated segment is exactly "OEM".
        /// For example, "OEM/Drive" and "Drive/OEM/x" give "OemHidden", while "OEM" alone (one
        /// segment) and "A/B/OEM" give "Hidden".
        /// </summary>
        private string GetCorrectHiddenAttributeName(string confName)
        {
            string attributeName = "Hidden";

            if (confName != "")
            {
                string[] separators = confName.Split(new char[] { '/' });
                if (separators.Length >= 2)
                {
                    if ((separators[0] == "OEM") || (separators[1] == "OEM"))
                    {
                        attributeName = "OemHidden";
                    }
                }
            }

            return attributeName;
        }

        /// <summary>
        /// Packs bits with BitArray's layout, where bit i goes to byte i/8 at bit i%8 counted from
        /// the least significant bit, so it matches the BitArray(byte[]) read in the update path.
        /// </summary>
        private byte[] BitArrayToByteArray(BitArray bits)
        {
            int byteSize = bits.Count / 8;

            if( (bits.Count % 8) != 0)
            {
                byteSize++;
            }

            byte[] ret = new byte[byteSize];
            bits.CopyTo(ret, 0);
            return ret;
        }

        #endregion

    }
}
