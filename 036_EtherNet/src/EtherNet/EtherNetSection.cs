using System;
using System.Collections;
using System.Globalization;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;

namespace EtherNet
{
    /// <summary>
    /// The boards whose Ethernet configuration file the sections make up; the sections choose their configurations
    /// and parameter ids by it, and the file header records it.
    /// </summary>
    public enum AdvancedBoardType
    {
        Embedded,
        Option,
        Device,
        V2,
        StandardNoRSTP,
        StandardRSTP
    }

    /// <summary>
    /// One slice of an Ethernet configuration file: a header at HeaderIndex that holds the length of the data
    /// (2 bytes, big-endian), then the data, the Data buffer, at DataIndex. The base copies Data into the file and
    /// back; each section turns its Data into parameter values and back.
    /// </summary>
    public abstract class EtherNetSection
    {
        protected byte[] data;
        protected IModel deviceParametersModel;

        protected EtherNetSection(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
        {
            this.deviceParametersModel = deviceParametersModel;
            EtherNetConfConstants = etherNetConfConstants;
            AdvancedBoardType = advancedBoardType;
        }

        protected virtual byte[] Data
        {
            get { return data ?? (data = new byte[0]); }
            set { data = value; }
        }

        protected virtual ushort HeaderIndex
        {
            get { return DataIndex; }
        }

        protected virtual ushort DataIndex
        {
            get { return 0; }
        }

        protected EtherNetConfConstants EtherNetConfConstants { get; private set; }

        protected AdvancedBoardType AdvancedBoardType { get; private set; }

        /// <summary>The use case of the last decoding ("OnlineCompare" only compares with the model).</summary>
        protected string CurrentUsecase { get; private set; }

        public virtual void EncodeData(ref byte[] datatoEncode)
        {
            if (DataIndex - HeaderIndex >= 2)
            {
                datatoEncode[HeaderIndex] = (byte)(Data.Length >> 8);
                datatoEncode[HeaderIndex + 1] = (byte)Data.Length;
            }
            Array.Copy(Data, 0, datatoEncode, DataIndex, Data.Length);
        }

        public virtual void DecodeData(ref byte[] uploadedData, string currentUsecase)
        {
            CurrentUsecase = currentUsecase;
            Array.Copy(uploadedData, DataIndex, Data, 0, Data.Length);
        }

        /// <summary>
        /// Takes the section's slice of an uploaded file into Data without changing the model; a section that can
        /// tell a change of its parameters reports it in its override.
        /// </summary>
        public virtual TypeOfDatasetChange ValidateDecodeData(ref byte[] uploadedData)
        {
            Array.Copy(uploadedData, DataIndex, Data, 0, Data.Length);
            return TypeOfDatasetChange.None;
        }

        /// <summary>Swaps the bytes of each 16-bit word: {1, 2, 3, 4} becomes {2, 1, 4, 3}; an odd last byte stays.</summary>
        protected static void SwapAlternateBytes(byte[] bytes)
        {
            for (int index = 0; index + 1 < bytes.Length; index += 2)
            {
                byte first = bytes[index];
                bytes[index] = bytes[index + 1];
                bytes[index + 1] = first;
            }
        }

        /// <summary>The number whose bit i is bits[i] (the first 32 bits).</summary>
        public static int ToInt(ref BitArray bits)
        {
            int result = 0;
            for (int index = 0; index < bits.Length && index < 32; index++)
            {
                if (bits[index])
                {
                    result |= 1 << index;
                }
            }
            return result;
        }

        protected void UpdateAttributeValue(IAttribute attribute, object value)
        {
            if ("OnlineCompare".Equals(CurrentUsecase))
            {
                CompareValue(this, attribute, value);
            }
            else
            {
                attribute.ChangeFrom(this, value, true);
            }
        }

        protected void UpdateAttributeStringValue(IAttribute attribute, string value)
        {
            UpdateAttributeValue(attribute, value);
        }

        /// <summary>
        /// Online compare: the value read from the drive goes to the parameter's CompareValue attribute and its
        /// IsDifferentFromValue attribute tells whether it differs from the project's value, which stays as it is.
        /// </summary>
        public static void CompareValue(object sender, IAttribute attribute, object value)
        {
            string driveValue = Convert.ToString(value, CultureInfo.InvariantCulture);
            IAttribute compareValue = attribute.Parent?.GetChild("ATB#CompareValue") as IAttribute;
            IAttribute isDifferent = attribute.Parent?.GetChild("ATB#IsDifferentFromValue") as IAttribute;
            bool same = string.Equals(attribute.AsString(), driveValue, StringComparison.OrdinalIgnoreCase);
            if (same && isDifferent != null)
            {
                isDifferent.ChangeFrom(sender, false, true);
            }
            else if (compareValue != null && isDifferent != null)
            {
                compareValue.ChangeFrom(sender, driveValue, true);
                isDifferent.ChangeFrom(sender, true, true);
            }
        }
    }
}
