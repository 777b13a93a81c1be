/*
 * Builds and keeps the operate panel's data for a drive: dictionaries of settings, motor settings,
 * monitoring and IO terminal control infos, each keyed by a prefixed control id ("Setting_",
 * "MotorSetting_", "Monitoring_", "InputOutputTerminal_") and filled from parameters in the RAM
 * configuration or the device model. Each Add*Parameter method creates an info, subscribes or
 * registers linkers for its attributes, and mirrors the parameter into a matching "current" group.
 * Linker callbacks come back through NotificationLinkedDataHasChanged, which routes by id prefix
 * and suffix to the Update*Info methods that recompute control type, displayed value and enabled
 * state. InitializeModel subscribes to the three option slot attributes O1CT, O2CT and O3CT; their
 * changes add or drop option board IO terminals and, for O1CT only, the DPAC parameter subgroups.
 * The Unlink* methods undo the registrations and remove entries from both the dictionary and the
 * group, so the two stay in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using CommonParameterTemplates;
using OperateV2.Model;
using Operate.Common;
using Utilities = CommonDtmShared.Common.Utilities;
using Operate.Model;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;

namespace OpalDrivePanelPresenters.Operate
{
  /// <summary>
  /// The Current* dictionaries inherited from BusinessModel feed the HMI controls, while the
  /// current* groups below hold the same parameters inside the device model; every add and remove
  /// path here changes both, and a maintainer adding a new path must do the same.
  /// </summary>
  public class OpalOperateModel : BusinessModel
  {
    #region IO Parameter consolidate

    /// <summary>
    /// Recreated empty on every InitializeIOParameters call; nothing in this class adds entries to
    /// it.
    /// </summary>
    private Dictionary<string, IOParamControlInfo> DigitalInputIOParameters { get; set; }

    #endregion

    #region Private Fields

    /// <summary>
    /// Device model group that mirrors CurrentSettingsParameters. It is assigned in
    /// InitializeSettingParameters and stays null if that group is not found, and the unlink
    /// methods call RemoveParameter and Clear on it, so settings initialization has to have found
    /// it first.
    /// </summary>
    private IGroup currentSettingsParametersGroup;
    /// <summary>
    /// Mirror group for CurrentMonitoringParameters, assigned in InitializeMonitoringParameters
    /// under the same rule as the settings group.
    /// </summary>
    private IGroup currentMonitoringParametersGroup;
    /// <summary>
    /// Mirror group for CurrentMotorSettingsParameters, assigned in
    /// InitializeMotorSettingParameters.
    /// </summary>
    private IGroup currentMotorSettingParametersGroup;
    /// <summary>
    /// Option board IO groups, read once in InitializeIOParameters and null when the device model
    /// lacks them. UpdateIoTerminal adds their parameters as terminals when a slot holds the
    /// matching board and removes them when no slot does.
    /// </summary>
    private IGroup iostandardOptionBoardGroup;
    private IGroup iorelayOptionBoardGroup;
    /// <summary>
    /// Returned by SupportedMotorSettingsGroupName, which InitializeMotorSettingParameters uses to
    /// find the supported motor parameters.
    /// </summary>
    private const string NeraMotorSettingGroupName = "MotorParam";
    /// <summary>
    /// Property names looked up on the extended Value attribute. The Add*Parameter methods register
    /// a linker for each one that exists, and the Update*Info methods read them to set ModifiedFs,
    /// ModifiedCv and the enabled state.
    /// </summary>
    private const string PropertyModifiedfs = "ModifiedFS";
    private const string PropertyModifiedcv = "ModifiedCV";
    private const string PropertyReadOnly = "ReadOnly";
    /// <summary>
    /// AssignedValues text that UpdateIOParameterInfo treats as "no assignment". With this value
    /// the online branch is skipped and a bit terminal's Activated flag is not refreshed.
    /// </summary>
    private const string IONotAssigned = "Not assigned(NO)";
    /// <summary>
    /// Slot attribute values that stand for the two option boards handled here. They are compared
    /// with exact, case-sensitive string equality.
    /// </summary>
    private const string IOStandardOptionBoard = "IOSTD";
    private const string IORelayOptionBoard = "IOREL";
    /// <summary>
    /// Control ids of the frequency/pulse terminals. They equal "InputOutputTerminal_" plus the
    /// names in FrequencyImageParameters, and they get the Value-only fallback in
    /// UpdateIOParameterInfo when the full attribute set is missing.
    /// </summary>
    private const string PI7AControlId = "InputOutputTerminal_PI7A";
    private const string PI8AControlId = "InputOutputTerminal_PI8A";
    private const string PIAControlId = "InputOutputTerminal_PIA";
    private const string PTOEControlId = "InputOutputTerminal_PTOE";
    private const string PTOControlId = "InputOutputTerminal_PTO";
    #endregion

    #region Mutable Attributes

    /// <summary>
    /// Values of a parameter's MutableValue attribute. Never and Internal drop a parameter from the
    /// supported setting and motor lists. GatingOff marks a current parameter whose control is
    /// disabled while GatingOffHappened() is true.
    /// </summary>
    private static class MutableAttributeValues
    {
      /// <summary>
      /// Matched case-sensitively with string.Equals, like the other two values.
      /// </summary>
      public const string Never = "Never";
      public const string Internal = "Internal";
      public const string GatingOff = "GatingOff";
    }

    #endregion

    #region Mutable Parameter Ids

    /// <summary>
    /// Codes of current setting parameters whose MutableValue is GatingOff. AddSettingParameter
    /// appends to this list, so it must exist before that method runs; InitializeSettingParameters
    /// allocates it just before adding the current parameters. The motor list follows the same rule
    /// with AddMotorSettingParameter.
    /// </summary>
    private IList<string> mutableSettingParameterIds;
    private IList<string> mutableMotorSettingParameterIds;

    #endregion


    #region IO Order prefix String

    private class IOOrderPrefixString
    {
      public const string STO_Parameters = "ST";
      public const string LI_Parameters = "L";
      public const string AI_Parameters = "AI";
      public const string Relay_Parameters = "R";
      public const string DO_Parameters = "DO";
      public const string AO_Parameters = "AO";
      public const string P_Parameters = "P";
    }

    #endregion

    #region Constructors
    public OpalOperateModel(BusinessPresenter businessPresenter) : base(businessPresenter)
    {
    }

    #endregion

    #region Supported Parameter Group Names
    /// <summary>
    /// Name of the group that holds monitoring parameters shown in percent; the persistence and
    /// unlink methods below look it up by the same constant.
    /// </summary>
    protected override string SupportedMonitoringPercentageModeParameters
    {
      get { return MonitoringPercentageModeParameters; }
    }

    protected override string SupportedMotorSettingsGroupName
    {
      get { return NeraMotorSettingGroupName; }
    }


    #endregion

    #region public method

    /// <summary>
    /// Get the drive family selection
    /// </summary>
    /// <returns></returns>
    private string GetDriveFamilySelection()
    {
      string driveFamily = string.Empty;

      // The parameter manager brick is found by the kernel domain id plus a fixed suffix. If it is
      // missing, the method returns the empty string below.
      var paramManager = BusinessPresenter.Kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(
          BusinessPresenter.Kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel");

      if (paramManager != null)
      {
        // The Drive_Family attribute is cached in drive_family after the first successful lookup,
        // so later calls skip GetAttribute. A null result is retried on the next call.
        if (drive_family == null)
          drive_family = paramManager.parameterManagerPort.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Family");

        if (drive_family != null)
          return drive_family.AsString();
      }
      // Empty string when the brick or the attribute is not available. InitializeIOParameters then
      // treats the family as not "Standard".
      return driveFamily;

    }

    /// <summary>
    /// Initialize
    /// </summary>
    public override void Initialize()
    {
      // Exceptions from base initialization or the DPAC update are caught and ignored; a throw in
      // base.Initialize also skips the DPAC update.
      try
      {
        base.Initialize();
        // Brings the DPAC subgroups in line with slot 1's value at start, because
        // OptionBoardAttribOnValueChanged only reacts to later changes.
        UpdateDpacGroups(o1ctAttribute);
      }
      catch (Exception) {}
    }

    /// <summary>
    /// Unlink all parameter notifications
    /// </summary>
    public override void UnlinkAllParameterNotifications()
    {
      try
      {
        base.UnlinkAllParameterNotifications();

        // Detaches the handlers attached in InitializeModel. The null checks cover slots whose
        // attribute was never resolved.
        if (o1ctAttribute != null)
          o1ctAttribute.ValueChanged -= OptionBoardAttribOnValueChanged;
        if (o2ctAttribute != null)
          o2ctAttribute.ValueChanged -= OptionBoardAttribOnValueChanged;
        if (o3ctAttribute != null)
          o3ctAttribute.ValueChanged -= OptionBoardAttribOnValueChanged;
      }
      catch (Exception) {}
    }

    #endregion



    protected override void InitializeModel()
    {
      try
      {
        // Base initialization runs first; the slot subscriptions depend on RamConfiguration, which
        // the base model is expected to provide.
        base.InitializeModel();

        // Without a RAM configuration no slot attribute is resolved, so no option board terminals
        // or DPAC groups are ever handled.
        if (RamConfiguration != null)
        {
          // The GetParameter result is used without a null check. If a slot parameter is absent,
          // the exception ends this block in the catch, and later slots stay unresolved and
          // unsubscribed.
          o1ctAttribute = RamConfiguration.GetParameter("O1CT").GetAttribute("Value");
          if (o1ctAttribute != null)
            o1ctAttribute.ValueChanged += OptionBoardAttribOnValueChanged;

          o2ctAttribute = RamConfiguration.GetParameter("O2CT").GetAttribute("Value");
          if (o2ctAttribute != null)
            o2ctAttribute.ValueChanged += OptionBoardAttribOnValueChanged;

          o3ctAttribute = RamConfiguration.GetParameter("O3CT").GetAttribute("Value");
          if (o3ctAttribute != null)
            o3ctAttribute.ValueChanged += OptionBoardAttribOnValueChanged;
        }
      }
      catch (Exception) {}
    }

    #region Initialization

    protected override void InitializeIOParameters()
    {
      // The family decides which board's IO group supplies the base terminals.
      string driveFaimlySelection = GetDriveFamilySelection();
      // True only for an exact "Standard". An empty result from a failed lookup gives false and
      // selects the Fortis group, and this overwrites the field's default of true.
      standardFamilySelected = (driveFaimlySelection != null &&
                                driveFaimlySelection.Equals("Standard"));
      DigitalInputIOParameters = new Dictionary<string, IOParamControlInfo>();

      // Filled only on the first call and kept afterwards; its names match the frequency control
      // id constants.
      if (FrequencyImageParameters == null)
        FrequencyImageParameters = new List<string> {"PI7A", "PI8A", "PTO", "PIA", "PTOE"};

      if (DeviceModel != null)
      {
        //Get supported analog io parameter.     
        SupportedIOAnalogParamIds = GetGroupParametersMnemo(OperateAllIOAnalogParameters);
        //GetIOParameterGroup
        IGroup iOParamGroup = null;
        // Example: family "Standard" uses OperateOPALBoardIOSupportedParameters, and any other
        // value, including empty, uses OperateFortisBoardIOSupportedParameters.
        string iOParamGroupId = standardFamilySelected
          ? OperateOPALBoardIOSupportedParameters
          : OperateFortisBoardIOSupportedParameters;

        // When the group is missing, CurrentIOParameters is not reassigned here, and the option
        // board and ordering steps below work on whatever it already holds.
        if ((iOParamGroup = DeviceModel.GetGroup(iOParamGroupId)) != null)
        {
          // The "as List" cast gives null if the group returns another IList type. In that case
          // the whole terminal setup for the board is skipped.
          supportedIOParamList = iOParamGroup.GetParameters() as List<IParameter>;
          if (supportedIOParamList != null)
          {
            List<IParameter> subGroupParams = new List<IParameter>();

            foreach (IGroup subGroup in iOParamGroup.GetSubgroups())
            {
              if (subGroup != null && subGroupParams != null)
                subGroupParams.AddRange(subGroup.GetParameters() as List<IParameter>);
            }

            // Capacity is only a hint: the top-level count plus all subgroup parameter counts.
            CurrentIOParameters = new Dictionary<string, IOParamControlInfo>(supportedIOParamList.Count + subGroupParams.Count);

            // Subgroup parameters are added first and read from their own configuration (their
            // parent's id) rather than RAM, always as bit terminals. AddIOParameter skips keys it
            // already has, so a top-level parameter with the same id keeps the subgroup version.
            if (subGroupParams.Count > 0)
            {
              foreach (IParameter subGroupParameter in subGroupParams)
              {
                string configurationId = subGroupParameter.Parent.Id;
                string controlId = AddIOParameter(subGroupParameter.Id, configurationId);
                UpdateIOParameterInfo(controlId, configurationId);
              }
            }
            // Top-level terminals are read from RAM; AddIOParameter chooses analog or bit from
            // SupportedIOAnalogParamIds.
            foreach (IParameter ioParam in supportedIOParamList)
            {
              string controlId = AddIOParameter(ioParam.Id);
              UpdateIOParameterInfo(controlId);
            }
          }
        }

        // Either group may be null if the device model lacks it; UpdateIoTerminal checks for that.
        iostandardOptionBoardGroup = DeviceModel.GetGroup(OperateIOStdOptionBoardParameters);
        iorelayOptionBoardGroup = DeviceModel.GetGroup(OperateIORelayBoardParameters);
      }
      // Boards already present at start are added here, because the slot ValueChanged handlers
      // only fire on later changes. Each UpdateIoTerminal call also reorders the dictionary and
      // refreshes the IO controls.
      if (o1ctAttribute != null)
      {
        if (o1ctAttribute.AsString() == IOStandardOptionBoard ||
            o1ctAttribute.AsString() == IORelayOptionBoard)
        {
          UpdateIoTerminal(o1ctAttribute);
        }
      }
      if (o2ctAttribute != null)
      {
        if (o2ctAttribute.AsString() == IOStandardOptionBoard ||
            o2ctAttribute.AsString() == IORelayOptionBoard)
        {
          UpdateIoTerminal(o2ctAttribute);
        }
      }
      if (o3ctAttribute != null)
      {
        if (o3ctAttribute.AsString() == IOStandardOptionBoard ||
            o3ctAttribute.AsString() == IORelayOptionBoard)
        {
          UpdateIoTerminal(o3ctAttribute);
        }
      }
      // Final reorder, needed when no slot holds an option board and UpdateIoTerminal never ran.
      PopulateCurrentIODict();
    }


    private void PopulateCurrentIODict()
    {
      // Rebuilds the dictionary grouped by terminal kind in the order ST, L, AI, R, DO, AO, P. It
      // relies on a freshly built Dictionary enumerating in insertion order. Each filter uses
      // Contains on the whole key; for example "InputOutputTerminal_LI1" lands in the L group and
      // "InputOutputTerminal_PTO" in the P group. A key that matches none of the seven prefixes is
      // dropped from the rebuilt dictionary, so a new terminal kind needs a filter here.
      if (CurrentIOParameters != null && CurrentIOParameters.Count > 0)
      {
        var STO1A_Parameters = CurrentIOParameters.Where(x => x.Key.Contains("InputOutputTerminal_ST"));
        var LI_Parameters = CurrentIOParameters.Where(x => x.Key.Contains("InputOutputTerminal_L"));
        var AI_Parameters = CurrentIOParameters.Where(x => x.Key.Contains("InputOutputTerminal_AI"));
        var Relay_Parameters = CurrentIOParameters.Where(x => x.Key.Contains("InputOutputTerminal_R"));
        var DO_Parameters = CurrentIOParameters.Where(x => x.Key.Contains("InputOutputTerminal_DO"));
        var AO_Parameters = CurrentIOParameters.Where(x => x.Key.Contains("InputOutputTerminal_AO"));
        var P_Parameters = CurrentIOParameters.Where(x => x.Key.Contains("InputOutputTerminal_P"));

        // The seven prefixes are mutually exclusive after "InputOutputTerminal_", so no key
        // appears twice and ToDictionary does not hit a duplicate.
        var dict = STO1A_Parameters.Concat(LI_Parameters).Concat(AI_Parameters).Concat(Relay_Parameters)
                                   .Concat(DO_Parameters).Concat(AO_Parameters).Concat(P_Parameters);
        CurrentIOParameters = dict.ToDictionary(x => x.Key, x => x.Value);
      }
    }

    /// <summary>
    /// The override can only forbid unit changes. Parameters listed in unitChangeNotSupportedList
    /// (for example "UL1") return false, and every other case goes to the base model.
    /// </summary>
    public override bool IsUnitChangeSupported(IAttribute valueAttribute)
    {
      if (valueAttribute != null)
      {
        IElement parent = valueAttribute.Parent;
        if (parent != null && unitChangeNotSupportedList != null && unitChangeNotSupportedList.Contains(parent.Id))
        {
          return false;
        }
      }
      return base.IsUnitChangeSupported(valueAttribute);
    }

    /// <summary>
    /// Shared by all three slot attributes. UpdateDpacGroups acts only when the changed attribute
    /// belongs to O1CT, while UpdateIoTerminal handles any slot.
    /// </summary>
    private void OptionBoardAttribOnValueChanged(object sender, IAttribute attribute)
    {
      UpdateDpacGroups(attribute);
      UpdateIoTerminal(attribute);
    }

    /// <summary>
    /// Adds terminals for the board this attribute now names, then removes a board's terminals only
    /// when no slot holds it any longer. Example: O1CT and O2CT both hold IOSTD and O1CT changes to
    /// IOREL; the relay terminals are added and the standard ones stay because O2CT still has
    /// IOSTD.
    /// </summary>
    private void UpdateIoTerminal(IAttribute attribute)
    {
      // The attribute must be non-null. Both callers pass a slot attribute that was checked or
      // raised the event.
      if (attribute.AsString() == IOStandardOptionBoard && iostandardOptionBoardGroup != null)
      {
        foreach (var parameter in iostandardOptionBoardGroup.GetParameters())
        {
          string controlId = AddIOParameter(parameter.Id);
          UpdateIOParameterInfo(controlId);
        }
      }
      if (attribute.AsString() == IORelayOptionBoard && iorelayOptionBoardGroup != null)
      {
        foreach (var parameter in iorelayOptionBoardGroup.GetParameters())
        {
          var controlId = AddIOParameter(parameter.Id);
          UpdateIOParameterInfo(controlId);
        }
      }
      // This reads all three slot attributes directly. A slot whose attribute was not resolved in
      // InitializeModel counts as holding no board.
      if (o1ctAttribute?.AsString() != IOStandardOptionBoard &&
          o2ctAttribute?.AsString() != IOStandardOptionBoard &&
          o3ctAttribute?.AsString() != IOStandardOptionBoard &&
          iostandardOptionBoardGroup != null)
      {
        foreach (var parameter in iostandardOptionBoardGroup.GetParameters())
        {
          string controlId = "InputOutputTerminal_" + parameter.Id;
          // The key is built the same way AddIOParameter builds it. The ValueChanged subscriptions
          // made when the terminal was added are not detached here.
          if (CurrentIOParameters.ContainsKey(controlId))
          {
            CurrentIOParameters.Remove(controlId);
          }
        }
      }
      if (o1ctAttribute?.AsString() != IORelayOptionBoard &&
          o2ctAttribute?.AsString() != IORelayOptionBoard &&
          o3ctAttribute?.AsString() != IORelayOptionBoard &&
          iorelayOptionBoardGroup != null)
      {
        foreach (var parameter in iorelayOptionBoardGroup.GetParameters())
        {
          var controlId = "InputOutputTerminal_" + parameter.Id;

          if (CurrentIOParameters.ContainsKey(controlId))
          {
            CurrentIOParameters.Remove(controlId);
          }
        }
      }

      // Reorders after the adds, then lets the base model refresh the IO controls from the updated
      // dictionary.
      PopulateCurrentIODict();
      UpdateIOControls();
    }

    #endregion

    #region Notifications

    /// <summary>
    /// PPS19 - This method is an indirection use by PPS for updating, settings, motor settings and monitoring parameters.
    /// If it is generic, it should be moved to DtmPanelModel.
    /// </summary>
    /// <param name="objectId"></param>
    /// <param name="newValue"></param>
    public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
    {
      // Linker callback entry point. The prefix picks the section and, for settings and motor
      // settings, the suffix picks range, read-only or value handling.
      Debug.WriteLine("NotificationLinkedDataHasChanged objectId=" + objectId + " value=" + newValue);
      // Notifications with a null id or null value are dropped without any update.
      if (objectId != null && newValue != null)
      {
        string controlId = objectId.ToString();

        // Suffixes match the linker ids registered in AddSettingParameter. ModifiedFS is linked
        // under the plain control id, so its changes arrive in the plain value branch.
        if (controlId.StartsWith("Setting_"))
        {
          //PPS16b - Range notification catch here
          if (controlId.EndsWith("_Range"))
          {
            UpdateOnSettingRangeChange(controlId);
          }
            //PPS16b - ReadOnly notification catch here
          else if (controlId.EndsWith("_ReadOnly"))
          {
            UpdateOnSettingReadOnlyChanged(controlId);
          }
          else if (controlId.EndsWith("_ModifiedCv"))
          {
            // Strips the suffix to get back the control id, for example "Setting_ACC_ModifiedCv"
            // becomes "Setting_ACC".
            controlId = controlId.Substring(0, controlId.IndexOf("_ModifiedCv", StringComparison.InvariantCulture));
            UpdateOnSettingParameterValueChange(controlId);
          }
          else
          {
            UpdateOnSettingParameterValueChange(controlId);
          }
        }
        else if (controlId.StartsWith("MotorSetting_"))
        {
          // Same routing as the settings branch, for ids registered by AddMotorSettingParameter.
          if (controlId.EndsWith("_Range"))
          {
            UpdateOnMotorSettingRangeChange(controlId);
          }
          else if (controlId.EndsWith("_ReadOnly"))
          {
            UpdateOnMotorSettingReadOnlyChanged(controlId);
          }
          else if (controlId.EndsWith("_ModifiedCv"))
          {
            controlId = controlId.Substring(0, controlId.IndexOf("_ModifiedCv", StringComparison.InvariantCulture));
            UpdateOnMotorSettingParameterValueChange(controlId);
          }
          else
          {
            UpdateOnMotorSettingParameterValueChange(controlId);
          }
        }
        else if (controlId.StartsWith("Monitoring_"))
        {
          // Monitoring registers only a plain value linker, so no suffix handling is needed.
          UpdateOnMonitoringParameterValueChange(controlId);
        }
        else if (controlId.StartsWith("InputOutputTerminal_"))
        {
          // IO terminals mostly refresh through OnAttributeChanged, and linker ids with this
          // prefix reach the same update.
          UpdateOnIOParameterValueChange(controlId);
        }
      }
    }

    #endregion

    #region Monitoring Parameter Group Methods

    protected override void InitializeMonitoringParameters()
    {
      if (DeviceModel != null)
      {
        IGroup supportedMonitoringGroup;

        // Both the supported and the current monitoring groups must exist; otherwise the
        // monitoring dictionary is not recreated.
        if ((supportedMonitoringGroup = DeviceModel.GetGroup("OperateMonitoringSupportedParameters")) != null)
        {
          if ((currentMonitoringParametersGroup = DeviceModel.GetGroup("OperateMonitoringCurrentParameters")) != null)
          {
            SupportedMonitoringParamList =
              supportedMonitoringGroup.GetParameters() as List<IParameter>;
            if (SupportedMonitoringParamList != null)
            {
              // The dictionary is recreated empty, then refilled from the parameters already in
              // the current group, so a saved selection is restored.
              CurrentMonitoringParameters = new Dictionary<string, MonitoringParamControlInfo>(SupportedMonitoringParamList.Count);
              IList<IParameter> currentMonitoringParams = currentMonitoringParametersGroup.GetParameters();
              if (currentMonitoringParams != null)
              {
                foreach (IParameter monitoringParam in currentMonitoringParams)
                {
                  string controlId = AddMonitoringParameter(monitoringParam.Id);
                  UpdateMonitoringParameterInfo(controlId);
                }
              }

              // Each call adds another subscription to the group's modified-state event.
              currentMonitoringParametersGroup.OnGroupModifiedStateChange += OnGroupModifiedStateChange;
            }
          }
        }
      }
    }

    #endregion
    #region Setting Parameter Group Methods

    /// <summary>
    /// Walks the group depth-first, adding its own parameters before recursing into subgroups.
    /// Contains skips a parameter already collected through another subgroup. A group whose
    /// GetParameters is not a List adds nothing, but its subgroups are still visited.
    /// SupportedSettingParamList must be allocated before the first call.
    /// </summary>
    private void FillSupportedSettingsParameterList(IGroup group)
    {
      var paramList = group.GetParameters() as List<IParameter>;
      if (paramList != null)
      {
        foreach (var item in paramList)
        {
          if (!SupportedSettingParamList.Contains(item))
          {
            SupportedSettingParamList.Add(item);
          }
        }

      }

      foreach (var sunGroup in group.GetSubgroups())
      {
        FillSupportedSettingsParameterList(sunGroup);
      }

    }

    /// <summary>
    /// Same walk as the settings version, filling SupportedMotorSettingParamList, which must be
    /// allocated first.
    /// </summary>
    private void FillSupportedMotorParameterList(IGroup group)
    {
      var paramList = group.GetParameters() as List<IParameter>;
      if (paramList != null)
      {
        foreach (var item in paramList)
        {
          if (!SupportedMotorSettingParamList.Contains(item))
          {
            SupportedMotorSettingParamList.Add(item);
          }
        }

      }

      foreach (var subGroup in @group.GetSubgroups())
      {
        FillSupportedMotorParameterList(subGroup);
      }

    }

    protected override void InitializeSettingParameters()
    {
      if (DeviceModel != null)
      {
        IGroup supportedSettingsGroup;

        if ((supportedSettingsGroup = DeviceModel.GetGroup(SupportedSettingsGroupName)) != null)
        {
          if ((currentSettingsParametersGroup = DeviceModel.GetGroup("OperateSettingsCurrentParameters")) != null)
          {
            // A fresh list on every initialization, so the recursive fill starts empty.
            SupportedSettingParamList = new List<IParameter>();

            FillSupportedSettingsParameterList(supportedSettingsGroup);

            // Exclusions are collected first and removed afterwards, because removing from the
            // list while enumerating it would throw. A parameter is excluded when MutableValue is
            // Never or Internal, or when it has no MutableValue attribute at all. Example: a
            // parameter with "GatingOff" stays and is tracked later in AddSettingParameter.
            var exclueParamList = new List<IParameter>();
            foreach (var param in SupportedSettingParamList)
            {
              var attriMutableValue = GetAttributeOfParameterFromRAM(param.Id, "MutableValue");
              if (attriMutableValue != null)
              {
                var mutableAttriValue = attriMutableValue.AsString();
                if (string.Equals(mutableAttriValue, MutableAttributeValues.Never) || string.Equals(mutableAttriValue, MutableAttributeValues.Internal))
                {
                  exclueParamList.Add(param);
                }
              }
              else
              {
                exclueParamList.Add(param);
              }
            }
            foreach (var param in exclueParamList)
            {
              SupportedSettingParamList.Remove(param);
            }

            // The dictionary and the gating list are recreated before the saved current parameters
            // are re-added through AddSettingParameter, which fills both.
            CurrentSettingsParameters = new Dictionary<string, SettingParamControlInfo>(SupportedSettingParamList.Count);
            mutableSettingParameterIds = new List<string>(SupportedSettingParamList.Count);
            IList<IParameter> currentSettingParams = currentSettingsParametersGroup.GetParameters();
            if (currentSettingParams != null)
            {
              foreach (IParameter settingParam in currentSettingParams)
              {
                string controlId = AddSettingParameter(settingParam.Id);
                UpdateSettingParameterInfo(controlId);
              }
            }
            // Lets the base model report the group's modified state to the panel.
            currentSettingsParametersGroup.OnGroupModifiedStateChange += OnGroupModifiedStateChange;
          }
        }
      }
    }

    protected override void InitializeMotorSettingParameters()
    {
      if (DeviceModel != null)
      {
        IGroup supportedSettingsGroup;

        if ((supportedSettingsGroup = DeviceModel.GetGroup(SupportedMotorSettingsGroupName)) != null)
        {
          if ((currentMotorSettingParametersGroup = DeviceModel.GetGroup("OperateMotorCurrentParameters")) != null)
          {
            // Same sequence as InitializeSettingParameters: collect the supported parameters, drop
            // Never/Internal or missing MutableValue, then re-add the saved current motor
            // parameters.
            SupportedMotorSettingParamList = new List<IParameter>();

            FillSupportedMotorParameterList(supportedSettingsGroup);

            // Built and removed in two passes for the same enumeration reason as the settings
            // list.
            var exclueParamList = new List<IParameter>();
            foreach (var param in SupportedMotorSettingParamList)
            {
              var attriMutableValue = GetAttributeOfParameterFromRAM(param.Id, "MutableValue");
              if (attriMutableValue != null)
              {
                var mutableAttriValue = attriMutableValue.AsString();
                if (string.Equals(mutableAttriValue, MutableAttributeValues.Never) || string.Equals(mutableAttriValue, MutableAttributeValues.Internal))
                {
                  exclueParamList.Add(param);
                }
              }
              else
              {
                exclueParamList.Add(param);
              }
            }
            foreach (var param in exclueParamList)
            {
              SupportedMotorSettingParamList.Remove(param);
            }

            // Recreated here so that AddMotorSettingParameter can add to both.
            CurrentMotorSettingsParameters = new Dictionary<string, SettingParamControlInfo>(SupportedMotorSettingParamList.Count);
            mutableMotorSettingParameterIds = new List<string>(SupportedMotorSettingParamList.Count);
            IList<IParameter> currentSettingParams = currentMotorSettingParametersGroup.GetParameters();
            if (currentSettingParams != null)
            {
              foreach (IParameter settingParam in currentSettingParams)
              {
                string controlId = AddMotorSettingParameter(settingParam.Id);
                UpdateMotorSettingParameterInfo(controlId);
              }
            }
            currentMotorSettingParametersGroup.OnGroupModifiedStateChange += OnGroupModifiedStateChange;
          }
        }
      }
    }

    /// <summary>
    /// Shared by the settings, motor and monitoring current groups; the group id tells the base
    /// model which section changed.
    /// </summary>
    private void OnGroupModifiedStateChange(IGroup group, bool modified)
    {
      UpdateOnGroupModifiedStateChange(group.Id, modified);
    }

    /// <summary>
    /// Returns the new control id, or null when the id is empty, already present, or not found in
    /// RAM as a DeviceParameter. In those cases nothing is registered or added.
    /// </summary>
    protected override string AddSettingParameter(string parameterId)
    {
      string controlId;
      if (string.IsNullOrEmpty(parameterId))
        return null;

      controlId = "Setting_" + parameterId;

      if (!CurrentSettingsParameters.ContainsKey(controlId))
      {
        SettingParamControlInfo info = new SettingParamControlInfo { Id = controlId, Code = parameterId };
        DeviceParameter currentSettingParam = GetParameterFromRAM(parameterId) as DeviceParameter;
        if (currentSettingParam != null)
        {
          //if PPS16b - This lines below for updating the group
          string longLabel = GetAttributeValueOfParameterFromRAM(info.Code, "LongLabel");
          IAttribute attributeRanged = GetAttributeOfParameterFromRAM(info.Code, "RangeChanged");
          IAttribute attributeValue = GetAttributeOfParameterFromRAM(info.Code, "Value");

          //PPS18 - This for setting the ParametersControlInfo for HMI
          info.LongLabel = longLabel;
          if (attributeRanged != null)
          {
            // The range linker is bound to the attribute object, while the value linkers below are
            // bound to a path of the form PMId|Path|ATB#... string.
            RegisterLinker(info.Id + "_Range", attributeRanged);
          }

          if (attributeValue != null)
          {
            // The plain id follows DisplayedValue, so the control shows the formatted value rather
            // than the raw one.
            RegisterLinker(info.Id, currentSettingParam.PMId + "|" + currentSettingParam.Path + "|ATB#DisplayedValue");

            //PPS16b - PP2-84 -> Added notification for modified (after attribute value ReadOnly property gives same notification as for ranged)
            IExtendedAttribute extendedAttribute = attributeValue as IExtendedAttribute;
            if (extendedAttribute != null)
            {
              // ModifiedFS shares the plain id and arrives as a value change. ModifiedCV and
              // ReadOnly get suffixed ids, which NotificationLinkedDataHasChanged routes
              // separately.
              if (extendedAttribute.GetProperty(PropertyModifiedfs) != null)
                RegisterLinker(info.Id, currentSettingParam.PMId + "|" + currentSettingParam.Path + "|ATB#Value|PPT#ModifiedFS");

              if (extendedAttribute.GetProperty(PropertyModifiedcv) != null)
                RegisterLinker(info.Id + "_ModifiedCv", currentSettingParam.PMId + "|" + currentSettingParam.Path + "|ATB#Value|PPT#ModifiedCV");

              if (extendedAttribute.GetProperty(PropertyReadOnly) != null)
              {
                RegisterLinker(info.Id + "_ReadOnly", currentSettingParam.PMId + "|" + currentSettingParam.Path + "|ATB#Value|PPT#ReadOnly");
              }
            }

          }
          // The entry is added after its linkers are registered, whatever the linker setup found.
          CurrentSettingsParameters.Add(info.Id, info);

          var mutableAttribute = GetAttributeOfParameterFromRAM(parameterId, "MutableValue");
          if (mutableAttribute != null)
          {
            string mutableValue = mutableAttribute.AsString();
            // Only GatingOff parameters are tracked. UpdateSettingParameterInfo disables their
            // control while gating off has happened.
            if (string.Equals(mutableValue, MutableAttributeValues.GatingOff))
            {
              mutableSettingParameterIds.Add(parameterId);
            }
          }

          // The parameter is already known non-null here. The check that matters is the group,
          // which is null before InitializeSettingParameters finds it.
          if (currentSettingsParametersGroup != null && currentSettingParam != null)
          {
            currentSettingsParametersGroup.AddParameter(currentSettingParam, currentSettingParam.Id);
          }
          return info.Id;
        }
      }
      return null;
    }

    /// <summary>
    /// Mirror of AddSettingParameter for the "MotorSetting_" prefix, writing to the motor
    /// dictionary, the motor gating list and the motor current group.
    /// </summary>
    protected override string AddMotorSettingParameter(string parameterId)
    {
      string controlId;
      if (string.IsNullOrEmpty(parameterId))
        return null;

      controlId = "MotorSetting_" + parameterId;

      if (!CurrentMotorSettingsParameters.ContainsKey(controlId))
      {
        SettingParamControlInfo info = new SettingParamControlInfo { Id = controlId, Code = parameterId };
        DeviceParameter currentSettingParam = GetParameterFromRAM(parameterId) as DeviceParameter;
        if (currentSettingParam != null)
        {
          //if PPS16b - This lines below for updating the group
          string longLabel = GetAttributeValueOfParameterFromRAM(info.Code, "LongLabel");
          IAttribute attributeRanged = GetAttributeOfParameterFromRAM(info.Code, "RangeChanged");
          IAttribute attributeValue = GetAttributeOfParameterFromRAM(info.Code, "Value");
          //PPS18 - This for setting the ParametersControlInfo for HMI
          info.LongLabel = longLabel;
          if (attributeRanged != null)
          {
            // Suffixed ids here route to the motor branch of NotificationLinkedDataHasChanged.
            RegisterLinker(info.Id + "_Range", attributeRanged);
          }

          if (attributeValue != null)
          {
            RegisterLinker(info.Id, currentSettingParam.PMId + "|" + currentSettingParam.Path + "|ATB#DisplayedValue");
            //PPS16b - PP2-84 -> Added notification for modified (after attribute value ReadOnly property gives same notification as for ranged)
            IExtendedAttribute extendedAttribute = attributeValue as IExtendedAttribute;
            if (extendedAttribute != null)
            {
              if (extendedAttribute.GetProperty(PropertyModifiedfs) != null)
                RegisterLinker(info.Id, currentSettingParam.PMId + "|" + currentSettingParam.Path + "|ATB#Value|PPT#ModifiedFS");

              if (extendedAttribute.GetProperty(PropertyModifiedcv) != null)
                RegisterLinker(info.Id + "_ModifiedCv", currentSettingParam.PMId + "|" + currentSettingParam.Path + "|ATB#Value|PPT#ModifiedCV");

              if (extendedAttribute.GetProperty(PropertyReadOnly) != null)
              {
                RegisterLinker(info.Id + "_ReadOnly", currentSettingParam.PMId + "|" + currentSettingParam.Path + "|ATB#Value|PPT#ReadOnly");
              }
            }

          }
          // The gating list written just below must already exist, which
          // InitializeMotorSettingParameters guarantees before calling this.
          CurrentMotorSettingsParameters.Add(info.Id, info);

          var mutableAttribute = GetAttributeOfParameterFromRAM(parameterId, "MutableValue");
          if (mutableAttribute != null)
          {
            string mutableValue = mutableAttribute.AsString();
            if (string.Equals(mutableValue, MutableAttributeValues.GatingOff))
            {
              mutableMotorSettingParameterIds.Add(parameterId);
            }
          }

          if (currentMotorSettingParametersGroup != null && currentSettingParam != null)
          {
            currentMotorSettingParametersGroup.AddParameter(currentSettingParam, currentSettingParam.Id);
          }
          return info.Id;
        }
      }
      return null;
    }

    #endregion
    #region Monitoring

    /// <summary>
    /// Returns the control id, or null for an empty id, a duplicate, or a parameter missing from
    /// RAM. The info is seeded with displayed factory, min and max values, which
    /// MonitoringParameter_AttributeChanged keeps current afterwards.
    /// </summary>
    protected override string AddMonitoringParameter(string parameterId)
    {
      string controlId;
      if (string.IsNullOrEmpty(parameterId))
        return null;

      controlId = "Monitoring_" + parameterId;

      if (!CurrentMonitoringParameters.ContainsKey(controlId))
      {
        MonitoringParamControlInfo info = new MonitoringParamControlInfo { Id = controlId, Code = parameterId };
        DeviceParameter currentMonitoringParam = GetParameterFromRAM(parameterId) as DeviceParameter;
        if (currentMonitoringParam != null)
        {
          //PPS18 - Lines below for setting the LongeLabel, FactoryValue, MinValue & MaxVaue from RAM --> Group
          string longLabel = GetAttributeValueOfParameterFromRAM(info.Code, "LongLabel");
          IAttribute attributeValue = GetAttributeOfParameterFromRAM(info.Code, "Value");

          string factoryValue = currentMonitoringParam.DisplayedFactoryValue;
          string minValue = currentMonitoringParam.DisplayedMinValue;
          string maxValue = currentMonitoringParam.DisplayedMaxValue;

          //PPS18 - Lines below for setting the ParametersControlInfo
          info.LongLabel = longLabel;
          info.FactoryValue = factoryValue;
          info.MinValue = minValue;
          info.MaxValue = maxValue;

          //PPS18 - AttributChanged Event execute here RegisterLinker
          ((ParametersManager.Valorizations.Parameters.CustomParameter)currentMonitoringParam).AttributeChanged += MonitoringParameter_AttributeChanged;
          if (attributeValue != null)
          {
            // Monitoring links to ATB#Value, unlike settings, which link to ATB#DisplayedValue.
            RegisterLinker(info.Id, currentMonitoringParam.PMId + "|" + currentMonitoringParam.Path + "|ATB#Value");
          }
          CurrentMonitoringParameters.Add(info.Id, info);

          // The group check matters only before InitializeMonitoringParameters has found the
          // current group.
          if (currentMonitoringParametersGroup != null && currentMonitoringParam != null)
          {
            currentMonitoringParametersGroup.AddParameter(currentMonitoringParam, currentMonitoringParam.Id);
          }
          return info.Id;
        }
      }
      return null;
    }

    /// <summary>
    /// Keeps the seeded display values current. Only parameters still in the dictionary are
    /// updated, and attribute names other than the four displayed ones are ignored.
    /// </summary>
    private void MonitoringParameter_AttributeChanged(object sender, AttributeChangedEventArgs e)
    {
      Debug.WriteLine("MonitoringParameter_AttributeChanged");
      DeviceParameter parameter = sender as DeviceParameter;
      if (parameter != null)
      {
        string controlId = "Monitoring_" + parameter.Id;
        if (CurrentMonitoringParameters.ContainsKey(controlId))
        {
          switch (e.AttributeName)
          {
            case "DisplayedFactoryValue":
              CurrentMonitoringParameters[controlId].FactoryValue = parameter.DisplayedFactoryValue;
              break;
            case "DisplayedMinValue":
              CurrentMonitoringParameters[controlId].MinValue = parameter.DisplayedMinValue;
              break;
            case "DisplayedMaxValue":
              CurrentMonitoringParameters[controlId].MaxValue = parameter.DisplayedMaxValue;
              break;
            case "DisplayedValue":
              CurrentMonitoringParameters[controlId].Value = parameter.DisplayedValue;
              break;
          }

        }

      }
    }

    #endregion

    #region Parameter Group Persistance

    /// <summary>
    /// Only removes: any parameter in the percentage group whose id is not the Code of an info in
    /// iList is dropped. Nothing is added here, which PersistParameterForPercentageUnit handles per
    /// parameter.
    /// </summary>
    public override void SynchronizePercentageModeParametersGroup(IList<MonitoringParamControlInfo> iList)
    {

      IGroup monitoringPercentageModeGroup;

      var supportedMonitoringPercentageParamIds = new List<string>();
      if (DeviceModel != null)
      {
        if ((monitoringPercentageModeGroup = DeviceModel.GetGroup(MonitoringPercentageModeParameters)) != null)
        {
          // Collects the codes to keep. For example, with infos coded "ACC" and "DEC", every other
          // parameter leaves the group.
          foreach (MonitoringParamControlInfo info in iList)
          {
            supportedMonitoringPercentageParamIds.Add(info.Code);
          }
          IList<IParameter> currentMonitoringPercentageParams = monitoringPercentageModeGroup.GetParameters();
          foreach (IParameter param in currentMonitoringPercentageParams)
          {
            if (!supportedMonitoringPercentageParamIds.Contains(param.Id))
            {
              monitoringPercentageModeGroup.RemoveParameter(param.Id);
            }
          }
        }
      }
    }

    /* PPS19- This method only add and remove the parameters (to and from MonitoringPercentageModeGroup/Dictionary) 
       and updates the text box continuously but not the ratio/used in the combobox. This method is needed for only the some parameters, e.g ACC (FPS18-TC04)
    */
    public override void PersistParameterForPercentageUnit(MonitoringParamControlInfo controlInfo)
    {
      // An exact "%" unit adds the RAM parameter to the percentage group, and any other unit
      // removes it if present. Example: switching ACC from "%" to "s" removes ACC. The HMI is not
      // updated here.
      if (DeviceModel != null)
      {
        IGroup monitoringPercentageModeGroup;

        if ((monitoringPercentageModeGroup = DeviceModel.GetGroup(MonitoringPercentageModeParameters)) != null)
        {
          //PPS42 - Check the SelectedUnit whether its contains % if yes add MonitoringDict to the MOnitoringPercentageGrp, else if no Remove it from the MonitoringPercentageGrp
          //PPS42 - This only update the Monitoring Dictionary in Business Model but not in HMI (inorder to accessing only business logics/ backup concept)
          if ("%".Equals(controlInfo.SelectedUnit))
          {
            DeviceParameter currentMonitoringParam = GetParameterFromRAM(controlInfo.Code) as DeviceParameter;
            if (currentMonitoringParam != null)
            {
              monitoringPercentageModeGroup.AddParameter(currentMonitoringParam, currentMonitoringParam.Id);
            }
          }
          else
          {
            DeviceParameter currentMonitoringParam = monitoringPercentageModeGroup.GetParameter(controlInfo.Code) as DeviceParameter;
            if (currentMonitoringParam != null)
            {
              monitoringPercentageModeGroup.RemoveParameter(currentMonitoringParam.Id);
            }
          }
        }
      }
    }

    #endregion

    #region Monitoring Parameter Group Methods

    /// <summary>
    /// The link is unregistered even when the id is not in the dictionary. The group, dictionary
    /// and percentage group are changed only for a known entry.
    /// </summary>
    public override void UnlinkMonitoringParameterNotifications(string controlId)
    {
      if (!string.IsNullOrEmpty(controlId))
      {
        BusinessPresenter.UnRegisterLink(controlId);
        MonitoringParamControlInfo info;
        if (CurrentMonitoringParameters.TryGetValue(controlId, out info))
        {
          // The current group has to be initialized for a known entry, since entries only exist
          // after InitializeMonitoringParameters.
          currentMonitoringParametersGroup.RemoveParameter(info.Code);

          //PPS18-TC03 - Removes the CurrentMonitoringParameters instance from the Dictionary

          CurrentMonitoringParameters.Remove(controlId);
          // The FDT side is told after each single removal, unlike the Unlink All methods.
          NotifyToFDTOnParameterChanged();
        }
        //PPS20- Removes the currentMonitoringParameter Group instance from the MonitoringGroup (for NOCOPY invalid OPN for OperateV2.dll)
        if (DeviceModel != null && info != null)

        {
          IGroup monitoringPercentageModeGroup;

          // The parameter also leaves the percentage group, because a removed monitoring control
          // should not stay saved in percent mode.
          if ((monitoringPercentageModeGroup = DeviceModel.GetGroup(MonitoringPercentageModeParameters)) != null)
          {
            monitoringPercentageModeGroup.RemoveParameter(info.Code);
          }
        }
      }
    }

    #endregion
    #region Setting Parameter Group Methods

    /// <summary>
    /// Accepts both setting and motor setting ids. The links are unregistered first, and the prefix
    /// then chooses which dictionary and group lose the entry.
    /// </summary>
    public override void UnlinkSettingParameterNotifications(string controlId)
    {
      if (!string.IsNullOrEmpty(controlId))
      {
        UnRegisterControlLink(controlId);
        SettingParamControlInfo info;
        if (controlId.StartsWith("Setting_"))
        {
          if (CurrentSettingsParameters.TryGetValue(controlId, out info))
          {
            currentSettingsParametersGroup.RemoveParameter(info.Code);
            CurrentSettingsParameters.Remove(controlId);
            NotifyToFDTOnParameterChanged();
          }

        }
        else if (controlId.StartsWith("MotorSetting_"))
        {
          if (CurrentMotorSettingsParameters.TryGetValue(controlId, out info))
          {
            currentMotorSettingParametersGroup.RemoveParameter(info.Code);
            CurrentMotorSettingsParameters.Remove(controlId);
            NotifyToFDTOnParameterChanged();
          }
        }
      }
    }

    /// <summary>
    /// Drops the value, range and read-only links registered by the Add*Parameter methods.
    /// </summary>
    private void UnRegisterControlLink(string controlId)
    {
      BusinessPresenter.UnRegisterLink(controlId);
      BusinessPresenter.UnRegisterLink(controlId + "_Range");
      BusinessPresenter.UnRegisterLink(controlId + "_ReadOnly");
    }

    /// <summary>
    /// Looks only in the motor dictionary, so a "Setting_" id has its links dropped but its entry
    /// kept.
    /// </summary>
    public override void UnlinkMotorSettingParameterNotifications(string controlId)
    {
      if (!string.IsNullOrEmpty(controlId))
      {
        UnRegisterControlLink(controlId);
        SettingParamControlInfo info;
        if (CurrentMotorSettingsParameters.TryGetValue(controlId, out info))
        {
          currentMotorSettingParametersGroup.RemoveParameter(info.Code);
          CurrentMotorSettingsParameters.Remove(controlId);
          NotifyToFDTOnParameterChanged();
        }
      }
    }

    /// <summary>
    /// Clears links, group and dictionary in one pass without notifying FDT. The motor group is
    /// non-null whenever the dictionary exists, because both are set in the same branch of
    /// InitializeMotorSettingParameters.
    /// </summary>
    public override void UnlinkAllMotorSettingsParameterNotifications()
    {
      if (CurrentMotorSettingsParameters != null)
      {
        foreach (var paramInfo in CurrentMotorSettingsParameters)
        {
          UnRegisterControlLink(paramInfo.Key);
        }

        currentMotorSettingParametersGroup.Clear();
        CurrentMotorSettingsParameters.Clear();
      }
    }

    /// <summary>
    /// Same as the motor version, for the settings dictionary and group.
    /// </summary>
    public override void UnlinkAllSettingsParameterNotifications()
    {
      if (CurrentSettingsParameters != null)
      {
        foreach (var paramInfo in CurrentSettingsParameters)
        {
          UnRegisterControlLink(paramInfo.Key);
        }

        currentSettingsParametersGroup.Clear();
        CurrentSettingsParameters.Clear();
      }
    }

    #endregion

    #region Monitoring Parameter Group Methods

    /// <summary>
    /// Monitoring registers only the plain link, so one UnRegisterLink per entry is enough.
    /// </summary>
    public override void UnlinkAllMonitoringParameterNotifications()
    {
      if (CurrentMonitoringParameters != null)
      {
        foreach (var paramInfo in CurrentMonitoringParameters)
        {
          BusinessPresenter.UnRegisterLink(paramInfo.Key);
        }

        currentMonitoringParametersGroup.Clear();
        CurrentMonitoringParameters.Clear();

      }
    }

    #endregion

    #region Notification Triggered Methods
    /// <summary>
    /// PPS19 - if it is generic it should be moved to DtmPanelModel
    /// </summary>
    /// <param name="controlId"></param>
    /// <returns></returns>
    protected override bool UpdateSettingParameterInfo(string controlId)
    {
      // Returns true only when the entry exists and its RAM Value attribute has a DataType;
      // otherwise the info is left unchanged.
      bool returnValue = false;
      SettingParamControlInfo info;
      if (!string.IsNullOrEmpty(controlId) && CurrentSettingsParameters.TryGetValue(controlId, out info))
      {
        var ramAttribute = GetAttributeOfParameterFromRAM(info.Code, "Value");
        if (ramAttribute != null)
        {
          var ramParamValueDataType = ramAttribute.DataType;
          if (ramParamValueDataType != null)
          {
            // The control kind comes from the name of the data type's base class. A name starting
            // with "Enum" gives a combo box, and anything else gives a text box.
            var type = ramParamValueDataType.GetType().BaseType;

            //PPS16b - Enums are string, so changed this if condition from object to attribute
            if (type != null && type.Name.StartsWith("Enum"))
            {
              info.ValueControlType = ValueControlType.ComboBox;
              //PPS16b - Possible vlaue based on situation, Locker role(Authentification), can be string or enum
              var items = new Collection<string>(GetPossibleValues(ramAttribute));
              // The item collection is replaced only when its contents differ, so an unchanged
              // list keeps the same instance for the HMI.
              if (!Utilities.AreEnumItemsEqual(info.EnumItems, items))
              {
                info.EnumItems = items;
              }
            }
            else
            {
              info.ValueControlType = ValueControlType.TextBox;
            }

            //PPS16b - Updates the parameter attribute depending on online/role/MMI
            string displayedValue = GetDisplayModeValue(ramAttribute);
            // An empty display value keeps the previous Value rather than blanking the control.
            if (!string.IsNullOrEmpty(displayedValue))
            {
              info.Value = displayedValue;
            }
            // GatingOff parameters are disabled while GatingOffHappened() is true; every other
            // parameter starts enabled.
            if (mutableSettingParameterIds.Contains(info.Code))
            {
              info.ValueControlEnabled = GatingOffHappened() ? false : true;
            }
            else
            {
              info.ValueControlEnabled = true;
            }
            IExtendedAttribute extendedAttribute = ramAttribute as IExtendedAttribute;
            if (extendedAttribute != null)
            {
              IAttribute modifiedAttribute = extendedAttribute.GetProperty(PropertyModifiedfs);
              if (modifiedAttribute != null)
              {
                // ModifiedFs and ModifiedCv change only when the property exists; otherwise their
                // earlier values stay.
                info.ModifiedFs = modifiedAttribute.AsBoolean();
              }

              IAttribute modifiedCVAttribute = extendedAttribute.GetProperty(PropertyModifiedcv);
              if (modifiedCVAttribute != null)
              {
                info.ModifiedCv = modifiedCVAttribute.AsBoolean();
              }

              IAttribute readOnlyAttribute = extendedAttribute.GetProperty(PropertyReadOnly);
              if (readOnlyAttribute != null)
              {
                // ReadOnly can only disable. Example: enabled true with ReadOnly true gives false,
                // while a gated control stays disabled whatever ReadOnly says.
                info.ValueControlEnabled = info.ValueControlEnabled && (!readOnlyAttribute.AsBoolean());
              }
            }

            returnValue = true;

          }

        }
      }
      return returnValue;
    }

    /// <summary>
    /// PPS19 - if it is generic it should be moved to DtmPanelModel
    /// </summary>
    /// <param name="controlId"></param>
    /// <returns></returns>
    protected override bool UpdateIOParameterInfo(string controlId)
    {
      // The main path needs AssignedValues, Activated and Value in RAM and then returns true.
      // Terminals missing any of these may still get the frequency fallback below, which returns
      // false.
      bool returnValue = false;
      IOParamControlInfo info;
      IAttribute attributeAssignedValues;
      IAttribute attributeActivated;
      IAttribute attributeValue;
      if (!string.IsNullOrEmpty(controlId) && CurrentIOParameters.TryGetValue(controlId, out info))
      {
        if ((attributeAssignedValues = GetAttributeOfParameterFromRAM(info.Code, "AssignedValues")) != null)
        {
          if ((attributeActivated = GetAttributeOfParameterFromRAM(info.Code, "Activated")) != null)
          {
            if ((attributeValue = GetAttributeOfParameterFromRAM(info.Code, "Value")) != null)
            {
              string assignedValues = attributeAssignedValues.AsString();
              bool activated = attributeActivated.AsBoolean();
              string value = attributeValue.AsString();
              // Online, a real assignment shows the AssignedValues text as is. Online with an
              // empty or "Not assigned(NO)" text falls to the last branch and becomes unassigned.
              if (Online && !string.IsNullOrEmpty(assignedValues) && assignedValues != IONotAssigned)
              {
                info.Assigned = true;
                info.Value = assignedValues;
                info.AssignedParamCode = string.Empty;
                info.Activated = activated;
              }
              else if (!Online && !string.IsNullOrEmpty(value))
              {
                // Offline, a Value attribute that is not enumerable leaves Assigned and Value as
                // they were.
                IEnumerableAttribute enumVal = attributeValue as IEnumerableAttribute;
                if (enumVal != null)
                {
                  // The display text is converted back to a code so the "NO" test compares codes,
                  // ignoring case.
                  string val = enumVal.GetDisplayedValueFromCode(value);
                  string codeValue = enumVal.GetCodeValueFromDisplayedValue(val);
                  if (!string.Equals(codeValue, "NO", StringComparison.OrdinalIgnoreCase))
                  {
                    info.Assigned = true;
                    string displayVal = enumVal.GetDisplayedValueFromCode(value);
                    // Example with Value code "SP" shown as "Speed": empty or "(NO)" assignments
                    // give "Speed(SP)". An assignment text without "Speed", such as "Ref(RF)",
                    // gives "Speed(SP) |Ref(RF)". Text that already contains "Speed" is kept as
                    // is.
                    if (string.IsNullOrEmpty(assignedValues) || assignedValues.Contains("(NO)"))
                    {
                      info.Value = displayVal + "(" + value + ")";
                    }
                    else if (!assignedValues.Contains(displayVal))
                    {
                      info.Value = displayVal + "(" + value + ") |" + assignedValues;
                    }
                    else
                    {
                      info.Value = assignedValues;
                    }

                    info.AssignedParamCode = string.Empty;
                  }
                  else
                  {
                    info.Assigned = false;
                    info.Value = null;
                  }
                }
              }
              else
              {
                info.Assigned = false;
                info.Value = null;
              }

              IOBitParamControlInfo bitInfo;
              IOAnalogParamControlInfo analogInfo;
              // Bit terminals refresh Activated unless the assignment text is "Not assigned(NO)".
              // Analog terminals copy AnalogValue as a string when it exists.
              if ((bitInfo = info as IOBitParamControlInfo) != null && assignedValues != IONotAssigned)
              {
                bitInfo.Activated = attributeActivated.AsBoolean();
              }
              else if ((analogInfo = info as IOAnalogParamControlInfo) != null)
              {
                var attributeAnalogValue = GetAttributeOfParameterFromRAM(info.Code, "AnalogValue");
                if (attributeAnalogValue != null)
                    analogInfo.AnalogValue = attributeAnalogValue.AsString();
              }
              returnValue = true;
            }
          }
        }
      }
      if (returnValue == false)
      {
        // Value-only fallback for the frequency/pulse terminals, which can lack AssignedValues or
        // Activated. Any code other than "NO" marks them assigned, and only analog infos get a
        // "display(code)" value.
        if (PI7AControlId == controlId || PI8AControlId == controlId ||
            PIAControlId == controlId || PTOEControlId == controlId ||
            PTOControlId == controlId)
        {
          if (!string.IsNullOrEmpty(controlId) && CurrentIOParameters.TryGetValue(controlId, out info))
          {
            if ((attributeValue = GetAttributeOfParameterFromRAM(info.Code, "Value")) != null)
            {
              string value = attributeValue.AsString();

              if (!string.Equals(value, "NO", StringComparison.OrdinalIgnoreCase))
              {
                info.Assigned = true;
                if (info is IOAnalogParamControlInfo)
                {
                  IEnumerableAttribute enumVal = attributeValue as IEnumerableAttribute;
                  if (enumVal != null)
                  {
                    string displayedValue = enumVal.GetDisplayedValueFromCode(value);
                    info.Value = displayedValue + "(" + value + ")";
                  }
                }
              }
              else
              {
                info.Assigned = false;
                info.Value = null;
              }
            }
          }
        }
      }
      return returnValue;
    }

    /// <summary>
    /// PPS19 - if it is generic it should be moved to DtmPanelModel
    /// </summary>
    /// <param name="controlId"></param>
    /// <returns></returns>
    protected override bool UpdateMotorSettingParameterInfo(string controlId)
    {
      // Same computation as UpdateSettingParameterInfo, using the motor dictionary and motor
      // gating list.
      bool returnValue = false;
      SettingParamControlInfo info;
      if (!string.IsNullOrEmpty(controlId) && CurrentMotorSettingsParameters.TryGetValue(controlId, out info))
      {
        var ramAttribute = GetAttributeOfParameterFromRAM(info.Code, "Value");
        if (ramAttribute != null)
        {
          var ramParamValueDataType = ramAttribute.DataType;
          if (ramParamValueDataType != null)
          {
            // Control kind again depends on the data type's base class name starting with "Enum".
            var type = ramParamValueDataType.GetType().BaseType;

            //PPS16b - Enums are string, so changed this if condition from object to attribute
            if (type != null && type.Name.StartsWith("Enum"))
            {
              info.ValueControlType = ValueControlType.ComboBox;
              //PPS16b - Possible vlaue based on situation, Locker role(Authentification), can be string or enum
              var items = new Collection<string>(GetPossibleValues(ramAttribute));
              if (!Utilities.AreEnumItemsEqual(info.EnumItems, items))
              {
                info.EnumItems = items;
              }
            }
            else
            {
              info.ValueControlType = ValueControlType.TextBox;
            }

            //PPS16b - Updates the parameter attribute depending on online/role/MMI
            string displayedValue = GetDisplayModeValue(ramAttribute);
            if (!string.IsNullOrEmpty(displayedValue))
            {
              info.Value = displayedValue;
            }
            if (mutableMotorSettingParameterIds.Contains(info.Code))
            {
              // GatingOff motor parameters follow the global gating state, like settings.
              info.ValueControlEnabled = GatingOffHappened() ? false : true;
            }
            else
            {
              info.ValueControlEnabled = true;
            }
            IExtendedAttribute extendedAttribute = ramAttribute as IExtendedAttribute;
            if (extendedAttribute != null)
            {
              IAttribute modifiedAttribute = extendedAttribute.GetProperty(PropertyModifiedfs);
              if (modifiedAttribute != null)
              {
                info.ModifiedFs = modifiedAttribute.AsBoolean();
              }

              IAttribute modifiedCVAttribute = extendedAttribute.GetProperty(PropertyModifiedcv);
              if (modifiedCVAttribute != null)
              {
                info.ModifiedCv = modifiedCVAttribute.AsBoolean();
              }

              IAttribute readOnlyAttribute = extendedAttribute.GetProperty(PropertyReadOnly);
              if (readOnlyAttribute != null)
              {
                // ReadOnly can only turn an enabled motor control off, never on.
                info.ValueControlEnabled = info.ValueControlEnabled && (!readOnlyAttribute.AsBoolean());
              }
            }
            returnValue = true;

          }

        }
      }
      return returnValue;
    }

    #endregion
    #region IO Methods

    /// <summary>
    /// Unlike the setting adds, the entry is created even if the parameter is missing from RAM; its
    /// attributes are then null and nothing is subscribed. A duplicate returns null, and callers
    /// then pass null to UpdateIOParameterInfo, which returns false without change.
    /// </summary>
    protected override string AddIOParameter(string parameterId)
    {
      string controlId;
      if (string.IsNullOrEmpty(parameterId))
        return null;

      controlId = "InputOutputTerminal_" + parameterId;

      if (!CurrentIOParameters.ContainsKey(controlId))
      {
        // Analog or bit is chosen by membership in the analog id list read at IO initialization,
        // so that list must be filled before terminals are added.
        IOParamControlInfo info = SupportedIOAnalogParamIds.Contains(parameterId)
              ? new IOAnalogParamControlInfo { Id = controlId, Code = parameterId }
              : new IOBitParamControlInfo { Id = controlId, Code = parameterId };

        string longLabel = GetAttributeValueOfParameterFromRAM(parameterId, "LongLabel");
        info.LongLabel = longLabel;

        IAttribute attributeAssignedValues =
          GetAttributeOfParameterFromRAM(parameterId, "AssignedValues");
        IAttribute attributeActivated = GetAttributeOfParameterFromRAM(parameterId, "Activated");
        IAttribute attributeValue = GetAttributeOfParameterFromRAM(parameterId, "Value");

        if (attributeAssignedValues != null)
        {
          // Every subscribed attribute reports to OnAttributeChanged, which rebuilds the control
          // id from the attribute's parent parameter.
          attributeAssignedValues.ValueChanged += OnAttributeChanged;
        }

        if (attributeActivated != null)
        {
          attributeActivated.ValueChanged += OnAttributeChanged;
        }

        if (attributeValue != null)
        {
          attributeValue.ValueChanged += OnAttributeChanged;
        }

        IOAnalogParamControlInfo analogParamControlInfoinfo = info as IOAnalogParamControlInfo;
        if (analogParamControlInfoinfo != null)
        {
          // Analog terminals also refresh when their AnalogValue changes.
          IAttribute attributeValueRaw = GetAttributeOfParameterFromRAM(parameterId, "AnalogValue");
          if (attributeValueRaw != null)
            attributeValueRaw.ValueChanged += OnAttributeChanged;
        }
        CurrentIOParameters.Add(info.Id, info);
        return info.Id;
      }

      return null;
    } 

    /// <summary>
    /// Overload for subgroup terminals read from a named configuration. It always creates a bit
    /// info and subscribes only to Activated.
    /// </summary>
    private string AddIOParameter(string parameterId, string configurationId)
    {
      string controlId;
      if (string.IsNullOrEmpty(parameterId))
        return null;

      controlId = "InputOutputTerminal_" + parameterId;

      if (!CurrentIOParameters.ContainsKey(controlId))
      {
        IOParamControlInfo info = new IOBitParamControlInfo { Id = controlId, Code = parameterId };

        string longLabel = GetAttributeValueOfParameterFromConfig(parameterId, configurationId, "LongLabel");
        info.LongLabel = longLabel;

        IAttribute attributeActivated = GetAttributeOfParameterFromConfig(parameterId, configurationId, "Activated");

        if (attributeActivated != null)
        {
          attributeActivated.ValueChanged += OnAttributeChanged;
        }

        CurrentIOParameters.Add(info.Id, info);
        return info.Id;
      }
      return null;
    }

    /// <summary>
    /// Returns null when the configuration, parameter or attribute is missing, or the attribute id
    /// is empty. DeviceModel must be non-null.
    /// </summary>
    private IAttribute GetAttributeOfParameterFromConfig(string parameterId, string configurationId, string attributeId)
    {
      IConfiguration configuration = DeviceModel.GetConfiguration(configurationId);
      if (configuration != null)
      {
        IParameter param = configuration.GetParameter(parameterId);
        if (param != null && !string.IsNullOrEmpty(attributeId))
        {
          IExtendedAttribute attribute = param.GetAttribute(attributeId);
          if (attribute != null)
          {
            return attribute;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Needs AssignedValues, Activated and Value in the configuration, though only Activated is
    /// read. When all three exist, the terminal is shown as assigned with an empty value. Online
    /// additionally sets Activated and clears AssignedParamCode on the base info.
    /// </summary>
    private bool UpdateIOParameterInfo(string controlId, string configurationId)
    {
      bool returnValue = false;
      IOParamControlInfo info;
      IAttribute attributeActivated;
      IAttribute attributeValue;
      if (!string.IsNullOrEmpty(controlId) && CurrentIOParameters.TryGetValue(controlId, out info))
      {
        if (GetAttributeOfParameterFromConfig(info.Code, configurationId, "AssignedValues") != null)
        {
          if ((attributeActivated = GetAttributeOfParameterFromConfig(info.Code, configurationId, "Activated")) != null)
          {
            if ((attributeValue = GetAttributeOfParameterFromConfig(info.Code, configurationId, "Value")) != null)
            {
              bool activated = attributeActivated.AsBoolean();
              if (Online)
              {
                info.Assigned = true;
                info.Value = "";
                info.AssignedParamCode = string.Empty;
                info.Activated = activated;
              }
              else if (!Online)
              {
                info.Assigned = true;
                info.Value = "";
              }
              else
              {
                info.Assigned = false;
                info.Value = null;
              }


              IOBitParamControlInfo bitParamInfo;
              if ((bitParamInfo = info as IOBitParamControlInfo) != null)
              {
                // Subgroup terminals are always bit infos, so Activated is copied every time the
                // attributes are found.
                bitParamInfo.Activated = attributeActivated.AsBoolean();
              }
              returnValue = true;
            }
          }
        }
      }
      return returnValue;
    }


    /// <summary>
    /// Returns the attribute's string value, then falls back to a custom parameter's attribute
    /// lookup, and otherwise returns an empty string. A missing parameter also yields an empty
    /// string.
    /// </summary>
    private string GetAttributeValueOfParameterFromConfig(string parameterId, string configId, string attributeId)
    {
      IConfiguration configuration = DeviceModel.GetConfiguration(configId);
      if (configuration != null)
      {
        IParameter parameter = configuration.GetParameter(parameterId);
        if (parameter != null && !string.IsNullOrEmpty(attributeId))
        {
          IExtendedAttribute attribute = parameter.GetAttribute(attributeId);
          if (attribute != null)
          {
            return attribute.AsString();
          }
        }

        ICustomParameter customParam = parameter as ICustomParameter;
        if (customParam != null)
        {
          if (!string.IsNullOrEmpty(attributeId) && customParam.HasAttribute(attributeId))
            return customParam.GetAttributeValue(attributeId);
        }
      }

      return string.Empty;
    }

    /// <summary>
    /// The control id is rebuilt from the attribute's parent parameter id. STOA and STOB are then
    /// refreshed a second time from the configuration named by the grandparent id, matching how
    /// InitializeIOParameters passes a subgroup parameter's parent id, so the configuration-based
    /// values overwrite the RAM-based ones.
    /// </summary>
    private void OnAttributeChanged(object sender, IAttribute attribute)
    {
      string controlId = "InputOutputTerminal_" + attribute.Parent.Id;
      UpdateOnIOParameterValueChange(controlId);
      if (attribute.Parent.Id == "STOA" || attribute.Parent.Id == "STOB")
      {
        UpdateOnIOParameterValueChange(controlId, attribute.Parent.Parent.Id);
      }
    }

    /// <summary>
    /// The base update runs first. Known terminals are then recomputed from RAM and pushed to the
    /// HMI with "SetControlValue", while unknown ids reach only the base update.
    /// </summary>
    protected override void UpdateOnIOParameterValueChange(string controlId)
    {
      base.UpdateOnIOParameterValueChange(controlId);
      IOParamControlInfo info;
      if (!string.IsNullOrEmpty(controlId) && CurrentIOParameters.TryGetValue(controlId, out info))
      {
        UpdateIOParameterInfo(controlId);
        SendInfoToHMI("SetControlValue", info);
      }
    }

    /// <summary>
    /// Same as the RAM override, but the terminal is recomputed from the named configuration.
    /// </summary>
    private void UpdateOnIOParameterValueChange(string controlId, string configId)
    {
      base.UpdateOnIOParameterValueChange(controlId);
      IOParamControlInfo info;
      if (!string.IsNullOrEmpty(controlId) && CurrentIOParameters.TryGetValue(controlId, out info))
      {
        UpdateIOParameterInfo(controlId, configId);
        SendInfoToHMI("SetControlValue", info);
      }
    }

    /// <summary>
    /// Returns null for an empty id or when no RAM configuration is loaded. Every Add* method
    /// relies on this to reject unknown parameters.
    /// </summary>
    protected override IParameter GetParameterFromRAM(string parameterId)
    {
      if (!string.IsNullOrEmpty(parameterId) && RamConfiguration != null)
      {
        return RamConfiguration.GetParameter(parameterId);
      }
      return null;
    }



    #endregion

    #region  Private Method

    /// <summary>
    /// Only slot O1CT affects DPAC. Any value other than "ADV" (ignoring case) removes DPAC
    /// parameters and asks the HMI to repopulate. "ADV" only inserts the supported subgroups. The
    /// stored o1ctAttribute is read rather than the argument; both are the same object when the
    /// O1CT handler calls this.
    /// </summary>
    private void UpdateDpacGroups(IAttribute attribute)
    {
      //PPS271: if DPAC change, dpac group should change.
      if (attribute.Parent.Id == "O1CT")
      {
        if (!string.Equals(o1ctAttribute.AsString(), DpacOptionCard, StringComparison.InvariantCultureIgnoreCase))
        {
          RemoveDpacParametersInSettingsAndMonitoringSections();
          NotifyHmiToPopulateSettingsControls();
          NotifyHmiToPopulateMonitoringControls();
        }
        else
        {
          AddDpacParametersInSettingsAndMonitoringSupportedGroups();
        }
      }
    }

    /// <summary>
    /// Only the supported groups gain the DPAC subgroup, so DPAC parameters become selectable but
    /// are not added to the current settings or monitoring.
    /// </summary>
    private void AddDpacParametersInSettingsAndMonitoringSupportedGroups()
    {
      if (DeviceModel != null)
      {
        if (DeviceModel.GetGroup(SupportedSettingsGroupName) != null)
        {
          InsertSubGroup(SupportedSettingsGroupName, DpacSupportedParametersGroupId);
        }

        if (DeviceModel.GetGroup(SupportedMonitoringGroupName) != null)
        {
          InsertSubGroup(SupportedMonitoringGroupName, DpacSupportedParametersGroupId);
        }
      }
    }

    /// <summary>
    /// Runs only when the DPAC group exists and returns a parameter list. The subgroup is detached
    /// from both supported groups first, then each DPAC parameter is taken out of the current
    /// groups and dictionaries.
    /// </summary>
    private void RemoveDpacParametersInSettingsAndMonitoringSections()
    {
      // If apiSupportedGroup is found, remove all its parameters.
      var apiSupportedGroup = DeviceModel?.GetGroup(DpacSupportedParametersGroupId);
      var apiSupportedGroupParameters = apiSupportedGroup?.GetParameters();
      if (apiSupportedGroupParameters != null)
      {
        RemoveSubGroup(SupportedSettingsGroupName, DpacSupportedParametersGroupId);
        RemoveSubGroup(SupportedMonitoringGroupName, DpacSupportedParametersGroupId);
        foreach (IParameter param in apiSupportedGroupParameters)
        {
          if (param != null)
          {
            RemoveParameterFromGroup(param, "OperateSettingsCurrentParameters");
            RemoveParameterFromCurrentSettingsDictionary(param.Id);
            RemoveParameterFromGroup(param, "OperateMonitoringCurrentParameters");
            RemoveParameterFromCurrentMonitoringDictionary(param.Id);
          }
        }
      }
    }
    #endregion

   
   

    #region Parameter Group

    /// <summary>
    /// Device model group names looked up with DeviceModel.GetGroup throughout this class.
    /// </summary>
    private const string MonitoringPercentageModeParameters = "OperateMonitoringPercentageModeParameters";
    private const string OperateFortisBoardIOSupportedParameters = "OperateFortisBoardIOSupportedParameters";
    private const string OperateOPALBoardIOSupportedParameters = "OperateOPALBoardIOSupportedParameters";
    private const string OperateAllIOAnalogParameters = "OperateAllIOAnalogParameters";
    private const string OperateIOStdOptionBoardParameters = "OperateIOStdOptionBoardParameters";
    private const string OperateIORelayBoardParameters = "OperateIORelayBoardParameters";

    private const string DpacSupportedParametersGroupId = "DpacSupportedParameters";
    /// <summary>
    /// O1CT value that enables DPAC parameters, compared ignoring case.
    /// </summary>
    private const string DpacOptionCard = "ADV";

    /// <summary>
    /// Overwritten on every InitializeIOParameters call by the drive family test.
    /// </summary>
    private bool standardFamilySelected = true;
    private List<string> FrequencyImageParameters;
    /// <summary>
    /// Slot attributes resolved in InitializeModel. They stay null when the RAM configuration is
    /// missing or a slot lookup fails.
    /// </summary>
    IAttribute o1ctAttribute;
    IAttribute o2ctAttribute;
    IAttribute o3ctAttribute;
    /// <summary>
    /// Cache for GetDriveFamilySelection, filled on the first successful lookup.
    /// </summary>
    private IAttribute drive_family;

    /// <summary>
    /// Parameter ids whose unit cannot be changed; IsUnitChangeSupported compares them against the
    /// value attribute's parent id.
    /// </summary>
    IList<string> unitChangeNotSupportedList = new List<string>()
                                                   {
                                                    "RTH","UL1","UL2","UL3"
                                                   };
    #endregion
  }

}
