// Stand-in for the parameters manager's value ranges, enumerated and mixed attributes, parameter persistence and group events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Attributes
{
    public partial interface IAttribute
    {
        AttributeRange Range { get; }
        bool ChangeFromDisplayedString(object sender, string displayed, bool notify = true);
    }

    public partial interface IExtendedAttribute
    {
        void UpdateRange(string range);
        void ApplyChanges();
    }

    public partial class Attribute
    {
        public AttributeRange Range { get; private set; }

        /// <summary>Sets the accepted values, e.g. "+[0;100]", "+{NO§YES}" or both; the check stays on or off as it was.</summary>
        public void UpdateRange(string range)
        {
            Range = new AttributeRange(range) { CheckRangeEnabled = Range == null || Range.CheckRangeEnabled };
        }

        /// <summary>The value is taken as the stored one: it no longer counts as modified.</summary>
        public void ApplyChanges()
        {
            Modified = false;
        }

        /// <summary>Adds a (code, label) pair; an enumeration also keeps the number the code stands for.</summary>
        public virtual void AddPossibleValue(string code, string label, string value)
        {
            PossibleValues[code] = string.IsNullOrEmpty(label) ? code : label;
        }

        /// <summary>An attribute of the same class and possible values, holding this one's value.</summary>
        public Attribute CloneAs(string id)
        {
            var clone = (Attribute)Activator.CreateInstance(GetType(), id, Parent);
            CopyPossibleValuesTo(clone);
            clone.ChangeFrom(null, AsObject(), false);
            clone.Modified = false;
            return clone;
        }

        /// <summary>Gives another attribute this one's codes, labels and the numbers they stand for.</summary>
        internal void CopyPossibleValuesTo(Attribute target)
        {
            foreach (KeyValuePair<string, string> possibleValue in PossibleValues)
            {
                target.AddPossibleValue(possibleValue.Key, possibleValue.Value, Format(CodeNumber(possibleValue.Key)));
            }
        }

        /// <summary>Converts a value to the attribute's type.</summary>
        protected virtual object Coerce(object newValue)
        {
            return Convert(newValue, ValueType);
        }

        /// <summary>The code that names a value, for enumerations; null otherwise.</summary>
        protected virtual string CodeOf(object value)
        {
            return null;
        }

        /// <summary>The number a code stands for, for enumerations; null otherwise.</summary>
        protected virtual object CodeNumber(string code)
        {
            return null;
        }

        /// <summary>While the range check is on, a value outside the range is refused.</summary>
        protected virtual bool InRange(object value)
        {
            return Range == null || !Range.CheckRangeEnabled || Range.Accepts(value, CodeOf(value), true);
        }
    }

    /// <summary>The values an attribute accepts: numeric intervals "[min;max]" and codes "{A§B}".</summary>
    public class AttributeRange
    {
        private readonly List<Tuple<double, double>> intervals = new List<Tuple<double, double>>();
        private readonly HashSet<string> codes = new HashSet<string>();

        public AttributeRange(string text)
        {
            Text = text ?? string.Empty;
            foreach (Match interval in Regex.Matches(Text, @"\[([^;\]]*);([^\]]*)\]"))
            {
                intervals.Add(Tuple.Create(double.Parse(interval.Groups[1].Value, CultureInfo.InvariantCulture), double.Parse(interval.Groups[2].Value, CultureInfo.InvariantCulture)));
            }
            foreach (Match list in Regex.Matches(Text, @"\{([^}]*)\}"))
            {
                codes.UnionWith(list.Groups[1].Value.Split(new[] { '§' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        public string Text { get; private set; }

        public bool CheckRangeEnabled { get; set; }

        /// <summary>A value is accepted when its code is listed or it is a number inside an interval (any number when
        /// numbers are not checked).</summary>
        public bool Accepts(object value, string code, bool checkNumbers)
        {
            if (intervals.Count == 0 && codes.Count == 0) return true;
            if (code != null && codes.Contains(code)) return true;
            double number;
            if (value == null || value is string || value is byte[] || !double.TryParse(Attribute.Format(value), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return false;
            }
            return intervals.Count > 0 && (!checkNumbers || intervals.Any(i => number >= i.Item1 && number <= i.Item2));
        }

        public override string ToString()
        {
            return Text;
        }
    }
}

namespace ParametersManager.Valorizations.Attributes.Enum
{
    /// <summary>An attribute whose value is one of a list of codes, each with a label.</summary>
    public partial interface IEnumerableAttribute : IExtendedAttribute
    {
        IDictionary<string, string> PossibleValues { get; }
        string GetDisplayedValueFromCode(string code);
        string GetCodeValueFromDisplayedValue(string displayedValue);
    }

    /// <summary>
    /// A number named by codes ("CNF1" stands for 2): AsObject gives the number, AsString the code, AsDisplayedValue
    /// the label; a code or a number sets it.
    /// </summary>
    public abstract class EnumAttribute : Attribute, IEnumerableAttribute
    {
        private readonly Dictionary<string, long> codeValues = new Dictionary<string, long>();

        protected EnumAttribute(string id, IElement parent, Type valueType)
            : base(id, parent, valueType)
        {
        }

        /// <summary>The number is given by value="…", else the code is the number itself.</summary>
        public override void AddPossibleValue(string code, string label, string value)
        {
            base.AddPossibleValue(code, label, value);
            long number;
            if (long.TryParse(string.IsNullOrEmpty(value) ? code : value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                codeValues[code] = number;
            }
        }

        public override string AsString()
        {
            return CodeOf(AsObject()) ?? base.AsString();
        }

        public string GetDisplayedValueFromCode(string code)
        {
            string label;
            return code != null && PossibleValues.TryGetValue(code, out label) ? label : null;
        }

        public string GetCodeValueFromDisplayedValue(string displayedValue)
        {
            return PossibleValues.FirstOrDefault(p => p.Value == displayedValue).Key;
        }

        protected override object Coerce(object newValue)
        {
            long number;
            string text = newValue as string;
            if (text != null && codeValues.TryGetValue(text.Trim(), out number))
            {
                newValue = number;
            }
            return base.Coerce(newValue);
        }

        protected override string CodeOf(object value)
        {
            long number;
            if (value == null || !long.TryParse(Format(value), NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) return null;
            return codeValues.FirstOrDefault(c => c.Value == number).Key;
        }

        protected override object CodeNumber(string code)
        {
            long number;
            return codeValues.TryGetValue(code, out number) ? (object)number : null;
        }

        /// <summary>An enumeration type of its own, listing this attribute's codes and labels.</summary>
        protected override IDataType GetDataType()
        {
            var dataType = (DataType)Activator.CreateInstance(typeof(ParametersManager.Descriptors.DataTypes.Enums.EnumType<>).MakeGenericType(ValueType));
            dataType.Codes = this;
            return dataType;
        }
    }

    public class Int16EnumAttribute : EnumAttribute
    {
        public Int16EnumAttribute(string id, IElement parent) : base(id, parent, typeof(short)) { }
    }

    public class UInt16EnumAttribute : EnumAttribute
    {
        public UInt16EnumAttribute(string id, IElement parent) : base(id, parent, typeof(ushort)) { }
    }

    public class UInt32EnumAttribute : EnumAttribute
    {
        public UInt32EnumAttribute(string id, IElement parent) : base(id, parent, typeof(uint)) { }
    }
}

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    using ParametersManager.Descriptors.DataTypes.Mixed;
    using ParametersManager.Valorizations.Attributes.Enum;

    /// <summary>A number that some codes name ("NO" for 0); any other number of the range is accepted too.</summary>
    public abstract class AbstractMixedAttribute : EnumAttribute
    {
        protected AbstractMixedAttribute(string id, IElement parent, Type valueType)
            : base(id, parent, valueType)
        {
            NumericAttributeCheckRangeChecked = true;
        }

        /// <summary>Whether the numeric part of the range is checked (the codes always are).</summary>
        public bool NumericAttributeCheckRangeChecked { get; set; }

        protected override bool InRange(object value)
        {
            return Range == null || !Range.CheckRangeEnabled || Range.Accepts(value, CodeOf(value), NumericAttributeCheckRangeChecked);
        }

        protected override IDataType GetDataType()
        {
            var dataType = (DataType)Activator.CreateInstance(typeof(MixedType<>).MakeGenericType(ValueType));
            dataType.Codes = this;
            return dataType;
        }
    }

    public class Int16MixedAttribute : AbstractMixedAttribute
    {
        public Int16MixedAttribute(string id, IElement parent) : base(id, parent, typeof(short)) { }
    }

    public class UInt16MixedAttribute : AbstractMixedAttribute
    {
        public UInt16MixedAttribute(string id, IElement parent) : base(id, parent, typeof(ushort)) { }
    }
}

namespace ParametersManager.Valorizations.Parameters
{
    using ParametersManager.Valorizations.Attributes;

    public partial interface IParameter
    {
        /// <summary>Whether the parameter's values are kept with the project (true unless set otherwise).</summary>
        bool Persisted { get; set; }
    }

    public partial class Parameter
    {
        private bool persisted = true;

        public bool Persisted
        {
            get { return persisted; }
            set { persisted = value; }
        }

        /// <summary>Called when an attribute joins the parameter; a parameter template adds what goes with it.</summary>
        protected virtual void OnAttributeAdded(Attribute attribute)
        {
        }

        /// <summary>An attribute of the parameter changed its value; the parameter hears it before the attribute's listeners.</summary>
        internal void NotifyAttributeChanged(object sender, Attribute attribute)
        {
            OnAttributeValueChanged(sender, attribute);
        }

        protected virtual void OnAttributeValueChanged(object sender, Attribute attribute)
        {
        }
    }
}

namespace ParametersManager.Valorizations.Groups
{
    public delegate void GroupParameterHandler(IGroup group, IParameter parameter);

    public delegate void GroupSubGroupHandler(IGroup group, IGroup subGroup);

    public delegate void GroupHandler(IGroup group);

    public partial interface IGroup
    {
        bool IsPersistent { get; set; }
        bool EndModification { get; set; }
        event GroupParameterHandler OnParameterAdded;
        event GroupParameterHandler OnParameterRemoved;
        event GroupSubGroupHandler OnSubGroupAdded;
        event GroupSubGroupHandler OnSubGroupRemoved;
        event GroupHandler OnGroupCleared;
        Dictionary<string, IParameter> GetParametersByLocalId();
        void RemoveSubGroup(string groupId);
    }

    public partial class Group
    {
        /// <summary>Whether the group's content is kept with the project.</summary>
        public bool IsPersistent { get; set; }

        /// <summary>Set once the group's content is complete (no more user additions).</summary>
        public bool EndModification { get; set; }

        public event GroupParameterHandler OnParameterAdded;
        public event GroupParameterHandler OnParameterRemoved;
        public event GroupSubGroupHandler OnSubGroupAdded;
        public event GroupSubGroupHandler OnSubGroupRemoved;
        public event GroupHandler OnGroupCleared;

        /// <summary>The group's parameters by their id.</summary>
        public Dictionary<string, IParameter> GetParametersByLocalId()
        {
            var byId = new Dictionary<string, IParameter>();
            foreach (IParameter parameter in GetParameters())
            {
                if (!byId.ContainsKey(parameter.Id)) byId.Add(parameter.Id, parameter);
            }
            return byId;
        }

        public void RemoveSubGroup(string groupId)
        {
            IGroup subGroup = GetSubgroup(groupId);
            if (subGroup != null) RemoveSubGroup(subGroup);
        }

        private void Raise(IParameter added, IParameter removed, IGroup addedGroup, IGroup removedGroup, bool cleared)
        {
            if (added != null) OnParameterAdded?.Invoke(this, added);
            if (removed != null) OnParameterRemoved?.Invoke(this, removed);
            if (addedGroup != null) OnSubGroupAdded?.Invoke(this, addedGroup);
            if (removedGroup != null) OnSubGroupRemoved?.Invoke(this, removedGroup);
            if (cleared) OnGroupCleared?.Invoke(this);
        }
    }
}
