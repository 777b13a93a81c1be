/*
 * Extends the IO panel presenter so the IO-terminal parameter list follows the option boards in
 * three slots, read from the RAM parameters O1CT, O2CT and O3CT. Initialization looks up the
 * standard and relay board groups in the device model, subscribes one handler to all three slot
 * attributes and recomputes the list once; a change in any slot recomputes it again. Recomputing
 * adds or removes each board's parameters in the selected group, re-sorts after additions and
 * sends the group to the HMI as "UpdateIOControl". The drive family, read on each group-name
 * request, picks the supported-parameter group.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using OperateV2.Model;

namespace OpalDrivePanelPresenters.OperateV2
{
    public class OpalOperatePanelBusinessPresenter : IoPanelBusinessPresenter
    {
        private const string STOA = "STOA";
        private const string STOB = "STOB";
        private const string IOStandard = "IOSTD";
        private const string IORelay = "IOREL";
        private const string OperateIOStdOptionBoardParameters = "OperateIOStdOptionBoardParameters";
        private const string OperateIORelayBoardParameters = "OperateIORelayBoardParameters";
        private const string DeviceParametersModelPath = "MDL#DeviceParameters|GRP#";
        private const string OperateOPALBoardIOSupportedParameters = "MDL#DeviceParameters|GRP#OperateOPALBoardIOSupportedParameters";
        private const string OperateFortisBoardIOSupportedParameters = "MDL#DeviceParameters|GRP#OperateFortisBoardIOSupportedParameters";
        private const string UpdateIOControl = "UpdateIOControl";
        private const string O1CTParameter = "O1CT";
        private const string O2CTParameter = "O2CT";
        private const string O3CTParameter = "O3CT";
        private const string ValueAttribute = "Value";
        private const string RAM = "RAM";
        private const string ExtraDataPath = "SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        private const string DriveFamilyPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Family";
        private IGroup ioStandardOptionBoardGroup;
        private IGroup ioRelayOptionBoardGroup;
        private IAttribute o1ctAttribute;
        private IAttribute o2ctAttribute;
        private IAttribute o3ctAttribute;
        /// <summary>
        /// Overwritten as a side effect each time selectedParameterGrpName is read.
        /// </summary>
        private bool standardFamilySelected = true;            

        /// <summary>
        /// Reads the drive family on every access. Exactly "Standard" picks the OPAL IO group. Any
        /// other text picks the Fortis group, including null and the empty string returned when the
        /// brick or attribute is missing.
        /// </summary>
        protected override string selectedParameterGrpName
        {
            get
            {
                var driveFamilySelection = GetDriveFamilySelection();
                standardFamilySelected = driveFamilySelection?.Equals("Standard") ?? false;
                return standardFamilySelected ? OperateOPALBoardIOSupportedParameters : OperateFortisBoardIOSupportedParameters;
            }
        }

        /// <summary>
        /// True only when the display label occurs as a case-sensitive substring of the assigned
        /// values and the code is STOA or STOB in any case. For example, code "stob" with label
        /// "DI1" in "DI1,DI2" gives true, while code "DI1" gives false.
        /// </summary>
        protected override bool CheckSafetyIosValue(string assignedParameterValues, string displayLabel, string code)
        {
            return assignedParameterValues.Contains(displayLabel) &&
                   (string.Equals(code, STOA, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(code, STOB, StringComparison.OrdinalIgnoreCase));
        }

        public override bool InitializePresenter(string id)
        {
            bool result = false;
            try
            {
                // Base initialization runs first and DeviceModel is read only after it; any
                // exception in this block is swallowed and result keeps what was assigned.
                result = base.InitializePresenter(id);
                
                if (DeviceModel != null)
                {
                    // Either group may be null; the add and remove helpers then skip that board.
                    ioStandardOptionBoardGroup = DeviceModel.GetGroup(OperateIOStdOptionBoardParameters);
                    ioRelayOptionBoardGroup = DeviceModel.GetGroup(OperateIORelayBoardParameters);
                    o1ctAttribute = DeviceModel.GetConfiguration(RAM)?.GetParameter(O1CTParameter)?.GetAttribute(ValueAttribute);
                    if (o1ctAttribute != null)
                    {
                        // All three slots share one handler because the recompute reads every
                        // slot, whichever one changed.
                        o1ctAttribute.ValueChanged += OptionboardValueChanged;
                    }
                    o2ctAttribute = DeviceModel.GetConfiguration(RAM)?.GetParameter(O2CTParameter)?.GetAttribute(ValueAttribute);
                    if (o2ctAttribute != null)
                    {
                        o2ctAttribute.ValueChanged += OptionboardValueChanged;
                    }
                    o3ctAttribute = DeviceModel.GetConfiguration(RAM)?.GetParameter(O3CTParameter)?.GetAttribute(ValueAttribute);
                    if (o3ctAttribute != null)
                    {
                        o3ctAttribute.ValueChanged += OptionboardValueChanged;
                    }
                    // Called once even if an attribute is null; a null attribute
                    // counts as a slot with no board fitted.
                    UpdateIOTerminalSectionBasedOnOptionBoard();
                }
            }
            catch (Exception) // Fail to retrieve Option board attribute
            {
            }

            return result;
        }

        public override bool ReleasePresenter()
        {
            try
            {
                if (o1ctAttribute != null)
                {
                    o1ctAttribute.ValueChanged -= OptionboardValueChanged;
                }
                if (o2ctAttribute != null)
                {
                    o2ctAttribute.ValueChanged -= OptionboardValueChanged;
                }
                if (o3ctAttribute != null)
                {
                    o3ctAttribute.ValueChanged -= OptionboardValueChanged;
                }
            }
            catch (Exception) // Fail to unsubscribe Option board
            {
            }
            return base.ReleasePresenter();
        }

        /// <summary>
        /// Edits SelectedParameterGroup in place. For each board, the add condition (any slot
        /// equals its code) and the remove condition (no slot equals it) are complements, so
        /// exactly one of them runs. Example: O1CT "IOSTD", O2CT "IOREL" and O3CT null adds both
        /// groups, while all three "ADV" removes both. A null attribute compares as null, never as
        /// a board code.
        /// </summary>
        private void UpdateIOTerminalSectionBasedOnOptionBoard()
        {
            var ioTerminalParameters = SelectedParameterGroup;

            if (o1ctAttribute?.AsString() == IOStandard || o2ctAttribute?.AsString() == IOStandard || o3ctAttribute?.AsString() == IOStandard)
            {
                AddParametersInCurrentGroup(ioTerminalParameters, ioStandardOptionBoardGroup);
            }

            if (o1ctAttribute?.AsString() == IORelay || o2ctAttribute?.AsString() == IORelay || o3ctAttribute?.AsString() == IORelay)
            {
                AddParametersInCurrentGroup(ioTerminalParameters, ioRelayOptionBoardGroup);
            }

            if (o1ctAttribute?.AsString() != IOStandard && o2ctAttribute?.AsString() != IOStandard && o3ctAttribute?.AsString() != IOStandard)
            {
                RemoveParametersFromCurrentGroup(ioTerminalParameters, ioStandardOptionBoardGroup);
            }

            if (o1ctAttribute?.AsString() != IORelay && o2ctAttribute?.AsString() != IORelay && o3ctAttribute?.AsString() != IORelay)
            {
                RemoveParametersFromCurrentGroup(ioTerminalParameters, ioRelayOptionBoardGroup);
            }

            // Sent on every recompute, even when the group did not change.
            SendInfoToHmi(UpdateIOControl, ioTerminalParameters);
        }

        /// <summary>
        /// Does nothing if optionBoardGroup is null, like the add path; the group is modified while its
        /// own parameters are enumerated.
        /// </summary>
        private void RemoveParametersFromCurrentGroup(IGroup currentIOParameters, IGroup optionBoardGroup)
        {
            if (optionBoardGroup == null)
            {
                return;
            }
            // Matching is by Id; the removal path does not re-sort the remaining parameters.
            foreach (var param in optionBoardGroup.GetParameters())
            {
                foreach (var currentParam in currentIOParameters.GetParameters())
                {
                    if (currentParam.Id == param.Id)
                    {
                        currentIOParameters.RemoveParameter(param.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Adds each board parameter whose Id is not yet in the group, then re-sorts the whole
        /// group. The sort runs even if nothing was new, but not when the board group is null.
        /// </summary>
        private void AddParametersInCurrentGroup(IGroup currentIOParameters, IGroup optionBoardGroup)
        {
            if (optionBoardGroup != null)
            {
                foreach (var param in optionBoardGroup.GetParameters())
                {
                    // The parameter id is checked against the ids of the parameters already in
                    // the group.
                    if (!currentIOParameters.GetParameters().Any(p => p.Id == param.Id))
                    {
                        currentIOParameters.AddParameter(param, param.Id);
                    }
                }
                PopulateCurrentIODict(currentIOParameters);
            }
        }

        /// <summary>
        /// Rebuilds the group in a fixed order of Id prefixes: ST, L, AI, R, DO, AO, P, with each
        /// bucket sorted by Id ignoring case. No Id can fall into two buckets, while an Id starting
        /// with none of these prefixes is cleared and not added back.
        /// </summary>
        private void PopulateCurrentIODict(IGroup currentIOParameters)
        {
            var stdIo = currentIOParameters.GetParameters()
                .Where(p => p.Id.StartsWith("ST"))
                .OrderBy(p => p.Id, StringComparer.OrdinalIgnoreCase)
                .ToList();
            var ledCfg = currentIOParameters.GetParameters()
                .Where(p => p.Id.StartsWith("L"))
                .OrderBy(p =>
                {
                    // L entries sort by the number after the L, then by Id. L10, L2 and LA become
                    // L2, L10, LA, since an Id with no digits after the L gets int.MaxValue.
                    var match = Regex.Match(p.Id, @"^L(\d+)");
                    return match.Success ? int.Parse(match.Groups[1].Value) : int.MaxValue;
                })
                .ThenBy(p => p.Id, StringComparer.OrdinalIgnoreCase)
                .ToList();
            var aiIo = currentIOParameters.GetParameters()
                .Where(p => p.Id.StartsWith("AI"))
                .OrderBy(p => p.Id, StringComparer.OrdinalIgnoreCase)
                .ToList();
            var aoIo = currentIOParameters.GetParameters()
                .Where(p => p.Id.StartsWith("R"))
                .OrderBy(p => p.Id, StringComparer.OrdinalIgnoreCase)
                .ToList();
            var doIo = currentIOParameters.GetParameters()
                .Where(p => p.Id.StartsWith("DO"))
                .OrderBy(p => p.Id, StringComparer.OrdinalIgnoreCase)
                .ToList();
            var fbstIo = currentIOParameters.GetParameters()
                .Where(p => p.Id.StartsWith("AO"))
                .OrderBy(p => p.Id, StringComparer.OrdinalIgnoreCase)
                .ToList();
            var ncstIo = currentIOParameters.GetParameters()
                .Where(p => p.Id.StartsWith("P"))
                .OrderBy(p => p.Id, StringComparer.OrdinalIgnoreCase)
                .ToList();
            var IOparamList =
                stdIo.Concat(ledCfg)
                    .Concat(aiIo)
                    .Concat(aoIo)
                    .Concat(doIo)
                    .Concat(fbstIo)
                    .Concat(ncstIo)
                    .ToList();
            // Clearing first lets the parameters be re-added in the computed order.
            currentIOParameters.Clear();

            foreach (var paramId in IOparamList)
            {
                currentIOParameters.AddParameter(paramId, paramId.Id);
            }
        }

        private void OptionboardValueChanged(object sender, IAttribute attribute)
        {
            UpdateIOTerminalSectionBasedOnOptionBoard();
        }

        /// <summary>
        /// Returns string.Empty when the extra-data brick or its Drive_Family attribute is missing;
        /// the brick id is the kernel's domain id, "#", and the model path.
        /// </summary>
        private string GetDriveFamilySelection()
        {
            string driveFamilyValue = string.Empty;

            string extraDataInstanceId = Kernel.DomainId + "#" + ExtraDataPath;
            ParametersManagerBrick extraDataPmBrick = Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(extraDataInstanceId);
            if (extraDataPmBrick != null)
            {
                var driveFamilyAttribute = extraDataPmBrick.parameterManagerPort.GetAttribute(DriveFamilyPath);

                if (driveFamilyAttribute != null)
                {
                    driveFamilyValue = driveFamilyAttribute.AsString();
                }
            }

            return driveFamilyValue;
        }
    }
}
