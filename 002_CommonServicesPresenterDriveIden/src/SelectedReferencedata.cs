/*
 * Holds the values chosen for one selected drive reference, from family and version through
 * ratings, option boards and serial number. It has no logic, so each value is set independently
 * and stays null until assigned.
 */
using System;

namespace CommonServicesPresenter.DriveIdentificationChange
{
    /// <summary>
    /// The attribute lets serializers that require it process instances, and every member is a
    /// plain string.
    /// </summary>
    [Serializable]
    public class SelectedReferenceData
    {
        public string Family { get; set; }
        public string Reference { get; set; }
        public string Version { get; set; }
        public string IP { get; set; }
        public string Power { get; set; }
        public string NCV { get; set; }
        public string VCAL { get; set; }
        public string WCAL { get; set; }
        public string PWRC { get; set; }
        public string PWRCV { get; set; }
        public string BAFC { get; set; }
        public string PWIC { get; set; }
        public string PWVU { get; set; }
        public string VOPT { get; set; }
        /// <summary>
        /// Voltage and Current are stored as text, so any units or number parsing are left to the
        /// code that reads them.
        /// </summary>
        public string Voltage { get; set; }
        public string Current { get; set; }
        public string CountryStnadard { get; set; }
        public string DeviceName { get; set; }
        public string OptionBoard1 { get; set; }
        public string OptionBoard2 { get; set; }
        public string HardwareType { get; set; }
        public string Series { get; set; }
        public string SerialNo { get; set; }
        public string SFE1 { get; set; }
    }
}
