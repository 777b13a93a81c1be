// Stand-in for the common DTM services' dPAC module validator: the panels that a dPAC option module does not show.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

namespace CommonDtmServices.DPACServices
{
    /// <summary>
    /// Filters panels for a dPAC option module: given panel ids (one by one or in lists), it returns those that stay
    /// shown, the black-listed ones taken out.
    /// </summary>
    public abstract partial class DpacModuleValidaterService : SynchronousService
    {
        public const string DpacModuleValidaterServiceId = "DpacModuleValidaterService";

        protected DpacModuleValidaterService(IArchitectureElement serviceOwner)
            : base(DpacModuleValidaterServiceId, serviceOwner as IServiceOwner)
        {
        }

        /// <summary>The ids of the panels that the module hides.</summary>
        protected abstract List<string> BlackListedPanelIDs { get; }

        protected override object[] DoExecute(params object[] arguments)
        {
            var panelIds = new List<string>();
            foreach (object argument in arguments ?? new object[0])
            {
                if (argument is string panelId) panelIds.Add(panelId);
                else if (argument is IEnumerable list) panelIds.AddRange(list.OfType<string>());
            }
            List<string> hidden = BlackListedPanelIDs ?? new List<string>();
            return panelIds.Where(panelId => !hidden.Contains(panelId)).Cast<object>().ToArray();
        }
    }
}
