// Stand-in for the parameters manager: list attributes (supported values, modules to load), typed properties, attributes made by a data type, a configuration's own attributes and persistence, linked parameters, the brick as its own port.
using System;
using System.Collections.Generic;
using System.Linq;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// A list of texts (a property's supported values, a device's modules to load). Text sets it from "a|b" or
    /// "{a, b}"; it reads back as "{a, b}".
    /// </summary>
    public class StringListAttribute : Attribute
    {
        public StringListAttribute(string id, IElement parent) : base(id, parent, typeof(List<string>)) { }

        protected override object Coerce(object newValue)
        {
            if (newValue is string text)
            {
                return text.Trim().TrimStart('{').TrimEnd('}').Split('|', ',').Select(item => item.Trim()).Where(item => item.Length > 0).ToList();
            }
            return (newValue as IEnumerable<string>)?.ToList() ?? new List<string>();
        }

        public override string AsString()
        {
            return "{" + string.Join(", ", (List<string>)AsObject()) + "}";
        }
    }

    public partial interface IAttribute
    {
        void UpdateRange(string range);
        void ApplyChanges();
        string PersistedValueAsDisplayedValue();
    }

    public partial class Attribute
    {
        /// <summary>The displayed value the project holds; the stand-in keeps no copy apart from the value itself.</summary>
        public string PersistedValueAsDisplayedValue()
        {
            return AsDisplayedValue();
        }

        /// <summary>Sets a property of the given attribute type ("StringList"…), creating it when it is new.</summary>
        public void SetProperty(string propertyId, string propertyValue, string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                SetProperty(propertyId, propertyValue);
                return;
            }
            Attribute property = ParametersManagerBrick.CreateAttribute(propertyId, type);
            property.Parent = this;
            lock (sync) properties[propertyId] = property;
            property.ChangeFrom(null, propertyValue, false);
        }
    }
}

namespace ParametersManager.Descriptors.DataTypes
{
    public partial class DataType
    {
        /// <summary>For an enumeration or mixed type, the attribute whose codes and labels the type lists.</summary>
        internal Attribute Codes { get; set; }

        /// <summary>A new attribute of this data type (with its codes and labels) holding the value.</summary>
        public IExtendedAttribute InstantiateAttribute(string id, bool notify, string value)
        {
            string kind = this is Enums.AbstractEnumType ? "Enum" : this is Mixed.AbstractMixedType ? "Mixed" : string.Empty;
            Attribute attribute = ParametersManagerBrick.CreateAttribute(id, TypeName(ValueType) + kind);
            Codes?.CopyPossibleValuesTo(attribute);
            attribute.ChangeFrom(null, value, notify);
            return attribute;
        }

        /// <summary>The range of values the data type itself takes ("" when it sets none beyond its type).</summary>
        public string GetRange()
        {
            return string.Empty;
        }

        private static string TypeName(Type valueType)
        {
            return valueType == typeof(byte[]) ? "Bytes" : valueType == typeof(ushort) ? "UInt16" : valueType == typeof(short) ? "Int16" : valueType == typeof(uint) ? "UInt32" : valueType == typeof(int) ? "Int32" : valueType.Name;
        }
    }
}

namespace ParametersManager.Valorizations.Model
{
    using ParametersManager.Valorizations.Parameters;

    public partial interface IModel
    {
        Dictionary<Parameter, Dictionary<string, Parameter>> GetLinkedParametersWithCustomAttribute();
    }

    public partial class Model
    {
        /// <summary>Parameters whose attribute (by name) follows the same attribute of another parameter.</summary>
        public Dictionary<Parameter, Dictionary<string, Parameter>> LinkedParametersWithCustomAttribute { get; } = new Dictionary<Parameter, Dictionary<string, Parameter>>();

        public Dictionary<Parameter, Dictionary<string, Parameter>> GetLinkedParametersWithCustomAttribute()
        {
            return LinkedParametersWithCustomAttribute;
        }
    }
}

namespace ParametersManager.Valorizations.Configurations
{
    public partial interface IConfiguration
    {
        List<IAttribute> GetAttributes();
        bool IsPersistent { get; }
        List<string> PersistentParameterAttributes { get; }
    }

    public partial class Configuration
    {
        public List<IAttribute> GetAttributes()
        {
            return attributes.Cast<IAttribute>().ToList();
        }

        /// <summary>Whether the configuration's values are kept with the project.</summary>
        public bool IsPersistent { get; set; }

        /// <summary>The attributes kept with the project; null when all of them are.</summary>
        public List<string> PersistentParameterAttributes { get; set; }
    }
}

namespace ParametersManager.Architecture
{
    /// <summary>The brick answers the port's requests itself, as the parts that reach it by element id use it.</summary>
    public partial class ParametersManagerBrick : IParametersManagerPort
    {
        public IExtendedAttribute GetAttribute(string path)
        {
            return GetElement(path) as IExtendedAttribute;
        }
    }
}
