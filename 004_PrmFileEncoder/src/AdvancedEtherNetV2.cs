/*
 * Builds the V2 variant of the advanced EtherNet configuration by overriding the base class's
 * config size and its Initialize step. Initialize looks up the environment module's RSTP-support
 * attribute on every call. On the first call only, it fetches two parameter-manager bricks and the
 * "DeviceParameters" model, then fills listOfEtherNetSection with V2-typed sections that share one
 * EtherNetConfConstantsV2 instance.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Files;
using EtherNet;
using EtherNet.EtherNet;
using EtherNet.AdvancedEtherNet;
using EthetNet;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;



namespace PrmFileEncoder
{
    public class AdvancedEtherNetV2 : AdvancedEtherNet
    {
        private const string SupportRstpFunction = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#SupportRstpFunction|ATB#value";
        private const string EnvironmentModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Declared alongside supportRstpPanel; Initialize assigns only supportRstpPanel.
        /// </summary>
        private IAttribute supportRstpNewPanel;
        private IAttribute supportRstpPanel;
        /// <summary>
        /// Fixed size reported to the base class for this V2 layout, replacing the inherited value.
        /// </summary>
        protected override int SizeOfConfig => 3046;
        protected override void Initialize()
        {
            // The element id is the kernel's DomainId with the constant suffix appended, unlike
            // the lookups below, which use a fixed prefix.
            var environmentModule = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(kernel.DomainId + EnvironmentModuleElementId);
            // Null when the module or attribute is not found; this runs on every call, before the
            // initialized check.
            supportRstpPanel = environmentModule?.parameterManagerPort.GetAttribute(SupportRstpFunction);

            // The section list is built at most once per instance, guarded by the inherited
            // initialized flag.
            if (!initialized)
            {
                var parametersManagerBricks = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("OPAL#DEV#Drive#DeviceModule.CD.ParameterModel");

                var parametersManagerBricks2 = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");

                // If either brick or the model is missing, no sections or constants are created
                // here, yet initialized is still set below, so later calls do not try again.
                if (parametersManagerBricks != null && parametersManagerBricks2 != null)
                {
                    var modelById = parametersManagerBricks.GetModel("DeviceParameters");

                    if (modelById != null)
                    {
                        etherNetConfConstants = new EtherNetConfConstantsV2();

                        // The order of the Add calls sets the order of entries in the list.
                        listOfEtherNetSection = new List<EtherNetSection>();
                        listOfEtherNetSection.Add(new FileHeader(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new AdvancedSwitchControl(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new AdvancedMasterIP(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        // Receives the attribute's string at the time the list is built, or null
                        // when no attribute was found; later refreshes of supportRstpPanel do not
                        // reach this section.
                        listOfEtherNetSection.Add(new AdvancedRSTP(modelById, supportRstpPanel?.AsString(), etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new AdvancedStormProtection(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new AdvancedDNS(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new AdvancedSNTP(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new AdvancedIpam(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new AdvancedInternetProtocol(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new AdvancedDeviceName(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new AdvancedFDRV2(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new AdvancedSNMP(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new HoldupTime(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new Assem100101(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new AdvanceIoScanning(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                        listOfEtherNetSection.Add(new Assem106107(modelById, etherNetConfConstants, AdvancedBoardType.V2));
                    }
                }

                initialized = true;
            }
        }
    }
}
