/*
 * Maps a 24-byte QoS section of the configuration image to the QoS parameters of the model. The
 * section starts with a 2-byte control word whose bit 0 holds the enable flag, followed by five
 * 2-byte priority fields in this order: urgent, schedule, high, low and explicit message.
 * EncodeData copies the section out of the image, keeps the other bits of the control word,
 * rebuilds the priority fields from the model and passes the result to the base encoder.
 * DecodeData lets the base decoder run first, then writes the flag and the five priorities back
 * into the model. GetConfiguration picks the option or default QoS configuration by board type.
 */
using System;
using System.Collections;

using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public  class EIPQos : EtherNetSection
    {
        #region Fields

        /// <summary>
        /// Index into the BitArray built from the control word; BitArray index 0 is the least
        /// significant bit of the first byte.
        /// </summary>
        private int qosEnableDisableBitLocation = 0;

        #endregion Fields

        public EIPQos(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }

        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated lazily; EncodeData later assigns a new array to Data.
                    data = new byte[24];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.EIPQos_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.EIPQos_Advanced_DataIndex;
        }
        }

        #region Public Methods

        public override void EncodeData(ref byte[] datatoEncode)
        {
            // Copies this section out of the incoming image first, so the control word keeps every
            // bit that is not changed below.
            Array.Copy(datatoEncode, DataIndex, Data, 0, Data.Length);
            var dataInBytes = new byte[2];
            var urgentPriorityData = new byte[2];
            var schdulePriorityData = new byte[2];
            var highPriorityData = new byte[2];
            var lowPriorityData = new byte[2];
            var explicitpriorityData = new byte[2];

            // The new image is built here. Fields whose parameter or attribute is missing are zero.
            var tempdata = new byte[24];

            var dataStartIndex = 0;

            // controlbit Value First
            Array.Copy(Data, dataStartIndex, dataInBytes, 0, dataInBytes.Length);
            // Built from the control word as it was read. Only the enable bit is changed below,
            // and every other bit passes through unchanged.
            var dataWord = new BitArray(dataInBytes);
            dataStartIndex = dataStartIndex + 2;
            // Urgent Priority 
            Array.Copy(Data, dataStartIndex, urgentPriorityData, 0, urgentPriorityData.Length);
            dataStartIndex = dataStartIndex + 2;
            // Schedule priority
            Array.Copy(Data, dataStartIndex, schdulePriorityData, 0, schdulePriorityData.Length);
            dataStartIndex = dataStartIndex + 2;

            //High priority

            Array.Copy(Data, dataStartIndex, highPriorityData, 0, highPriorityData.Length);

            dataStartIndex = dataStartIndex + 2;

            // Low Priority

            Array.Copy(Data, dataStartIndex, lowPriorityData, 0, lowPriorityData.Length);

            dataStartIndex = dataStartIndex + 2;

            // ExplicitMessage priority 

            Array.Copy(Data, dataStartIndex, explicitpriorityData, 0, explicitpriorityData.Length);

            // If the configuration is missing, tempdata stays all zero and the whole section,
            // control word included, is encoded as zeros.
            IConfiguration config = GetConfiguration();
            if (config != null)
            {
                IParameter paramEnable = config.GetParameter("EnableQOS");
                if (paramEnable != null)
                {
                    var attributeEnable = paramEnable.GetAttribute("Value");
                    if (attributeEnable != null)
                    {
                        var valueEnable = attributeEnable.AsString().Equals("Enable");
                        // The text "Enable" sets bit 0 and any other text clears it. If the
                        // parameter or attribute is missing, the bit keeps its value from the
                        // image.
                        dataWord[qosEnableDisableBitLocation] = valueEnable;
                    }
                }
                // control Value
                dataWord.CopyTo(dataInBytes, 0);
                dataStartIndex = 0;
                Array.Copy(dataInBytes, 0, tempdata, dataStartIndex, dataInBytes.Length);



                // This one buffer is shared across all five fields; it is cleared for each one, so
                // a missing parameter gives zero.
                var TempParamvalue = new byte[2];
                // urgent Priority

                IParameter paramurgentPriority = config.GetParameter("UrgentPriority");
                // Each field lands two bytes after the previous one: urgent at offset 2, schedule
                // at 4, high at 6, low at 8 and explicit message at 10.
                GetValueFromModel(paramurgentPriority, ref TempParamvalue);
                dataStartIndex = dataStartIndex + 2;
                Array.Copy(TempParamvalue, 0, tempdata, dataStartIndex, TempParamvalue.Length);

                //schedule Priority
                IParameter paramschedulePriority = config.GetParameter("SchedulePriority");
                GetValueFromModel(paramschedulePriority, ref TempParamvalue);
                dataStartIndex = dataStartIndex + 2;
                Array.Copy(TempParamvalue, 0, tempdata, dataStartIndex, TempParamvalue.Length);

                // high priority

                IParameter paramhighPriority = config.GetParameter("HighPriority");
                GetValueFromModel(paramhighPriority, ref TempParamvalue);
                dataStartIndex = dataStartIndex + 2;
                Array.Copy(TempParamvalue, 0, tempdata, dataStartIndex, TempParamvalue.Length);

                //low priority 

                IParameter paramlowPriority = config.GetParameter("LowPriority");
                GetValueFromModel(paramlowPriority, ref TempParamvalue);
                dataStartIndex = dataStartIndex + 2;
                Array.Copy(TempParamvalue, 0, tempdata, dataStartIndex, TempParamvalue.Length);

                // explicit priority
                IParameter paramExplicitpriority = config.GetParameter("ExplicitMessage");
                GetValueFromModel(paramExplicitpriority, ref TempParamvalue);
                dataStartIndex = dataStartIndex + 2;
                // Bytes 12 through 23 of tempdata are never written, so they go out as zeros.
                Array.Copy(TempParamvalue, 0, tempdata, dataStartIndex, TempParamvalue.Length);

            }

            // The rebuilt image replaces Data before the base call, so base.EncodeData sees the
            // rebuilt 24 bytes rather than the copy taken at the start.
            Data = tempdata;
            Array.Copy(tempdata, Data, 24);
            base.EncodeData(ref datatoEncode);
        }

        /// <summary>
        /// Replaces tempValue with the attribute's bytes, big-endian as DecodeData reads them. If
        /// the parameter or value is missing, tempValue is zero.
        /// </summary>
        private void GetValueFromModel(IParameter param, ref byte[] tempValue)
        {
            // Starts from a fresh zeroed array, so a missing parameter or attribute never leaves
            // the previous field's value behind.
            tempValue = new byte[2];
            if (param != null)
            {
                var paramvalue = param.GetAttribute("Value");
                if (paramvalue != null)
                {
                    tempValue = paramvalue.AsBytes();
                    // Reverses whatever AsBytes returned; the length of that array decides how
                    // many bytes the caller copies into the image.
                    Array.Reverse(tempValue);
                }
            }
        }

        public override void DecodeData(ref byte[] uploadedData, string currentUsecase)
        {
            // Runs first; every field below is read from Data after this call returns.
            base.DecodeData(ref uploadedData, currentUsecase);
            var dataInBytes = new byte[2];
            var urgentPriorityData = new byte[2];
            var schedulePriorityData = new byte[2];
            var highPriorityData = new byte[2];
            var lowPriorityData = new byte[2];
            var explicitpriorityData = new byte[2];

            var dataStartIndex = 0;

            // controlbit Value First
            Array.Copy(Data, dataStartIndex, dataInBytes, 0, dataInBytes.Length);
            dataStartIndex = dataStartIndex + 2;
            // Urgent Priority 
            Array.Copy(Data, dataStartIndex, urgentPriorityData, 0, urgentPriorityData.Length);
            dataStartIndex = dataStartIndex + 2;
            // Schedule priority
            Array.Copy(Data, dataStartIndex, schedulePriorityData, 0, schedulePriorityData.Length);
            dataStartIndex = dataStartIndex + 2;

            //High priority

            Array.Copy(Data, dataStartIndex, highPriorityData, 0, highPriorityData.Length);

            dataStartIndex = dataStartIndex + 2;

            // Low Priority

            Array.Copy(Data, dataStartIndex, lowPriorityData, 0, lowPriorityData.Length);

            dataStartIndex = dataStartIndex + 2;

            // ExplicitMessage priority 

            Array.Copy(Data, dataStartIndex, explicitpriorityData, 0, explicitpriorityData.Length);

            // Only bit 0 of this word is mapped to the model; the other bits are not decoded.
            var dataWord = new BitArray(dataInBytes);

            IConfiguration config = GetConfiguration();
            if (config != null)
            {
                IParameter paramEnable = config.GetParameter("EnableQOS");
                if (paramEnable != null)
                {
                    var attributeEnable = paramEnable.GetAttribute("Value");
                    if (attributeEnable != null)
                    {
                        // A set bit writes "Enable" and a clear bit writes "Disable", the same
                        // strings EncodeData tests for.
                        UpdateAttributeStringValue(attributeEnable, dataWord[qosEnableDisableBitLocation] ? "Enable" : "Disable");
                    }
                }

                //Urgent Priority
                IParameter paramurgentPriority = config.GetParameter("UrgentPriority");
                // Only the second byte of each field is kept: the first byte is cleared, then the
                // reversal moves the kept byte to the low position. On a little-endian machine,
                // bytes 0x01 0x05 become 0x05 0x00 and decode to 5, and any value above 255 is cut
                // to its low byte.
                urgentPriorityData[0] = 0;
                Array.Reverse(urgentPriorityData);
                ushort value = BitConverter.ToUInt16(urgentPriorityData, 0);
                // If the parameter or attribute is missing, UpdateNumericParamToModel skips it
                // without error.
                UpdateNumericParamToModel(paramurgentPriority, value);

                //Schedule priority
                IParameter paramschedulePriority = config.GetParameter("SchedulePriority");
                // Same low-byte extraction as the urgent field, applied at offset 4.
                schedulePriorityData[0] = 0;
                Array.Reverse(schedulePriorityData);
                ushort value1 = BitConverter.ToUInt16(schedulePriorityData, 0);
                UpdateNumericParamToModel(paramschedulePriority, value1);


                //high priority

                IParameter paramhighPriority = config.GetParameter("HighPriority");
                highPriorityData[0] = 0;
                Array.Reverse(highPriorityData);
                ushort value2 = BitConverter.ToUInt16(highPriorityData, 0);
                UpdateNumericParamToModel(paramhighPriority, value2);

                // low priority
                IParameter paramlowPriority = config.GetParameter("LowPriority");
                lowPriorityData[0] = 0;
                Array.Reverse(lowPriorityData);
                ushort value3 = BitConverter.ToUInt16(lowPriorityData, 0);
                UpdateNumericParamToModel(paramlowPriority, value3);


                //explicit priority
                IParameter paramexplicitpriority = config.GetParameter("ExplicitMessage");
                explicitpriorityData[0] = 0;
                Array.Reverse(explicitpriorityData);
                ushort value4 = BitConverter.ToUInt16(explicitpriorityData, 0);
                UpdateNumericParamToModel(paramexplicitpriority, value4);
            }


        }

        /// <summary>
        /// Writes a decoded value only when both the parameter and its Value attribute exist;
        /// otherwise the model is left unchanged.
        /// </summary>
        private void UpdateNumericParamToModel(IParameter parameter, ushort paramValue)
        {
            if (parameter != null)
            {
                var attribute = parameter.GetAttribute("Value");
                if (attribute != null)
                {
                    UpdateAttributeValue(attribute, paramValue);
                }
            }
        }

        #endregion Public Methods

        #region Protected Methods
        
        protected virtual IConfiguration GetConfiguration()
        {
            // Option boards read QOSOption; every other board type, Embedded included, reads QOS.
            if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return deviceParametersModel.GetConfiguration("QOSOption");
            }
            else
            {
                return deviceParametersModel.GetConfiguration("QOS");
            }
        }

        #endregion Protected Methods
    }
}
