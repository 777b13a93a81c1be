// Stand-in for the operate panels' data: what each control of the operate panel shows.
using System.Collections.ObjectModel;

namespace Operate.Common
{
    /// <summary>The kind of control a setting is edited with.</summary>
    public enum ValueControlType
    {
        TextBox,
        ComboBox
    }
}

namespace Operate.Model
{
    using Operate.Common;

    /// <summary>A control of the operate panel: its id, the parameter code, label and shown value.</summary>
    public abstract partial class ParamControlInfo
    {
        public string Id { get; set; }
        public string Code { get; set; }
        public string LongLabel { get; set; }
        public string Value { get; set; }
    }

    /// <summary>A setting: edited in a text box or a combo box (with its items), enabled or not, modified flags.</summary>
    public partial class SettingParamControlInfo : ParamControlInfo
    {
        public ValueControlType ValueControlType { get; set; }
        public Collection<string> EnumItems { get; set; }
        public bool ValueControlEnabled { get; set; }
        public bool ModifiedFs { get; set; }
        public bool ModifiedCv { get; set; }
    }

    /// <summary>A monitored value with its factory value, limits and the unit chosen to show it.</summary>
    public partial class MonitoringParamControlInfo : ParamControlInfo
    {
        public string FactoryValue { get; set; }
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public string SelectedUnit { get; set; }
    }

    /// <summary>An I/O terminal: whether a function is assigned to it (Value names it), and its state.</summary>
    public partial class IOParamControlInfo : ParamControlInfo
    {
        public bool Assigned { get; set; }
        public string AssignedParamCode { get; set; }
        public bool Activated { get; set; }
    }

    /// <summary>A logic terminal.</summary>
    public partial class IOBitParamControlInfo : IOParamControlInfo
    {
    }

    /// <summary>An analog terminal with its measured value.</summary>
    public partial class IOAnalogParamControlInfo : IOParamControlInfo
    {
        public string AnalogValue { get; set; }
    }
}
