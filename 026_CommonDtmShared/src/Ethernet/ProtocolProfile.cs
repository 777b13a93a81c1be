namespace CommonDtmShared.Ethernet
{
    using System;

    /// <summary>
    /// Embedded Ethernet RAM parameters.
    /// </summary>
    public class EmbeddedEthernetParameters
    {
        /// <summary>
        /// Device name parameter code.
        /// </summary>
        public const string DEVICE_NAME_ID = "PAN";

        /// <summary>
        /// IP mode parameter code.
        /// </summary>
        public const string IPMode = "IM00";

        /// <summary>
        /// Rate setting 1 parameter code.
        /// </summary>
        public const string RateSetting = "RDS1";

        /// <summary>
        /// Rate setting 2 parameter code.
        /// </summary>
        public const string RateSetting2 = "RDS2";

        /// <summary>
        /// Storm protection parameter code.
        /// </summary>
        public const string StormProtection = "StormProtection";

        /// <summary>
        /// Enable Web Server parameter code.
        /// </summary>
        public const string EnableWeb = "EWEE";

        /// <summary>
        /// Swap to Little Endian parameter code.
        /// </summary>
        public const string SwapToLittleEndian = "TWOE";

        /// <summary>
        /// Time out parameter code.
        /// </summary>
        public const string TimeOut = "TTOB";

        /// <summary>
        /// IP Address parameter identifier.
        /// </summary>
        public const string IPAddressIdentifier = "IC";

        /// <summary>
        /// IP Address 1st byte parameter code.
        /// </summary>
        public const string IPAddressA = "IC01";

        /// <summary>
        /// IP Address 2nd byte parameter code.
        /// </summary>
        public const string IPAddressB = "IC02";

        /// <summary>
        /// IP Address 3rd byte parameter code.
        /// </summary>
        public const string IPAddressC = "IC03";

        /// <summary>
        /// IP Address 4th byte parameter code.
        /// </summary>
        public const string IPAddressD = "IC04";

        /// <summary>
        /// Subnet Mask parameter identifier.
        /// </summary>
        public const string IPMaskIdentifier = "IM";

        /// <summary>
        /// Subnet Mask 1st byte parameter code.
        /// </summary>
        public const string IPMaskA = "IM01";

        /// <summary>
        /// Subnet Mask 2nd byte parameter code.
        /// </summary>
        public const string IPMaskB = "IM02";

        /// <summary>
        /// Subnet Mask 3rd byte parameter code.
        /// </summary>
        public const string IPMaskC = "IM03";

        /// <summary>
        /// Subnet Mask 4th byte parameter code.
        /// </summary>
        public const string IPMaskD = "IM04";

        /// <summary>
        /// Gateway parameter identifier.
        /// </summary>
        public const string IPGatewayIdentifier = "IG";

        /// <summary>
        /// Gateway 1st byte parameter code.
        /// </summary>
        public const string IPGatewayA = "IG01";

        /// <summary>
        /// Gateway 2nd byte parameter code.
        /// </summary>
        public const string IPGatewayB = "IG02";

        /// <summary>
        /// Gateway 3rd byte parameter code.
        /// </summary>
        public const string IPGatewayC = "IG03";

        /// <summary>
        /// Gateway 4th byte parameter code.
        /// </summary>
        public const string IPGatewayD = "IG04";
    }

    /// <summary>
    /// Option Board Ethernet RAM parameters.
    /// </summary>
    public class OptionBoardEthernetParameters
    {
        /// <summary>
        /// Device name parameter code.
        /// </summary>
        public const string DEVICE_NAME_ID = "PAN";

        /// <summary>
        /// IP mode parameter code.
        /// </summary>
        public const string IPMode = "IM10";

        /// <summary>
        /// Rate setting 1 parameter code.
        /// </summary>
        public const string RateSetting = "RDS1";

        /// <summary>
        /// Rate setting 2 parameter code.
        /// </summary>
        public const string RateSetting2 = "RDS2";

        /// <summary>
        /// Storm protection parameter code.
        /// </summary>
        public const string StormProtection = "StormProtection";

        /// <summary>
        /// Enable Web Server parameter code.
        /// </summary>
        public const string EnableWeb = "EWE";

        /// <summary>
        /// Swap to Little Endian parameter code.
        /// </summary>
        public const string SwapToLittleEndian = "TWOC";

        /// <summary>
        /// Time out parameter code.
        /// </summary>
        public const string TimeOut = "TOUT";

        /// <summary>
        /// IP Address parameter identifier.
        /// </summary>
        public const string IPAddressIdentifier = "IC1";

        /// <summary>
        /// IP Address 1st byte parameter code.
        /// </summary>
        public const string IPAddressA = "IC11";

        /// <summary>
        /// IP Address 2nd byte parameter code.
        /// </summary>
        public const string IPAddressB = "IC12";

        /// <summary>
        /// IP Address 3rd byte parameter code.
        /// </summary>
        public const string IPAddressC = "IC13";

        /// <summary>
        /// IP Address 4th byte parameter code.
        /// </summary>
        public const string IPAddressD = "IC14";

        /// <summary>
        /// Subnet Mask parameter identifier.
        /// </summary>
        public const string IPMaskIdentifier = "IM1";

        /// <summary>
        /// Subnet Mask 1st byte parameter code.
        /// </summary>
        public const string IPMaskA = "IM11";

        /// <summary>
        /// Subnet Mask 2nd byte parameter code.
        /// </summary>
        public const string IPMaskB = "IM12";

        /// <summary>
        /// Subnet Mask 3rd byte parameter code.
        /// </summary>
        public const string IPMaskC = "IM13";

        /// <summary>
        /// Subnet Mask 4th byte parameter code.
        /// </summary>
        public const string IPMaskD = "IM14";

        /// <summary>
        /// Gateway parameter identifier.
        /// </summary>
        public const string IPGatewayIdentifier = "IG1";

        /// <summary>
        /// Gateway 1st byte parameter code.
        /// </summary>
        public const string IPGatewayA = "IG11";

        /// <summary>
        /// Gateway 2nd byte parameter code.
        /// </summary>
        public const string IPGatewayB = "IG12";

        /// <summary>
        /// Gateway 3rd byte parameter code.
        /// </summary>
        public const string IPGatewayC = "IG13";

        /// <summary>
        /// Gateway 4th byte parameter code.
        /// </summary>
        public const string IPGatewayD = "IG14";
    }

    /// <summary>
    /// Network identity of a device as shown in the editor. Equality and hashing are value-based,
    /// so two instances with the same fields count as equal in dictionaries and comparisons.
    /// </summary>
    [Serializable]
    public class EthernetInfo
    {
        /// <summary>
        /// Compares device name, IP mode, address, mask and gateway. The device name check appears
        /// twice, which changes nothing. IPModeLabel takes no part, so two objects that differ only
        /// in label are equal.
        /// </summary>
        protected bool Equals(EthernetInfo other)
        {
            return string.Equals(DeviceName, other.DeviceName) && IPMode == other.IPMode && string.Equals(IPAddess, other.IPAddess) && string.Equals(SubnetMask, other.SubnetMask) && string.Equals(Gateway, other.Gateway) && string.Equals(DeviceName, other.DeviceName);
        }

        /// <summary>
        /// Combines the same fields that Equals compares, so equal objects give equal hashes. A
        /// null string adds 0, and multiplying by 397 between fields makes order matter, so swapped
        /// address and gateway hash differently.
        /// </summary>
        public override int GetHashCode()
        {
            return (((IPMode.GetHashCode() * 397 ^ (IPAddess != null ? IPAddess.GetHashCode() : 0)) * 397 ^ (SubnetMask != null ? SubnetMask.GetHashCode() : 0)) * 397 ^ (Gateway != null ? Gateway.GetHashCode() : 0)) * 397 ^ (DeviceName != null ? DeviceName.GetHashCode() : 0);
        }

        /// <summary>
        /// Exact type match is required, so a derived instance never equals a base one even with
        /// the same fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((EthernetInfo)obj);
        }

        /// <summary>
        /// Compared in Equals and hashed, so it decides identity together with the address fields.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Numeric mode that takes part in equality. The display label is kept separately.
        /// </summary>
        public int IPMode { get; set; }
        /// <summary>
        /// Get or set IP Mode label information.
        /// </summary>
        public string IPModeLabel { get; set; }

        public string IPAddess { get; set; }

        public string SubnetMask { get; set; }

        public string Gateway { get; set; }
    }
}
