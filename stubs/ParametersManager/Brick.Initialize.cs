// Stand-in for the frame's parameters manager brick: its initialisation hook and element paths that skip configurations.
using System.Collections.Generic;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;

namespace ParametersManager.Architecture
{
    public partial class ParametersManagerBrick
    {
        /// <summary>Called when the brick is initialised, once every parameters manager has loaded its models.</summary>
        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// A configuration by id under a model or a configuration: the direct child, else the first one found deeper,
        /// as element paths may leave out the configurations in between ("MDL#Topology|CFG#Drive_Temp|…").
        /// </summary>
        private static IConfiguration FindConfiguration(object parent, string id)
        {
            IConfiguration direct = parent is IModel model ? model.GetConfiguration(id) : (parent as IConfiguration)?.GetSubConfiguration(id);
            if (direct != null) return direct;
            IEnumerable<IConfiguration> children = parent is IModel owner ? owner.GetConfigurations()
                : (parent as IConfiguration)?.GetSubConfigurations() ?? new List<IConfiguration>();
            foreach (IConfiguration child in children)
            {
                IConfiguration found = FindConfiguration(child, id);
                if (found != null) return found;
            }
            return null;
        }
    }
}
