/*
 * Packs two lists of 32 sixteen-bit words, read from parameters of an input group and an output
 * group, into this section's Data buffer, and unpacks them again. EncodeData writes two count
 * bytes followed by 128 bytes of words. DecodeData reads the words from offset 2 into each
 * parameter's Value and CustomProfile attributes and, unless the use case is "dPAC_Download",
 * switches the profile to "Custom". ValidateDecodeData compares the same words with CustomProfile
 * to report a change. All three call GetCorrectInputAndOutputAddress after fetching the input
 * group and before the loops, so an override can move the parameter ranges.
 */
using System;
using System.Collections;
using System.Globalization;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;

namespace EtherNet.EtherNet
{
    /// <summary>
    /// class to encode and decode IO scanning elements
    /// </summary>
    public class IoScanning : EtherNetSection
    {
        /// <summary>
        /// With the default start, the output loop covers P051 to P082 (start plus 31); the field
        /// is public, so the range can be shifted.
        /// </summary>
        public int StartOutputParamNumber = 51;

        /// <summary>
        /// With the default start, the input loop covers P001 to P032.
        /// </summary>
        public int StartInputParamNumber = 1;

        /// <summary>
        /// Holds the word last decoded for a parameter; ValidateDecodeData compares incoming words
        /// against it.
        /// </summary>
        private const string CustomProfile = "CustomProfile";

        private const string Value = "Value";
        private const string input="Input";
        private const string output="Output";

        #region [contructor]
        public IoScanning(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }
        #endregion

        /// <summary>
        /// Get Input and OutputParametersAddress
        /// </summary>

        #region [protected virtual methods]
        protected virtual IGroup GetGroup(string groupName)
        {
            // Any name other than exactly "Input" returns the output group.
            if (groupName.Equals(input))
                return deviceParametersModel.GetGroup("InPutEmbbededScanningParameters");
            else
                return deviceParametersModel.GetGroup("OutPutEmbbededScanningParameters");          
        }
        #endregion
        /// <summary>
        /// method used to encode data ,it overrides abstract method of EtherNetSection class
        /// </summary>
        /// <param name="datatoEncode">byte array must be encoded</param>
        /// <returns>byte[]</returns>
        #region [public override methods]

