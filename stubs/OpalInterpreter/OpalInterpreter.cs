// Stand-in for the drive's parameter engine (a native library): values, limits, units and decimals from data/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using ArchitectureLayer.Architecture;
using CommonDtmInterfaces;

namespace OpalInterpreter
{
    /// <summary>How the engine holds a parameter.</summary>
    public enum EnumType
    {
        Simple,
        Register,
        Mixed,
        Enumerate,
        MultiList,
        Command
    }

    public interface IOpalInterpreter : IDtmInterpreter
    {
        bool ConsistencyDisabled { get; }
        bool InitializePam(string pamFile, ushort ncv, ushort vcal, ushort spn, ushort sfe1, ushort sfe2, ushort sfe3, ushort sfe4,
            ushort deviceId, ushort c1ct, string productName, ushort productNcv, ushort productVcal, ushort productSpn,
            ushort o1ct, ushort o1cg, ushort o2ct, ushort o2cg, ushort o3ct, ushort o3cg, ushort o3sv, ushort ctvu,
            ushort size, ushort occt, ushort pwt, string vgp, ushort c6ct, ushort c1hv, string wrapperFile);
        new EnumType GetParameterType(string mnemo);
        long GetParameterCurrentValue(string mnemo);
        long GetParameterDefaultValue(string mnemo);
        long GetNumericalParameterMinValue(string mnemo);
        long GetNumericalParameterMaxValue(string mnemo);
        uint GetParameterNumberOfDecimal(string mnemo);
        string GetParameterDisplayedValue(string mnemo, long value);
        string GetParameterDisplayedCurrentValue(string mnemo);
        string GetParameterDisplayedDefaultValue(string mnemo);
        string GetParameterDisplayedMinValue(string mnemo);
        string GetParameterDisplayedMaxValue(string mnemo);
        string TransformRealValueToDisplayedValue(string mnemo, long value);
        List<string> GetParametersMnemo();
        List<string> GetParametersThatHaveBeenModified();
        List<string> GetParametersVisibilityThatHaveBeenModified();
        void SetMonitoredParameters(List<string> mnemos);
        bool EnableConsistency();
        bool DisableConsistency();
    }

    /// <summary>
    /// The engine: InitializePam reads the parameters from the engine file (&lt;Interpreter&gt;&lt;Parameter id type
    /// min max default decimals unit&gt; with &lt;Value code value/&gt; for enumerations). While consistency is on, a
    /// value outside its limits or possible values is refused (monitored status values are not checked).
    /// </summary>
    public class OpalInterpreter : IOpalInterpreter
    {
        private readonly IKernel kernel;
        private readonly Dictionary<string, ParameterDefinition> parameters = new Dictionary<string, ParameterDefinition>();
        private readonly List<string> modified = new List<string>();
        private readonly object sync = new object();
        private List<string> monitored = new List<string>();
        private List<string> monitoredSettings = new List<string>();

        public OpalInterpreter(IKernel kernel)
        {
            this.kernel = kernel;
        }

        public bool ConsistencyDisabled { get; private set; }

        public ICollection<string> ParameterMnemos
        {
            get { lock (sync) return parameters.Keys.ToList(); }
        }

        /// <summary>Reads the engine file; the identification of the drive does not change the parameters here.</summary>
        public bool InitializePam(string pamFile, ushort ncv, ushort vcal, ushort spn, ushort sfe1, ushort sfe2, ushort sfe3, ushort sfe4,
            ushort deviceId, ushort c1ct, string productName, ushort productNcv, ushort productVcal, ushort productSpn,
            ushort o1ct, ushort o1cg, ushort o2ct, ushort o2cg, ushort o3ct, ushort o3cg, ushort o3sv, ushort ctvu,
            ushort size, ushort occt, ushort pwt, string vgp, ushort c6ct, ushort c1hv, string wrapperFile)
        {
            var document = new XmlDocument();
            document.Load(kernel != null ? kernel.GetFullAbsoluteDataPath(pamFile) : pamFile);
            lock (sync)
            {
                parameters.Clear();
                foreach (XmlElement element in document.DocumentElement.SelectNodes("Parameter"))
                {
                    var definition = new ParameterDefinition(element);
                    parameters[definition.Mnemo] = definition;
                }
            }
            return true;
        }

        public EnumType GetParameterType(string mnemo)
        {
            ParameterDefinition definition = Find(mnemo);
            return definition != null ? definition.Type : EnumType.Command;
        }

