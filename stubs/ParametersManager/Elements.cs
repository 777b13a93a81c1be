// Stand-in for the frame's parameters manager: attributes, parameters, configurations, groups and models.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations
{
    /// <summary>Any element of a model: it has an id and a parent.</summary>
    public partial interface IElement
    {
        string Id { get; }
        IElement Parent { get; }
    }

    /// <summary>Common part of the elements: id, parent, and the element path that leads to it.</summary>
    public abstract partial class Element : IElement
    {
        protected Element(string id, IElement parent)
        {
            Id = id;
            Parent = parent;
        }

        public string Id { get; private set; }
        public string Name { get { return Id; } }
        public IElement Parent { get; internal set; }

        protected abstract string PathPrefix { get; }

        /// <summary>The path of this element inside its parameters manager, e.g. "MDL#Environment|CFG#States".</summary>
        public string Path
        {
            get
            {
                string own = PathPrefix + Id;
                Element parent = Parent as Element;
                return parent == null ? own : parent.Path + "|" + own;
            }
        }

        public override string ToString()
        {
            return Path;
        }
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    using ParametersManager.Valorizations;

    public delegate void IAttributeValueChangedHandler(object sender, IAttribute attribute);

    public partial interface IAttribute : IElement
    {
        string Name { get; }
        ParametersManager.Descriptors.DataTypes.IDataType DataType { get; }
        bool Modified { get; set; }
        event IAttributeValueChangedHandler ValueChanged;
        string AsString();
        bool AsBoolean();
        object AsObject();
        byte[] AsBytes();
        string AsDisplayedValue();
        bool ChangeFrom(object sender, object value, bool notify = true);
        bool ChangeFromString(object sender, string value, bool notify = true);
    }

    public partial interface IExtendedAttribute : IAttribute
    {
        IExtendedAttribute GetProperty(string propertyId);
        void SetProperty(string propertyId, string value);
    }

    /// <summary>
    /// A typed value with properties (PPT#…). Setting a value converts it to the attribute's type and raises
    /// ValueChanged when it changes.
    /// </summary>
    public partial class Attribute : Element, IExtendedAttribute
    {
        private readonly object sync = new object();
        private readonly Dictionary<string, Attribute> properties = new Dictionary<string, Attribute>();
        private readonly Dictionary<string, string> possibleValues = new Dictionary<string, string>();
        private object value;

        public Attribute(string id, IElement parent, Type valueType)
            : base(id, parent)
        {
            ValueType = valueType;
            value = Default(valueType);
        }

        protected override string PathPrefix { get { return "ATB#"; } }

        public Type ValueType { get; private set; }

        public ParametersManager.Descriptors.DataTypes.IDataType DataType { get { return GetDataType(); } }

        public bool Modified { get; set; }

        public event IAttributeValueChangedHandler ValueChanged;

        public IDictionary<string, string> PossibleValues { get { return possibleValues; } }

        /// <summary>A property is itself an attribute (PPT#…), e.g. the ReadOnly or ModifiedFS flag of a value.</summary>
        public IExtendedAttribute GetProperty(string propertyId)
        {
            Attribute result;
            lock (sync) return properties.TryGetValue(propertyId, out result) ? result : null;
        }

        /// <summary>Sets a property, creating it (Boolean for true/false, else String) when it is new.</summary>
        public void SetProperty(string propertyId, string propertyValue)
        {
            Attribute property;
            lock (sync)
            {
                if (!properties.TryGetValue(propertyId, out property))
                {
                    bool flag;
                    property = bool.TryParse(propertyValue, out flag) ? (Attribute)new BooleanAttribute(propertyId, this) : new StringAttribute(propertyId, this);
                    properties[propertyId] = property;
                }
            }
            property.ChangeFrom(null, propertyValue, false);
        }

        public object AsObject()
        {
            lock (sync) return value;
        }

        public virtual string AsString()
        {
            return Format(AsObject());
        }

        public bool AsBoolean()
        {
            object current = AsObject();
            if (current is bool) return (bool)current;
            string text = Format(current);
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || text == "YES";
        }

        /// <summary>Numbers as little-endian bytes of their type, text as ASCII, bytes as they are.</summary>
        public byte[] AsBytes()
        {
            object current = AsObject();
            switch (current)
            {
                case byte[] bytes: return (byte[])bytes.Clone();
                case string text: return Encoding.ASCII.GetBytes(text);
                case bool flag: return new[] { flag ? (byte)1 : (byte)0 };
                case byte b: return new[] { b };
                case short s: return BitConverter.GetBytes(s);
                case ushort us: return BitConverter.GetBytes(us);
                case int i: return BitConverter.GetBytes(i);
                case uint ui: return BitConverter.GetBytes(ui);
                case long l: return BitConverter.GetBytes(l);
                case float f: return BitConverter.GetBytes(f);
                case double d: return BitConverter.GetBytes(d);
                default: return new byte[0];
            }
        }

        /// <summary>The label of the value for an enumerated attribute, else the value as text.</summary>
        public string AsDisplayedValue()
        {
            string text = AsString();
            string label;
            lock (sync)
            {
                return possibleValues.TryGetValue(text, out label) ? label : text;
            }
        }

        /// <summary>Sets the value; false when it is no value of the attribute's type or outside its range.</summary>
        public bool ChangeFrom(object sender, object newValue, bool notify = true)
        {
            object converted;
            try
            {
                converted = Coerce(newValue);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                return false;
            }
            if (!InRange(converted)) return false;
            bool changed;
            lock (sync)
            {
                changed = !Equals(converted, value) && !(converted is byte[] nb && value is byte[] ob && nb.SequenceEqual(ob));
                value = converted;
            }
            if (changed)
            {
                Modified = true;
                if (notify)
                {
                    (Parent as Parameters.Parameter)?.NotifyAttributeChanged(sender, this);
                    ValueChanged?.Invoke(sender, this);
                }
            }
            return true;
        }

        public bool ChangeFrom(object sender, object newValue)
        {
            return ChangeFrom(sender, newValue, true);
        }

        public bool ChangeFromString(object sender, string newValue, bool notify = true)
        {
            return ChangeFrom(sender, newValue, notify);
        }

        /// <summary>
        /// A displayed text sets the value it stands for: an enumeration label its code; otherwise the text before the
        /// first space (the unit dropped) as the drive's port turns it into a raw value (the engine's decimals).
        /// </summary>
        public bool ChangeFromDisplayedString(object sender, string displayed, bool notify = true)
        {
            string code;
            lock (sync)
            {
                code = possibleValues.FirstOrDefault(p => p.Value == displayed).Key;
            }
            if (code == null && displayed != null && ValueType != typeof(string))
            {
                IElement element = this;
                while (element != null && !(element is Model.Model)) element = element.Parent;
                var port = (element as Model.Model)?.Brick?.parameterManagerPort as CommonParametersManager.IDtmParametersManagerPort;
                code = port == null ? displayed : port.TransformDisplayedValueToRealValue(this, displayed.Split(' ')[0]);
                if (code == null) return false;
            }
            return ChangeFrom(sender, code ?? displayed, notify);
        }

        public static string Format(object current)
        {
            switch (current)
            {
                case null: return string.Empty;
                case byte[] bytes: return BitConverter.ToString(bytes);
                case bool flag: return flag ? "true" : "false";
                case IFormattable formattable: return formattable.ToString(null, CultureInfo.InvariantCulture);
                default: return current.ToString();
            }
        }

        private static object Default(Type type)
        {
            if (type == typeof(string)) return string.Empty;
            if (type == typeof(byte[])) return new byte[0];
            return Activator.CreateInstance(type);
        }

        /// <summary>Converts a value to the attribute's type: text is parsed (decimal, 0x hex, true/false).</summary>
        public static object Convert(object newValue, Type type)
        {
            if (newValue == null) return Default(type);
            if (type.IsInstanceOfType(newValue)) return newValue is byte[] b ? b.Clone() : newValue;
            if (type == typeof(string)) return Format(newValue);
            if (type == typeof(byte[]))
            {
                string hex = Format(newValue).Replace("-", string.Empty).Replace(" ", string.Empty);
                return Enumerable.Range(0, hex.Length / 2).Select(i => System.Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
            }
            string text = newValue as string;
            if (type == typeof(bool))
            {
                if (text == null) return System.Convert.ToBoolean(newValue, CultureInfo.InvariantCulture);
                text = text.Trim();
                return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || text == "YES";
            }
            if (text != null)
            {
                text = text.Trim();
                if (text.Length == 0) return Default(type);
                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    newValue = long.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                }
                else if (string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "false", StringComparison.OrdinalIgnoreCase))
                {
                    newValue = string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
                }
                else if (type != typeof(float) && type != typeof(double) && text.IndexOfAny(new[] { '.', 'E', 'e' }) < 0)
                {
                    newValue = long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
                }
                else
                {
                    newValue = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                }
            }
            if (newValue is bool flag) newValue = flag ? 1 : 0;
            if (newValue is double && type != typeof(float) && type != typeof(double))
            {
                newValue = Math.Round((double)newValue);
            }
            // Numbers that fit the attribute's width (signed or unsigned) wrap to it as the drive's registers do.
            if (type == typeof(short)) return unchecked((short)Bits(newValue, 16));
            if (type == typeof(ushort)) return unchecked((ushort)Bits(newValue, 16));
            if (type == typeof(int)) return unchecked((int)Bits(newValue, 32));
            if (type == typeof(uint)) return unchecked((uint)Bits(newValue, 32));
            if (type == typeof(byte)) return unchecked((byte)Bits(newValue, 8));
            if (type == typeof(sbyte)) return unchecked((sbyte)Bits(newValue, 8));
            return System.Convert.ChangeType(newValue, type, CultureInfo.InvariantCulture);
        }

        /// <summary>The number, when it fits in the given count of bits; a wider one throws OverflowException.</summary>
        private static long Bits(object newValue, int width)
        {
            long number = System.Convert.ToInt64(newValue, CultureInfo.InvariantCulture);
            if (number < -(1L << (width - 1)) || number >= 1L << width) throw new OverflowException();
            return number;
        }
    }

    public class StringAttribute : Attribute
    {
        public StringAttribute(string id, IElement parent) : base(id, parent, typeof(string)) { }
    }

    public class BooleanAttribute : Attribute
    {
        public BooleanAttribute(string id, IElement parent) : base(id, parent, typeof(bool)) { }
    }

    public class ByteAttribute : Attribute
    {
        public ByteAttribute(string id, IElement parent) : base(id, parent, typeof(byte)) { }
    }

    public class Int16Attribute : Attribute
    {
        public Int16Attribute(string id, IElement parent) : base(id, parent, typeof(short)) { }
    }

    public partial class UInt16Attribute : Attribute
    {
        public UInt16Attribute(string id, IElement parent) : base(id, parent, typeof(ushort)) { }
    }

    public class Int32Attribute : Attribute
    {
        public Int32Attribute(string id, IElement parent) : base(id, parent, typeof(int)) { }
    }

    public class UInt32Attribute : Attribute
    {
        public UInt32Attribute(string id, IElement parent) : base(id, parent, typeof(uint)) { }
    }

    public class FloatAttribute : Attribute
    {
        public FloatAttribute(string id, IElement parent) : base(id, parent, typeof(float)) { }
    }

    public class BytesAttribute : Attribute
    {
        public BytesAttribute(string id, IElement parent) : base(id, parent, typeof(byte[])) { }
    }
}

