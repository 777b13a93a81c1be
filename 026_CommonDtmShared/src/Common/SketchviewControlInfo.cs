/*
 * Serializable description of one sketch view parameter: its ids and label, the control kind, the
 * current value with its bounds, and a set of state flags.
 */
namespace CommonDtmShared.Common
{
    using System;
    using System.Collections.ObjectModel;

    [Serializable]
    public class SketchviewControlInfo
    {
        public string Id { get; set; }

        public string ParameterCode { get; set; }

        public string LongLabel { get; set; }

        public ValueControlType ValueControlType { get; set; }

        public Collection<string> EnumItems { get; set; }

        public bool ValueControlEnabled { get; set; }

        /// <summary>
        /// Value, MinValue and MaxValue are untyped objects, so readers must cast them to whatever
        /// the chosen ValueControlType holds.
        /// </summary>
        public object Value { get; set; }

        public object MinValue { get; set; }

        public object MaxValue { get; set; }

        public bool ModifiedFs { get; set; }

        public bool ModifiedCv { get; set; }

        public bool IsDirectMode { get; set; }

        public bool SafetyValidated { get; set; }

        public bool SafetyValidating { get; set; }

        public object IPAddressInfo { get; set; }

        /// <summary>
        /// Nullable, so an unset value is distinct from both true and false.
        /// </summary>
        public bool? ValueControlVisible { get; set; }
    }
}
