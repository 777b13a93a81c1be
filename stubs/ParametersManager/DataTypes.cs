// Stand-in for the parameters manager's data types: each attribute reports the type of its value.
using System;
using System.Collections.Generic;

namespace ParametersManager.Descriptors.DataTypes
{
    public partial interface IDataType
    {
        Type ValueType { get; }
    }

    /// <summary>The type of an attribute's value.</summary>
    public partial class DataType : IDataType
    {
        private static readonly Dictionary<Type, DataType> known = new Dictionary<Type, DataType>();

        public DataType(Type valueType)
        {
            ValueType = valueType;
        }

        public Type ValueType { get; private set; }

        /// <summary>The data type of a value type (one instance each).</summary>
        public static DataType For(Type valueType)
        {
            lock (known)
            {
                DataType dataType;
                if (!known.TryGetValue(valueType, out dataType))
                {
                    dataType = valueType == typeof(string) ? new StringType()
                             : valueType == typeof(ushort) ? new UInt16Type()
                             : valueType == typeof(short) ? new Int16Type()
                             : valueType == typeof(uint) ? new UInt32Type()
                             : valueType == typeof(int) ? new Int32Type()
                             : new DataType(valueType);
                    known[valueType] = dataType;
                }
                return dataType;
            }
        }
    }

    public partial class StringType : DataType
    {
        public StringType() : base(typeof(string)) { }
    }

    public partial class UInt16Type : DataType
    {
        public UInt16Type() : base(typeof(ushort)) { }
    }

    public partial class Int16Type : DataType
    {
        public Int16Type() : base(typeof(short)) { }
    }

    public partial class UInt32Type : DataType
    {
        public UInt32Type() : base(typeof(uint)) { }
    }

    public partial class Int32Type : DataType
    {
        public Int32Type() : base(typeof(int)) { }
    }

    /// <summary>A register (bit field) type over an integer.</summary>
    public partial class RegisterDataTypeTemplate<T> : DataType
    {
        public RegisterDataTypeTemplate() : base(typeof(T)) { }
    }
}

namespace ParametersManager.Descriptors.DataTypes.Enums
{
    public abstract partial class AbstractEnumType : DataType
    {
        protected AbstractEnumType(Type valueType) : base(valueType) { }
    }

    /// <summary>An enumeration whose codes are integers of type T.</summary>
    public partial class EnumType<T> : EnumTypeTemplate
    {
        public EnumType() : base(typeof(T)) { }
    }
}

namespace ParametersManager.Descriptors.DataTypes.Mixed
{
    public abstract partial class AbstractMixedType : DataType
    {
        protected AbstractMixedType(Type valueType) : base(valueType) { }
    }

    /// <summary>A value of type T that is either a number or one of listed codes.</summary>
    public partial class MixedType<T> : AbstractMixedType
    {
        public MixedType() : base(typeof(T)) { }
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Valorizations;

    public partial class Attribute
    {
        /// <summary>The data type of the value; enumerations and mixed values report their own.</summary>
        protected virtual IDataType GetDataType()
        {
            return ParametersManager.Descriptors.DataTypes.DataType.For(ValueType);
        }
    }

    /// <summary>A register attribute: it wraps the attribute that holds the value.</summary>
    public partial class RegisterBaseAttribute : Attribute
    {
        public RegisterBaseAttribute(string id, IElement parent, IAttribute value)
            : base(id, parent, value.AsObject().GetType())
        {
            Value = value;
        }

        public IAttribute Value { get; private set; }
    }
}