namespace ParametersManager.Valorizations.Parameters
{
    using ParametersManager.Valorizations.Attributes;
    using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

    public partial interface IParameter : IElement
    {
        string Name { get; }
        IExtendedAttribute GetAttribute(string attributeId);
        List<IAttribute> GetAttributes();
        string GetAttributeValue(string attributeId);
        bool SetAttributeValue(string attributeId, string value, bool notify = true);
        string GetProperty(string propertyId);
    }

    /// <summary>A parameter: its attributes by id and its properties (logical address, data type…).</summary>
    public partial class Parameter : Element, IParameter
    {
        private readonly List<Attribute> attributes = new List<Attribute>();
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public Parameter(string id, IElement parent) : base(id, parent) { }

        protected override string PathPrefix { get { return "PRM#"; } }

        /// <summary>Adds an attribute; one with the same id is replaced.</summary>
        public void AddAttribute(Attribute attribute)
        {
            attribute.Parent = this;
            attributes.RemoveAll(a => a.Id == attribute.Id);
            attributes.Add(attribute);
            OnAttributeAdded(attribute);
        }

        public IExtendedAttribute GetAttribute(string attributeId)
        {
            return attributes.FirstOrDefault(a => a.Id == attributeId);
        }

        public List<IAttribute> GetAttributes()
        {
            return attributes.Cast<IAttribute>().ToList();
        }

