// Stand-in for the frame's device configuration state parameter template: the drive's configuration counters,
// states and signatures, kept as the attributes of one parameter of the model.
using System;
using System.Linq;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace CommonParameterTemplates
{
    /// <summary>
    /// Created by the model loader from &lt;Parameter class="CommonParameterTemplates.DeviceConfigStateParameters"&gt;.
    /// Each property reads and writes the attribute of the same name; DefaultValue is the counters' value while
    /// the project was never synchronised with a drive.
    /// </summary>
    public partial class DeviceConfigStateParameters : Parameter
    {
        private static readonly string[] Counters = { "ConfigResetCounter", "ConfigLoadedCounter", "ConfigSavedCounter" };

        public DeviceConfigStateParameters(string id, IElement parent)
            : base(id, parent)
        {
        }

        public ushort DefaultValue
        {
            get { return Get<ushort>("DefaultValue"); }
        }

        public ushort ConfigResetCounter
        {
            get { return Get<ushort>("ConfigResetCounter"); }
            set { Set("ConfigResetCounter", value); }
        }

        public ushort ConfigLoadedCounter
        {
            get { return Get<ushort>("ConfigLoadedCounter"); }
            set { Set("ConfigLoadedCounter", value); }
        }

        public ushort ConfigSavedCounter
        {
            get { return Get<ushort>("ConfigSavedCounter"); }
            set { Set("ConfigSavedCounter", value); }
        }

        public byte MultiConfState
        {
            get { return Get<byte>("MultiConfState"); }
            set { Set("MultiConfState", value); }
        }

        public byte OEMConfState
        {
            get { return Get<byte>("OEMConfState"); }
            set { Set("OEMConfState", value); }
        }

        public byte ActiveConfNb
        {
            get { return Get<byte>("ActiveConfNb"); }
            set { Set("ActiveConfNb", value); }
        }

        public bool Conf1Stored
        {
            get { return Get<bool>("Conf1Stored"); }
            set { Set("Conf1Stored", value); }
        }

        public bool Conf2Stored
        {
            get { return Get<bool>("Conf2Stored"); }
            set { Set("Conf2Stored", value); }
        }

        public bool Conf3Stored
        {
            get { return Get<bool>("Conf3Stored"); }
            set { Set("Conf3Stored", value); }
        }

        public string ConfigSignature
        {
            get { return Get<string>("ConfigSignature"); }
        }

        public string DynamicSignature
        {
            get { return Get<string>("DynamicSignature"); }
        }

        public string EmbeddedEthSignature
        {
            get { return Get<string>("EmbeddedEthSignature"); }
        }

        public string OptionEthSignature
        {
            get { return Get<string>("OptionEthSignature"); }
        }

        /// <summary>True while the three counters still hold DefaultValue.</summary>
        public bool AreCountersAtDefaultValue()
        {
            ushort defaultValue = DefaultValue;
            return Counters.All(counter => Get<ushort>(counter) == defaultValue);
        }

        /// <summary>The three counters go back to DefaultValue.</summary>
        public void ResetCountersToDefaultValue()
        {
            foreach (string counter in Counters)
            {
                Set(counter, DefaultValue);
            }
        }

        /// <summary>The counters go back to DefaultValue; states, stored flags and signatures are cleared.</summary>
        public void ResetToDefaultValue()
        {
            foreach (Attribute attribute in GetAttributes().OfType<Attribute>().Where(a => a.Id != "DefaultValue" && !Counters.Contains(a.Id)))
            {
                attribute.ChangeFrom(this, null);
            }
            ResetCountersToDefaultValue();
        }

        private T Get<T>(string attributeId)
        {
            return (T)Attribute.Convert(GetAttribute(attributeId)?.AsObject(), typeof(T));
        }

        private void Set(string attributeId, object value)
        {
            GetAttribute(attributeId)?.ChangeFrom(this, value);
        }
    }
}
