// Stand-in for the frame's functions manager: enables and disables the device functions kept in the functions model.
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;

namespace DD.FM.Architecture
{
    /// <summary>
    /// The functions manager (element "{domain}#FunctionModule#FunctionModule.DD.UserFunctions"): its functions are
    /// the configurations of the function module's parameters manager; a function's state is the attribute
    /// "CFG#&lt;function id&gt;|PRM#Status|ATB#enabled".
    /// </summary>
    public partial class FunctionsManagerBrick : IAccessible
    {
        public const string FunctionModelElement = "#FunctionModule#FunctionModule.CD.ParameterModel";

        private readonly IKernel kernel;

        public FunctionsManagerBrick(IKernel kernel)
        {
            this.kernel = kernel;
            functionsProvider = new FunctionsProvider(this);
        }

        public IKernel Kernel
        {
            get { return kernel; }
        }

        /// <summary>The port of the function module's parameters manager, which holds the functions' states.</summary>
        public IParametersManagerPort parametersManager
        {
            get { return (kernel.ElementsProvider.GetElement(kernel.DomainId + FunctionModelElement) as ParametersManagerBrick)?.parameterManagerPort; }
        }

        public readonly FunctionsProvider functionsProvider;

        public void EnableFunctions(params string[] functionIds)
        {
            functionsProvider.EnableFunctions(functionIds);
        }

        public void DisableFunctions(params string[] functionIds)
        {
            functionsProvider.DisableFunctions(functionIds);
        }
    }

    /// <summary>Sets the enabled state of functions by their id.</summary>
    public partial class FunctionsProvider
    {
        private readonly FunctionsManagerBrick owner;
        private Dictionary<string, IAttribute> enabledById;

        public FunctionsProvider(FunctionsManagerBrick owner)
        {
            this.owner = owner;
        }

        public void EnableFunctions(params string[] functionIds)
        {
            SetEnabled(functionIds, true);
        }

        public void DisableFunctions(params string[] functionIds)
        {
            SetEnabled(functionIds, false);
        }

        /// <summary>A function that the functions model does not hold has no state to change.</summary>
        private void SetEnabled(IEnumerable<string> functionIds, bool enabled)
        {
            Dictionary<string, IAttribute> states = States();
            foreach (string functionId in functionIds ?? new string[0])
            {
                IAttribute state;
                if (functionId != null && states.TryGetValue(functionId, out state))
                {
                    state.ChangeFrom(owner, enabled);
                }
            }
        }

        private Dictionary<string, IAttribute> States()
        {
            if (enabledById == null)
            {
                var states = new Dictionary<string, IAttribute>();
                IParametersManagerPort port = owner.parametersManager;
                foreach (IModel model in port != null ? port.GetModels() : new List<IModel>())
                {
                    foreach (IConfiguration configuration in model.GetConfigurations())
                    {
                        Collect(configuration, states);
                    }
                }
                if (port == null) return states;
                enabledById = states;
            }
            return enabledById;
        }

        private static void Collect(IConfiguration configuration, Dictionary<string, IAttribute> states)
        {
            IAttribute enabled = configuration.GetParameter("Status")?.GetAttribute("enabled");
            if (enabled != null && !states.ContainsKey(configuration.Id))
            {
                states.Add(configuration.Id, enabled);
            }
            foreach (IConfiguration subConfiguration in configuration.GetSubConfigurations())
            {
                Collect(subConfiguration, states);
            }
        }
    }
}
