// Stand-in for the frame's parameters manager: root configurations, persisted and 16-bit values.
using System.Collections.Generic;
using ParametersManager.Valorizations.Configurations;

namespace ParametersManager.Valorizations.Model
{
    public partial interface IModel
    {
        List<IConfiguration> GetRootConfigurations();
    }

    public partial class Model
    {
        /// <summary>The configurations directly under the model (their sub-configurations hang below them).</summary>
        public List<IConfiguration> GetRootConfigurations()
        {
            return GetConfigurations();
        }
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    public partial interface IAttribute
    {
        string PersistedValueAsString();
    }

    public partial class Attribute
    {
        /// <summary>The value the project holds; the stand-in keeps no copy apart from the value itself.</summary>
        public string PersistedValueAsString()
        {
            return AsString();
        }
    }

    public partial class UInt16Attribute
    {
        public ushort Value
        {
            get { return (ushort)AsObject(); }
        }
    }
}
