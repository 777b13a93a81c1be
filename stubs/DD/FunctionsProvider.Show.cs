// Stand-in for the frame's functions manager: functions shown in the device's function list.
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Architecture;

namespace DD.FM.Architecture
{
    public partial class FunctionsProvider
    {
        /// <summary>Shows the functions: "CFG#&lt;function id&gt;|PRM#Status|ATB#visible" becomes true where the functions model has it.</summary>
        public void ShowFunctions(params string[] functionIds)
        {
            var wanted = new HashSet<string>(functionIds ?? new string[0]);
            IParametersManagerPort port = owner.parametersManager;
            foreach (IModel model in port != null ? port.GetModels() : new List<IModel>())
            {
                foreach (IConfiguration configuration in model.GetConfigurations())
                {
                    Show(configuration, wanted);
                }
            }
        }

        private void Show(IConfiguration configuration, HashSet<string> functionIds)
        {
            IAttribute visible = functionIds.Contains(configuration.Id) ? configuration.GetParameter("Status")?.GetAttribute("visible") : null;
            visible?.ChangeFrom(owner, true);
            foreach (IConfiguration subConfiguration in configuration.GetSubConfigurations())
            {
                Show(subConfiguration, functionIds);
            }
        }
    }
}