        public string GetAttributeValue(string attributeId)
        {
            return GetAttribute(attributeId)?.AsString();
        }

        public bool SetAttributeValue(string attributeId, string value, bool notify = true)
        {
            IExtendedAttribute attribute = GetAttribute(attributeId);
            return attribute != null && attribute.ChangeFromString(this, value, notify);
        }

        public string GetProperty(string propertyId)
        {
            string value;
            return properties.TryGetValue(propertyId, out value) ? value : null;
        }

        public void SetProperty(string propertyId, string value)
        {
            properties[propertyId] = value;
        }
    }
}

namespace ParametersManager.Valorizations.Configurations
{
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Parameters;
    using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

    public partial interface IConfiguration : IElement
    {
        string Name { get; }
        IParameter GetParameter(string parameterId);
        List<IParameter> GetParameters();
        IConfiguration GetSubConfiguration(string configurationId);
        List<IConfiguration> GetSubConfigurations();
        IExtendedAttribute GetAttribute(string attributeId);
    }

    /// <summary>A configuration: parameters, sub-configurations and its own attributes.</summary>
    public partial class Configuration : Element, IConfiguration
    {
        private readonly List<Parameter> parameters = new List<Parameter>();
        private readonly Dictionary<string, Parameter> parametersById = new Dictionary<string, Parameter>();
        private readonly List<Configuration> subConfigurations = new List<Configuration>();
        private readonly List<Attribute> attributes = new List<Attribute>();

