using System;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using CommonDtmPresenter.Services.ParameterExport;

using GUILibraryInterfaces.UIPresenter;

using ArchitectureLayer.Architecture;



namespace OpalSketchViewBusiness.Services
{
    /// <summary>
    /// Presenter for the drive's parameter export control. It enables the export option only while
    /// O1CT reads "ADV", and it selects the Ethernet protocols node so that node is included in the
    /// export.
    /// </summary>
    public class DriveScriptGeneratorPresenter : ParameterExportControlPresenter
    {
        #region Member Fields
        private IAttribute m_O1CtAttribute;
        private const string Selected = "Selected";
        private const string EthernetExtraDataPm = "OPAL#DEV#Drive$DEV#Ethernet#DeviceModule.CD.ExtraData.ParameterModel";
        private const string EmbeddedIoNode = "MDL#ExtraDataPM|GRP#ParametersList|GRP#ParametersList.TVMenu|GRP#ParametersList.TVMenu.CommunicationNode|GRP#ParametersList.TVMenu.EthernetEmbeddedNode|GRP#ParametersList.TVMenu.ProtocolsAndProfiles";
        private const string ParameterListModifiedNode = "MDL#ExtraDataPM|GRP#ParametersList|GRP#ParametersList.TVMenu|GRP#ParametersList.TVMenu.OpalNode|GRP#ParametersList.TVMenu.ModifiedNode";
        private const string ActivateTab = "DeviceView.TabsPanel.ActivateTab";
        private const string DriveModule = "DEV#Drive";
        private const string ParametersListTab = "ParametersListTabPage";
        #endregion

        #region Methods
        #region Initialization/Release
        public override bool InitializePresenter(string id)
        {
            bool initialized = base.InitializePresenter(id);

            // assign the event handler for attribute valueChanged event, when the O1CT parameter value is changed
            if (ramConfiguration != null)
            {
                // GetParameter("O1CT") is not null-checked here, only the attribute it returns is.
                // If the configuration has no O1CT parameter, this line throws instead of skipping
                // the subscription.
                m_O1CtAttribute = ramConfiguration.GetParameter("O1CT").GetAttribute("Value");
                if (m_O1CtAttribute != null)
                {
                    // The handler only runs on later changes, so the option state is not set from
                    // the value O1CT already holds when the presenter starts.
                    m_O1CtAttribute.ValueChanged += O1ctAttribute_ValueChanged;
                }
            }

            return initialized;
        }

        public override bool ReleasePresenter()
        {
            // Unubscribe the O1CT handler event.
            if (m_O1CtAttribute != null)
            {
                // This unsubscribe must match the subscription in InitializePresenter. Without it
                // the attribute keeps this presenter alive and calls it after release.
                m_O1CtAttribute.ValueChanged -= O1ctAttribute_ValueChanged;
            }

            return base.ReleasePresenter();
        }

        #endregion

        private void O1ctAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            var isEnable = false;

            // Check if parameter value is equal to Advanced mode
            if (attribute != null)
            {
                // The comparison is exact and case-sensitive. Any value other than "ADV",
                // including a null attribute, disables the option.
                if (attribute.AsString().Equals("ADV"))
                {
                    isEnable = true;
                }
            }

            // Update the option control
            UpdateOptionControl(isEnable);
        }

        public override void ShowEmbeddedParameterNode()
        {
            try
            {
                // Activate the parameter list tab page of the drive to generate the channel-domain maps for Ethernet.
                if (kernel != null && kernel.ServicesManager != null)
                {
                    // The tab is activated only when that synchronous service is registered.
                    // Otherwise this step is skipped and the node selection below still runs.
                    if (kernel.ServicesManager.SynchronousServiceRegistered(ActivateTab))
                    {
                        kernel.ServicesManager.ExecuteInternalService(ActivateTab, DriveModule
                                                                                 , ParametersListTab);
                    }
                }

                // Get the extra data parameter model of ethernet as single selection is carried its inside.
                var embeddedNode = GetEmbeddedIONode();
                // The path of the Ethernet extra-data parameter model is absolute, not prefixed
                // with the kernel's DomainId as in IsEthernetPresent.
                var paramManager = kernel?.ElementsProvider.GetElement<ParametersManagerBrick>(EthernetExtraDataPm);

                // Retrieve embedded io node of protocols and profiles. 
                var group = paramManager?.GetElement(embeddedNode) as IGroup;

                // In protocols and profiles node, set the attribute value as true to generate the protocol and profile embedded channel-domain maps.
                if (group != null)
                {
                    var selectedAttribute = group.GetAttribute(Selected);
                    if (selectedAttribute != null)
                    {
                        // Work Around : 2 Changes required to update the Ethernet ChannelDomain map order.
                        selectedAttribute.ChangeFrom(this, false, true);
                        // Setting the attribute to false and then to true makes two value changes
                        // even when it is already true. Writing only true would not raise a change
                        // in that case.
                        selectedAttribute.ChangeFrom(this, true, true);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get the path of the modified parameters.
        /// </summary>
        /// <returns>Returns the path of the Modified parameter</returns>
        public override string GetModifiedNode()
        {
            return ParameterListModifiedNode;
        }

        /// <summary>
        /// Check whether option is present.
        /// </summary>
        /// <returns>True if option is present, else false.</returns>
        public override bool IsOptionPresent()
        {
            // This drive never reports an option as present.
            return false;
        }

        /// <summary>
        /// Get the Embedded IO node, which is to be selected to get the channel domain map of protocols and profiles.
        /// </summary>
        /// <returns>Returns the Embedded IO node for the ethernet.</returns>
        public override string GetEmbeddedIONode()
        {
            return EmbeddedIoNode;
        }

        public override bool IsEthernetPresent()
        {
            // The lookup path is DomainId followed by SystemDeviceBrickPath, which starts with
            // '#'. The result is also kept in m_SystemDevice.
            m_SystemDevice = kernel?.ElementsProvider?.GetElement<RENLAVO.SysDev.Architecture.DeviceBrick>(this.kernel?.DomainId + SystemDeviceBrickPath);
            var data = m_SystemDevice?.parametersManager?.GetAttribute(ReferencePath)?.AsString();
            // Ethernet is taken as present only when the drive reference ends in an uppercase "E".
            // A missing device, attribute or value gives false.
            return data != null && data.EndsWith("E");
        }

        #endregion

        #region Constants
        private const string ReferencePath = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference";
        private const string SystemDeviceBrickPath = "#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        RENLAVO.SysDev.Architecture.DeviceBrick m_SystemDevice;
        #endregion
    }
}
