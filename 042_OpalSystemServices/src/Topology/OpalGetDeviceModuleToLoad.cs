/*
 * Builds the table of candidate device modules for a drive topology and fills in two drive
 * attributes before the inherited execute step runs. RegisterTopologyData appends entries to the
 * inherited topologyModulesList for the drive itself, for three option-board slots, and for the
 * embedded Ethernet, Sercos and Services nodes. Each entry pairs a module name with the
 * DeviceModuleToLoad attribute path it targets and with a configuration of TopologyParameter
 * items, each an attribute path paired with a list of string values. Small helpers build those
 * parameter lists by formatting the path templates with "Drive" and a slot node such as "OB1".
 * Once every entry is registered, BeforeExecute runs: it sets the Services-loaded attribute to
 * "YES" and turns an empty standard-mode attribute into "NO".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Globalization;

using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;

namespace OpalSystemServices.Topology
{
    /// <summary>
    /// OpalGetDeviceModuleToLoad compute step
    /// </summary>
    public class OpalGetDeviceModuleToLoad : GetDevicesModulesToLoad
    {
        #region Private consts

        /// <summary>
        /// Both {0} placeholders take the same argument, so formatting with "Drive" yields
        /// "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|".
        /// </summary>
        private const String PATH_TMP_IDENTIFICATION = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|";
        /// <summary>
        /// Unlike the template above, this one nests the {0} node one level deeper, under
        /// CFG#Drive_Temp.
        /// </summary>
        private const string PATH_TMP_OB_IDENTIFICATION = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#{0}_Temp|PRM#{0}_Identification|";
        /// <summary>
        /// With DRIVE_OPAL this becomes "...CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_VGP".
        /// DriveVxx pairs it with the version-index lists.
        /// </summary>
        private const string FIRMWARE_VERSION_SELECTED_ITEM_PATH = @"MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_VGP";
        private const string STANDARD_MODE_PATH = @"MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_IsStandardMode";
        /// <summary>
        /// Drive-level attribute used by several parameter builders: DriveVxx, DriveEthernet and
        /// OptionBoardForCAL. Changing it moves all of them together.
        /// </summary>
        private const string CAL_POLICY_SUPPORTED_PATH = @"MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_IsCALPolicySupported";
        /// <summary>
        /// Formatted with "Drive" rather than a slot name, so the dPAC and Profinet V2 candidates
        /// of any slot refer to the drive's own IsSize45Device attribute.
        /// </summary>
        private const string SIZE_45_SUPPORTED_PATH = @"MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_IsSize45Device";
        private const string DRIVE_FAMILY_SELECTED_ITEM_PATH = @"MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Family";

        /// <summary>
        /// Node name substituted for {0} in every drive-level template, so all paths built here
        /// resolve under CFG#Drive_Temp.
        /// </summary>
        private const string DRIVE_OPAL = @"Drive";
        /// <summary>
        /// Slot ids are formatted through _OptionBoardPathId, so "1", "2" and "3" become the node
        /// names "OB1", "OB2" and "OB3".
        /// </summary>
        private const string _OptionBoardSlot1Id = "1";
        private const string _OptionBoardSlot2Id = "2";
        private const string _OptionBoardSlot3Id = "3";
        private const string _OptionBoardPathId = @"OB{0}";

        /// <summary>
        /// Target attribute for every drive candidate. With "Drive" it becomes
        /// "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|ATB#DeviceModuleToLoad".
        /// </summary>
        private const string DriveOpal_Path = @"MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|ATB#DeviceModuleToLoad";
        /// <summary>
        /// {0} is the device and {1} the sub-node. For example, ("Drive", "OB2") gives
        /// "...CFG#Drive_Temp|CFG#OB2_Temp|ATB#DeviceModuleToLoad". The same template serves the
        /// "Ethernet", "Sercos" and "Services" nodes.
        /// </summary>
        private const string _OptionBoardModuleToLoadAttributePath = @"MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|CFG#{1}_Temp|ATB#DeviceModuleToLoad";
        /// <summary>
        /// ("Drive", "OB1") gives
        /// "...CFG#Drive_Temp|CFG#OB1_Temp|PRM#OB1_Identification|ATB#OB1_CardType". This is the
        /// slot-level attribute that the option-board parameter lists point at.
        /// </summary>
        private const string _OptionBoardCardTypeAttributePath = @"MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|CFG#{1}_Temp|PRM#{1}_Identification|ATB#{1}_CardType";

        /// <summary>
        /// These strings are the values paired with the VGP attribute path, not the version numbers
        /// in their names. The sequence goes from "6" straight to "8". Three of them ("15", "17",
        /// "18") are also passed as card-type ids in RegisterOptionBoardTopologyData, so editing
        /// one affects both uses.
        /// </summary>
        private const string Drive_V10_VERSION = "0";
        private const string Drive_V40_VERSION = "1";
        private const string Drive_V50_VERSION = "2";
        private const string Drive_V60_VERSION = "3";
        private const string Drive_V70_VERSION = "4";
        private const string Drive_V90_VERSION = "5";
        private const string Drive_V100_VERSION = "6";
        private const string Drive_V110_VERSION = "8";
        private const string Drive_V120_VERSION = "9";
        private const string Drive_V130_VERSION = "10";
        private const string Drive_V140_VERSION = "11";
        private const string Drive_V150_VERSION = "12";
        private const string Drive_V160_VERSION = "13";
        private const string Drive_V170_VERSION = "14";
        private const string Drive_V180_VERSION = "15";
        private const string Drive_V190_VERSION = "16";
        private const string Drive_V200_VERSION = "17";
        private const string Drive_V210_VERSION = "18";
        private const string Drive_V220_VERSION = "19";

        /// <summary>
        /// "NO" fills the standard-mode lists of every drive candidate, and BeforeExecute writes it
        /// to an empty standard-mode attribute. It is also the CAL flag passed by the drive
        /// versions before V12, V6 excepted.
        /// </summary>
        private const string DriveFORTIS_IsStandardMode = @"NO";
        /// <summary>
        /// "YES" is the value this file uses wherever a single positive flag is listed: the CAL
        /// policy flag, the Size45 flag, the embedded Ethernet flag, the Sercos list and the
        /// Services-loaded value.
        /// </summary>
        private const string DriveOPAL_StandardMode = "YES";
        private const string EXPERT_MODE = "NO";

        /// <summary>
        /// Read from ExtraDataParametersManager, unlike the topology paths, which are read through
        /// ParametersManager.
        /// </summary>
        private const string SWITCH_MODE = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#SwitchMode";

        /// <summary>
        /// Equals STANDARD_MODE_PATH formatted with "Drive". BeforeExecute therefore writes the
        /// same attribute that DriveVxx lists in its standard-mode parameter.
        /// </summary>
        private const string IS_STANDARD_MODE_PATH = @"MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_IsStandardMode";
        /// <summary>
        /// These three templates sit under CFG#Drive_Temp, and {0} is the embedded node. For
        /// example, "Services" gives
        /// "...CFG#Services_Temp|PRM#Services_Identification|ATB#Services_ServiceModuleLoaded".
        /// </summary>
        private const string SERVICE_SELECTED_ITEM_PATH = @"MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_ServiceModuleLoaded";
        private const string ETHERNET_SELECTED_ITEM_PATH = @"MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_EmbededSupported";
        private const string SERCOS_SELECTED_ITEM_PATH = @"MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_SercosSupported";

        #endregion

        #region Constructor

        /// <summary>
        /// Holds no state of its own. The owner is handed to the base class, whose systemDevice and
        /// topologyModulesList members the methods below use.
        /// </summary>
        public OpalGetDeviceModuleToLoad(IDeviceBrick serviceOwner)
            : base (serviceOwner) { }

        #endregion

        #region Construction and destruction specific methods

        /// <summary>
        /// Returns four parameters for one drive candidate: the version-index list at the VGP path,
        /// the standard-mode list, the family list, and a one-element list holding
        /// isCALPolicySupported at the CAL path. The concrete List&lt;TopologyParameter&gt; is
        /// returned as a non-generic IEnumerable for TopologyConfiguration. Every caller here
        /// passes the fourth argument, so the "YES" default is not reached in this file.
        /// </summary>
        private IEnumerable DriveVxx(List<string> localDriveOpal_VGP, List<string> standardMode, List<string> families, string isCALPolicySupported = "YES")
        {
            List<TopologyParameter> values = new List<TopologyParameter>();
            var firmWare = string.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_OPAL);
            var standardModePath = string.Format(STANDARD_MODE_PATH, DRIVE_OPAL);
            var familyPath = string.Format(DRIVE_FAMILY_SELECTED_ITEM_PATH, DRIVE_OPAL);
            var calSupported = string.Format(CAL_POLICY_SUPPORTED_PATH, DRIVE_OPAL);

            values.Add(new TopologyParameter(firmWare, localDriveOpal_VGP));
            values.Add(new TopologyParameter(standardModePath, standardMode));
            values.Add(new TopologyParameter(familyPath, families));
            // Only the CAL value is wrapped here. The other three lists are passed in by the
            // caller as already-built lists.
            values.Add(new TopologyParameter(calSupported, new List<String>() { isCALPolicySupported}));

            return values;
        }

        /// <summary>
        /// Version index "0" with standard mode "NO", families "Standard" and "Size6-8", and CAL
        /// flag "NO". All drive builders share the same standard-mode and family lists; they differ
        /// only in the index and the CAL flag.
        /// </summary>
        private IEnumerable DriveV1()
        {
            return DriveVxx(new List<string>() { Drive_V10_VERSION},
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveFORTIS_IsStandardMode);
        }

        private IEnumerable DriveV4()
        {
            return DriveVxx(new List<string>() { Drive_V40_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveFORTIS_IsStandardMode);
        }

        private IEnumerable DriveV5()
        {
            return DriveVxx(new List<string>() { Drive_V50_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveFORTIS_IsStandardMode);
        }

        /// <summary>
        /// Index "3" with CAL flag "YES". Before V12, this is the only builder that passes "YES".
        /// </summary>
        private IEnumerable DriveV6()
        {
            return DriveVxx(new List<string>() { Drive_V60_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveOPAL_StandardMode);
        }

        /// <summary>
        /// Same index "3" and the same lists as DriveV6; the only difference is the CAL flag "NO".
        /// The two V6 candidates therefore differ solely in the drive's CAL attribute parameter.
        /// </summary>
        private IEnumerable DriveV6NonCAL()
        {
            return DriveVxx(new List<string>() { Drive_V60_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveFORTIS_IsStandardMode);
        }

        private IEnumerable DriveV7()
        {
            return DriveVxx(new List<string>() { Drive_V70_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveFORTIS_IsStandardMode);
        }

        /// <summary>
        /// Named V9 but uses Drive_V90_VERSION, whose value is "5".
        /// </summary>
        private IEnumerable DriveV9()
        {
            return DriveVxx(new List<string>() { Drive_V90_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveFORTIS_IsStandardMode);
        }

        private IEnumerable DriveV10()
        {
            return DriveVxx(new List<string>() { Drive_V100_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveFORTIS_IsStandardMode);
        }

        /// <summary>
        /// Uses "8", the value that follows "6" in the constant table, because no constant holds
        /// "7".
        /// </summary>
        private IEnumerable DriveV11()
        {
            return DriveVxx(new List<string>() { Drive_V110_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveFORTIS_IsStandardMode);
        }

        /// <summary>
        /// From this version through V22, every builder passes "YES" as the CAL flag, while
        /// standard mode stays "NO".
        /// </summary>
        private IEnumerable DriveV12()
        {
            return DriveVxx(new List<string>() { Drive_V120_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveOPAL_StandardMode);
        }

        private IEnumerable DriveV13()
        {
            return DriveVxx(new List<string>() { Drive_V130_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveOPAL_StandardMode);
        }

        private IEnumerable DriveV14()
        {
            return DriveVxx(new List<string>() { Drive_V140_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveOPAL_StandardMode);
        }

        private IEnumerable DriveV15()
        {
            return DriveVxx(new List<string>() { Drive_V150_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveOPAL_StandardMode);
        }

        private IEnumerable DriveV16()
        {
            return DriveVxx(new List<string>() { Drive_V160_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveOPAL_StandardMode);
        }

        private IEnumerable DriveV17()
        {
            return DriveVxx(new List<string>() { Drive_V170_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveOPAL_StandardMode);
        }

        private IEnumerable DriveV18()
        {
            return DriveVxx(new List<string>() { Drive_V180_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveOPAL_StandardMode);
        }

        private IEnumerable DriveV19()
        {
            return DriveVxx(new List<string>() { Drive_V190_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveOPAL_StandardMode);
        }

        private IEnumerable DriveV20()
        {
            return DriveVxx(new List<string>() { Drive_V200_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveOPAL_StandardMode);
        }

        private IEnumerable DriveV21()
        {
            return DriveVxx(new List<string>() { Drive_V210_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveOPAL_StandardMode);
        }

        /// <summary>
        /// Last drive builder; it uses index "19".
        /// </summary>
        private IEnumerable DriveV22()
        {
            return DriveVxx(new List<string>() { Drive_V220_VERSION },
                            new List<string>() { DriveFORTIS_IsStandardMode },
                            new List<string>() { "Standard", "Size6-8" },
                            DriveOPAL_StandardMode);
        }

        /// <summary>
        /// Returns a single parameter pairing the Services node's ServiceModuleLoaded path with
        /// nameList.
        /// </summary>
        private IEnumerable DriveService (List<string> nameList)
        {
            List<TopologyParameter> values = new List<TopologyParameter>();
            var servicesPath = string.Format(SERVICE_SELECTED_ITEM_PATH, "Services");

            values.Add(new TopologyParameter(servicesPath, nameList));

            return values;
        }
        /// <summary>
        /// Returns two parameters: EmbeddedSupported, wrapped in a one-element list, at the
        /// Ethernet node's EmbededSupported path, and supportsCAL at the drive-level CAL path that
        /// DriveVxx also uses.
        /// </summary>
        private IEnumerable DriveEthernet(List<string> supportsCAL, string EmbeddedSupported)
        {
            List<TopologyParameter> values = new List<TopologyParameter>();
            var ethernetPath = string.Format(ETHERNET_SELECTED_ITEM_PATH, "Ethernet");
            var calSupported = string.Format(CAL_POLICY_SUPPORTED_PATH, DRIVE_OPAL);

            values.Add(new TopologyParameter(ethernetPath, new List<String>() { EmbeddedSupported }));
            values.Add(new TopologyParameter(calSupported, supportsCAL));

            return values;
        }

        /// <summary>
        /// Returns a single parameter pairing the Sercos node's SercosSupported path with nameList.
        /// </summary>
        private IEnumerable DriveSercos(List<string> nameList)
        {
            List<TopologyParameter> values = new List<TopologyParameter>();
            var sercosPath = string.Format(SERCOS_SELECTED_ITEM_PATH, "Sercos");
            values.Add(new TopologyParameter(sercosPath, nameList));
            return values;
        }

        #endregion

        #region Overriden methods, 'Execute' service

        /// <summary>
        /// Runs only when systemDevice is set. It is cast directly to DeviceBrick, so a non-null
        /// device of another type throws InvalidCastException. The Services-loaded attribute is set
        /// to "YES" whenever it exists, whatever the mode attributes hold. The standard-mode
        /// attribute is written only when both attributes exist and standard mode reads exactly "".
        /// Either switch-mode branch writes "NO", so switchMode matters here only through its null
        /// check. The result comes from base.BeforeExecute.
        /// </summary>
        public override bool BeforeExecute()
        {
            if (systemDevice != null)
            {
                var switchMode = ((DeviceBrick)systemDevice).ExtraDataParametersManager.GetAttribute(SWITCH_MODE);
                var standardMode = ((DeviceBrick)systemDevice).ParametersManager.GetAttribute(IS_STANDARD_MODE_PATH);
                var servicesPath = ((DeviceBrick)systemDevice).ParametersManager.GetAttribute(string.Format(SERVICE_SELECTED_ITEM_PATH, "Services"));
                if (servicesPath != null)
                {
                    // ChangeFrom receives this step as its first argument, together with the new
                    // value.
                    servicesPath.ChangeFrom(this, DriveOPAL_StandardMode);
                }
                if (switchMode != null && standardMode != null)
                {
                    if (standardMode.AsString() != null && standardMode.AsString() == String.Empty)
                    {
                        if (switchMode.AsString() == "EXPERT_ONLY")
                        {
                            standardMode.ChangeFrom(this, DriveFORTIS_IsStandardMode);
                        }
                        else
                        {
                            standardMode.ChangeFrom(this, DriveFORTIS_IsStandardMode);
                        }
                    }
                }  
            }
            return base.BeforeExecute();
        }

        /// <summary>
        /// Appends entries in a fixed order: 20 drive candidates, then 17 per option-board slot for
        /// slots 1 to 3, then the slot-1 Profinet, Profinet V2 and dPAC pairs, and finally one
        /// entry each for Services, Ethernet and Sercos. The Ethernet call adds two. Profinet,
        /// Profinet V2 and dPAC are registered only for slot 1. BeforeExecute is called last, and
        /// its return value is discarded.
        /// </summary>
        protected override void RegisterTopologyData()
        {
            RegisterDriveTopologyData();
            RegisterOptionBoardTopologyData(_OptionBoardSlot1Id);
            RegisterOptionBoardTopologyData(_OptionBoardSlot2Id);
            RegisterOptionBoardTopologyData(_OptionBoardSlot3Id);
            // Slot 1 only: these entries share the OB1 target path with the generic slot-1 entries
            // registered above.
            RegisterProfinetModuleData(_OptionBoardSlot1Id);
            RegisterProfinetV2Module(_OptionBoardSlot1Id);
            RegisterEthernetmoduleData();
            RegisterServicemoduleData();
            RegisterSercosmoduleData();
            RegisterdPACModule(_OptionBoardSlot1Id);
            BeforeExecute();
        }

        #endregion

        #region Register Methods

        /// <summary>
        /// Two candidates at the given slot's target path, both with card type "135". They differ
        /// only in the drive's Size45 list: ["YES"] versus ["", "NO"]. For slot "1" the target is
        /// "...CFG#Drive_Temp|CFG#OB1_Temp|ATB#DeviceModuleToLoad". Despite the variable name
        /// obPathSlot1, the path follows slotId.
        /// </summary>
        private void RegisterdPACModule(string slotId)
        {
            var modulePath = string.Format(CultureInfo.InvariantCulture, _OptionBoardPathId, slotId);
            var obPathSlot1 = string.Format(CultureInfo.InvariantCulture, _OptionBoardModuleToLoadAttributePath, DRIVE_OPAL, modulePath);

            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.dPAC.Size4-5", obPathSlot1, new TopologyConfiguration(OptionBoardFordPAC(slotId, "135", new List<String>() { DriveOPAL_StandardMode}))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.dPAC.v1", obPathSlot1, new TopologyConfiguration(OptionBoardFordPAC(slotId, "135", new List<String>() { "" , "NO"}))));
        }

        /// <summary>
        /// Same shape as RegisterdPACModule with card type "40". The Size45 lists here are ["NO"]
        /// and ["YES"], with no empty-string value.
        /// </summary>
        private void RegisterProfinetV2Module(string slotId)
        {
           var modulePath = string.Format(CultureInfo.InvariantCulture, _OptionBoardPathId, slotId);
           var obPathSlot1 = string.Format(CultureInfo.InvariantCulture, _OptionBoardModuleToLoadAttributePath, DRIVE_OPAL, modulePath);

           topologyModulesList.Add(new TopologyModule("OpalDtm.OB.Profinet.v2.CAL", obPathSlot1, new TopologyConfiguration(OptionBoardForProfinetV2(slotId, "40", new List<String>() { "NO" }))));
           topologyModulesList.Add(new TopologyModule("OpalDtm.OB.Profinet.v2.CAL.Size45", obPathSlot1, new TopologyConfiguration(OptionBoardForProfinetV2(slotId, "40", new List<String>() { DriveOPAL_StandardMode }))));
        }

        /// <summary>
        /// Every drive candidate targets the same DeviceModuleToLoad attribute, and each is built
        /// by a fresh call to its version builder. Adding a version means a constant, a builder and
        /// a line here.
        /// </summary>
        private void RegisterDriveTopologyData()
        {
            var drivopalPath = string.Format(CultureInfo.InvariantCulture, DriveOpal_Path, DRIVE_OPAL);

            topologyModulesList.Add(new TopologyModule("Drive.V1", drivopalPath, new TopologyConfiguration(DriveV1())));
            topologyModulesList.Add(new TopologyModule("Drive.V4", drivopalPath, new TopologyConfiguration(DriveV4())));
            topologyModulesList.Add(new TopologyModule("Drive.V5", drivopalPath, new TopologyConfiguration(DriveV5())));
            topologyModulesList.Add(new TopologyModule("Drive.V6", drivopalPath, new TopologyConfiguration(DriveV6())));            
            // Registered right after "Drive.V6", with the same index "3" and the opposite CAL
            // flag.
            topologyModulesList.Add(new TopologyModule("Drive.V6.NonCAL", drivopalPath, new TopologyConfiguration(DriveV6NonCAL())));
            topologyModulesList.Add(new TopologyModule("Drive.V7", drivopalPath, new TopologyConfiguration(DriveV7())));
            topologyModulesList.Add(new TopologyModule("Drive.V9", drivopalPath, new TopologyConfiguration(DriveV9())));
            topologyModulesList.Add(new TopologyModule("Drive.V10", drivopalPath, new TopologyConfiguration(DriveV10())));
            topologyModulesList.Add(new TopologyModule("Drive.V11", drivopalPath, new TopologyConfiguration(DriveV11())));
            topologyModulesList.Add(new TopologyModule("Drive.V12", drivopalPath, new TopologyConfiguration(DriveV12())));
            topologyModulesList.Add(new TopologyModule("Drive.V13", drivopalPath, new TopologyConfiguration(DriveV13())));
            topologyModulesList.Add(new TopologyModule("Drive.V14", drivopalPath, new TopologyConfiguration(DriveV14())));
            topologyModulesList.Add(new TopologyModule("Drive.V15", drivopalPath, new TopologyConfiguration(DriveV15())));
            topologyModulesList.Add(new TopologyModule("Drive.V16", drivopalPath, new TopologyConfiguration(DriveV16())));
            topologyModulesList.Add(new TopologyModule("Drive.V17", drivopalPath, new TopologyConfiguration(DriveV17())));
            topologyModulesList.Add(new TopologyModule("Drive.V18", drivopalPath, new TopologyConfiguration(DriveV18())));
            topologyModulesList.Add(new TopologyModule("Drive.V19", drivopalPath, new TopologyConfiguration(DriveV19())));
            topologyModulesList.Add(new TopologyModule("Drive.V20", drivopalPath, new TopologyConfiguration(DriveV20())));
            topologyModulesList.Add(new TopologyModule("Drive.V21", drivopalPath, new TopologyConfiguration(DriveV21())));
            topologyModulesList.Add(new TopologyModule("Drive.V22", drivopalPath, new TopologyConfiguration(DriveV22())));
        }

        /// <summary>
        /// Returns a single parameter, the card type id at this slot's CardType path. For slot "2"
        /// that path is "...CFG#OB2_Temp|PRM#OB2_Identification|ATB#OB2_CardType".
        /// </summary>
        private IEnumerable OptionBoard(string slotId, string cardTypeId)
        {
            List<String> cardType = new List<string>() { cardTypeId };
            List<TopologyParameter> values = new List<TopologyParameter>();
            var modulePath = string.Format(CultureInfo.InvariantCulture, _OptionBoardPathId, slotId);
            var obPath = string.Format(CultureInfo.InvariantCulture, _OptionBoardCardTypeAttributePath, DRIVE_OPAL, modulePath);

            values.Add(new TopologyParameter(obPath, cardType));

            return values;
        }

        /// <summary>
        /// Adds the drive-level Size45 parameter to the slot card-type parameter. The path
        /// "...PRM#Drive_Identification|ATB#Drive_IsSize45Device" is the same for every slot.
        /// </summary>
        private IEnumerable OptionBoardFordPAC(string slotId, string cardTypeId, List<String> supportsSize45)
        {
            List<String> cardType = new List<string>() { cardTypeId };
            List<TopologyParameter> values = new List<TopologyParameter>();
            var modulePath = string.Format(CultureInfo.InvariantCulture, _OptionBoardPathId, slotId);
            var obPath = string.Format(CultureInfo.InvariantCulture, _OptionBoardCardTypeAttributePath, DRIVE_OPAL, modulePath);
            var dPACPath = string.Format(SIZE_45_SUPPORTED_PATH, DRIVE_OPAL);
            values.Add(new TopologyParameter(obPath, cardType));
            values.Add(new TopologyParameter(dPACPath, supportsSize45));
            return values;
        }

        /// <summary>
        /// Body identical to OptionBoardFordPAC. Profinet V2 candidates are kept separate only by
        /// the calling method and the card type id passed in.
        /// </summary>
        private IEnumerable OptionBoardForProfinetV2(string slotId, string cardTypeId, List<String> supportsSize45)
        {
            List<String> cardType = new List<string>() { cardTypeId };
            List<TopologyParameter> values = new List<TopologyParameter>();
            var modulePath = string.Format(CultureInfo.InvariantCulture, _OptionBoardPathId, slotId);
            var obPath = string.Format(CultureInfo.InvariantCulture, _OptionBoardCardTypeAttributePath, DRIVE_OPAL, modulePath);
            var dPACPath = string.Format(SIZE_45_SUPPORTED_PATH, DRIVE_OPAL);
            values.Add(new TopologyParameter(obPath, cardType));
            values.Add(new TopologyParameter(dPACPath, supportsSize45));
            return values;
        }

        /// <summary>
        /// Like the Size45 builders, except that the second parameter is at the drive-level CAL
        /// path. For card type "37" with ["YES"], the list holds the OB card-type parameter
        /// followed by the CAL parameter.
        /// </summary>
        private IEnumerable OptionBoardForCAL(string slotId, string cardTypeId, List<String> supportsCAL)
        {
            List<String> cardType = new List<string>() { cardTypeId };
            List<TopologyParameter> values = new List<TopologyParameter>();
            var modulePath = string.Format(CultureInfo.InvariantCulture, _OptionBoardPathId, slotId);
            var obPath = string.Format(CultureInfo.InvariantCulture, _OptionBoardCardTypeAttributePath, DRIVE_OPAL, modulePath);
            var calPath = string.Format(CAL_POLICY_SUPPORTED_PATH, DRIVE_OPAL);
            values.Add(new TopologyParameter(obPath, cardType));
            values.Add(new TopologyParameter(calPath, supportsCAL));
            return values;
        }



        /// <summary>
        /// Service candidate list: the ServiceModuleLoaded attribute with the single value "YES",
        /// which BeforeExecute also writes.
        /// </summary>
        private IEnumerable DriveServiceModule()
        {
            return DriveService(new List<string>() {DriveOPAL_StandardMode});
        }

        /// <summary>
        /// Always passes "YES" as the embedded-support value; only the CAL list varies between the
        /// Ethernet candidates.
        /// </summary>
        private IEnumerable DriveEthernetModule(List<String> calPolicySupported)
        {
            return DriveEthernet(calPolicySupported, DriveOPAL_StandardMode);
        }


        /// <summary>
        /// Sercos candidate list: the SercosSupported attribute with the single value "YES".
        /// </summary>
        private IEnumerable DriveSercosModule()
        {
            return DriveSercos(new List<string>() { DriveOPAL_StandardMode });
        }

        /// <summary>
        /// Registers 17 card-type candidates for one slot, all targeting that slot's
        /// DeviceModuleToLoad attribute. Each is keyed only by a card type id, and "None.v1" uses
        /// "0". Three ids come from the drive version constants, so their values track those
        /// constants.
        /// </summary>
        private void RegisterOptionBoardTopologyData(string slotId)
        {
            var modulePath = string.Format(CultureInfo.InvariantCulture, _OptionBoardPathId, slotId);
            var obPathSlot1 = string.Format(CultureInfo.InvariantCulture, _OptionBoardModuleToLoadAttributePath, DRIVE_OPAL, modulePath);

            topologyModulesList.Add(new TopologyModule("None.v1", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, "0"))));
            // Drive_V210_VERSION supplies "18" as the card type id here; likewise V200 gives "17"
            // and V180 gives "15" below.
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.DeviceNet.v1", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, Drive_V210_VERSION))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.CANopen", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId,    "130"))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.CANopenOpenTerminal", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId,    "131"))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.CANopenSubD9", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, Drive_V200_VERSION))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.ProfibusDPV.v1", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, Drive_V180_VERSION))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.Digital", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, "140"))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.AnalogEncoder", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, "139"))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.Resolver", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, "138"))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.HTLEncoder", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, "141"))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.EtherCAT.v1", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, "35"))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.DigitalAnalogicIO", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, "133"))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.OutputRelay", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, "134"))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.Powerlink", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, "34"))));
                        
            // Both Safety candidates and Profisafe are also keyed only by card type: "142", "136"
            // and "143".
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.Safety.V2", obPathSlot1, new TopologyConfiguration(OptionBoard(slotId, "142"))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.Safety", obPathSlot1, new TopologyConfiguration (OptionBoard(slotId, "136"))));

            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.Profisafe", obPathSlot1, new TopologyConfiguration (OptionBoard(slotId, "143"))));
        }
        
        /// <summary>
        /// Two Profinet candidates for the slot with card type "37". The CAL variant lists ["YES"]
        /// at the drive CAL path, and the other lists ["", "NO"], so the drive's CAL value
        /// separates them.
        /// </summary>
        private void RegisterProfinetModuleData(string slotId)
        {
            var modulePath = string.Format(CultureInfo.InvariantCulture, _OptionBoardPathId, slotId);
            var obPathSlot1 = string.Format(CultureInfo.InvariantCulture, _OptionBoardModuleToLoadAttributePath, DRIVE_OPAL, modulePath);

            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.Profinet.CAL", obPathSlot1, new TopologyConfiguration(OptionBoardForCAL(slotId, "37", new List<String>() { DriveOPAL_StandardMode }))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.OB.Profinet", obPathSlot1, new TopologyConfiguration(OptionBoardForCAL(slotId, "37", new List<String>() { "", "NO" }))));
        }

        /// <summary>
        /// A format string without placeholders returns "Ethernet" unchanged. The target becomes
        /// "...CFG#Drive_Temp|CFG#Ethernet_Temp|ATB#DeviceModuleToLoad".
        /// </summary>
        private void RegisterEthernetmoduleData()
        {
            var portType = string.Format(CultureInfo.InvariantCulture, "Ethernet");
            var ethernetPath = string.Format(CultureInfo.InvariantCulture, _OptionBoardModuleToLoadAttributePath, DRIVE_OPAL, portType);

            // Both Ethernet candidates list "YES" for embedded support. The CAL lists ["YES"]
            // versus ["", "NO"] match the split used for Profinet and dPAC.
            topologyModulesList.Add(new TopologyModule("OpalDtm.Emb.Ethernet.CAL", ethernetPath, new TopologyConfiguration(DriveEthernetModule(new List<string>() { DriveOPAL_StandardMode}))));
            topologyModulesList.Add(new TopologyModule("OpalDtm.Emb.Ethernet", ethernetPath, new TopologyConfiguration(DriveEthernetModule(new List<string>() { "" , "NO" }))));
        }

        /// <summary>
        /// One Sercos candidate at "...CFG#Drive_Temp|CFG#Sercos_Temp|ATB#DeviceModuleToLoad"; its
        /// parameter list is built by DriveSercosModule.
        /// </summary>
        private void RegisterSercosmoduleData()
        {
            var portType = string.Format(CultureInfo.InvariantCulture, "Sercos");
            var SercosPath = string.Format(CultureInfo.InvariantCulture, _OptionBoardModuleToLoadAttributePath, DRIVE_OPAL, portType);

            topologyModulesList.Add(new TopologyModule("OpalDtm.Emb.Sercos", SercosPath, new TopologyConfiguration(DriveSercosModule())));
        }

        /// <summary>
        /// One Services candidate at "...CFG#Drive_Temp|CFG#Services_Temp|ATB#DeviceModuleToLoad".
        /// Its "YES" value matches what BeforeExecute writes to the ServiceModuleLoaded attribute.
        /// </summary>
        private void RegisterServicemoduleData()
        {
            var serviceType = string.Format(CultureInfo.InvariantCulture, "Services");
            var driveServicePath = string.Format(CultureInfo.InvariantCulture, _OptionBoardModuleToLoadAttributePath, DRIVE_OPAL, serviceType);

            topologyModulesList.Add(new TopologyModule("DriveServicesModule", driveServicePath, new TopologyConfiguration(DriveServiceModule())));
        }

        #endregion
    }
}
