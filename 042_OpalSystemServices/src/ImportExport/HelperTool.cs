/*
 * Turns raw drive identification data into values in the device's topology parameters.
 * ParseCompatData and ByteToShort decode big-endian byte buffers into 16-bit words.
 * UpdateToplogyData writes each word to the matching Drive_Identification attribute, then derives
 * the family and the Ethernet/Sercos settings from chosen words. SetAttributeValue copies
 * ReferenceInfo fields into the same attribute group. Attribute paths are mostly built from the
 * Model and IdentificationPath prefixes, and every write goes through the device given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using OpalDtmKernelPanels.TopologyPanel;

namespace OpalSystemServices.ImportExport
{
    public class HelperTool
    {
        /// <summary>
        /// The device may be null. GetAttributeValue and both SetAttributeValue overloads then do
        /// nothing, while UpdateToplogyData, UpdateFamilyInfo and SetEtherNetValues dereference it
        /// without a check.
        /// </summary>
        public HelperTool(IDeviceBrick deviceBrick)
        {
            _systemDevice = deviceBrick;
        }

        /// <summary>
        /// Expects at least 12 bytes: it skips an 8-byte header, drops the last 4 bytes and reads
        /// the rest as big-endian words. The result always has 28 slots, but only the first 27 can
        /// be filled; unfilled slots stay 0. A buffer shorter than 12 bytes gives a negative array
        /// length and throws.
        /// </summary>
        public ushort[] ParseCompatData(byte[] compatData)
        {
            byte[] temp = new byte[compatData.Length - 12];

            // For example, a 66-byte buffer leaves 54 payload bytes, exactly 27 words.
            Array.Copy(compatData, 8, temp, 0, temp.Length);

            ushort[] retValue = new ushort[28];
            byte[] tmpArr = new byte[2];

            for (int index = 0; index < temp.Length / 2; index++)
            {
                // Stopping at 27 ignores extra payload words and matches the 27 entries of
                // CompatAttributes.
                if (index == 27)
                {
                    break;
                }
                else
                {
                    // Swapping the pair before BitConverter reads it big-endian on a little-endian
                    // machine: bytes 0x12, 0x34 become 0x1234.
                    tmpArr[0] = temp[index * 2 + 1];
                    tmpArr[1] = temp[index * 2];

                    retValue[index] = BitConverter.ToUInt16(tmpArr, 0);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Each pair of hex digits becomes one character code, so "4142" yields "AB". An odd-length
        /// input throws when Substring(0, 2) meets the last single digit, and non-hex digits make
        /// Convert.ToUInt32 throw.
        /// </summary>
        public string ConvertHexStringToString(string hexStr)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(String.Empty);

            while (hexStr.Length > 0)
            {
                sb.Append(Convert.ToChar(Convert.ToUInt32(hexStr.Substring(0, 2), 16)).ToString());
                hexStr = hexStr.Substring(2, hexStr.Length - 2);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Shows only the high byte, its two nibbles as major and minor digits, with the literal XX
        /// in place of the low byte: 0x1606 gives "V1.6IEXX".
        /// </summary>
        public string FormatFirmwareVersionToString(UInt16 productVersionCoupled)
        {
            byte ncv = GetMostSignificantByte(productVersionCoupled);
            byte vcal = GetLeastSignificantByte(productVersionCoupled);

            byte ncvmsb = (byte)((byte)(ncv >> 4) & 0x0F);
            byte ncvlsb = (byte)(ncv & 0x0F);

            return "V" + ncvmsb.ToString("X") + "." + ncvlsb.ToString("X") + "IEXX";
        }

        /// <summary>
        /// Adds the low byte's two nibbles after "IE": 0x1606 gives "V1.6IE06". Each nibble prints
        /// as one uppercase hex digit, so 0xAB05 gives "VA.BIE05".
        /// </summary>
        public string FormatVersionToString(UInt16 productVersionCoupled)
        {
            byte ncv = GetMostSignificantByte(productVersionCoupled);
            byte vcal = GetLeastSignificantByte(productVersionCoupled);

            byte ncvmsb = (byte)((byte)(ncv >> 4) & 0x0F);
            byte ncvlsb = (byte)(ncv & 0x0F);

            byte vcalmsb = (byte)((byte)(vcal >> 4) & 0x0F);
            byte vcallsb = (byte)(vcal & 0x0F);

            return "V" + ncvmsb.ToString("X") + "." + ncvlsb.ToString("X") + "IE" + vcalmsb.ToString("X") +
                   vcallsb.ToString("X");
        }

        /// <summary>
        /// 0x1234 gives 0x34.
        /// </summary>
        public byte GetLeastSignificantByte(UInt16 code)
        {
            return (byte)(code & (UInt16)0x00FF);
        }

        /// <summary>
        /// 0x1234 gives 0x12.
        /// </summary>
        public byte GetMostSignificantByte(UInt16 code)
        {
            return (byte)((byte)(code >> 8) & 0xFF);
        }

        /// <summary>
        /// Pairs bytes big-endian: {0x12, 0x34, 0x56, 0x78} gives {0x1234, 0x5678}. Returns null,
        /// not an empty array, for empty or odd-length input.
        /// </summary>
        public ushort[] ByteToShort(byte[] bytesArray)
        {
            ushort[] retVal = null;
            if ((bytesArray.Length != 0) && (bytesArray.Length % 2) == 0)
            {
                int tempSize = bytesArray.Length / 2;
                retVal = new UInt16[tempSize];
                for (int index = 0; index < tempSize; index++)
                {
                    retVal[index] = GetWord(bytesArray[index * 2], bytesArray[index * 2 + 1]);
                }
            }

            return retVal;
        }

        protected static ushort GetWord(byte firstByte, byte secondByte)
        {
            return (ushort)((ushort)firstByte << 8 | (ushort) secondByte);

        }

        /// <summary>
        /// The attribute path is Model + IdentificationPath + the given suffix. Returns an empty
        /// string when there is no device or no attribute, so a missing value looks like an empty
        /// one.
        /// </summary>
        internal string GetAttributeValue(string attributeId)
        {
            string newValue = string.Empty;

            if (_systemDevice != null)
            {
                IAttribute attribute =
                    _systemDevice.ParametersManager.GetAttribute(
                        Model + IdentificationPath + attributeId) as IAttribute;
                if (attribute != null)
                {
                    newValue = attribute.AsString();
                }
            }

            return newValue;
        }

        /// <summary>
        /// Only an IDictionary&lt;string, ReferenceInfo&gt; is acted on; any other value is
        /// ignored. Every entry writes the same attributes, so with several entries the last one
        /// enumerated wins.
        /// </summary>
        internal void SetAttributeValue(Object value, bool persistValue)
        {
            if (_systemDevice != null)
            {
                var reference = value as IDictionary<string, ReferenceInfo>;

                if (reference != null)
                {
                    foreach (ReferenceInfo referenceObj in reference.Values.ToList())
                    {
                        IAttribute device =
                            _systemDevice.ParametersManager.GetAttribute(
                                Model + IdentificationPath + "Reference");

                        if (device != null)
                        {
                            device.ChangeFrom(this, referenceObj.Reference, persistValue);
                        }

                        IAttribute attribute =
                            _systemDevice.ParametersManager.GetAttribute(
                                Model + IdentificationPath + "HardwareType");

                        if (attribute != null)
                        {
                            string hwType = string.Empty;
                            // For "Standard", the last letter of Reference decides: E gives
                            // Ethernet, S gives Sercos, anything else I/O. "Size6-8" gives the
                            // Ethernet type. Any other family, or an empty Reference, writes an
                            // empty string. These family names are the ones UpdateFamilyInfo
                            // writes.
                            if (referenceObj?.Family == "Standard")
                            {
                                if (!string.IsNullOrEmpty(referenceObj?.Reference))
                                {
                                    if (referenceObj.Reference.EndsWith("E"))
                                        hwType = "Size 1-3 : Ethernet";
                                    else if (referenceObj.Reference.EndsWith("S"))
                                        hwType = "Size 1-3 : Sercos";
                                    else
                                        hwType = "Size 1-3 : I/O";
                                }
                            }
                            else if (referenceObj?.Family == "Size6-8")
                            {
                                hwType = "Size 4 - 5 : Ethernet";
                            }

                            // Set Hardware type
                            attribute.ChangeFrom(this, hwType, persistValue);
                        }


                        // Set Having Power
                        IAttribute havingPower =
                            _systemDevice.ParametersManager.GetAttribute(
                                Model + IdentificationPath + "HP");
                        if (havingPower != null)
                        {
                            havingPower.ChangeFrom(this, referenceObj?.HP, persistValue);
                        }

                        // Set Nominal Power
                        IAttribute nominalPower =
                            _systemDevice.ParametersManager.GetAttribute(
                                Model + IdentificationPath +
                                "Nominal Power");
                        if (nominalPower != null)
                        {
                            // Power and HP are joined into one string: Power "0.75" and HP "1"
                            // give "0.75/1".
                            nominalPower.ChangeFromString(this, referenceObj?.Power + "/" + referenceObj?.HP,
                                persistValue);
                        }

                        // Set Nominal Current
                        IAttribute nominalCurrent =
                            _systemDevice.ParametersManager.GetAttribute(
                                Model + IdentificationPath +
                                "Nominal Current");
                        if (nominalCurrent != null)
                        {
                            nominalCurrent.ChangeFrom(this, referenceObj?.Current,
                                persistValue);
                        }

                        // Set Supply Voltage
                        IAttribute supplyVoltage =
                            _systemDevice.ParametersManager.GetAttribute(
                                Model + IdentificationPath +
                                "Supply Voltage");

                        if (supplyVoltage != null)
                        {
                            supplyVoltage.ChangeFromString(this, referenceObj?.ThreePhase + "/Three Phase",
                                persistValue);
                        }
                    }
                }
            }
        }

        internal void SetAttributeValue(string attributeId, object value, bool persistValue)
        {
            if (_systemDevice != null)
            {
                IAttribute attribute =
                    _systemDevice.ParametersManager.GetAttribute(
                        Model + IdentificationPath +
                        attributeId) as IAttribute;
                if (attribute != null)
                {
                    attribute.ChangeFrom(this, value, persistValue);
                }
            }
        }

        /// <summary>
        /// Requires a device and at least 27 values, in CompatAttributes order, as ParseCompatData
        /// produces. Each value is stored and persisted as a decimal string. The NCV, VCAL and PWT
        /// words then set the family, and word 10 sets the Ethernet values.
        /// </summary>
        internal void UpdateToplogyData(ushort[] identificationValues)
        {
            // These indices are the positions of CTVU, NCV, VCAL and PWT in CompatAttributes and
            // CompatibilityEnum.
            const int indexEtherNetType = 10;
            const int indexNCV = 11;
            const int indexVCAL = 12;
            const int indexProductType = 14;

            for (int index = 0; index < CompatAttributes.Length; index++)
            {
                IAttribute attribute =
                    _systemDevice.ParametersManager.GetAttribute(CompatAttributes[index]);

                if (attribute != null)
                {
                    attribute.ChangeFromString(this, identificationValues[index].ToString(), true);
                }
            }

            UpdateFamilyInfo(identificationValues[indexNCV], identificationValues[indexVCAL],
                identificationValues[indexProductType]);
            UpdateEtherNetType(identificationValues[indexEtherNetType]);
        }

        /// <summary>
        /// Returns the 16 bits least significant first, as '0'/'1' characters padded with '0': 6
        /// (binary 110) gives '0','1','1' followed by thirteen '0'.
        /// </summary>
        private char[] GetBits(ushort value)
        {
            int ipResult = (int)value;
            int bit = 0;

            bit = 16;
            char[] ret = new char[bit];

            char[] temp = System.Convert.ToString(ipResult, 2).ToCharArray();
            System.Array.Reverse(temp);


            for (int i = 0; i < bit; i++)
            {
                if (i < temp.Length)
                    ret[i] = temp[i];
                else
                    ret[i] = '0';
            }

            return ret;
        }

        /// <summary>
        /// If bit 0 is set, the type is None and both modes are NO. Otherwise bit 1 set gives
        /// Ethernet NO and Sercos YES, and bit 1 clear gives Ethernet YES and Sercos NO. For
        /// example, 2 gives Embeded/NO/YES.
        /// </summary>
        private void UpdateEtherNetType(ushort identificationValue)
        {
            char[] chars = GetBits(identificationValue);

            if (chars[0].ToString().Equals("0"))
            {
                if (chars[1].ToString().Equals("1"))
                {
                    SetEtherNetValues("Embeded", "NO", "YES");
                }
                else
                {
                    SetEtherNetValues("Embeded", "YES", "NO");
                }
            }
            else
            {
                SetEtherNetValues("None", "NO", "NO");
            }
        }

        /// <summary>
        /// The type attribute comes from ExtraDataParametersManager and the two flags from
        /// ParametersManager. Each value is persisted only if its attribute is found, and a missing
        /// one does not stop the others.
        /// </summary>
        private void SetEtherNetValues(string etherNetType, object etherNetMode, object sercosMode)
        {
            IAttribute etherAttribute = _systemDevice.ExtraDataParametersManager.GetElement(EthernetTypePath) as IAttribute;
            IAttribute ethernetAttribute =
                _systemDevice.ParametersManager.GetAttribute(
                    Model + "|CFG#Ethernet_Temp|PRM#Ethernet_Identification|ATB#Ethernet_EmbededSupported");
            IAttribute sercosAttribute =
                _systemDevice.ParametersManager.GetAttribute(
                    Model + "|CFG#Sercos_Temp|PRM#Sercos_Identification|ATB#Sercos_SercosSupported");

            // Setting Ether Net Type in DD File.
            if (etherAttribute != null)
            {
                etherAttribute.ChangeFromString(this, etherNetType, true);
            }

            if (ethernetAttribute != null)
            {
                // Setting Ether Net Mode in DD File.
                ethernetAttribute.ChangeFrom(this, etherNetMode, true);
            }

            if (sercosAttribute != null)
            {
                // Setting Sercos Mode in DD File.
                sercosAttribute.ChangeFrom(this, sercosMode, true);
            }
        }

        /// <summary>
        /// Family is "Standard" when pwtValue is 0x05, and becomes "Size6-8" if ncvValue is at
        /// least 0x16 and vcalValue at least 0x6. Any other pwtValue writes an empty string. For
        /// example, PWT 5, NCV 0x16, VCAL 0x5 stays "Standard". IsStandardMode is set to "NO" in
        /// every case.
        /// </summary>
        public void UpdateFamilyInfo(ushort ncvValue, ushort vcalValue, ushort pwtValue)
        {
            string familyPath = Model + IdentificationPath + "Family";
            string isStandard = Model + IdentificationPath + "IsStandardMode";
            string mceNamePath = "MDL#Topology|CFG#MCE_Temp|PRM#MCE_Identification|ATB#MCE_Name";
            string family = string.Empty;

            IAttribute mceNameAttribute =
                _systemDevice.ParametersManager.GetAttribute(mceNamePath);

            if (pwtValue == 0x05)
            {
                family = "Standard";

                if (ncvValue >= 0x16 && vcalValue >= 0x6)
                {
                    family = "Size6-8";
                }
            }

            IAttribute attribute = _systemDevice.ParametersManager.GetAttribute(familyPath);
            if (attribute != null)
            {
                attribute.ChangeFromString(this, family, true);
            }

            IAttribute attributeStandard = _systemDevice.ParametersManager.GetAttribute(isStandard);

            if (attributeStandard != null)
            {
                attributeStandard.ChangeFromString(this, "NO", true);
            }
        }

        /// <summary>
        /// The 23 names follow the first 23 CompatAttributes entries in order, so an ordinal is
        /// also an index into that array and into ParseCompatData's result: NCV is 11.
        /// </summary>
        public enum CompatibilityEnum
        {
            PN0,
            PN1,
            SPN,
            SFE1,
            SFE2,
            SFE3,
            SFE4,
            VGP,
            VFDC,
            C1CT,
            CTVU,
            NCV,
            VCAL,
            PWVU,
            PWT,
            O1CT,                     
            O1CG,
            O2CT,
            O2CG,
            CODA,
            CODB,
            CODC,
            OCCT
        }

        private RENLAVO.SysDev.Architecture.IDeviceBrick _systemDevice;

        private const string EthernetTypePath =
            @"MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";

        private const string Model = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp";

        /// <summary>
        /// Model + IdentificationPath + "NCV" forms the full path ending in
        /// "|PRM#Drive_Identification|ATB#Drive_NCV".
        /// </summary>
        private const string IdentificationPath = "|PRM#Drive_Identification|ATB#Drive_";

        /// <summary>
        /// Holds 27 paths in word order: entry i receives word i in UpdateToplogyData, so inserting
        /// or reordering entries shifts every mapping.
        /// </summary>
        private static readonly string[] CompatAttributes = new string[] 
        {
            Model + IdentificationPath + "PN0",
            Model + IdentificationPath + "PN1",
            Model + IdentificationPath + "SPN",
            Model + IdentificationPath + "SFE1",
            Model + IdentificationPath + "SFE2",
            Model + IdentificationPath + "SFE3",
            Model + IdentificationPath + "SFE4",
            Model + IdentificationPath + "VGP",
            Model + IdentificationPath + "VFDC",
            Model + IdentificationPath + "C1CT",
            Model + IdentificationPath + "CTVU",
            Model + IdentificationPath + "NCV",
            Model + IdentificationPath + "VCAL",
            Model + IdentificationPath + "PWVU",
            Model + IdentificationPath + "PWT",
            Model + IdentificationPath + "O1CT",
            Model + IdentificationPath + "O1CG",
            Model + IdentificationPath + "O2CT",
            Model + IdentificationPath + "O2CG",
            Model + IdentificationPath + "CODA",
            Model + IdentificationPath + "CODB",
            Model + IdentificationPath + "CODC",
            Model + IdentificationPath + "OCCT",
            Model + IdentificationPath + "CRC1",
            Model + IdentificationPath + "CRC2",
            Model + IdentificationPath + "O3CT",
            Model + IdentificationPath + "O3CG"
        };
    }
}
