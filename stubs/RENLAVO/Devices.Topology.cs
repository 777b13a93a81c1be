// Stand-in for the frame's system device: applying the topology being edited.
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace RENLAVO.SysDev.Architecture
{
    public partial class SystemDeviceBrick
    {
        /// <summary>Set by a part while it applies a topology that switches the drive between standard and expert mode.</summary>
        public bool ModeChangingBetweenStandardAndExpert { get; set; }

        /// <summary>
        /// Applies the topology being edited: each attribute under System_Temp is copied to its place under
        /// System_Current ("…_Temp" configurations become "…_Current"), the topology is initialised again and the
        /// parameters managers are told. The topology services run around the copy (Devices.TopologyServices.cs).
        /// </summary>
        public void ApplyTopology(bool reloadModules)
        {
            IsTopologyInitialized = false;
            IModel topology = ParametersManager?.GetModel("Topology");
            IConfiguration edited = topology?.GetConfiguration("System_Temp");
            IConfiguration current = topology?.GetConfiguration("System_Current");
            TopologyUpdate update = BeforeTopologyUpdate(topology, reloadModules);
            if (edited != null && current != null)
            {
                Copy(edited, current);
            }
            AfterTopologyUpdate(update);
            IsTopologyInitialized = true;
            foreach (ParametersManagerBrick brick in kernel.ElementsProvider.GetElements<ParametersManagerBrick>())
            {
                brick.TopologyApplied();
            }
            TopologyApplied?.Invoke();
        }

        private void Copy(IConfiguration from, IConfiguration to, string fromSuffix = "_Temp", string toSuffix = "_Current")
        {
            foreach (IParameter parameter in from.GetParameters())
            {
                IParameter target = to.GetParameter(parameter.Id);
                foreach (IAttribute attribute in parameter.GetAttributes())
                {
                    target?.GetAttribute(attribute.Id)?.ChangeFrom(this, attribute.AsObject());
                }
            }
            foreach (IAttribute attribute in from.GetAttributes())
            {
                to.GetAttribute(attribute.Id)?.ChangeFrom(this, attribute.AsObject());
            }
            foreach (IConfiguration subConfiguration in from.GetSubConfigurations())
            {
                IConfiguration target = to.GetSubConfiguration(subConfiguration.Id.Replace(fromSuffix, toSuffix));
                if (target != null) Copy(subConfiguration, target, fromSuffix, toSuffix);
            }
        }
    }
}
