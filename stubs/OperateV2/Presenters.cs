// Stand-in for the operate (V2) panels' presenters: panels that show a chosen part of a group of the drive's parameters.
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using GUIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using UIMessagesLibrary.UISpecificMessages;

namespace OperateV2.Model
{
    /// <summary>
    /// An operate panel that shows some parameters of the drive's DeviceParameters model: the possible ones (a group of
    /// the model) and the selected ones (the group the panel shows). PopulateSupportedListOfParameters and SendInfoToHmi
    /// push lists and values to the panel.
    /// </summary>
    public abstract partial class ParameterGroupBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        private const string DriveParameters = "#DEV#Drive#DeviceModule.CD.ParameterModel";

        protected IModel DeviceModel { get; private set; }

        protected IGroup PossibleParameterGroup { get; private set; }

        protected IGroup SelectedParameterGroup { get; private set; }

        /// <summary>The drive's parameters manager.</summary>
        protected ParametersManagerBrick DeviceParametersManager
        {
            get { return Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(Kernel.DomainId + DriveParameters); }
        }

        protected abstract IGroup GetPossibleParameterGroup();

        protected abstract IGroup GetSelectedParameterGroup();

        public override bool InitializePresenter(string id)
        {
            base.InitializePresenter(id);
            DeviceModel = DeviceParametersManager?.GetModel("DeviceParameters");
            if (DeviceModel == null) return false;
            PossibleParameterGroup = GetPossibleParameterGroup();
            SelectedParameterGroup = GetSelectedParameterGroup();
            return PossibleParameterGroup != null && SelectedParameterGroup != null;
        }

        /// <summary>Tells the panel the parameters of the group may be chosen (their ids).</summary>
        protected void PopulateSupportedListOfParameters(IGroup group)
        {
            if (group != null) SendInfoToHmi("SupportedParameters", group.GetParameters().Select(p => p.Id).ToList());
        }

        protected void SendInfoToHmi(string infoId, object value)
        {
            NotifyHMIEventOccured(new EventInfo(panelId) { InfoId = infoId, Value = value });
        }

        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            if (infoId == "SelectedParameters")
            {
                return new GetInfoRsp(panelId) { InfoId = infoId, Value = SelectedParameterGroup?.GetParameters().Select(p => p.Id).ToList() };
            }
            return base.GetInfoIdValue(infoId);
        }
    }

    /// <summary>The monitoring (display) panel: the supported monitoring parameters, and the ones shown.</summary>
    public partial class DisplayBusinessPresenter : ParameterGroupBusinessPresenter
    {
        protected override IGroup GetPossibleParameterGroup()
        {
            return DeviceModel.GetGroup("OperateMonitoringSupportedParameters");
        }

        protected override IGroup GetSelectedParameterGroup()
        {
            return DeviceModel.GetGroup("OperateMonitoringCurrentParameters");
        }
    }

    /// <summary>
    /// The I/O panel: its terminals are those of the group named by selectedParameterGrpName (a path in the drive's
    /// parameters manager) and of its sub-groups, held in a group of the panel's own. GetInfo "SafetyIOs" gives the
    /// terminals that CheckSafetyIosValue finds to be safety inputs (their assignment names their value's label).
    /// </summary>
    public partial class IoPanelBusinessPresenter : ParameterGroupBusinessPresenter
    {
        protected virtual string selectedParameterGrpName
        {
            get { return "MDL#DeviceParameters|GRP#OperateOPALBoardIOSupportedParameters"; }
        }

        protected virtual bool CheckSafetyIosValue(string assignedParameterValues, string displayLabel, string code)
        {
            return false;
        }

        protected override IGroup GetPossibleParameterGroup()
        {
            return DeviceParametersManager.GetElement(selectedParameterGrpName) as IGroup;
        }

        protected override IGroup GetSelectedParameterGroup()
        {
            IGroup terminals = PossibleParameterGroup;
            if (terminals == null) return null;
            var selected = new Group(terminals.Id, null);
            foreach (IGroup subGroup in terminals.GetSubgroups())
            {
                foreach (IParameter terminal in subGroup.GetParameters()) selected.AddParameter(terminal);
            }
            foreach (IParameter terminal in terminals.GetParameters()) selected.AddParameter(terminal);
            return selected;
        }

        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            if (infoId != "SafetyIOs") return base.GetInfoIdValue(infoId);
            var safetyIos = new List<string>();
            foreach (IParameter terminal in SelectedParameterGroup?.GetParameters() ?? new List<IParameter>())
            {
                string assigned = terminal.GetAttributeValue("AssignedValues") ?? string.Empty;
                string label = terminal.GetAttribute("Value")?.AsDisplayedValue() ?? string.Empty;
                if (CheckSafetyIosValue(assigned, label, terminal.Id)) safetyIos.Add(terminal.Id);
            }
            return new GetInfoRsp(panelId) { InfoId = infoId, Value = safetyIos };
        }
    }
}
