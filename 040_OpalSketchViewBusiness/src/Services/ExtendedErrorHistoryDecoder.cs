/*
 * Turns an extended error history buffer into a list of ExtendedErrorHistory records, each holding
 * a fault's date, time, code, long label, index and entries for fourteen context parameters.
 * Decode first looks up the device's RAM Value attributes for those parameters into a dictionary.
 * It then reads the record size from the buffer header, cuts the buffer into fixed-size records
 * and hands each one to DecodeErrorContext. Raw 16-bit values become display text through the
 * parameters manager internal service, using the attribute looked up for the same parameter.
 * Records are then ordered by ErrorIndex from highest down, and the attribute dictionary is
 * dropped, so it exists only while Decode runs. BinaryData must be set before Decode is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using OpalSketchViewCommon;
using OpalDeviceServicesV1.Common;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Services;
using ArchitectureLayer.Architecture;

using static DiagnosticCommon.FaultInfo;

namespace OpalSketchViewBusiness.Services
{
    /// <summary>
    /// Decodes the Extended Error History data.
    /// </summary>
    internal class ExtendedErrorHistoryDecoder
    {
        #region Member Fields
        /// <summary>
        /// Raw buffer set through BinaryData; Decode reads the record size from bytes 4-5 and the
        /// records from byte 8 on.
        /// </summary>
        private byte[] binaryData;
        /// <summary>
        /// Result of the last Decode call, ordered by ErrorIndex from highest down; null until
        /// Decode has run.
        /// </summary>
        private IList<ExtendedErrorHistory> extendedErrorContext;
        /// <summary>
        /// Maps each ContextParameters key to the device's RAM Value attribute for that parameter.
        /// InitializeList fills it at the start of Decode and ClearList sets it back to null at the
        /// end, so the private helpers that index it only work during Decode.
        /// </summary>
        private Dictionary<string, IAttribute> contextParameterAndAttributeDict;
        /// <summary>
        /// Device parameters manager from which InitializeList reads the context parameter
        /// attributes.
        /// </summary>
        private IParametersManagerPort devicePm;
        /// <summary>
        /// Kernel whose services manager GetDisplayValue calls to format raw values.
        /// </summary>
        private IKernel kernel;
        /// <summary>
        /// Record length in bytes, taken from the buffer header in Decode; DecodeErrorContext
        /// rejects any record of another length.
        /// </summary>
        private int eachFaultSize;

        /// <summary>
        /// Byte widths of the record fields; they match the steps taken through a record in
        /// DecodeErrorContext.
        /// </summary>
        internal class Constants
        {
            public const ushort DATE_SIZE = 2;
            public const ushort TIME_SIZE = 2;
            public const ushort ERROR_CODE_SIZE = 1;
            public const ushort HMI_STATUS_SIZE = 1;
            /// <summary>
            /// Each extended parameter block holds ten 16-bit values, hence 20 bytes.
            /// </summary>
            public const ushort PARAM_EXTENDED_VALUES_SIZE = 20;
        }           

        /// <summary>
        /// Keys of contextParameterAndAttributeDict and codes written into each record's parameter
        /// dictionary; the RAM parameter read for each key is the key followed by 0, e.g. EP is
        /// read from PRM#EP0.
        /// </summary>
        internal class ContextParameters
        {
            public const string DP = "DP";
            public const string HS = "HS";
            public const string EP = "EP";
            public const string IP = "IP";
            public const string CMP = "CMP";
            public const string LCP = "LCP";
            public const string RFP = "RFP";
            public const string RTP = "RTP";
            public const string ULP = "ULP";
            public const string THP = "THP";
            public const string CRP = "CRP";
            public const string OTP = "OTP";
            public const string TDP = "TDP";
            public const string TJP = "TJP";
            public const string SFP = "SFP";
        }
        /// <summary>
        /// Internal service id that GetDisplayValue calls to turn a raw value into display text.
        /// </summary>
        public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";
        /// <summary>
        /// Attribute read from a context parameter's parent parameter to label its entry.
        /// </summary>
        public const string LongLabelAttribute = "LongLabel";
        #endregion

        #region Properties
        public byte[] BinaryData
        {
            get
            {
                return binaryData;
            }
            set
            {
                // A null buffer is refused here, so a buffer set through this property is never
                // null when Decode reads it.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                binaryData = value;
            }
        }

        public IList<ExtendedErrorHistory> ExtendedErrorContext
        {
            get
            {
                return extendedErrorContext;
            }
            // Only set inside the class; Decode assigns the backing field directly.
            private set
            {
                extendedErrorContext = value;
            }
        }
        #endregion

        #region C'tor
        /// <summary >
        /// Constructs an <see cref="ExtendedErrorHistoryDecoder"/> instance. A public constructor is necessary for this class initialization.
        /// </ summary>
        public ExtendedErrorHistoryDecoder(IParametersManagerPort parameterManager, IKernel kernel)
        {
            // Both references are kept as given and used on every later Decode call.
            devicePm = parameterManager;
            this.kernel = kernel;
        }
        #endregion

        #region Methods
        #region Public methods
        internal void Decode()
        {
            // Must run first, because every record decode indexes the attribute dictionary built
            // here.
            InitializeList();

            int currentPosition = 4;
            byte[] data = new byte[2];
            // The header read needs a buffer of at least six bytes, or Array.Copy throws.
            Array.Copy(binaryData, 4, data, 0, data.Length);
            // BitConverter follows the machine byte order, so on a little-endian machine byte 4 is
            // the low byte and byte 5 the high byte of the record size.
            eachFaultSize = GetBytesToShort(data[0], data[1]);

            currentPosition += 2; // This size is holding TimerDiagnostic and detailsLines tp be displayed in the GUI.
            currentPosition += 2; // This size is holding the number of items in the EHC. This can be calculated from the count of returned faults, hence not needed.

            IList<ExtendedErrorHistory> extendedErrorData = new List<ExtendedErrorHistory>();

            // Walks the buffer one record at a time and drops a trailing piece shorter than
            // eachFaultSize. Example: a 416-byte buffer with record size 204 gives records at 8
            // and 212; after the second, currentPosition is 416 and the size check below ends the
            // loop.
            while (currentPosition <= binaryData.Length)
            {
                if (binaryData.Length < currentPosition + eachFaultSize)
                    break;
                byte[] eachFaultData = new byte[eachFaultSize];
                Array.Copy(binaryData, currentPosition, eachFaultData, 0, eachFaultData.Length);
                // A null result is not added, so the list may hold fewer records than the buffer.
                ExtendedErrorHistory error = DecodeErrorContext(eachFaultData);
                if (error != null)
                    extendedErrorData.Add(error);

                // Steps a whole record whether or not that record was accepted, keeping later
                // records aligned.
                currentPosition += eachFaultSize;
            }

            extendedErrorContext = SortAccordingToErrorIndex(extendedErrorData);
            // Drops the attribute dictionary; the next Decode builds it again.
            ClearList();
        }

        /// <summary>
        /// A record whose length differs from eachFaultSize yields null. The fixed offsets below
        /// reach byte 203 (ErrorIndex at 202-203), so a record size under 204 throws
        /// IndexOutOfRange.
        /// </summary>
        private ExtendedErrorHistory DecodeErrorContext(byte[] errorContextData)
        {
            // Created before the length check but only returned when the record is accepted.
            ExtendedErrorHistory eachFaultData = new ExtendedErrorHistory();
            DateTimeDecoder decoder = new DateTimeDecoder();

            // Record offsets read below: date 0-1, time 2-3, error code 4, HMI status 5, the
            // thirteen single values EP to SFP at 6-31, four skipped words at 32-39, six 20-byte
            // extended blocks at 40-159, and ErrorIndex at 202-203.
            if (errorContextData != null && errorContextData.Length == eachFaultSize)
            {
                eachFaultData.contextParameterAndValuesDict = new Dictionary<string, CurrentFaultParameters>();

                int currentPosition = 0;

                byte[] faultOccuredDateData = new byte[2];
                Array.Copy(errorContextData, currentPosition, faultOccuredDateData, 0, faultOccuredDateData.Length);
                eachFaultData.OccuredDate = decoder.GetDate(faultOccuredDateData);
                currentPosition += 2;

                byte[] faultOccuredTimeData = new byte[2];
                Array.Copy(errorContextData, currentPosition, faultOccuredTimeData, 0, faultOccuredTimeData.Length);
                eachFaultData.OccuredTime = decoder.GetTime(faultOccuredTimeData);
                currentPosition += 2;

                // The byte is cast to an enum and ToString gives the member name, or the number as
                // text when no member matches; this text is the code used for the long label and
                // compared with "NOF" when sorting.
                eachFaultData.Code = GetErrorCode(errorContextData[currentPosition]).ToString();
                eachFaultData.LongLabel = GetErrorLongLabel(eachFaultData.Code);
                currentPosition += 1;

                // Stored as enum name text; unlike the other parameters it is not passed through
                // the display service.
                eachFaultData.HmiStatusCode = GetHmiStatus(errorContextData[currentPosition]).ToString();
                currentPosition += 1;

                // The HS entry is built by hand from the HMI status byte rather than through
                // GetFaultParameterInfo, so it carries no extended values.
                CurrentFaultParameters hmis = new CurrentFaultParameters();
                hmis.Code = "HS";
                hmis.Label = GetLongLabel("HS");
                hmis.Value = eachFaultData.HmiStatusCode;

                // Each single value is two bytes, with the first at the lower offset, formatted
                // with that parameter's attribute.
                CurrentFaultParameters ep = GetFaultParameterInfo("EP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;

                CurrentFaultParameters ip = GetFaultParameterInfo("IP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;

                CurrentFaultParameters cmp = GetFaultParameterInfo("CMP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;

                CurrentFaultParameters lcp = GetFaultParameterInfo("LCP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;

                CurrentFaultParameters rfp = GetFaultParameterInfo("RFP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;

                CurrentFaultParameters rtp = GetFaultParameterInfo("RTP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;

                CurrentFaultParameters ulp = GetFaultParameterInfo("ULP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;

                CurrentFaultParameters thp = GetFaultParameterInfo("THP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;
               
                CurrentFaultParameters crp = GetFaultParameterInfo("CRP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;

                CurrentFaultParameters otp = GetFaultParameterInfo("OTP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;

                CurrentFaultParameters tdp = GetFaultParameterInfo("TDP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;

                CurrentFaultParameters tjp = GetFaultParameterInfo("TJP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;

                CurrentFaultParameters sfp = GetFaultParameterInfo("SFP", errorContextData[currentPosition], errorContextData[currentPosition + 1]);
                currentPosition += 2;

                // This is header field of the IEVM. 
                // Hence need to reduce it from length.
                currentPosition += 2;
                currentPosition += 2;

                currentPosition += 2; // SKIPPING BEU Fault Status of Module
                currentPosition += 2; // SKIPPING BEU Config Status of Module       

                // Only EP, IP, LCP, RFP, ULP and OTP get extended blocks; CMP, RTP, THP, CRP, TDP,
                // TJP and SFP keep only their single value.
                byte[] epValue = new byte[Constants.PARAM_EXTENDED_VALUES_SIZE];
                Array.Copy(errorContextData, currentPosition, epValue, 0, epValue.Length);
                // DecodeExtendedParamValues fills the object it is given and returns that same
                // object, so the reassignment keeps the reference.
                ep = DecodeExtendedParamValues(ep, epValue);
                currentPosition += 20;

                byte[] ipValue = new byte[Constants.PARAM_EXTENDED_VALUES_SIZE];
                Array.Copy(errorContextData, currentPosition, ipValue, 0, ipValue.Length);
                ip = DecodeExtendedParamValues(ip, ipValue);
                currentPosition += 20;

                byte[] lcpValue = new byte[Constants.PARAM_EXTENDED_VALUES_SIZE];
                Array.Copy(errorContextData, currentPosition, lcpValue, 0, lcpValue.Length);
                lcp = DecodeExtendedParamValues(lcp, lcpValue);
                currentPosition += 20;

                byte[] rfpValue = new byte[Constants.PARAM_EXTENDED_VALUES_SIZE];
                Array.Copy(errorContextData, currentPosition, rfpValue, 0, rfpValue.Length);
                rfp = DecodeExtendedParamValues(rfp, rfpValue);
                currentPosition += 20;

                byte[] ulpValue = new byte[Constants.PARAM_EXTENDED_VALUES_SIZE];
                Array.Copy(errorContextData, currentPosition, ulpValue, 0, ulpValue.Length);
                ulp = DecodeExtendedParamValues(ulp, ulpValue);
                currentPosition += 20;

                byte[] otpValue = new byte[Constants.PARAM_EXTENDED_VALUES_SIZE];
                Array.Copy(errorContextData, currentPosition, otpValue, 0, otpValue.Length);
                otp = DecodeExtendedParamValues(otp, otpValue);
                // This adds 20 for OTP plus 40 bytes that are not read, so ErrorIndex lands at
                // record offset 202.
                currentPosition += 60;

                currentPosition += 2; // FAULT_EXTENDED_NVM_UNAVAIL

                // With currentPosition at 202 this reads bytes 202-203; the value drives the
                // ordering in SortAccordingToErrorIndex.
                eachFaultData.ErrorIndex = GetBytesToShort(errorContextData[currentPosition], errorContextData[currentPosition + 1]);

                // Fourteen keys go into a dictionary created fresh for this record, so Add cannot
                // meet a duplicate; DP has no entry here because it only supplies the error label.
                eachFaultData.contextParameterAndValuesDict.Add("HS", hmis);
                eachFaultData.contextParameterAndValuesDict.Add("EP", ep);
                eachFaultData.contextParameterAndValuesDict.Add("IP", ip);
                eachFaultData.contextParameterAndValuesDict.Add("CMP", cmp);
                eachFaultData.contextParameterAndValuesDict.Add("LCP", lcp);
                eachFaultData.contextParameterAndValuesDict.Add("RFP", rfp);
                eachFaultData.contextParameterAndValuesDict.Add("RTP", rtp);
                eachFaultData.contextParameterAndValuesDict.Add("ULP", ulp);
                eachFaultData.contextParameterAndValuesDict.Add("THP", thp);
                eachFaultData.contextParameterAndValuesDict.Add("CRP", crp);
                eachFaultData.contextParameterAndValuesDict.Add("OTP", otp);
                eachFaultData.contextParameterAndValuesDict.Add("TDP", tdp);
                eachFaultData.contextParameterAndValuesDict.Add("TJP", tjp);
                eachFaultData.contextParameterAndValuesDict.Add("SFP", sfp);

                return eachFaultData;
            }
            // A null array or one of the wrong length gives null, which Decode skips.
            return null;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Plain cast with no range check; a byte without an enum member still yields a value whose
        /// name is its number.
        /// </summary>
        private OpalParameterEnums.LFT_PARAMETER_VALUES GetErrorCode(byte errorCode)
        {
            return (OpalParameterEnums.LFT_PARAMETER_VALUES)errorCode;
        }

        /// <summary>
        /// The DP attribute's enumeration maps the code text to its displayed label; when DP was
        /// not found or is not enumerable the label is empty.
        /// </summary>
        private string GetErrorLongLabel(string errorCode)
        {
            IEnumerableAttribute dpxAttribute = contextParameterAndAttributeDict[ContextParameters.DP] as IEnumerableAttribute;

            if (dpxAttribute != null)
            {
                return dpxAttribute.GetDisplayedValueFromCode(errorCode);
            }

            return string.Empty;
        }

        /// <summary>
        /// Plain cast of the status byte with no range check.
        /// </summary>
        private OpalParameterEnums.HMIS_PARAMETER_VALUES GetHmiStatus(byte hmisStatus)
        {
            return (OpalParameterEnums.HMIS_PARAMETER_VALUES)hmisStatus;
        }

        /// <summary>
        /// Builds the entry with code, long label and the formatted single value; paramId must be a
        /// key of the attribute dictionary, or the indexer throws.
        /// </summary>
        private CurrentFaultParameters GetFaultParameterInfo(string paramId, byte higherByte, byte lowerByte)
        {
            short value = 0;
            CurrentFaultParameters faultParameter = new CurrentFaultParameters { Code = paramId, Label = GetLongLabel(paramId) };
            value = GetBytesToShort(higherByte, lowerByte);
            faultParameter.Value = GetDisplayValue(contextParameterAndAttributeDict[paramId], value);
            return faultParameter;
        }

        /// <summary>
        /// Reads ten consecutive 16-bit values from a 20-byte block into Value2ms through Value20ms
        /// in that order, each formatted with the attribute of faultParam.Code.
        /// </summary>
        private CurrentFaultParameters DecodeExtendedParamValues(CurrentFaultParameters faultParam, byte[] values)
        {
            int pos = 0;

            short value = GetBytesToShort(values[pos], values[pos + 1]);
            faultParam.Value2ms = GetDisplayValue(contextParameterAndAttributeDict[faultParam.Code], value);
            pos += 2;

            value = GetBytesToShort(values[pos], values[pos + 1]);
            faultParam.Value4ms = GetDisplayValue(contextParameterAndAttributeDict[faultParam.Code], value);
            pos += 2;

            value = GetBytesToShort(values[pos], values[pos + 1]);
            faultParam.Value6ms = GetDisplayValue(contextParameterAndAttributeDict[faultParam.Code], value);
            pos += 2;

            value = GetBytesToShort(values[pos], values[pos + 1]);
            faultParam.Value8ms = GetDisplayValue(contextParameterAndAttributeDict[faultParam.Code], value);
            pos += 2;

            value = GetBytesToShort(values[pos], values[pos + 1]);
            faultParam.Value10ms = GetDisplayValue(contextParameterAndAttributeDict[faultParam.Code], value);
            pos += 2;

            value = GetBytesToShort(values[pos], values[pos + 1]);
            faultParam.Value12ms = GetDisplayValue(contextParameterAndAttributeDict[faultParam.Code], value);
            pos += 2;

            value = GetBytesToShort(values[pos], values[pos + 1]);
            faultParam.Value14ms = GetDisplayValue(contextParameterAndAttributeDict[faultParam.Code], value);
            pos += 2;

            value = GetBytesToShort(values[pos], values[pos + 1]);
            faultParam.Value16ms = GetDisplayValue(contextParameterAndAttributeDict[faultParam.Code], value);
            pos += 2;

            value = GetBytesToShort(values[pos], values[pos + 1]);
            faultParam.Value18ms = GetDisplayValue(contextParameterAndAttributeDict[faultParam.Code], value);
            pos += 2;

            value = GetBytesToShort(values[pos], values[pos + 1]);
            // The last pair sits at bytes 18-19, so the whole 20-byte block is used.
            faultParam.Value20ms = GetDisplayValue(contextParameterAndAttributeDict[faultParam.Code], value);

            return faultParam;
        }

        /// <summary>
        /// Returns a new list ordered by ErrorIndex from highest down; an empty input returns an
        /// empty list before Max and Min, which would throw on it.
        /// </summary>
        private IList<ExtendedErrorHistory> SortAccordingToErrorIndex(IList<ExtendedErrorHistory> extendedErrorData)
        {
            IList<ExtendedErrorHistory> extendedErrorContext = new List<ExtendedErrorHistory>();
            if (extendedErrorData.Count == 0)
            {
                return extendedErrorContext;
            }

            // Max and min show whether the indices form an unbroken run, which picks the branch
            // below.
            int maxErrorIndex = extendedErrorData.Max(p => p.ErrorIndex);
            int minErrorIndex = extendedErrorData.Min(p => p.ErrorIndex);

            // Sort according to the error index values.
            // Whether 0-x (or) 10-x where x depends on the number of items.
            if (maxErrorIndex - minErrorIndex == extendedErrorData.Count() - 1)
            {
                // Runs Count times, stepping down from the highest index; for indices {3, 1, 2} it
                // picks 3, 2 and 1. Records are kept here whatever their Code.
                for (int i = 0; i < extendedErrorData.Count(); i++)
                {
                    // The first record with the index is taken. A missing index gives null and is
                    // skipped.
                    ExtendedErrorHistory error = extendedErrorData.FirstOrDefault(p => p.ErrorIndex == maxErrorIndex);
                    if (error != null)
                    {
                        extendedErrorContext.Add(error);
                    }
                    maxErrorIndex--;
                }
            }
            else
            {
                // For a non-contiguous range, each index present is tried from the highest down.
                // For example, indices {0, 1, 5} give 5, 1 and 0. Duplicate indices are skipped
                // through the catch.
                foreach (int errorIndex in extendedErrorData.Select(p => p.ErrorIndex).Distinct().OrderByDescending(index => index))
                {
                    try
                    {
                        // Single throws when two records share the index, and the catch then
                        // leaves out every record with that index.
                        ExtendedErrorHistory error = extendedErrorData.Single(p => p.ErrorIndex == errorIndex);
                        // In this branch records with code NOF are left out.
                        if (error != null && !error.Code.Equals("NOF"))
                        {
                            extendedErrorContext.Add(error);
                        }
                    }
                    catch (Exception) { }
                }
            }

            return extendedErrorContext;
        }

        private string GetLongLabel(string paramId)
        {
            // The long label is read from the Value attribute's parent parameter. A null attribute
            // in the dictionary gives an empty label.
            var valueAttr = contextParameterAndAttributeDict[paramId];
            var param = valueAttr != null ? valueAttr.Parent as IParameter : null;
            if (param != null)
            {
                var longLabelAttr = param.GetAttribute(LongLabelAttribute);
                if (longLabelAttr != null)
                {
                    return longLabelAttr.AsDisplayedValue();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Sends the raw value's decimal text and the attribute to the parameters manager service
        /// and returns the single string it gets back. A null attribute or a result of any other
        /// length gives an empty string; a single result that is not a string gives null.
        /// </summary>
        private string GetDisplayValue(IAttribute valAttr, int rawValue)
        {
            var displayValue = string.Empty;

            if (valAttr == null)
                return displayValue;

            object[] Ret = kernel.ServicesManager.ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.PM_GET_ATTRIBUTE_DISPLAY_VALUE, valAttr, rawValue.ToString());

            if (Ret != null && Ret.Length == 1)
            {
                displayValue = Ret[0] as string;
            }
            return displayValue;
        }

        /// <summary>
        /// Builds the dictionary afresh on each call; an element that is not an IAttribute is
        /// stored as null, which later yields empty labels and values for that parameter.
        /// </summary>
        private void InitializeList()
        {
            contextParameterAndAttributeDict = new Dictionary<string, IAttribute>();

            // The DP entry only supplies error labels; it is not one of the record's context
            // parameters.
            IAttribute dp = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#DP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.DP, dp);

            IAttribute hs = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#HS0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.HS, hs);

            IAttribute ep = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#EP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.EP, ep);

            IAttribute ip = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#IP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.IP, ip);

            IAttribute cmp = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#CMP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.CMP, cmp);

            IAttribute lcp = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#LCP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.LCP, lcp);

            IAttribute rfp = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#RFP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.RFP, rfp);

            IAttribute rtp = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#RTP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.RTP, rtp);

            IAttribute ulp = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#ULP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.ULP, ulp);

            IAttribute thp = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#THP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.THP, thp);

            IAttribute crp = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#CRP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.CRP, crp);

            IAttribute otp = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#OTP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.OTP, otp);

            IAttribute tdp = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#TDP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.TDP, tdp);

           IAttribute tjp = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#TJP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.TJP, tjp);

            IAttribute sfp = devicePm.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#SFP0|ATB#Value") as IAttribute;
            contextParameterAndAttributeDict.Add(ContextParameters.SFP, sfp);
        }

        /// <summary>
        /// Clears and drops the dictionary so it does not outlive Decode; a null or empty
        /// dictionary is left as it is.
        /// </summary>
        private void ClearList()
        {
            if (contextParameterAndAttributeDict != null && contextParameterAndAttributeDict.Count > 0)
            {
                contextParameterAndAttributeDict.Clear();
                contextParameterAndAttributeDict = null;
            }
        }

        /// <summary>
        /// BitConverter follows the machine byte order, so lowerByte is the low byte on
        /// little-endian machines; there (0x34, 0x12) gives 0x1234, which is 4660. The result is
        /// signed, so (0x00, 0x80) gives -32768.
        /// </summary>
        private short GetBytesToShort(byte lowerByte, byte higherByte)
        {
            return BitConverter.ToInt16(new byte[] { lowerByte, higherByte }, 0);
        }
        #endregion
        #endregion
    }
}
