/*
 * Applies a control-parameters XML string, passed as the first argument, to the environment
 * parameter model. ExecuteService runs the SetCurrentControlParameters sub-service when it is
 * registered, then parses the XML into parameter groups. The TopologyParameters group rebuilds the
 * drive topology and re-applies it when it differs from the project topology. The
 * EthernetParameters group drives the protocol, the stored ControlParameters attribute and the
 * device name, and raises a parameter-changed event when the configuration changed. With a kernel
 * present, success and failure both return one empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using KernelInterfaces.InterProcess;
using static CommonDtmShared.SingleEntryPointInformation;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;


namespace OpalSystemServices.Common
{
    [DefaultServiceAttribute(true)]
    class SetControlParameters : InputService
    {
        #region Private Declarations
        /// <summary>
        /// Name under which this input service is registered.
        /// </summary>
        private const string ServiceId = "SetControlParameters";
        /// <summary>
        /// Sub-service run before this service's own work; its return value is later replaced by
        /// the empty-string result.
        /// </summary>
        private const string GET_INSTANCE_SUB_SERVICE = "SetCurrentControlParameters";
        #region Parameter Paths
        private const string FdtToolIdentificationPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name";
        private const string CurrentCommProtocolPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentCommProtocol";
        private const string ControlParametersPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ControlParameters";
        /// <summary>
        /// Suffix appended to kernel.DomainId to form the element path of the environment parameter
        /// model.
        /// </summary>
        private const string EnvironmentPM = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        #endregion Parameter Paths
        #region Parameter Ids
        private const string ProcessParamModifiedAttrPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified";
        private const string AllowTopologyModificationPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#AllowTopologyModification";
        #endregion Parameter Ids
        #region NotifyEvents
        /// <summary>
        /// Event payload sent after the device name is written, when the new configuration differs
        /// from the stored one.
        /// </summary>
        private const string ON_PARAMETER_CHANGED_ROOT = "<OnParameterChanged/>";
        #endregion NotifyEvents
        #region Reading Files
        /// <summary>
        /// Relative path under the data folder; it is resolved either by extraction from the zipped
        /// data folder or to an absolute path.
        /// </summary>
        private const string ReferenceFilterConfigurationFilePath = "data\\TopologyFiles\\ReferenceFilterConfiguration";
        #endregion Reading Files
        #region Device System Brick and Identificaiton tools
        private readonly SystemDeviceBrick systemDeviceBrick;
        private readonly OpalSystemServices.Identification.IdentificationTools identificationTools;
        #endregion
        /// <summary>
        /// Looked up again on each ExecuteService run; UpdateTopologyFromPreselect reads it, so
        /// that helper only runs after this lookup has succeeded.
        /// </summary>
        private ParametersManagerBrick ExtraDataParametersManagerBrick;
        #endregion Private Declarations

        #region Parameters with id's
        /// <summary>
        /// Ids matched in UpdateTopologyControlParameterGroup, where several ids feed one field.
        /// Both Drive_Reference and Reference set the reference, and all three firmware spellings
        /// set FirmwareVersion.
        /// </summary>
        private const string DriveReferenceId = "Drive_Reference";
        private const string ReferenceId = "Reference";
        private const string DriveFirmwareVersionId = "Drive_FirmwareVersion";
        private const string FirmwareVersionId = "FirmwareVersion";
        private const string FirmWareVersionId = "FirmWareVersion";
        private const string OptionBoard1Id = "OptionBoard1";
        private const string OptionBoard1ReferenceId = "OptionBoard1Reference";
        private const string OptionBoard2Id = "OptionBoard2";
        private const string OptionBoard2ReferenceId = "OptionBoard2Reference";
        private const string OptionBoard3Id = "OptionBoard3";
        private const string OptionBoard3ReferenceId = "OptionBoard3Reference";
        private const string IsStandardModeId = "IsStandardMode";
        private const string DriveFamilyId = "Drive_Family";
        private const string FamilyId = "Family";
        #endregion Parameters with id's

        public SetControlParameters(DeviceBrick serviceOwner): base(ServiceId, serviceOwner)
        {
            // Null when the owner is not a SystemDeviceBrick; UpdateTopologyFromPreselect calls
            // methods on it when re-applying the topology.
            systemDeviceBrick = serviceOwner as SystemDeviceBrick;
            identificationTools = new OpalSystemServices.Identification.IdentificationTools(serviceOwner);
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            // Parameters pass through unchanged; parameters[0] is expected to hold the
            // control-parameters XML as a string.
            return parameters;
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            object[] retValue = null;
            // Without a kernel nothing runs and the method returns null rather than an
            // empty-string result.
            if (kernel != null)
            {
                ArchitectureLayer.Services.IServicesManager servicesManager = kernel.ServicesManager;
                try
                {
                    if (servicesManager.SynchronousServiceRegistered(GET_INSTANCE_SUB_SERVICE))
                    {
                        // The sub-service receives the same parameters. Its result is overwritten
                        // at the end, so only its effects reach callers.
                        retValue = servicesManager.ExecuteInternalService(GET_INSTANCE_SUB_SERVICE, parameters);
                    }

					// read the topology information
                    OpalSystemServices.Identification.TopologyInfo projectTopologyInfo = identificationTools.GetProjectTopologyInfo();
                    // Starts empty and is filled only from the TopologyParameters group; comparing
                    // it with the project topology decides whether the topology is rebuilt.
                    OpalSystemServices.Identification.TopologyInfo driveTopologyInfo = new OpalSystemServices.Identification.TopologyInfo();
                    // A non-string first argument becomes null, which ReadControlParameters turns
                    // into an empty group list.
                    string controlParameters = parameters[0] as string;
                    List<ControlParameterGroup> groups = ReadControlParameters(controlParameters);
                    string devNameAttrPath = "MDL#Environment|CFG#ProjectInformation|ATB#DeviceName";

                    if (kernel != null && kernel.DomainId != null)
                    {
                        // The model is found under the domain id followed by the EnvironmentPM
                        // suffix. If it is missing, every step below is skipped and the run still
                        // returns an empty string.
                        ExtraDataParametersManagerBrick = kernel.ElementsProvider.GetElement(kernel.DomainId + EnvironmentPM) as ParametersManagerBrick;

                        if (ExtraDataParametersManagerBrick != null)
                        {
                            IAttribute attribute = ExtraDataParametersManagerBrick.GetElement(ControlParametersPath) as IAttribute;
                            IAttribute currentCommProtocolAttribute = ExtraDataParametersManagerBrick.GetElement(CurrentCommProtocolPath) as IAttribute;
                            IAttribute fdtToolIdentAttribute = ExtraDataParametersManagerBrick.GetElement(FdtToolIdentificationPath) as IAttribute;

                            // Topology is handled whether or not the ControlParameters attribute
                            // below exists.
                            ControlParameterGroup topologyParameterGroup = groups.Find(group => group.Id.Equals("TopologyParameters"));
                            if (topologyParameterGroup != null)
                            {
                                UpdateTopologyFromPreselect(topologyParameterGroup, driveTopologyInfo, projectTopologyInfo);
                            }

                            if (attribute != null)
                            {
                                // Any non-empty control-parameters string switches the kernel to
                                // IsControlInterfacePlus; nothing here switches it back.
                                if (!kernel.IsControlInterfacePlus && !string.IsNullOrEmpty(controlParameters))
                                {
                                    kernel.IsControlInterfacePlus = true;
                                }

                                // Find the Ethernet group to synchronize Ethernet related information
                                ControlParameterGroup ethernetParameterGroup = groups.Find(group => group.Id.Equals("EthernetParameters"));
                                if (ethernetParameterGroup != null)
                                {
                                    // The protocol is synchronized only when the tool
                                    // identification name equals one fixed value; with any other
                                    // tool the current protocol stays unchanged.
                                    if (currentCommProtocolAttribute != null && fdtToolIdentAttribute != null &&
                                            fdtToolIdentAttribute.AsString().Equals("SoMachine"))
                                    {
                                        ControlParameter EtherNetModeParam = ethernetParameterGroup.ControlParameters.Find(parameter => parameter.Id.Equals("EtherNetMode"));
                                        if (EtherNetModeParam != null)
                                        {
                                            // Only these two modes change the protocol, each to
                                            // its own fixed identifier string; any other
                                            // EtherNetMode value leaves the protocol as it is.
                                            if ("EtherNetIP".Equals(EtherNetModeParam.Value))
                                            {
                                                currentCommProtocolAttribute.ChangeFrom(this, "6cd80f51-019d-4e60-aeac-b10144943b4b");
                                            }
                                            else if ("ModbusTcp".Equals(EtherNetModeParam.Value))
                                            {
                                                currentCommProtocolAttribute.ChangeFrom(this, "59629a41-285f-11db-a98b-0800200c9a66");
                                            }
                                        }
                                    }


                                    // Both texts are parsed and printed again with XElement, so
                                    // pure formatting differences do not count as a change. For
                                    // example, "<a><b/></a>" and the same elements spread over
                                    // indented lines give equal strings. Malformed XML throws here
                                    // and ends in the catch block.
                                    string oldConfigurationVal = !string.IsNullOrEmpty(attribute.AsString()) ? XElement.Parse(attribute.AsString()).ToString() : string.Empty;
                                    string newConfigurationVal = !string.IsNullOrEmpty(controlParameters) ? XElement.Parse(controlParameters).ToString() : string.Empty;
                                    bool updateDevName = !oldConfigurationVal.Equals(newConfigurationVal);

                                    // Written after the old value was read above. The stored
                                    // attribute is only updated when an EthernetParameters group
                                    // is present.
                                    attribute.ChangeFrom(this, controlParameters);

                                    //Update device name from ControlParameters
                                    ControlParameter devNameControlParam =
                                        ethernetParameterGroup.ControlParameters.Find(parameter => parameter.Id.Equals("DeviceName"));
                                    if (devNameControlParam != null)
                                    {
                                        IAttribute devNameAttribute = ExtraDataParametersManagerBrick.GetElement(devNameAttrPath) as IAttribute;

                                        if (devNameAttribute != null)
                                        {
                                            // The name is written on every run that carries a
                                            // DeviceName parameter; only the modified flag and the
                                            // event depend on updateDevName.
                                            devNameAttribute.ChangeFrom(this, devNameControlParam.Value);

                                            if (updateDevName)
                                            {
                                                IAttribute processParamModifiedAttribute = ExtraDataParametersManagerBrick.GetElement(ProcessParamModifiedAttrPath) as IAttribute;
                                                if (processParamModifiedAttribute != null)
                                                {
                                                    // The flag is stored as the string "true".
                                                    processParamModifiedAttribute.ChangeFrom(this, "true");
                                                }

                                                kernel.ServicesManager.NotifyEvent(ON_PARAMETER_CHANGED_ROOT);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Success reports a single empty string, the same shape the catch block
                    // returns.
                    retValue = new object[] { string.Empty };
                }
                catch (Exception ex)
                {
                    // Any exception from parsing, lookups or topology updates is reported through
                    // NotifyError and then swallowed. Callers therefore cannot tell failure from
                    // success by the return value.
                    kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.Error, "Error occured while setting control parameters data.\r\nMessage:" + ex.Message);
                    retValue = new object[] { string.Empty };
                }
            }

            return retValue;
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }

        /// <summary>
        /// Fills driveTopologyInfo from the group, publishes whether the topology may be edited,
        /// and re-applies the topology only when the drive and project topologies differ. That
        /// re-application runs in order: prepare, update the DTM topology, update the internal
        /// topology, apply.
        /// </summary>
        private void UpdateTopologyFromPreselect(ControlParameterGroup topologyParameterGroup, OpalSystemServices.Identification.TopologyInfo driveTopologyInfo, OpalSystemServices.Identification.TopologyInfo projectTopologyInfo)
        {
            UpdateTopologyControlParameterGroup(topologyParameterGroup, ref driveTopologyInfo);

            IAttribute allowTopologyModificationAttribute = ExtraDataParametersManagerBrick.GetElement(AllowTopologyModificationPath) as IAttribute;
            if (allowTopologyModificationAttribute != null)
            {
                // A group locked for UI changes disallows topology modification, and an unlocked
                // group allows it.
                allowTopologyModificationAttribute.ChangeFrom(this, !topologyParameterGroup.LockedForUiChanges);
            }

            if (!driveTopologyInfo.IsExactMatch(projectTopologyInfo))
            {
                systemDeviceBrick.PrepareForEditTopology(true);
                // A firmware change is flagged only when the project has a firmware version. A
                // project version "2.1" against a drive version "2.3" sets the flag, while an
                // empty project version never does.
                if (!string.IsNullOrEmpty(projectTopologyInfo.FirmwareVersion) && projectTopologyInfo.FirmwareVersion != driveTopologyInfo.FirmwareVersion)
                {
                    systemDeviceBrick.ModeChangingBetweenStandardAndExpert = true;
                }
                identificationTools.UpdateDTMTopology(driveTopologyInfo);
                // Uses the reference taken from the control parameters; an empty reference makes
                // the called method do nothing.
                UpdateDtmInternalTopologyBasedOnReferenceSelected(driveTopologyInfo.Reference);
                systemDeviceBrick.ApplyTopology(true);
            }
        }

        /// <summary>
        /// Resolves the reference filter file and passes it with the reference to
        /// identificationTools.UpdateDtmInternalTopology. When the data folder is zipped, it then
        /// removes the temporary copy.
        /// </summary>
        private void UpdateDtmInternalTopologyBasedOnReferenceSelected(string reference)
        {
            if (kernel != null && !string.IsNullOrEmpty(reference) && identificationTools != null)
            {
                string referenceFilterConfigurationFilePath;

                if (kernel.FilesManager.DataFolderZipped)
                {
                    // Extraction returns a list of paths; the first one is taken as the extracted
                    // file.
                    referenceFilterConfigurationFilePath = kernel.FilesManager.ExtractFileToIsoLatedStorage(ReferenceFilterConfigurationFilePath)[0];
                }
                else
                {
                    referenceFilterConfigurationFilePath = kernel.GetFullAbsoluteDataPath(null, ReferenceFilterConfigurationFilePath);
                }

                // The file is read here before any deletion below.
                identificationTools.UpdateDtmInternalTopology(referenceFilterConfigurationFilePath, reference);

                // Only the extracted copy is deleted; a file in an unzipped data folder is left in
                // place.
                if (kernel.FilesManager.DataFolderZipped)
                {
                    try
                    {
                        File.Delete(referenceFilterConfigurationFilePath);
                    }
                    catch (Exception) // Ignored, since the file may not get removed if an instance still uses it.
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Copies each known parameter id into its topology field and ignores unknown ids.
        /// Assignments happen in list order, so a later duplicate id overwrites the earlier value.
        /// </summary>
        private void UpdateTopologyControlParameterGroup(ControlParameterGroup topologyParameterGroup, ref OpalSystemServices.Identification.TopologyInfo driveTopologyInfo)
        {
            if (topologyParameterGroup != null && driveTopologyInfo != null)
            {
                foreach (ControlParameter parameter in topologyParameterGroup.ControlParameters)
                {
                    switch (parameter.Id)
                    {
                        case DriveReferenceId:
                        case ReferenceId:
                            driveTopologyInfo.Reference = parameter.Value;
                            break;
                        case DriveFirmwareVersionId:
                        case FirmwareVersionId:
                        case FirmWareVersionId:
                            driveTopologyInfo.FirmwareVersion = parameter.Value;
                            break;
                        case OptionBoard1Id:
                            int board1PresenceId;
                            // A board presence value is kept only when it parses as an integer,
                            // and the original text is stored rather than the number. "1" sets the
                            // slot to "1", while "none" leaves the slot at its previous value.
                            if (int.TryParse(parameter.Value, out board1PresenceId))
                            {
                                driveTopologyInfo.SlotA = parameter.Value;
                            }
                            break;
                        case OptionBoard1ReferenceId:
                            driveTopologyInfo.SlotAReference = parameter.Value;
                            break;
                        case OptionBoard2Id:
                            int board2PresenceId;
                            if (int.TryParse(parameter.Value, out board2PresenceId))
                            {
                                driveTopologyInfo.SlotB = parameter.Value;
                            }
                            break;
                        case OptionBoard2ReferenceId:
                            driveTopologyInfo.SlotBReference = parameter.Value;
                            break;
                        case OptionBoard3Id:
                            int board3PresenceId;
                            if (int.TryParse(parameter.Value, out board3PresenceId))
                            {
                                driveTopologyInfo.SlotC = parameter.Value;
                            }
                            break;
                        case OptionBoard3ReferenceId:
                            driveTopologyInfo.SlotCReference = parameter.Value;
                            break;
                        case IsStandardModeId:
                            // Case-sensitive: only "YES" gives true, while "yes", "Y" or a null
                            // value give false.
                            driveTopologyInfo.IsStandardMode = parameter.Value != null && parameter.Value.Equals("YES");
                            break;
                        case DriveFamilyId:
                        case FamilyId:
                            driveTopologyInfo.Family = parameter.Value;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Turns every ParameterGroup element, at any depth, into a group whose parameters are its
        /// direct children. Null or empty input yields an empty list, and malformed XML throws to
        /// the caller.
        /// </summary>
        private List<ControlParameterGroup> ReadControlParameters(string controlParameters)
        {
            List<ControlParameterGroup> controlParameterGroups = new List<ControlParameterGroup>();
            if (!string.IsNullOrEmpty(controlParameters))
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, external references in the XML are not fetched while loading.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(controlParameters);
                XmlNodeList groupNodeList = xmlDocument.GetElementsByTagName("ParameterGroup");
                foreach (object groupNodeObj in groupNodeList)
                {
                    XmlNode groupNode = groupNodeObj as XmlNode;
                    if (groupNode != null)
                    {
                        List<ControlParameter> groupControlParameters = new List<ControlParameter>();
                        XmlNodeList parameterNodeList = groupNode.ChildNodes;

                        if (parameterNodeList.Count > 0)
                        {
                            for (int i = 0; i < parameterNodeList.Count; i++)
                            {
                                string id = null;
                                string value = null;

                                XmlNode parameterNode = parameterNodeList[i];
                                bool isLockedForUiChanges = false;

                                // Text and comment children have no attributes, so their id and
                                // value stay null and the entry is dropped below.
                                if (parameterNode != null && parameterNode.Attributes != null)
                                {
                                    foreach (XmlAttribute attribute in parameterNode.Attributes)
                                    {
                                        if (attribute.Name == "id")
                                        {
                                            id = attribute.Value;
                                        }
                                        else if (attribute.Name == "value")
                                        {
                                            value = attribute.Value;
                                        }
                                        else if (attribute.Name == "lockedForChanges")
                                        {
                                            // Accepts "true" or "false" in any letter case; any
                                            // other text leaves the flag false.
                                            bool.TryParse(attribute.Value, out isLockedForUiChanges);
                                        }
                                    }
                                }

                                ControlParameter parameter = new ControlParameter() { Id = id, Value = value, LockedForUiChanges = isLockedForUiChanges };

                                // A parameter needs both an id and a value, so an element carrying
                                // only an id attribute is discarded.
                                if (id != null && value != null && !groupControlParameters.Contains(parameter))
                                {
                                    groupControlParameters.Add(parameter);
                                }
                            }
                        }

                        if (groupNode.Attributes != null)
                        {
                            bool isLockedForUiChanges;
                            // A missing lockedForChanges attribute gives null here, which TryParse
                            // turns into false.
                            bool.TryParse(groupNode.Attributes["lockedForChanges"]?.Value, out isLockedForUiChanges);
                            // Groups are later found by this id, such as TopologyParameters or
                            // EthernetParameters.
                            ControlParameterGroup controlParameterGroup = new ControlParameterGroup() { Id = groupNode.Attributes["id"].Value, ControlParameters = groupControlParameters, LockedForUiChanges = isLockedForUiChanges };
                            if (!controlParameterGroups.Contains(controlParameterGroup))
                            {
                                controlParameterGroups.Add(controlParameterGroup);
                            }
                        }
                    }
                }
            }

            return controlParameterGroups;
        }
    }
}
