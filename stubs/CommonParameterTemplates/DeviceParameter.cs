// Stand-in for the common parameter templates: the device parameter and its displayed texts, configuration copies and flags.
using System;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Valorizations.Parameters
{
    /// <summary>A parameter whose values the parameters manager shows and converts itself.</summary>
    public partial interface ICustomParameter : IParameter
    {
    }
}

namespace CommonParameterTemplates
{
    /// <summary>Names the attribute of a parameter that changed.</summary>
    public class AttributeChangedEventArgs : EventArgs
    {
        public AttributeChangedEventArgs(string attributeName)
        {
            AttributeName = attributeName;
        }

        public string AttributeName { get; private set; }
    }

    /// <summary>
    /// A drive parameter: beside its Value it keeps a copy per customer configuration (CusConf0Value…CusConf3Value)
    /// and per OEM configuration (OemConf0Value…OemConf3Value), made with the Value's type when the Value joins, and
    /// the class of settings it belongs to (ParamType).
    /// </summary>
    public class BaseDeviceParameter : CustomParameter
    {
        private static readonly string[] ConfigurationCopies =
        {
            "CusConf0Value", "CusConf1Value", "CusConf2Value", "CusConf3Value",
            "OemConf0Value", "OemConf1Value", "OemConf2Value", "OemConf3Value"
        };

        public BaseDeviceParameter(string id, IElement parent)
            : base(id, parent)
        {
        }

        public string CusConf0Value
        {
            get { return GetAttributeValue("CusConf0Value"); }
        }

        /// <summary>Motor, User, Common or NotClassified.</summary>
        public string ParamType
        {
            get { return GetAttributeValue("ParamType") ?? "NotClassified"; }
        }

        protected override void OnAttributeAdded(Attribute attribute)
        {
            base.OnAttributeAdded(attribute);
            if (attribute.Id != "Value") return;
            foreach (string copy in ConfigurationCopies)
            {
                if (GetAttribute(copy) == null) AddAttribute(attribute.CloneAs(copy));
            }
            if (GetAttribute("ParamType") == null) SetText("ParamType", "NotClassified");
        }

        /// <summary>Sets a text attribute of the template, adding it when the model did not give it.</summary>
        protected void SetText(string attributeId, string text)
        {
            if (GetAttribute(attributeId) == null) AddAttribute(new StringAttribute(attributeId, this));
            GetAttribute(attributeId).ChangeFrom(this, text ?? string.Empty);
        }
    }

    /// <summary>
    /// A device parameter: the texts shown for it (value, limits, factory values, unit, labels) are attributes of
    /// their own, its Value carries the ReadOnly and Modified flags as properties, and any attribute change is told
    /// through AttributeChanged.
    /// </summary>
    public partial class DeviceParameter : BaseDeviceParameter
    {
        private static readonly string[] ValueFlags = { "ReadOnly", "ModifiedFS", "ModifiedCV", "ModifiedEx" };

        public DeviceParameter(string id, IElement parent)
            : base(id, parent)
        {
        }

        public string DisplayedValue
        {
            get { return GetAttributeValue("DisplayedValue"); }
            set { SetText("DisplayedValue", value); }
        }

        public string DisplayedMinValue
        {
            get { return GetAttributeValue("DisplayedMinValue"); }
            set { SetText("DisplayedMinValue", value); }
        }

        public string DisplayedMaxValue
        {
            get { return GetAttributeValue("DisplayedMaxValue"); }
            set { SetText("DisplayedMaxValue", value); }
        }

        public string DisplayedFactoryValue
        {
            get { return GetAttributeValue("DisplayedFactoryValue"); }
            set { SetText("DisplayedFactoryValue", value); }
        }

        public string DisplayedUserFactoryValue
        {
            get { return GetAttributeValue("DisplayedUserFactoryValue"); }
            set { SetText("DisplayedUserFactoryValue", value); }
        }

        public string UnitLabel
        {
            get { return GetAttributeValue("UnitLabel"); }
            set { SetText("UnitLabel", value); }
        }

        public string ShortLabel
        {
            get { return GetAttributeValue("ShortLabel"); }
            set { SetText("ShortLabel", value); }
        }

        public string LongLabel
        {
            get { return GetAttributeValue("LongLabel"); }
            set { SetText("LongLabel", value); }
        }

        /// <summary>The drive's name of the parameter; it differs from the id for a parameter linked to another.</summary>
        public string Mnemo
        {
            get { return GetAttributeValue("Mnemo") ?? Id; }
            set { SetText("Mnemo", value); }
        }

        public string OemConf0Value
        {
            get { return GetAttributeValue("OemConf0Value"); }
        }

        /// <summary>Whether the parameter may change only while the motor is stopped.</summary>
        public bool GatingOffStatus
        {
            get { return GetAttribute("GatingOffStatus")?.AsBoolean() ?? false; }
            set { SetText("GatingOffStatus", value ? bool.TrueString : bool.FalseString); }
        }

        /// <summary>The ReadOnly property of the Value.</summary>
        public bool ReadOnly
        {
            get { return GetAttribute("Value")?.GetProperty("ReadOnly")?.AsBoolean() ?? false; }
            set { GetAttribute("Value")?.SetProperty("ReadOnly", value ? "true" : "false"); }
        }

        /// <summary>A parameter linked to another one names it in its Mnemo.</summary>
        public bool HasLinkedAttributes()
        {
            string mnemo = GetAttributeValue("Mnemo");
            return !string.IsNullOrEmpty(mnemo) && mnemo != Id;
        }

        protected override void OnAttributeAdded(Attribute attribute)
        {
            base.OnAttributeAdded(attribute);
            if (attribute.Id == "Value")
            {
                foreach (string flag in ValueFlags)
                {
                    if (attribute.GetProperty(flag) == null) attribute.SetProperty(flag, "false");
                }
            }
        }
    }
}
