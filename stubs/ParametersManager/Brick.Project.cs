// Stand-in for the frame's parameters manager brick: the steps after Init that the frame runs on every brick, and
// parameters that several model files give.
using System.Linq;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Architecture
{
    public partial class ParametersManagerBrick
    {
        /// <summary>The frame has applied the topology to the devices; a drive's brick reacts to it.</summary>
        public virtual void TopologyApplied()
        {
        }

        /// <summary>
        /// A parameter that an earlier model file gave with the same class takes the attributes of the later one
        /// (the files add up); one of another class is replaced.
        /// </summary>
        private static void AddOrMerge(Configuration configuration, Parameter parameter)
        {
            Parameter known = configuration.GetParameter(parameter.Id) as Parameter;
            if (known == null || known.GetType() != parameter.GetType())
            {
                configuration.AddParameter(parameter);
                return;
            }
            foreach (Attribute attribute in parameter.GetAttributes().OfType<Attribute>())
            {
                known.AddAttribute(attribute);
            }
        }
    }
}
