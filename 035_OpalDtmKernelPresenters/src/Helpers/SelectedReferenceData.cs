/*
 * Plain serializable carrier for one drive selection: family, reference, firmware version, IP,
 * power, voltage, current, device name, three option board names and hardware type, all as
 * strings. The topology presenter fills it from the model for the HMI and reads it back when
 * writing a selection. Properties left unset stay null.
 */
using System;

namespace OpalDtmKernelPresenters.Helpers
{
    /// <summary>
    /// Lets serializers that honor SerializableAttribute persist or transfer instances; every
    /// member is an auto-property string with no validation.
    /// </summary>
    [Serializable]
    public class SelectedReferenceData 
    {
        public string Family
        {
            get;
            set;
        }
        public string Reference
        {
            get;
            set;
        }
        public string Version
        {
            get;
            set;
        }
        public string IP
        {
            get;
            set;
        }
        public string Power
        {
            get;
            set;
        }
        public string Voltage
        {
            get;
            set;
        }
        public string Current
        {
            get;
            set;
        }
        public string DeviceName
        {
            get;
            set;
        }
        public string OptionBoard1
        {
            get;
            set;
        }
        public string OptionBoard2
        {
            get;
            set;
        }
        public string OptionBoard3
        {
            get;
            set;
        }
        public string HardwareType
        {
            get;
            set;
        }
    }
}