        public Configuration(string id, IElement parent) : base(id, parent) { }

        protected override string PathPrefix { get { return "CFG#"; } }

        /// <summary>Adds a parameter; one with the same id is replaced.</summary>
        public void AddParameter(Parameter parameter)
        {
            parameter.Parent = this;
            Parameter known;
            if (parametersById.TryGetValue(parameter.Id, out known)) parameters.Remove(known);
            parameters.Add(parameter);
            parametersById[parameter.Id] = parameter;
        }

        public void AddSubConfiguration(Configuration configuration)
        {
            configuration.Parent = this;
            subConfigurations.Add(configuration);
        }

        public void AddAttribute(Attribute attribute)
        {
            attribute.Parent = this;
            attributes.Add(attribute);
        }

        public IParameter GetParameter(string parameterId)
        {
            Parameter parameter;
            return parameterId != null && parametersById.TryGetValue(parameterId, out parameter) ? parameter : null;
        }

        public List<IParameter> GetParameters()
        {
            return parameters.Cast<IParameter>().ToList();
        }

        public IConfiguration GetSubConfiguration(string configurationId)
        {
            return subConfigurations.FirstOrDefault(c => c.Id == configurationId);
        }

        public List<IConfiguration> GetSubConfigurations()
        {
            return subConfigurations.Cast<IConfiguration>().ToList();
        }

        public IExtendedAttribute GetAttribute(string attributeId)
        {
            return attributes.FirstOrDefault(a => a.Id == attributeId);
        }
    }
}

namespace ParametersManager.Valorizations.Groups
{
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Parameters;
    using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

