/*
 * Adjusts a drive's device topology before and after each topology update. Before the update, it
 * refreshes the option-board slot value lists and records the drive's RAM parameter set, the
 * current slot-3 module attributes and the requested loads and unloads (embedded Ethernet or
 * Sercos modules, the services module, and the option boards during a Standard/Expert switch).
 * After the update, the base class has reloaded the devices. It then compares the RAM parameters
 * with the earlier snapshot, writes the slot-3 values back into the New configuration and merges
 * the I/O parameter subgroups by drive family. BeforeTopologyUpdate must run first because
 * AfterTopologyUpdate reads the snapshot fields it fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using System.Text;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using CommonDtmShared;
using CommonParameterTemplates;

namespace OpalSystemServices.src.Topology
{
    /// <summary>
    /// Topology service for a system device brick; nearly every step depends on systemDevice, which
    /// is null when the owner is not a SystemDeviceBrick, so the methods then mostly do nothing.
    /// </summary>
    internal class OpalTopologyServices : RENLAVO.SysDev.System.TopologyService
    {
        /// <summary>
        /// Device Class definition
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// SupportedValues keyword definition
        /// </summary>
        private const string SupportedValues = "SupportedValues";

        /// <summary>
        /// Option Board 1 items path definition
        /// </summary>
        private const string OptionBoard1ItemsPath = "MDL#Topology|CFG#OB1_{0}|PRM#OB1_Identification|ATB#OB1_Name";

        /// <summary>
        /// Option Board 2 items path definition
        /// </summary>
        private const string OptionBoard2ItemsPath = "MDL#Topology|CFG#OB2_{0}|PRM#OB2_Identification|ATB#OB2_Name";

        /// <summary>
        /// Option Board 3 items path definition
        /// </summary>
        private const string OptionBoard3ItemsPath = "MDL#Topology|CFG#OB3_{0}|PRM#OB3_Identification|ATB#OB3_Name";

        /// <summary>
        /// Device model
        /// </summary>
        private IModel deviceModel;

        private const string ETHERNET_TYPE_PATH = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";
        private const string ETHERNET_EMBEDEDSUPPORTED = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#Ethernet_Temp|PRM#Ethernet_Identification|ATB#Ethernet_EmbededSupported";
        private const string SERCOS_SERCOSSUPPORTED = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#Sercos_Temp|PRM#Sercos_Identification|ATB#Sercos_SercosSupported";
        private const string REFERENCE_PATH = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference";
        private const string OPTION_BOARD1_ITEMS_PATH = "MDL#Topology|CFG#OB1_{0}|PRM#OB1_Identification|ATB#OB1_Name";

        private const string VGPPath =
            "MDL#Topology|CFG#System_New|CFG#Drive_New|PRM#Drive_Identification|ATB#Drive_VGP";

        private const string Value = "Value";

        private const string Drive = "Drive";

        private const string RamConfig = "RAM";
        private const string SupportRstpFunction = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#SupportRstpFunction|ATB#value";
        /// <summary>
        /// Extra-data attribute that BeforeTopologyUpdate sets to 2 or 1 from the drive's VGP
        /// value; it is looked up again on every call.
        /// </summary>
        private IAttribute supportRstpAttrib;
        /// <summary>
        /// RAM configuration parameters captured in BeforeTopologyUpdate; AfterTopologyUpdate
        /// compares them by Id with parametersAfterTopologyUpdate to find parameters the new
        /// topology brought in.
        /// </summary>
        private IList<IParameter> parametersBeforeTopologyUpdate;
        /// <summary>
        /// RAM configuration parameters read at the start of AfterTopologyUpdate, after the base
        /// class has loaded the new devices.
        /// </summary>
        private IList<IParameter> parametersAfterTopologyUpdate;
        /// <summary>
        /// Full value list written into the SupportedValues property of the slot-1 name attribute;
        /// the first entry is "empty" and the last is "None", with full card labels in between.
        /// </summary>
        private readonly List<string> _supportedValuesOb1 = new List<string> { "empty", "CANopen Daisy Chain (VW3A3608)", "CANOpen Open Terminal (VW3A3628)", "CANOpen Sub-D9 (VW3A3618)", "DeviceNet (VW3A3609)", "Digital and analog I/O (VW3A3203)", "EtherCAT (VW3A3601)", "Output relay (VW3A3204)", "Powerlink (VW3A3619)", "Profibus DPV1 (VW3A3607)", "Profinet (VW3A3627)", "Profinet (VW3A3647)", "None" };
        private readonly List<string> _supportedValuesOb2 = new List<string> { "empty", "Analog Encoder interface (VW3A3422)", "Digital Encoder interface (VW3A3420)", "Digital and analog I/O (VW3A3203)", "HTL Encoder interface (VW3A3424)", "Output relay (VW3A3204)", "Resolver (VW3A3423)", "None" };
        private readonly List<string> _supportedValuesOb3 = new List<string> { "empty", "CIP Safety (VW3A3809)", "Digital and analog I/O (VW3A3203)", "Safety Module Advanced (VW3A3802)", "Output relay (VW3A3204)", "PROFIsafe (VW3A3807)", "None" };

        /// <summary>
        /// Maps a short slot-1 card name to its full label so that an attribute holding the short
        /// form is rewritten to an entry of _supportedValuesOb1; values already in full form are
        /// not keys and stay as they are.
        /// </summary>
        private readonly Dictionary<string, string> _optionBoard1Names = new Dictionary<string, string>
        { { "CANopen Daisy Chain", "CANopen Daisy Chain (VW3A3608)" },
          { "CANOpen Open Terminal", "CANOpen Open Terminal (VW3A3628)" },
          { "CANOpen Sub-D9", "CANOpen Sub-D9 (VW3A3618)" },
          { "DeviceNet", "DeviceNet (VW3A3609)" },
          { "Digital and analog I/O", "Digital and analog I/O (VW3A3203)" },
          { "EtherCAT", "EtherCAT (VW3A3601)" },
          { "Output relay", "Output relay (VW3A3204)" },
          { "Profibus DPV1", "Profibus DPV1 (VW3A3607)" },
          { "Powerlink", "Powerlink (VW3A3619)" },
          { "Profinet", "Profinet (VW3A3627)" } };
        /// <summary>
        /// Short-to-full name map for slot-2 cards, used in the same way as the slot-1 map.
        /// </summary>
        private readonly Dictionary<string, string> _optionBoard2Names = new Dictionary<string, string>
        { { "Analog Encoder interface", "Analog Encoder interface (VW3A3422)" },
          { "Digital Encoder interface", "Digital Encoder interface (VW3A3420)" },
          { "Digital and analog I/O", "Digital and analog I/O (VW3A3203)" },
          { "HTL Encoder interface", "HTL Encoder interface (VW3A3424)" },
          { "Output relay", "Output relay (VW3A3204)" },
          { "Resolver", "Resolver (VW3A3423)" } };
        /// <summary>
        /// Short-to-full name map for slot-3 cards; note that the key "Safety module" maps to a
        /// label with different wording and capitalisation.
        /// </summary>
        private readonly Dictionary<string, string> _optionBoard3Names = new Dictionary<string, string>
        { { "Digital and analog I/O", "Digital and analog I/O (VW3A3203)" },
          { "Output relay", "Output relay (VW3A3204)" },
          { "Safety module", "Safety Module Advanced (VW3A3802)" } };

        /// <summary>
        /// Group name templates: formatting with String.Empty yields the main group name (for
        /// example "DIDO"), and formatting with a suffix yields the subgroup to merge into it (for
        /// example "DIDO" plus the family suffix).
        /// </summary>
        private string ioSubAsignmentGroupStr = "IOAssigment{0}";
        private string didqSubGroupStr = "DIDO{0}";
        private string aiaqSubGroupStr = "AIAO{0}";
        private string relaySubGroupStr = "Relay{0}";
        /// <summary>
        /// Slot-3 module values copied from the Current configuration in BeforeTopologyUpdate and
        /// written into the New configuration in AfterTopologyUpdate; they are not reset here, so a
        /// value captured by an earlier call remains until it is overwritten.
        /// </summary>
        private string ob3CurrSmVersionAttrVal = string.Empty;
        private string ob3CurrSmDtmPwdAttrVal = string.Empty;
        private string ob3CurrSmDtmDrvPwdAttrVal = string.Empty;

        /// <summary>
        /// Multi-configuration state as text, starting at "1"; it keeps its last value whenever the
        /// device config state parameter cannot be found.
        /// </summary>
        string MultiConf = "1";
        public OpalTopologyServices(IServiceOwner serviceOwner) : base(serviceOwner)
        {
            // The as-cast leaves systemDevice null for any other owner type, and the rest of the
            // class checks for that instead of throwing.
            var mSystemDeviceBrick = serviceOwner as SystemDeviceBrick;
            if (mSystemDeviceBrick != null)
            {
                systemDevice = mSystemDeviceBrick;
            }
        }

        /// <summary>
        /// Method used to populate device parameter list supported values.
        /// </summary>
        protected override void AfterTopologyUpdate(Dictionary<string, string> unloadedDevices,
            Dictionary<string, string> loadedDevices)
        {
            // Collects RAM parameters that were not present before the update; each one is added
            // only once.
            IList<IParameter> parameterLst = new List<IParameter>();
            // The RAM configuration belongs to the Drive sub-device's DeviceParameters model, and
            // it is read here after the base class has loaded the new devices.
            var ramConfig = GetDeviceBrickModel()?.GetConfiguration(RamConfig);
            parametersAfterTopologyUpdate = ramConfig?.GetParameters();
            var deviceStateManaconfig = GetDeviceBrickModel()?.GetConfiguration("DeviceConfigStateManagement");
            // The cast yields null if the parameter has another type, in which case MultiConf
            // keeps its previous value.
            var deviceConfigparam = deviceStateManaconfig?.GetParameter("DeviceConfigStatePrm") as DeviceConfigStateParameters;
            if (deviceConfigparam != null)
            {
                MultiConf = deviceConfigparam.MultiConfState.ToString();
            }
            // New-parameter propagation runs only when the multi-configuration state is anything
            // other than "1" and a Standard/Expert mode switch is in progress.
            if (MultiConf != "1")
            {
                if (systemDevice?.ModeChangingBetweenStandardAndExpert == true)
                {
                    // Ids from the snapshot taken in BeforeTopologyUpdate; for example, if the old
                    // RAM set had A and B and the new one has A, B and C, only C goes into
                    // parameterLst.
                    var loadedParama = parametersBeforeTopologyUpdate.Select(x => x.Id).ToList();
                    // If we change devices we need to change a ram value for not apply a configuration to a uncompatible device. 
                    foreach (string parm in parametersAfterTopologyUpdate.Select(x => x.Id).ToList())
                    {
                        if (!loadedParama.Contains(parm))
                        {
                            IParameter parameter = ramConfig?.GetParameter(parm);
                            // Prevents the same parameter from being added twice when Ids repeat.
                            if (!parameterLst.Contains(parameter))
                            {
                                parameterLst.Add(parameter);
                            }
                        }
                    }
                    if (parameterLst.Count > 0)
                    {
                        // Writes the user value of each new parameter into the enabled custom
                        // configurations, so that a configuration saved for another device does
                        // not keep stale values for it.
                        UpdateValueInAvailableConfiguration(parameterLst);
                        parameterLst.Clear();
                    }
                }
            }
            // The slot-3 values are restored only if a non-empty module DTM value was captured
            // from the Current configuration during BeforeTopologyUpdate.
            if (!String.IsNullOrEmpty(ob3CurrSmDtmPwdAttrVal))
            {
                var ob3NewConfig =
                    systemDevice?.ParametersManager.GetElement("MDL#Topology|CFG#System_New|CFG#Drive_New|CFG#OB3_New") as IConfiguration;
                if (ob3NewConfig != null)
                {
                    var cardType = ob3NewConfig.GetParameter("OB3_Identification")?.GetAttribute("OB3_CardType")?.AsString();
                    // The copy applies only when the New slot-3 card type reads exactly "136", the
                    // same test used when the values were captured.
                    if (!string.IsNullOrEmpty(cardType) && cardType.Equals("136"))
                    {
                        var ob3smNewAttrib = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_New|CFG#Drive_New|CFG#OB3_New|PRM#OB3_Identification|ATB#OB3_SM_Version");
                        var ob3smDtmPwdNewAttrib = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_New|CFG#Drive_New|CFG#OB3_New|PRM#OB3_Identification|ATB#OB3_SM_DTM_PWD");
                        var ob3smDtmDrvPwdNewAttrib = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_New|CFG#Drive_New|CFG#OB3_New|PRM#OB3_Identification|ATB#OB3_SM_DTM_DRV_PWD");
                        // Copies the captured Current values into the New configuration, so the
                        // reload does not lose them; each missing attribute is skipped through the
                        // null-conditional call.
                        ob3smNewAttrib?.ChangeFromString(this, ob3CurrSmVersionAttrVal, true);
                        ob3smDtmPwdNewAttrib?.ChangeFromString(this, ob3CurrSmDtmPwdAttrVal, true);
                        // The drive-side value is written only when one was captured, so an empty
                        // capture leaves the New attribute unchanged.
                        if (ob3smDtmDrvPwdNewAttrib != null && !String.IsNullOrEmpty(ob3CurrSmDtmDrvPwdAttrVal))
                        {
                            ob3smDtmDrvPwdNewAttrib.ChangeFromString(this, ob3CurrSmDtmDrvPwdAttrVal, true);
                        }
                    }
                }
            }
            // The base update runs after the RAM propagation and the slot-3 restore and before the
            // I/O groups are merged.
            base.AfterTopologyUpdate(unloadedDevices, loadedDevices);

            // Runs last so that the group merge uses the model and the Drive_Family value of the
            // newly loaded topology.
            UpdateIOParameterGroups();
        }

        /// <summary>
        /// Method used to move parameter groups of read-only brikcs.
        /// </summary>
        protected override void BeforeTopologyUpdate(Dictionary<string, string> devicesToBeUnloaded,
            Dictionary<string, string> devicesToBeLoaded)
        {
            // Every topology adjustment in this block is skipped when no load dictionary is
            // supplied; the Standard/Expert block further down still runs.
            if (devicesToBeLoaded != null)
            {
                // Update for 'Current' data - support value update of sl1, sl2 and sl3
                UpdateRequiredOptionCardSlotA("Current");
                // Each slot is refreshed in the Current, Temp and New configurations; the argument
                // fills the {0} in the slot path, for example "OB1_Temp".
                UpdateRequiredOptionCardSlotA("Temp");
                UpdateRequiredOptionCardSlotA("New");
                UpdateRequiredOptionCardSlotB("Current");
                UpdateRequiredOptionCardSlotB("Temp");
                UpdateRequiredOptionCardSlotB("New");
                UpdateRequiredOptionCardSlotC("Current");
                UpdateRequiredOptionCardSlotC("Temp");
                UpdateRequiredOptionCardSlotC("New");
                // Snapshot taken before the base update replaces devices; AfterTopologyUpdate
                // compares against it.
                var ramConfig = GetDeviceBrickModel()?.GetConfiguration(RamConfig);
                parametersBeforeTopologyUpdate = ramConfig?.GetParameters();
                // To detect internal ethernet or sercos by the end of the device reference
                string reference = string.Empty;
                // The last character of the Temp drive reference selects the embedded network
                // module: "E" for Ethernet, "S" for Sercos; an empty or missing reference matches
                // neither.
                var refAttrib = systemDevice?.ParametersManager.GetAttribute(REFERENCE_PATH);
                if (refAttrib != null)
                {
                    reference = refAttrib.AsString();
                }
                var isCALPolicySupported = systemDevice?.ParametersManager.GetAttribute("MDL#Topology|CFG#System_New|CFG#Drive_New|PRM#Drive_Identification|ATB#Drive_IsCALPolicySupported");
               
                if (reference.EndsWith("E"))
                {
                    var tmp = string.Empty;
                    // The CAL variant of the Ethernet module is used only when the policy
                    // attribute exists and reads exactly "YES".
                    bool isCalPoliceSupported = (isCALPolicySupported != null && isCALPolicySupported.AsString().Equals("YES"));
                
                    const string ethDeviceDescriptionToBeUnloaded = @"DEV#Drive$DEV#Ethernet";
               

                    // For example, with the policy set to "YES", the CAL Ethernet module is loaded
                    // and the non-CAL one is listed for unloading; without it, the roles are
                    // reversed.
                    string ethernetClientPath =
                        isCalPoliceSupported ? @"data\OpalDtm.Emb.Ethernet.CAL" : @"data\OpalDtm.Emb.Ethernet";
                    

                    // device is fortis & has ethernet embeded.
                    devicesToBeLoaded.TryGetValue(ethDeviceDescriptionToBeUnloaded, out tmp);
                    // A key that is absent or holds something other than an Ethernet path is
                    // set to the Ethernet path.
                    if (string.IsNullOrEmpty(tmp) || !tmp.Contains("Ethernet"))
                    {
                        devicesToBeLoaded[ethDeviceDescriptionToBeUnloaded] = ethernetClientPath;
                    }
                    else
                    {
                        devicesToBeLoaded[ethDeviceDescriptionToBeUnloaded] = ethernetClientPath;
                    }


                    // The unload entry always names the Ethernet variant not being loaded, and an
                    // existing entry is overwritten rather than duplicated.
                    if (!devicesToBeUnloaded.ContainsKey(ethDeviceDescriptionToBeUnloaded))
                    {
                        devicesToBeUnloaded.Add(ethDeviceDescriptionToBeUnloaded,
                            isCalPoliceSupported ? @"data\OpalDtm.Emb.Ethernet" : @"data\OpalDtm.Emb.Ethernet.CAL");
                    }
                    else
                    {
                        devicesToBeUnloaded[ethDeviceDescriptionToBeUnloaded] =
                            isCalPoliceSupported ? @"data\OpalDtm.Emb.Ethernet" : @"data\OpalDtm.Emb.Ethernet.CAL";

                    }
                }

                // Sercos Internal supported model  
                if (reference.EndsWith("S"))
                {


                    // Sercos handling is simpler than Ethernet: there is a single module path,
                    // used both to load and to unload.
                    var tmp = string.Empty;

                    const string sercosDeviceDescriptionToBeUnloaded = @"DEV#Drive$DEV#Sercos";
                    const string sercosClientPath = @"data\OpalDtm.Emb.Sercos";

                    // device is fortis & has sercos embeded.
                    devicesToBeLoaded.TryGetValue(sercosDeviceDescriptionToBeUnloaded, out tmp);
                    // As with Ethernet, a key that holds a non-Sercos value is set to the Sercos path.
                    if (string.IsNullOrEmpty(tmp) || !tmp.Contains("Sercos"))
                    {
                        devicesToBeLoaded[sercosDeviceDescriptionToBeUnloaded] = sercosClientPath;
                    }


                    // An existing Sercos unload entry is left as it is; only a missing one is
                    // added.
                    if (!devicesToBeUnloaded.ContainsKey(sercosDeviceDescriptionToBeUnloaded))
                    {
                        devicesToBeUnloaded.Add(sercosDeviceDescriptionToBeUnloaded, sercosClientPath);
                    }

                }
                var vgpAttrib = systemDevice?.ParametersManager.GetAttribute(VGPPath);
                uint vgpVal;
                // A missing or non-numeric VGP value leaves vgpVal at 0; for example, "11" or
                // higher sets the RSTP attribute to 2, while "10", "" or unparsable text sets it
                // to 1.
                uint.TryParse(vgpAttrib?.AsString(), out vgpVal);
                supportRstpAttrib = systemDevice?.ExtraDataParametersManager?.GetAttribute(SupportRstpFunction);
                if (vgpVal >= 11)
                {
                    supportRstpAttrib?.ChangeFrom(this, 2, true);
                }
                else
                {
                    supportRstpAttrib?.ChangeFrom(this, 1, true);
                }

                // Captures the slot-3 module values from the Current configuration before the
                // reload, for AfterTopologyUpdate to write back into the New configuration.
                var ob3CurrentConfig =
                    systemDevice?.ParametersManager.GetElement("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB3_Current") as IConfiguration;
                if (ob3CurrentConfig != null)
                {
                    var cardType = ob3CurrentConfig.GetParameter("OB3_Identification")?.GetAttribute("OB3_CardType")?.AsString();
                    if (!string.IsNullOrEmpty(cardType) && cardType.Equals("136"))
                    {
                        var ob3smAttrib = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB3_Current|PRM#OB3_Identification|ATB#OB3_SM_Version");
                        var ob3smDtmPwdAttrib = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB3_Current|PRM#OB3_Identification|ATB#OB3_SM_DTM_PWD");
                        var ob3smDtmDrvPwdAttrib = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB3_Current|PRM#OB3_Identification|ATB#OB3_SM_DTM_DRV_PWD");
                        // Each field is updated only when its attribute exists, so a missing
                        // attribute keeps the value from a previous call.
                        if (ob3smAttrib != null) { ob3CurrSmVersionAttrVal = ob3smAttrib.AsString(); }
                        if (ob3smDtmPwdAttrib != null) { ob3CurrSmDtmPwdAttrVal = ob3smDtmPwdAttrib.AsString(); }
                        if (ob3smDtmDrvPwdAttrib != null) { ob3CurrSmDtmDrvPwdAttrVal = ob3smDtmDrvPwdAttrib.AsString(); }
                    }
                }

                var tmpClient = string.Empty;
                // The services module is added only when the load set has no services entry or an
                // empty one.
                devicesToBeLoaded.TryGetValue("DEV#Drive$DEV#Services", out tmpClient);

                // An empty load dictionary never gets a services module added.
                if (string.IsNullOrEmpty(tmpClient) && devicesToBeLoaded.Count > 0)
                {



                    // This is false when systemDevice is null, so the services module is added
                    // only for a known device whose topology is not yet initialized.
                    if (systemDevice?.IsTopologyInitialized == false)
                    {
                        if (systemDevice != null)
                        {
                            var serviceModuleAttributeTemp =
                                systemDevice.ParametersManager.GetAttribute(
                                    "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#Services_Temp|PRM#Services_Identification|ATB#Services_ServiceModuleLoaded");
                            // Marks the services module as loaded in the Temp configuration before
                            // it is actually loaded.
                            serviceModuleAttributeTemp?.ChangeFrom(this, "YES", true);

                            var serviceModuleAttributeModuleToLoadTemp =
                                systemDevice.ParametersManager.GetAttribute(
                                    "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#Services_Temp|ATB#DeviceModuleToLoad");
                            var serviceModuleAttributeModuleToLoadCurrent =
                                systemDevice.ParametersManager.GetAttribute(
                                    "MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#Services_Current|ATB#DeviceModuleToLoad");
                            var serviceModuleAttributeModuleToLoadNew =
                                systemDevice.ParametersManager.GetAttribute(
                                    "MDL#Topology|CFG#System_New|CFG#Drive_New|CFG#Services_New|ATB#DeviceModuleToLoad");

                            // The module-to-load list is written only if all three configurations
                            // (Temp, Current, New) have the attribute, which keeps them consistent
                            // with each other.
                            if (serviceModuleAttributeModuleToLoadTemp != null
                                && serviceModuleAttributeModuleToLoadCurrent != null
                                && serviceModuleAttributeModuleToLoadNew != null)
                            {
                                const string serviceModuleName = "data\\DriveServicesModule";
                                var list = new List<string> { serviceModuleName };
                                serviceModuleAttributeModuleToLoadTemp.ChangeFrom(this, list, true);
                                serviceModuleAttributeModuleToLoadCurrent.ChangeFrom(this, list, true);
                                serviceModuleAttributeModuleToLoadNew.ChangeFrom(this, list, true);
                            }
                        }
                        // Add is used here, so the key must be absent; the check above allows this
                        // call only when TryGetValue gave no value or an empty one.
                        devicesToBeLoaded.Add("DEV#Drive$DEV#Services", @"data\DriveServicesModule");
                    }
                }
            }
            // During a Standard/Expert switch, the option boards and the services module are
            // unloaded and loaded again, so that they come back with the mode's parameters.
            if (systemDevice != null && systemDevice.ModeChangingBetweenStandardAndExpert)
            {
                var ob1ModuleFullPath = string.Empty;
                var ob2ModuleFullPath = string.Empty;
                var ob3ModuleFullPath = string.Empty;

               
                // The module path for each slot comes from the Temp DeviceModuleToLoad attribute
                // with its braces removed; a missing attribute leaves the path as an empty string.
                var ob1DriveObj = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#Drive_Temp|CFG#OB1_Temp|ATB#DeviceModuleToLoad");
                if (ob1DriveObj != null) { ob1ModuleFullPath = GetModuleName(ob1DriveObj.AsString()); }
                var ob2DriveObj = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#Drive_Temp|CFG#OB2_Temp|ATB#DeviceModuleToLoad");
                if (ob2DriveObj != null) { ob2ModuleFullPath = GetModuleName(ob2DriveObj.AsString()); }
                var ob3DriveObj = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#Drive_Temp|CFG#OB3_Temp|ATB#DeviceModuleToLoad");
                if (ob3DriveObj != null) { ob3ModuleFullPath = GetModuleName(ob3DriveObj.AsString()); }

                // 3. remove the device in the descriptionToBeUnloaded
                if (devicesToBeUnloaded != null && !devicesToBeUnloaded.ContainsKey("DEV#Drive$DEV#OB1"))
                {
                    // Only missing keys are added, so an entry already requested by the caller or
                    // by the code above takes precedence.
                    devicesToBeUnloaded.Add("DEV#Drive$DEV#OB1", ob1ModuleFullPath);
                }
                if (devicesToBeUnloaded != null && !devicesToBeUnloaded.ContainsKey("DEV#Drive$DEV#OB2"))
                {
                    devicesToBeUnloaded.Add("DEV#Drive$DEV#OB2", ob2ModuleFullPath);
                }
                if (devicesToBeUnloaded != null && !devicesToBeUnloaded.ContainsKey("DEV#Drive$DEV#OB3"))
                {
                    devicesToBeUnloaded.Add("DEV#Drive$DEV#OB3", ob3ModuleFullPath);
                }
                if (devicesToBeUnloaded != null && !devicesToBeUnloaded.ContainsKey("DEV#Drive$DEV#Services"))
                {
                    devicesToBeUnloaded.Add("DEV#Drive$DEV#Services", @"data\DriveServicesModule");
                }

                // 4.Add the device into the devicesToBeLoaded
                if (devicesToBeLoaded != null && !devicesToBeLoaded.ContainsKey("DEV#Drive$DEV#OB1"))
                {
                    // The same paths are added for loading, so each board is reloaded from the
                    // module it was unloaded from.
                    devicesToBeLoaded.Add("DEV#Drive$DEV#OB1", ob1ModuleFullPath);
                }
                if (devicesToBeLoaded != null && !devicesToBeLoaded.ContainsKey("DEV#Drive$DEV#OB2"))
                {
                    devicesToBeLoaded.Add("DEV#Drive$DEV#OB2", ob2ModuleFullPath);
                }
                if (devicesToBeLoaded != null && !devicesToBeLoaded.ContainsKey("DEV#Drive$DEV#OB3"))
                {
                    devicesToBeLoaded.Add("DEV#Drive$DEV#OB3", ob3ModuleFullPath);
                }
                if (devicesToBeLoaded != null && !devicesToBeLoaded.ContainsKey("DEV#Drive$DEV#Services"))
                {
                    devicesToBeLoaded.Add("DEV#Drive$DEV#Services", @"data\DriveServicesModule");
                }
            }  
            // The base update receives the dictionaries as modified above, so the module changes
            // made here take effect.
            base.BeforeTopologyUpdate(devicesToBeUnloaded, devicesToBeLoaded);
        }

        /// <summary>
        /// Returns the DeviceParameters model of the "Drive" sub-device, or null when the device,
        /// its sub-devices, the Drive entry or its parameters manager is missing.
        /// </summary>
        private IModel GetDeviceBrickModel()
        {
            IModel model = null;
            if (systemDevice?.SubDevices != null)
            {
                var drive = systemDevice.SubDevices.ContainsKey(Drive) ? systemDevice.SubDevices[Drive] : null;
                if (drive?.ParametersManager != null)
                {
                    model = drive?.ParametersManager.GetModel(@"DeviceParameters");
                }
            }
            return model;
        }

        /// <summary>
        /// Update Required for support values for OB1 (sl1)
        /// </summary>
        private void UpdateRequiredOptionCardSlotA(string optionBoardSlot1Path)
        {
            if (systemDevice != null)
            {
                // Resolves the slot-1 name attribute for the given configuration state; only an
                // IExtendedAttribute carries the SupportedValues property that is changed here.
                var attrib =
                    systemDevice.parametersManager.GetAttribute(String.Format(OptionBoard1ItemsPath,
                        optionBoardSlot1Path));
                if (attrib is IExtendedAttribute)
                {
                    // Update for supported values 
                    var prop = ((IExtendedAttribute)attrib).GetProperty(SupportedValues);
                    prop?.ChangeFrom(this, _supportedValuesOb1, true);

                    // Rewrites a short card name to its full label, for example a bare network
                    // name to the label with its part number; values not found in the map are left
                    // unchanged.
                    if (_optionBoard1Names.ContainsKey(attrib.AsString()))
                    {
                        attrib.ChangeFrom(this, _optionBoard1Names[attrib.AsString()], true);
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as slot 1, using the slot-2 path, value list and name map.
        /// </summary>
        private void UpdateRequiredOptionCardSlotB(string optionBoardSlot2Path)
        {
            if (systemDevice != null)
            {
                var attrib =
                    systemDevice.parametersManager.GetAttribute(String.Format(OptionBoard2ItemsPath,
                        optionBoardSlot2Path));
                if (attrib is IExtendedAttribute)
                {
                    // Update for supported values 
                    var prop = ((IExtendedAttribute)attrib).GetProperty(SupportedValues);
                    // The value list is replaced before the value is rewritten, so the full label
                    // is already one of the allowed values when it is set.
                    prop?.ChangeFrom(this, _supportedValuesOb2, true);

                    // Update for attribute value 
                    if (_optionBoard2Names.ContainsKey(attrib.AsString()))
                    {
                        attrib.ChangeFrom(this, _optionBoard2Names[attrib.AsString()], true);
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as slots 1 and 2, for slot 3, with an early return replacing the enclosing
        /// null check.
        /// </summary>
        private void UpdateRequiredOptionCardSlotC(string optionBoardSlot3Path)
        {
            if (systemDevice == null)
            {
                return;
            }
            var attrib =
                systemDevice.parametersManager.GetAttribute(String.Format(OptionBoard3ItemsPath,
                    optionBoardSlot3Path));
            if (attrib is IExtendedAttribute)
            {
                // Update for supported values 
                var prop = ((IExtendedAttribute)attrib).GetProperty(SupportedValues);
                prop?.ChangeFrom(this, _supportedValuesOb3, true);

                // Update for attribute value 
                if (_optionBoard3Names.ContainsKey(attrib.AsString()))
                {
                    // The attribute is read twice, once for the key test and once for the lookup,
                    // and both reads must give the same short name.
                    attrib.ChangeFrom(this, _optionBoard3Names[attrib.AsString()], true);
                }
            }
        }

        /// <summary>
        /// This method will read device states from drive node in offline mode
        /// </summary>
        private void UpdateValueInAvailableConfiguration(IList<IParameter> parameterList)
        {
            // Writes each parameter's current value into every custom configuration (1 to 3) that
            // is enabled in the drive's offline device state.
            var deviceModel = GetDeviceBrickModel();
            foreach (var parameter in parameterList)
            {
                // If the model has no MultiConfigExcludedParams group, nothing is written for any
                // parameter; parameters inside the group are always skipped.
                var excludedParams = deviceModel?.GetGroup("MultiConfigExcludedParams")?.GetParameters();
                if (excludedParams != null)
                {
                    if (!excludedParams.Contains(parameter))
                    {
                        string stCusConfig1 = "CusConf1Value"; string stCusConfig2 = "CusConf2Value"; string stCusConfig3 = "CusConf3Value";
                        const string drive = "Drive"; // Get Drvie device instance
                        // Assumes systemDevice and its SubDevices are present; the Drive
                        // sub-device is looked up again for every parameter.
                        var drivedevice = systemDevice.SubDevices.ContainsKey(drive) ? systemDevice.SubDevices[drive] : null;
                        if (drivedevice?.ParametersManager != null)
                        {
                            // The three enable states are read offline from the Drive device on
                            // each pass through the loop, once for each custom configuration.
                            var driveFunctionsUtility = new DriveFunctionsUtility();
                            // for configuration 1
                            bool cusConfigState1 = driveFunctionsUtility.ReadDeviceStateParamOffline(drivedevice, stCusConfig1);
                            // for configuration 2
                            bool cusConfigState2 = driveFunctionsUtility.ReadDeviceStateParamOffline(drivedevice, stCusConfig2);
                            // for configuration 3
                            bool cusConfigState3 = driveFunctionsUtility.ReadDeviceStateParamOffline(drivedevice, stCusConfig3);

                            if (parameter != null)
                            {
                                var ramConfig = deviceModel?.GetConfiguration(RamConfig);
                                // The Value attribute of the same parameter Id in the RAM
                                // configuration, whose parent is the parameter that receives the
                                // custom values.
                                var paramValue = ramConfig?.GetParameter(parameter.Id)?.GetAttribute(Value);

                                // Attribute value from Expert view.
                                var paramUserValue = parameter.GetAttribute(Value)?.AsString();
                                // Nothing is written when the RAM copy or its Value attribute is
                                // missing, or when its parent is not a BaseDeviceParameter.
                                if (paramValue != null)
                                {
                                    var number = paramValue.Parent as BaseDeviceParameter;
                                    if (number != null)
                                    {
                                        // For example, with states 1 and 3 enabled and 2 disabled,
                                        // the user value goes into CusConf1Value and CusConf3Value
                                        // only.
                                        if (cusConfigState1)
                                        {
                                            ((ParametersManager.Valorizations.Parameters.Parameter)number).SetAttributeValue(stCusConfig1, paramUserValue, true);
                                        }
                                        if (cusConfigState2)
                                        {
                                            ((ParametersManager.Valorizations.Parameters.Parameter)number).SetAttributeValue(stCusConfig2, paramUserValue, true);
                                        }
                                        if (cusConfigState3)
                                        {
                                            ((ParametersManager.Valorizations.Parameters.Parameter)number).SetAttributeValue(stCusConfig3, paramUserValue, true);
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges family-specific and option I/O subgroups into the base I/O groups once the Drive
        /// model is present.
        /// </summary>
        private void UpdateIOParameterGroups()
        {
            if (GetDeviceBrickModel() != null)
            {
                var familyAttrib =
                    systemDevice.parametersManager.GetAttribute(
                        "MDL#Topology|CFG#System_New|CFG#Drive_New|PRM#Drive_Identification|ATB#Drive_Family");
                if (familyAttrib != null)
                {
                    // A Drive_Family value of exactly "Standard" selects the first suffix; any
                    // other value, including null, selects the second. For example, "Standard"
                    // merges "DIDO" plus the first suffix into "DIDO".
                    var attrValue = (familyAttrib.AsString() != null && familyAttrib.AsString().Equals("Standard")) ? "OPAL" : "Fortis";
                    AddIOSubGroup(String.Format(ioSubAsignmentGroupStr, String.Empty),
                        String.Format(ioSubAsignmentGroupStr, attrValue));
                    // Option-board groups are merged as well, whatever the family; relays use the
                    // "Option" suffix instead of "DigitalAnalogOption".
                    AddIOSubGroup(String.Format(ioSubAsignmentGroupStr, String.Empty),
                        String.Format(ioSubAsignmentGroupStr, "DigitalAnalogOption"));

                    AddIOSubGroup(String.Format(didqSubGroupStr, string.Empty),
                        String.Format(didqSubGroupStr, attrValue));
                    AddIOSubGroup(String.Format(didqSubGroupStr, String.Empty),
                        String.Format(didqSubGroupStr, "DigitalAnalogOption"));

                    AddIOSubGroup(String.Format(aiaqSubGroupStr, string.Empty),
                        String.Format(aiaqSubGroupStr, attrValue));
                    AddIOSubGroup(String.Format(aiaqSubGroupStr, String.Empty),
                        String.Format(aiaqSubGroupStr, "DigitalAnalogOption"));

                    AddIOSubGroup(String.Format(relaySubGroupStr, string.Empty),
                        String.Format(relaySubGroupStr, attrValue));
                    AddIOSubGroup(String.Format(relaySubGroupStr, String.Empty),
                        String.Format(relaySubGroupStr, "Option"));
                }
            }
        }

        /// <summary>
        /// Copies a subgroup's parameters and child groups into a main group of the Drive model;
        /// the subgroup itself is not attached.
        /// </summary>
        private void AddIOSubGroup(string mainGroupName, string subGroupName)
        {
            // Empty names are rejected; formatting the templates with String.Empty still gives a
            // non-empty main name.
            if (string.IsNullOrEmpty(mainGroupName))
            {
                return;
            }
            if (string.IsNullOrEmpty(subGroupName))
            {
                return;
            }
            var deviceBrickModel = GetDeviceBrickModel();
            // Both groups are looked up in the current Drive model; if either is missing, nothing
            // changes.
            var mGroup = deviceBrickModel?.GetGroup(mainGroupName);
            if (mGroup != null)
            {
                // EndModification is set on both groups before their contents are touched.
                mGroup.EndModification = true;
                var sGroup = deviceBrickModel.GetGroup(subGroupName);
                // The merge is skipped when the subgroup is already one of the main group's direct
                // subgroups.
                if (sGroup != null && !mGroup.GetSubgroups().Contains(sGroup))
                {
                    sGroup.EndModification = true;
                    // Each parameter is added under its own Id, so the main group lists it
                    // directly rather than through the subgroup.
                    foreach (IParameter prmtr in sGroup.GetParameters())
                    {
                        mGroup.AddParameter(prmtr, prmtr.Id);
                    }
                    // Only the direct child groups of the subgroup are attached; their contents
                    // come with them and are not flattened.
                    foreach (IGroup grp in sGroup.GetSubgroups())
                    {
                        mGroup.AddSubGroup(grp);
                    }
                }
            }
        }

        private void RemoveIOSubGroup(string mainGroupName, string subGroupName)
        {
            if (string.IsNullOrEmpty(mainGroupName))
            {
                return;
            }
            if (string.IsNullOrEmpty(subGroupName))
            {
                return;
            }
            if (deviceModel != null)
            {
                var mGroup = deviceModel.GetGroup(mainGroupName);
                if (mGroup != null)
                {
                    mGroup.RemoveSubGroup(subGroupName);
                }
            }
        }
        /// <summary>
        /// Removes every '{' and '}' from the attribute text and keeps the other characters in
        /// order; for example, "{abc}" becomes "abc".
        /// </summary>
        private string GetModuleName(string attribValue)
        {
            var mBuilder = new StringBuilder();

            foreach (char currentChar in attribValue)
            {
                switch (currentChar)
                {
                    // A brace skips the Append through continue, which in C# here applies to the
                    // foreach loop.
                    case '{':
                    case '}':

                        continue;


                }

                mBuilder.Append(currentChar);
            }
            return mBuilder.ToString();
        }
    }
}
