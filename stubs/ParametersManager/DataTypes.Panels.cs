// Stand-in for the parameters manager's data types as panels tell them apart: the base of the enumeration types.
using System;

namespace ParametersManager.Descriptors.DataTypes.Enums
{
    /// <summary>The base of the enumeration types of each integer type (panels show such a value in a combo box).</summary>
    public abstract partial class EnumTypeTemplate : AbstractEnumType
    {
        protected EnumTypeTemplate(Type valueType) : base(valueType) { }
    }
}
