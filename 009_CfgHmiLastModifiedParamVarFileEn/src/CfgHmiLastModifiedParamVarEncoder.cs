/*
 * Encodes a variable file by letting the base encoder build the byte buffer and then overwriting
 * its leading bytes with Base64 data stored in the HmiModifiedParams parameter of the
 * CfgHmiLastModifiedParamVar configuration. The update path does the reverse: it stores the file
 * bytes as Base64 in that parameter's Value attribute. Encoding and updating therefore share one
 * stored value through the parameters brick found at MODEL_PATH.
 */
using System.Collections.Generic;
using OpalFilesEncoders;
using System;
using OpalVarFileEncoder;
using CfgHmiLastModifiedParamVar;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Attributes;

namespace CfgHmiLastModifiedParamVarFileEncoder
{
   public class CfgHmiLastModifiedParamVarEncoder : ParamBasedVarFilesEncoder<CfgHmiLastModifiedParamVarBytePosition, CfgHmiLastModifiedParamVarByteSize>
    {
        /// <summary>
        /// Returned as the item count whatever file content elements are passed in.
        /// </summary>
        private const ushort NumberOfItemsInFile = 2;
        /// <summary>
        /// Element key used by both the encode and update paths to find the parameters brick.
        /// </summary>
        private const string MODEL_PATH = "OPAL#DEV#Drive#DeviceModule.CD.ParameterModel";

        protected override ushort GetNumberOfItemsInTheFile(IList<FileContentElement> fileContentElements)
        {
            return NumberOfItemsInFile;
        }

        /// <summary>
        /// Passes straight to the base; in this class only the overload taking arguments adds the
        /// parameter overlay.
        /// </summary>
        protected override byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort fileSize, int startingIndex, string confName)
        {
            return base.GetEncodedData(fileContentElements, fileSize, startingIndex, confName);
        }

        protected override byte[] GetEncodedData(IList<FileContentElement> fileContentElements, ushort fileSize, int staringIndex,
            string confName, object[] arguments)
        {
            // The base builds the full buffer first, so the overlay below replaces its start
            // rather than extending it.
            byte[] encodedData = base.GetEncodedData(fileContentElements, fileSize, staringIndex, confName, arguments);
            encodedData = EnocdeParametersOfVariableFile(encodedData);
            return encodedData;
        }

        /// <summary>
        /// Walks brick, model, configuration, parameter and attribute in turn; if any step yields
        /// null, the base-encoded buffer is returned untouched.
        /// </summary>
        private byte[] EnocdeParametersOfVariableFile(byte[] encodedData)
        {
            ParametersManagerBrick ParametersManagerBrickLocal = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            if (ParametersManagerBrickLocal != null)
            {
                var modelCdLocal = ParametersManagerBrickLocal.GetModel("DeviceParameters");
                if (modelCdLocal != null)
                {
                    var confLocal = modelCdLocal.GetConfiguration("CfgHmiLastModifiedParamVar");
                    if (confLocal != null)
                    {
                        var parameterLastModifiedValues = confLocal.GetParameter("HmiModifiedParams");
                        if (parameterLastModifiedValues != null)
                        {
                            IExtendedAttribute attribute = parameterLastModifiedValues.GetAttribute("Value");
                            if (attribute != null)
                            {
                                byte[] values = Convert.FromBase64String(attribute.AsString());

                                if (values != null)
                                {
                                    // Copies no more than the buffer holds: 10 decoded bytes into
                                    // an 8-byte buffer copies 8, while 5 bytes copies 5 and leaves
                                    // bytes 5 to 7 as the base wrote them.
                                    int length = (values.Length <= encodedData.Length) ? values.Length : encodedData.Length;
                                    Array.Copy(values, 0, encodedData, 0, length);
                                }
                            }
                        }
                    }
                }
            }
            return encodedData;
          
        }

        /// <summary>
        /// Follows the same lookup chain as the encode path, and returns fileData unchanged whether
        /// or not the store succeeds.
        /// </summary>
        protected override byte[] UpdateParamteresOfVariableFile(byte[] fileData, string confName, string currentUsecase)
        {
            ParametersManagerBrick ParametersManagerBrickLocal = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            if (ParametersManagerBrickLocal != null)
            {

                var modelCdLocal = ParametersManagerBrickLocal.GetModel("DeviceParameters");
                if (modelCdLocal != null)
                {
                    var confLocal = modelCdLocal.GetConfiguration("CfgHmiLastModifiedParamVar");
                    if (confLocal != null)
                    {
                        var parameter = confLocal.GetParameter("HmiModifiedParams");
                        string encodedParameters = Convert.ToBase64String(fileData); ;
                        if (parameter != null)
                        {
                            // Saves the whole file as Base64, which the encode path later decodes
                            // and copies back over the buffer.
                            parameter.GetAttribute("Value").ChangeFrom(this, encodedParameters, true);
                        }
                    }
                }
            }
            return fileData;
        }

    }
}
