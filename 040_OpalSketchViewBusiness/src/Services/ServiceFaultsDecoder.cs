/*
 * Splits a service fault buffer into 8-byte records, each read as date, time, error code, a
 * reserved byte and a 16-bit error index, and returns them as ErrorData items. Decode looks up the
 * DP attribute once, decodes each full record through DecodeError and stores the list only when at
 * least one record was read. Error codes are labelled from the DP attribute's enumeration, and
 * records with code NOF are dropped from the stored list.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ArchitectureLayer.Architecture;
using OpalSketchViewCommon;
using OpalDeviceServicesV1.Common;

namespace OpalSketchViewBusiness.Services
{
    /// <summary>
    /// Decodes the Service Fault data.
    /// </summary>
    public class ServiceFaultsDecoder
    {
        #region Member Fields
        /// <summary>
        /// A null assignment through BinaryData is ignored and the previous buffer stays; Decode
        /// needs a buffer to have been set.
        /// </summary>
        private byte[] binaryData;
        /// <summary>
        /// Left unchanged by a Decode call that finds no record, so it can still hold an earlier
        /// result or null.
        /// </summary>
        private IList<ErrorData> serviceErrorData;
        private IParametersManagerPort devicePm;
        private IKernel kernel;
        /// <summary>
        /// Looked up once per Decode and used by GetErrorLongLabel for every record of that call.
        /// </summary>
        private IAttribute dpxAttribute;

        #region Constants
        private const string DpxPath = "MDL#DeviceParameters|CFG#RAM|PRM#DP0|ATB#Value";

        internal class Constants
        {
            public const ushort DATE_SIZE = 2;
            public const ushort TIME_SIZE = 2;
            public const ushort ERROR_CODE_SIZE = 1;
            public const ushort RESERVED_BYTES_SIZE = 1;
            /// <summary>
            /// Record length; Decode steps by 8 bytes and DecodeError accepts only 8-byte arrays.
            /// </summary>
            public const ushort SINGLE_ERROR_DATA_SIZE = 8;
        }
        #endregion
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
                if (value != null)
                {
                    binaryData = value;
                }
            }
        }

        public IList<ErrorData> ServiceErrorData
        {
            get
            {
                return serviceErrorData;
            }
            private set
            {
                serviceErrorData = value;
            }
        }
        #endregion

        #region C'tor
        /// <summary >
        /// Constructs an <see cref="ServiceFaultsDecoder"/> instance. A public constructor is necessary for this class initialization.
        /// </ summary>
        public ServiceFaultsDecoder(IParametersManagerPort parameterManager, IKernel kernel)
        {
            devicePm = parameterManager;
            this.kernel = kernel;
        }
        #endregion

        #region Methods
        #region Public methods
        /// <summary>
        /// Returns true only when at least one record was decoded. Example: a 20-byte buffer gives
        /// records at 0 and 8; at 16 only four bytes remain, so that piece is skipped and the loop
        /// ends.
        /// </summary>
        internal bool Decode()
        {
            bool Result = false;
            IList<ErrorData> errorDataCollection = new List<ErrorData>();

            // Looked up before the loop so all records of this call share one lookup.
            dpxAttribute = devicePm.GetElement(DpxPath) as IAttribute;
            for (int position = 0; position < binaryData.Length; position += 8)
            {
                byte[] eachErrorData = new byte[Constants.SINGLE_ERROR_DATA_SIZE];
                if ((position + eachErrorData.Length) <= binaryData.Length)
                {
                    Array.Copy(binaryData, position, eachErrorData, 0, eachErrorData.Length);
                    ErrorData errorData = DecodeError(eachErrorData);
                    if (errorData != null)
                    {
                        errorDataCollection.Add(errorData);
                    }
                }
            }

            if (errorDataCollection != null && errorDataCollection.Count > 0)
            {
                serviceErrorData = SortAccordingToErrorIndex(errorDataCollection);
                Result = true;
            }

            return Result;
        }
        #endregion

        #region Private methods
        private ErrorData DecodeError(byte[] data)
        {
            ErrorData errorData = new ErrorData();
            DateTimeDecoder decoder = new DateTimeDecoder();
            // Anything but an 8-byte array yields null, which Decode skips.
            if (data != null && data.Length == 8)
            {
                int position = 0;

                byte[] faultOccuredDateData = new byte[Constants.DATE_SIZE];
                Array.Copy(data, position, faultOccuredDateData, 0, faultOccuredDateData.Length);
                errorData.OccuredDate = decoder.GetDate(faultOccuredDateData);
                position += Constants.DATE_SIZE;

                byte[] faultOccuredTimeData = new byte[Constants.DATE_SIZE];
                Array.Copy(data, position, faultOccuredTimeData, 0, faultOccuredTimeData.Length);
                errorData.OccuredTime = decoder.GetTime(faultOccuredTimeData);
                position += Constants.DATE_SIZE;

                // The code byte at offset 4 becomes its enum member name, or its number as text
                // when no member matches; offset 5 is the reserved byte stepped over next.
                errorData.Code = GetErrorCode(data[position]).ToString();
                errorData.LongLabel = GetErrorLongLabel(errorData.Code);

                position += Constants.ERROR_CODE_SIZE + Constants.RESERVED_BYTES_SIZE;
                // Offsets 6-7 hold the index; on a little-endian machine byte 6 is the low byte.
                errorData.ErrorIndex = GetBytesToShort(data[position], data[position + 1]);

                return errorData;
            }
            return null;
        }

        private OpalParameterEnums.LFT_PARAMETER_VALUES GetErrorCode(byte errorCode)
        {
            return (OpalParameterEnums.LFT_PARAMETER_VALUES)errorCode;
        }

        /// <summary>
        /// The label is empty when DP was not found or is not an enumerable attribute.
        /// </summary>
        private string GetErrorLongLabel(string errorCode)
        {
            if (dpxAttribute != null)
            {
                IEnumerableAttribute enumAttribute = dpxAttribute as IEnumerableAttribute;
                if (enumAttribute != null)
                {
                    return enumAttribute.GetDisplayedValueFromCode(errorCode);
                }
            }
            return string.Empty;
        }

        private short GetBytesToShort(byte lowerByte, byte higherByte)
        {
            return BitConverter.ToInt16(new byte[] { lowerByte, higherByte }, 0);
        }

        /// <summary>
        /// Keeps records in buffer order and only drops nulls and those whose code is NOF; no
        /// reordering by ErrorIndex takes place.
        /// </summary>
        private IList<ErrorData> SortAccordingToErrorIndex(IList<ErrorData> errors)
        {
            IList<ErrorData> errorContext = new List<ErrorData>();
            foreach (ErrorData data in errors)
            {
                if (data != null && !data.Code.Equals("NOF"))
                {
                    errorContext.Add(data);
                }
            }
            return errorContext;
        }
        #endregion
        #endregion
    }
}
