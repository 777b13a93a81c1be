/*
 * Serializable record that pairs one Com device name and address with two Dtm name and address
 * pairs, all as plain settable strings.
 */
namespace CommonDtmShared.Common
{
    using System;

    [Serializable]
    public class AddressMismatchInfo
    {
        public string ComDeviceName { get; set; }

        public string ComAddress { get; set; }

        public string DtmDeviceName { get; set; }

        public string DtmAddress { get; set; }

        public string DtmDeviceName2 { get; set; }

        public string DtmAddress2 { get; set; }
    }
}
