/*
 * Builds the ordered list of EtherNet configuration sections that this option encoder uses, and
 * reports a fixed configuration size. Initialize runs its body only once per instance. It looks up
 * the board, drive and system parameter modules and reads the RSTP support attribute from the
 * board module. Only when the drive module, the system module and the drive's DeviceParameters
 * model are all found does it create the shared constants and the section list.
 */
using System.Collections.Generic;
using PrmFileEncoder;

namespace OptionEthernetFileEncoder
{
    public partial class OptionEthernetEncoder : AdvancedEtherNet
    {
        #region constants

        /// <summary>
        /// Attribute path read from the board module's parameter port; its value goes to the RSTP
        /// section as a string.
        /// </summary>
        private const string SupportRstpFunction = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#SupportRstpFunction|ATB#value";
        /// <summary>
        /// Appended to kernel.DomainId to form the board module's element id, so the lookup depends
        /// on the current domain; the system module lookup below uses a fixed id ending in the same
        /// text.
        /// </summary>
        private const string EnvironmentModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        #endregion Constant

        /// <summary>
        /// Cached by Initialize; stays null when the board module or this attribute cannot be
        /// found.
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute supportRstPanel;

        /// <summary>
        /// Gets the size of configuration.
        /// </summary>
        /// <value>The size of configuration.</value>
        protected override int SizeOfConfig
        {
            // Fixed value, returned whether or not Initialize managed to build any sections.
            get { return 3046; }
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
            // Guard so repeated calls do not rebuild the constants and section list.
            if (!initialized)
            {
                // Getting some parameters to control which file header should be created
                var boardModule = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(kernel.DomainId + EnvironmentModuleElementId);
                // The null-conditional leaves the field null instead of throwing when the board
                // module is missing.
                supportRstPanel = boardModule?.parameterManagerPort.GetAttribute(SupportRstpFunction);

                var driveModule = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>("OPAL#DEV#Drive#DeviceModule.CD.ParameterModel");
                var systemModule = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>("OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");

                // The system module is only checked for presence here; if either lookup fails, no
                // constants or sections are created.
                if (driveModule != null && systemModule != null)
                {
                    var configModel = driveModule.GetModel("DeviceParameters");

                    // Without the DeviceParameters model the sections have no parameter source, so
                    // nothing is built.
                    if (configModel != null)
                    {
                        // Initialize Ethernet constants
                        etherNetConfConstants = new EthetNet.EtherNetConfConstantsV2();

                        // Initialize Ethernet stream structure
                        listOfEtherNetSection = new List<EtherNet.EtherNetSection>();

                        // Each section gets the same model and the same constants instance, so
                        // they all read from one shared source of parameters and constants.
                        listOfEtherNetSection.Add(new EtherNet.EtherNet.FileHeader(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.AdvancedSwitchControl(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.AdvancedMasterIP(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        // Gets the RSTP support value as a string, which is null when the
                        // attribute was not found.
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.AdvancedRSTP(configModel, supportRstPanel?.AsString(), etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.AdvancedStormProtection(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.AdvancedDNS(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.AdvancedSNTP(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.AdvancedIpam(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.AdvancedInternetProtocol(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.DeviceControl(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.AdvancedDeviceName(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.TCPUDP(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.AdvancedFDRV2(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.AdvancedSNMP(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));

                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.HoldupTime(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.Assem100101(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.AdvanceIoScanning(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.LLDP(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardRSTP));
                        listOfEtherNetSection.Add(new EtherNet.AdvancedEtherNet.Assem106107(configModel, etherNetConfConstants, EtherNet.AdvancedBoardType.StandardNoRSTP));
                    }
                }

                // Set even when the lookups failed, so a later call will not retry building the
                // sections.
                initialized = true;
            }
        }
    }
}
