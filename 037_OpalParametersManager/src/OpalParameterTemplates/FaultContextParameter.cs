/*
 * Exposes ten display strings of a device parameter as string properties. Each one passes straight
 * through to the base class's attribute storage. A getter reads the attribute named like the
 * property through GetAttributeValue, and a setter writes it through SetText under that same name.
 * The class keeps no fields of its own.
 */
using CommonParameterTemplates;
using ParametersManager.Valorizations;

namespace OpalParameterTemplates
{
    /// <summary>
    /// A parameter of the fault context: beside its value it shows the value sampled every 2 ms up to 20 ms before
    /// the fault, each an attribute of its own (DisplayedVaue2ms … DisplayedVaue20ms).
    /// </summary>
    public class FaultContextParameter : DeviceParameter
    {
        /// <summary>
        /// Passes id and parent to DeviceParameter unchanged and sets none of the sample values.
        /// </summary>
        public FaultContextParameter(string id, IElement parent)
            : base(id, parent)
        {
        }

        /// <summary>
        /// The key string must stay identical in the getter and the setter, spelling included; a
        /// key changed in one accessor only would make the setter write an attribute the getter
        /// never reads.
        /// </summary>
        public string DisplayedVaue2ms
        {
            get { return GetAttributeValue("DisplayedVaue2ms"); }
            set { SetText("DisplayedVaue2ms", value); }
        }

        public string DisplayedVaue4ms
        {
            get { return GetAttributeValue("DisplayedVaue4ms"); }
            set { SetText("DisplayedVaue4ms", value); }
        }

        public string DisplayedVaue6ms
        {
            get { return GetAttributeValue("DisplayedVaue6ms"); }
            set { SetText("DisplayedVaue6ms", value); }
        }

        public string DisplayedVaue8ms
        {
            get { return GetAttributeValue("DisplayedVaue8ms"); }
            set { SetText("DisplayedVaue8ms", value); }
        }

        public string DisplayedVaue10ms
        {
            get { return GetAttributeValue("DisplayedVaue10ms"); }
            set { SetText("DisplayedVaue10ms", value); }
        }

        public string DisplayedVaue12ms
        {
            get { return GetAttributeValue("DisplayedVaue12ms"); }
            set { SetText("DisplayedVaue12ms", value); }
        }

        public string DisplayedVaue14ms
        {
            get { return GetAttributeValue("DisplayedVaue14ms"); }
            set { SetText("DisplayedVaue14ms", value); }
        }

        public string DisplayedVaue16ms
        {
            get { return GetAttributeValue("DisplayedVaue16ms"); }
            set { SetText("DisplayedVaue16ms", value); }
        }

        public string DisplayedVaue18ms
        {
            get { return GetAttributeValue("DisplayedVaue18ms"); }
            set { SetText("DisplayedVaue18ms", value); }
        }

        /// <summary>
        /// The keys step by 2 ms from 2 to 20, ten in all; this property is the last.
        /// </summary>
        public string DisplayedVaue20ms
        {
            get { return GetAttributeValue("DisplayedVaue20ms"); }
            set { SetText("DisplayedVaue20ms", value); }
        }
    }
}