        public override void EncodeData(ref byte[] datatoEncode)
        {
            // Any exception raised in the body, including one from base.EncodeData, is caught and
            // discarded, so the caller gets no error.
            try
            {
                byte[] readoffsetbyte = new byte[1];
                byte[] writeOffsetByte = new byte[1];
                // The 128 bytes hold 64 words: input words in bytes 0 to 63 and output words in
                // bytes 64 to 127.
                byte[] outputdatavalues = new byte[128];
                IGroup deviceParametersGroup = GetGroup(input);
                GetCorrectInputAndOutputAddress();
                if (deviceParametersGroup != null)
                {
                    int byteIndex = 0;
                    int count1 = 0;

                    // byteIndex advances by 2 even when a parameter is missing, so each word keeps
                    // its fixed slot and a missing one stays 0. It is not reset, so the output
                    // loop continues at byte 64.
                    for (int i = StartInputParamNumber, paramIndex = 0; i <= (StartInputParamNumber + 31); i++, paramIndex++, byteIndex += 2)
                    {
                        // The "000" format pads to three digits, e.g. 1 gives "P001" and 51 gives
                        // "P051".
                        string paramSuffix = "P" + i.ToString("000");
                        var parameter = deviceParametersGroup.GetParameter(paramSuffix);
                        if (parameter != null)
                        {
                            // count1 ends as the index of the last parameter whose Value text is
                            // not "0", or stays 0 if there is none.
                            if (!(parameter.GetAttribute(Value)).AsString().Equals("0"))
                                count1 = paramIndex;
                            byte[] paramValue = parameter.GetAttribute(Value).AsBytes();
                            // The two bytes of each value are stored in reverse order of
                            // AsBytes(), index 1 first.
                            outputdatavalues[byteIndex] = paramValue[1];
                            outputdatavalues[byteIndex + 1] = paramValue[0];
                        }
                    }

                    #region [Transmit Data (Input data from Inverter)]

                    // Example: if the last nonzero input is P005 (index 4), this byte is 5. With
                    // no nonzero input it is 1, the same as when only P001 is set.
                    writeOffsetByte[0] = Convert.ToByte(count1+1);
                    // Reset so the output loop finds its own last nonzero index.
                    count1 = 0;

                    deviceParametersGroup = GetGroup(output);
                    for (int i = StartOutputParamNumber, paramIndex = 0; i <= (StartOutputParamNumber + 31); i++, paramIndex++, byteIndex += 2)
                    {
                        string paramterSuffix = "P" + i.ToString("000");
                        var parameter = deviceParametersGroup.GetParameter(paramterSuffix);

                        if (parameter != null)
                        {
                            if (!(parameter.GetAttribute(Value)).AsString().Equals("0"))
                                count1 = paramIndex;
                            byte[] paramValue = parameter.GetAttribute(Value).AsBytes();
                            outputdatavalues[byteIndex] = paramValue[1];
                            outputdatavalues[byteIndex + 1] = paramValue[0];
                        }
                    }
                    #endregion

                    // Built from the output count and written to Data[0]; the input count goes to
                    // Data[1].
                    readoffsetbyte[0] =  Convert.ToByte(count1+1);

                    // The swap runs once over the whole 128-byte block, after both loops.
                    SwapAlternateBytes(outputdatavalues);
                    int count = 0;
                    Array.Copy(readoffsetbyte, 0, Data, count, readoffsetbyte.Length);
                    count += readoffsetbyte.Length;
                    Array.Copy(writeOffsetByte,0,Data,count,writeOffsetByte.Length);
                    count += writeOffsetByte.Length;
                    // The words occupy Data[2] to Data[129].
                    Array.Copy(outputdatavalues, 0, Data, count, outputdatavalues.Length);
                }
                // Called even when the input group is null; in that case this method leaves Data
                // unchanged.
                base.EncodeData(ref datatoEncode);
            }

            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// to encode parameter
        /// </summary>
        /// <param name="parameter">parameter which should be encoded</param>
        /// <param name="controlBitArray">controlBitarray for knowing some data is checked or not</param>
        /// <param name="bitLocation">bitlocation</param>
        private void EncodeParameter(IParameter parameter, BitArray controlBitArray, ushort bitLocation)
        {
            if (parameter != null)
            {
                var valueParam = parameter.GetAttribute(Value) as IExtendedAttribute;
                if (valueParam != null)
                {
                    bool value;
                    bool.TryParse(valueParam.AsString(), out value);
                    controlBitArray[bitLocation] = value;
                }
            }
        }

        /// <summary>
        /// method used to decode data ,it overrides abstract method of EtherNetSection class
        /// </summary>
        /// <param name="uploadedData">byte array should be decoded</param>
        /// <returns>ParameterValueList</returns>
        public override void DecodeData(ref byte[] uploadedData, string currentUsecase)
        {
            // After base.DecodeData, Data[0] and Data[1] hold the two count bytes and the words
            // start at offset 2.
            base.DecodeData(ref uploadedData, currentUsecase);
            int count = 0;
            byte bytedonotknow = Data[count];
            count = count + 1;
            byte readOffset = Data[count];
            count = count + 1;
            #region [Transmit Data (Input data from Inverter)]
            byte[] ioScanInputDataValues = new byte[128];

            IGroup deviceParametersGroup = GetGroup(input);
            GetCorrectInputAndOutputAddress();
            if (deviceParametersGroup != null)
            {
                Array.Copy(Data, count, ioScanInputDataValues, 0, ioScanInputDataValues.Length);

                // Both loops always cover all 32 words, whatever the count bytes say, so count
                // ends at 130 (2 + 64 × 2).
                for (int i = StartInputParamNumber; i <= (StartInputParamNumber + 31); i++)
                {
                    // The pair is taken in reverse order and then swapped; DecodeIoScanParamValue
                    // reads it with BitConverter.ToUInt16 in the host's byte order.
                    byte[] ioScanInputParamValue = new byte[2] { Data[count + 1], Data[count] };
                    count = count + 2;
                    SwapAlternateBytes(ioScanInputParamValue);
                    string paramSuffix = "P" + i.ToString("000");
                    var parameter = deviceParametersGroup.GetParameter(paramSuffix);
                    DecodeIoScanParamValue(parameter, ioScanInputParamValue);
                }

                deviceParametersGroup = GetGroup(output);
                for (int i = StartOutputParamNumber; i <= (StartOutputParamNumber + 31); i++)
                {
                    byte[] ioScanInputParamValue = new byte[2] { Data[count + 1], Data[count] };
                    count = count + 2;
                    SwapAlternateBytes(ioScanInputParamValue);
                    string paramSuffix = "P" + i.ToString("000");
                    var parameter = deviceParametersGroup.GetParameter(paramSuffix);
                    DecodeIoScanParamValue(parameter, ioScanInputParamValue);
                }

                // A null or empty use case also triggers the switch; only "dPAC_Download" skips
                // it.
                if (string.IsNullOrEmpty(currentUsecase) || (currentUsecase != "dPAC_Download"))
                {
                    // Change IO Scanning profile to "Custom" profile
                    ChangeIoScanProfile();
                }
            }
            #endregion
        }

        /// <summary>
        /// to decode Io Scan parameter.
        /// </summary>
        /// <param name="parameter">parameter which should be decoded</param>
        /// <param name="ioScanInputParamValue">byte array containig IO scan details</param>
        private void DecodeIoScanParamValue(IParameter parameter, byte[] ioScanInputParamValue)
        {
            // The same number is written to both Value and CustomProfile, so CustomProfile holds
            // the word that ValidateDecodeData later compares against.
            if (parameter != null)
            {
                var valueParam = parameter.GetAttribute(Value) as IExtendedAttribute;
                var customProfile = parameter.GetAttribute(CustomProfile) as IExtendedAttribute;
                if (valueParam != null)
                {
                    UpdateAttributeValue(valueParam, BitConverter.ToUInt16(ioScanInputParamValue, 0));
                }

                if (customProfile != null)
                    UpdateAttributeValue(customProfile, BitConverter.ToUInt16(ioScanInputParamValue, 0));
            }
        }

        /// <summary>
        /// This will check the current profile selected in the Hmi for say ControlWord to Custom.
        /// </summary>
        public virtual void GetCorrectInputAndOutputAddress()
        {
        }

        /// <summary>
        /// This will change the IO Scanning profile to "Custom" profile from other standard profiles after setting objects to profile.
        /// </summary>
        public virtual void ChangeIoScanProfile()
        {
            // Virtual, so a derived class can target another profile parameter; DecodeData calls
            // it once, after both word lists are written.
            IParameter ioScanningProfileParam = deviceParametersModel.GetConfiguration("IOScanningConfiguration").GetParameter("ModbusTCPIOAdvanceProfile");
            var profileParamValue = ioScanningProfileParam.GetAttribute(Value) as IExtendedAttribute;
            UpdateAttributeStringValue(profileParamValue, "Custom");
        }

        /// <summary>
        /// this method will help to verify whether the communication parameters are changed or not by validating incoming dataset with every subsection of the HMI.
        /// It will detect the type of dataset change and inform the main scanner file.
        /// </summary>
        /// <param name="uploadedData">incoming upload data</param>
        /// <returns>type of dataset change</returns>
        public override TypeOfDatasetChange ValidateDecodeData(ref byte[] uploadedData)
        {
            // The base result is returned unless a word differs, in which case it is replaced by
            // CommunicationData.
            TypeOfDatasetChange typeOfChange = base.ValidateDecodeData(ref uploadedData);

            int count = 0;
            byte bytedonotknow = Data[count];
            count = count + 1;
            byte readOffset = Data[count];
            count = count + 1;
            #region [Transmit Data (Input data from Inverter)]
            byte[] ioScanInputDataValues = new byte[128];

            IGroup deviceParametersGroup = GetGroup(input);
            GetCorrectInputAndOutputAddress();
            if (deviceParametersGroup != null)
            {
                Array.Copy(Data, count, ioScanInputDataValues, 0, ioScanInputDataValues.Length);
                bool isDataMismatch = false;
                for (int i = StartInputParamNumber; i <= (StartInputParamNumber + 31); i++)
                {
                    // Words are assembled the same way as in DecodeData, so the compared numbers
                    // are the ones DecodeData would store.
                    byte[] ioScanInputParamValue = new byte[2] { Data[count + 1], Data[count] };
                    count = count + 2;
                    SwapAlternateBytes(ioScanInputParamValue);
                    string paramSuffix = "P" + i.ToString("000");
                    var parameter = deviceParametersGroup.GetParameter(paramSuffix);
                    // The input loop stops at the first differing word, so count does not reach
                    // the output words; these are not compared anyway, because the flag is already
                    // set.
                    isDataMismatch = ValidateDecodeIoScanParamValue(parameter, ioScanInputParamValue);
                    if (isDataMismatch)
                        break;
                }

                deviceParametersGroup = GetGroup(output);
                // Output words are compared only while no input word has differed.
                for (int i = StartOutputParamNumber; i <= (StartOutputParamNumber + 31); i++)
                {
                    byte[] ioScanInputParamValue = new byte[2] { Data[count + 1], Data[count] };
                    count = count + 2;
                    SwapAlternateBytes(ioScanInputParamValue);
                    string paramSuffix = "P" + i.ToString("000");
                    var parameter = deviceParametersGroup.GetParameter(paramSuffix);
                    if (!isDataMismatch)
                        isDataMismatch = ValidateDecodeIoScanParamValue(parameter, ioScanInputParamValue);
                }
                if (isDataMismatch)
                    typeOfChange = TypeOfDatasetChange.CommunicationData;
            }
            #endregion

            return typeOfChange;
        }

        /// <summary>
        /// this method will validate the incoming dataset with the each subsection of the HMI by validating each parameter.
        /// </summary>
        /// <param name="parameter">parameter to be validated</param>
        /// <param name="ioScanInputParamValue">corresponding byte of incoming data for this parameter</param>
        /// <returns>Returns true if data mismatches else returns false</returns>
        private bool ValidateDecodeIoScanParamValue(IParameter parameter, byte[] ioScanInputParamValue)
        {
            // A missing parameter or CustomProfile attribute counts as a match. Example: an
            // incoming word of 258 is compared as the invariant-culture text "258" with
            // CustomProfile's string.
            bool isDataMismatch = false;
            if (parameter != null)
            {
                var customProfile = parameter.GetAttribute(CustomProfile) as IExtendedAttribute;
                ushort incomingData = BitConverter.ToUInt16(ioScanInputParamValue, 0);
                if (customProfile != null)
                    isDataMismatch = !(customProfile.AsString().Equals(incomingData.ToString(CultureInfo.InvariantCulture)));
            }
            return isDataMismatch;
        }
    }
        #endregion
}