        DtmParameter.EnumType IDtmInterpreter.GetParameterType(string mnemo)
        {
            switch (GetParameterType(mnemo))
            {
                case EnumType.Mixed: return DtmParameter.EnumType.MultiTyped;
                case EnumType.Enumerate:
                case EnumType.MultiList: return DtmParameter.EnumType.EnumTyped;
                case EnumType.Register: return DtmParameter.EnumType.BitsTyped;
                default: return DtmParameter.EnumType.NumericTyped;
            }
        }

        public DtmParameter GetParameterInfo(string mnemo)
        {
            ParameterDefinition definition = Find(mnemo);
            if (definition == null) return null;
            lock (sync)
            {
                return new DtmParameter
                {
                    Mnemo = definition.Mnemo,
                    CurrentValue = definition.Current,
                    MinimumValue = definition.Min,
                    MaximumValue = definition.Max,
                    DefaultValue = definition.Default
                };
            }
        }

        public long GetParameterCurrentValue(string mnemo)
        {
            lock (sync) return Known(mnemo).Current;
        }

        public long GetParameterDefaultValue(string mnemo)
        {
            return Known(mnemo).Default;
        }

        public long GetNumericalParameterMinValue(string mnemo)
        {
            return Known(mnemo).Min;
        }

        public long GetNumericalParameterMaxValue(string mnemo)
        {
            return Known(mnemo).Max;
        }

        public uint GetParameterNumberOfDecimal(string mnemo)
        {
            ParameterDefinition definition = Find(mnemo);
            return definition != null ? definition.Decimals : 0;
        }

        /// <summary>The unit's id, empty when the parameter has none.</summary>
        public string GetParameterUnitId(string mnemo)
        {
            ParameterDefinition definition = Find(mnemo);
            return definition != null ? definition.Unit : string.Empty;
        }

        /// <summary>Code → number of an enumerated or mixed parameter; null for the others.</summary>
        public Dictionary<string, int> GetParameterPossibleValues(string mnemo)
        {
            ParameterDefinition definition = Find(mnemo);
            return definition != null && definition.PossibleValues.Count > 0 ? new Dictionary<string, int>(definition.PossibleValues) : null;
        }

        /// <summary>Sets the value; false when it is refused by the consistency checks or does not change.</summary>
        public bool SetParameterCurrentValue(string mnemo, long value)
        {
            ParameterDefinition definition = Find(mnemo);
            if (definition == null) return false;
            lock (sync)
            {
                bool check = !ConsistencyDisabled && (!monitored.Contains(mnemo) || monitoredSettings.Contains(mnemo));
                if ((check && !definition.Accepts(value)) || definition.Current == value) return false;
                definition.Current = value;
                if (!modified.Contains(mnemo)) modified.Add(mnemo);
                return true;
            }
        }

        /// <summary>The parameters whose value changed since the last call.</summary>
        public List<string> GetParametersThatHaveBeenModified()
        {
            lock (sync)
            {
                List<string> result = modified.ToList();
                modified.Clear();
                return result;
            }
        }

        /// <summary>The engine file holds no visibility rules, so no parameter's visibility ever changes.</summary>
        public List<string> GetParametersVisibilityThatHaveBeenModified()
        {
            return new List<string>();
        }

        /// <summary>Every parameter takes its factory value again.</summary>
        public void ResetToFactorySettings()
        {
            lock (sync)
            {
                foreach (ParameterDefinition definition in parameters.Values)
                {
                    if (definition.Current != definition.Default && !modified.Contains(definition.Mnemo)) modified.Add(definition.Mnemo);
                    definition.Current = definition.Default;
                }
            }
        }

        public List<string> GetParametersMnemo()
        {
            lock (sync) return parameters.Keys.ToList();
        }

        public string GetParameterDisplayedValue(string mnemo, long value)
        {
            return TransformRealValueToDisplayedValue(mnemo, value);
        }

        public string GetParameterDisplayedCurrentValue(string mnemo)
        {
            return TransformRealValueToDisplayedValue(mnemo, GetParameterCurrentValue(mnemo));
        }

        public string GetParameterDisplayedDefaultValue(string mnemo)
        {
            return TransformRealValueToDisplayedValue(mnemo, GetParameterDefaultValue(mnemo));
        }