    public partial interface IGroup : IElement
    {
        string Name { get; }
        List<IParameter> GetParameters();
        IParameter GetParameter(string parameterId);
        List<IGroup> GetSubgroups();
        IGroup GetSubgroup(string groupId);
        void AddParameter(IParameter parameter);
        void RemoveParameter(IParameter parameter);
        void AddSubGroup(IGroup group);
        void RemoveSubGroup(IGroup group);
        bool Contains(IParameter parameter);
        void Clear();
        void ClearAllParams();
        bool Persisted { get; set; }
        IExtendedAttribute GetAttribute(string attributeId);
    }

    /// <summary>A named list of parameters (of any configuration) with sub-groups and attributes.</summary>
    public partial class Group : Element, IGroup
    {
        private readonly List<IParameter> parameters = new List<IParameter>();
        private readonly List<IGroup> subGroups = new List<IGroup>();
        private readonly List<Attribute> attributes = new List<Attribute>();

        public Group(string id, IElement parent) : base(id, parent) { }

        protected override string PathPrefix { get { return "GRP#"; } }

        public bool Persisted { get; set; }

        public List<IParameter> GetParameters()
        {
            lock (parameters) return parameters.ToList();
        }

        public IParameter GetParameter(string parameterId)
        {
            lock (parameters) return parameters.FirstOrDefault(p => p.Id == parameterId);
        }

        public List<IGroup> GetSubgroups()
        {
            return subGroups.ToList();
        }

        public IGroup GetSubgroup(string groupId)
        {
            return subGroups.FirstOrDefault(g => g.Id == groupId);
        }

        public void AddParameter(IParameter parameter)
        {
            lock (parameters) if (!parameters.Contains(parameter)) parameters.Add(parameter);
            Raise(parameter, null, null, null, false);
        }

        public void RemoveParameter(IParameter parameter)
        {
            lock (parameters) parameters.Remove(parameter);
            Raise(null, parameter, null, null, false);
        }

        public void AddSubGroup(IGroup group)
        {
            if (group is Group own) own.Parent = this;
            if (!subGroups.Contains(group)) subGroups.Add(group);
            Raise(null, null, group, null, false);
        }

        public void RemoveSubGroup(IGroup group)
        {
            subGroups.Remove(group);
            Raise(null, null, null, group, false);
        }

        public bool Contains(IParameter parameter)
        {
            lock (parameters) return parameters.Contains(parameter);
        }

        public void Clear()
        {
            ClearAllParams();
            subGroups.Clear();
            Raise(null, null, null, null, true);
        }

        public void ClearAllParams()
        {
            lock (parameters) parameters.Clear();
        }

        public void AddAttribute(Attribute attribute)
        {
            attribute.Parent = this;
            attributes.Add(attribute);
        }

        public IExtendedAttribute GetAttribute(string attributeId)
        {
            return attributes.FirstOrDefault(a => a.Id == attributeId);
        }
    }
}

namespace ParametersManager.Valorizations.Model
{
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Groups;

    public partial interface IModel : IElement
    {
        string Name { get; }
        IConfiguration GetConfiguration(string configurationId);
        List<IConfiguration> GetConfigurations();
        IGroup GetGroup(string groupId);
        List<IGroup> GetGroups();
    }

    /// <summary>A model of a parameters manager: its configurations and groups.</summary>
    public partial class Model : Element, IModel
    {
        private readonly List<Configuration> configurations = new List<Configuration>();
        private readonly List<Group> groups = new List<Group>();

        public Model(string id, IElement parent) : base(id, parent) { }

        protected override string PathPrefix { get { return "MDL#"; } }

        public void AddConfiguration(Configuration configuration)
        {
            configuration.Parent = this;
            configurations.Add(configuration);
        }

        public void AddGroup(Group group)
        {
            group.Parent = this;
            groups.Add(group);
        }

        public IConfiguration GetConfiguration(string configurationId)
        {
            return configurations.FirstOrDefault(c => c.Id == configurationId);
        }

        public List<IConfiguration> GetConfigurations()
        {
            return configurations.Cast<IConfiguration>().ToList();
        }

        public IGroup GetGroup(string groupId)
        {
            return groups.FirstOrDefault(g => g.Id == groupId);
        }

        public List<IGroup> GetGroups()
        {
            return groups.Cast<IGroup>().ToList();
        }
    }
}