        /// <summary>An enumeration has no limits to show.</summary>
        public string GetParameterDisplayedMinValue(string mnemo)
        {
            ParameterDefinition definition = Known(mnemo);
            return definition.IsNumeric ? Format(definition, definition.Min) : string.Empty;
        }

        public string GetParameterDisplayedMaxValue(string mnemo)
        {
            ParameterDefinition definition = Known(mnemo);
            return definition.IsNumeric ? Format(definition, definition.Max) : string.Empty;
        }

        /// <summary>A number with the parameter's decimals (1234 with 2 decimals shows "12.34"), or the code it stands for.</summary>
        public string TransformRealValueToDisplayedValue(string mnemo, long value)
        {
            ParameterDefinition definition = Find(mnemo);
            if (definition == null) return value.ToString(CultureInfo.InvariantCulture);
            string code = definition.PossibleValues.Where(p => p.Value == value).Select(p => p.Key).FirstOrDefault();
            return code ?? Format(definition, value);
        }

        /// <summary>A code gives its number; a number is scaled by the parameter's decimals ("12.34" with 2 gives 1234).</summary>
        public long TransformDisplayedValueToRealValue(string mnemo, string displayedValue)
        {
            ParameterDefinition definition = Known(mnemo);
            string text = (displayedValue ?? string.Empty).Trim();
            int number;
            if (definition.PossibleValues.TryGetValue(text, out number)) return number;
            decimal parsed = decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (long)Math.Round(parsed * (decimal)Math.Pow(10, definition.Decimals), MidpointRounding.AwayFromZero);
        }

        public void SetMonitoredParameters(List<string> mnemos)
        {
            lock (sync) monitored = (mnemos ?? new List<string>()).ToList();
        }

        public void SetMonitoredSettingsParameters(List<string> mnemos)
        {
            lock (sync) monitoredSettings = (mnemos ?? new List<string>()).ToList();
        }

        public bool EnableConsistency()
        {
            ConsistencyDisabled = false;
            return true;
        }

        public bool DisableConsistency()
        {
            ConsistencyDisabled = true;
            return true;
        }

        private static string Format(ParameterDefinition definition, long value)
        {
            if (definition.Decimals == 0) return value.ToString(CultureInfo.InvariantCulture);
            decimal scaled = value / (decimal)Math.Pow(10, definition.Decimals);
            return scaled.ToString("F" + definition.Decimals, CultureInfo.InvariantCulture);
        }

        private ParameterDefinition Find(string mnemo)
        {
            ParameterDefinition definition;
            lock (sync) return mnemo != null && parameters.TryGetValue(mnemo, out definition) ? definition : null;
        }

        private ParameterDefinition Known(string mnemo)
        {
            return Find(mnemo) ?? throw new KeyNotFoundException("The engine has no parameter " + mnemo);
        }

        private class ParameterDefinition
        {
            public ParameterDefinition(XmlElement element)
            {
                Mnemo = element.GetAttribute("id");
                Type = (EnumType)Enum.Parse(typeof(EnumType), element.HasAttribute("type") ? element.GetAttribute("type") : "Simple");
                Min = Number(element, "min", long.MinValue);
                Max = Number(element, "max", long.MaxValue);
                Default = Number(element, "default", 0);
                Current = Default;
                Decimals = (uint)Number(element, "decimals", 0);
                Unit = element.GetAttribute("unit");
                PossibleValues = new Dictionary<string, int>();
                foreach (XmlElement value in element.SelectNodes("Value"))
                {
                    PossibleValues[value.GetAttribute("code")] = int.Parse(value.GetAttribute("value"), CultureInfo.InvariantCulture);
                }
            }

            public string Mnemo { get; private set; }
            public EnumType Type { get; private set; }
            public long Min { get; private set; }
            public long Max { get; private set; }
            public long Default { get; private set; }
            public long Current { get; set; }
            public uint Decimals { get; private set; }
            public string Unit { get; private set; }
            public Dictionary<string, int> PossibleValues { get; private set; }

            public bool IsNumeric
            {
                get { return Type == EnumType.Simple || Type == EnumType.Mixed || Type == EnumType.Register; }
            }

            /// <summary>A listed code's number, or for a number type a value within the limits.</summary>
            public bool Accepts(long value)
            {
                if (PossibleValues.ContainsValue((int)value)) return true;
                return IsNumeric && value >= Min && value <= Max;
            }

            private static long Number(XmlElement element, string name, long fallback)
            {
                return element.HasAttribute(name) ? long.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture) : fallback;
            }
        }
    }
}
