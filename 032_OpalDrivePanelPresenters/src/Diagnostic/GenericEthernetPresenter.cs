/*
 * Shows generic Ethernet diagnostics: MAC address and frames received and transmitted OK. It also
 * lets the HMI reset those counters. InitializePresenter finds the device brick and maps three HMI
 * ids to parameter ids in the DiagAdvancedNetworkData configuration. It registers a link on each
 * one's Value attribute, so NotificationLinkedDataHasChanged can forward every change to the HMI
 * as an EventInfo. A "GenericEthernetDiagnosticInfo" request reads all current values at once, and
 * a "ResetCounters" action deletes the counter file named by the overridable GetFilePath.
 * ReleasePresenter unregisters the links.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using GUIDeviceLibrary.SketchView;
using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;

namespace OpalDrivePanelPresenters.Diagnostic
{
    public class GenericEthernetPresenter : SketchViewBaseBusinessPresenter
    {
        /// <summary>
        /// Has no leading "#"; InitializePresenter joins it to the domain id with one.
        /// </summary>
        private const string DeviceBrickPath = "DEV#Drive#DeviceModule.DD.Device";
        private IDeviceBrick deviceBrick;
        /// <summary>
        /// Key is the HMI info id, also used as link id; value is the parameter id inside
        /// DiagAdvancedNetworkData.
        /// </summary>
        private Dictionary<string, string> paramerIdList;
        /// <summary>
        /// Write-only setters; they store parsed counters in frameRecieved and frameTransmitted.
        /// </summary>
        private uint FrameRecieved
        {
            set
            {
                frameRecieved = value;
            }
        }
        private uint FrameTransmitted
        {
            set
            {
                frameTransmitted = value;
            }
        }
        private uint frameRecieved;
        private uint frameTransmitted;
        private IProtocolsManagerPort _protocolsManager;

        public override bool InitializePresenter(string id)
        {
            string domainId = kernel.DomainId;
            panelId = id;
            // panelId is set before the lookup. The brick must be found, because its
            // ProtocolsManager is read on the next line.
            deviceBrick = kernel.ElementsProvider.GetElement<DeviceBrick>(domainId + "#" + DeviceBrickPath);
            _protocolsManager = deviceBrick.ProtocolsManager;

            paramerIdList = new Dictionary<string, string>(6);

            paramerIdList.Add("macaddress", "DiagMacAddress");
            paramerIdList.Add("ethernetframesrxok", "DiagEtherRecOk");
            paramerIdList.Add("ethernetframestxok", "DiagEtherTransOk");

            // Links are registered before base initialization, using the three mappings added just
            // above.
            LinkParameters(true);
            

            return base.InitializePresenter(id);
        }

        public override bool ReleasePresenter()
        {
            LinkParameters(false);

            return base.ReleasePresenter();
        }

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            GetInfoRqst infoRequest;
            PerformActionRqst performRequest;
            UiResponseMessage response = null;

            if ((infoRequest = request as GetInfoRqst) != null)
            {
                if (infoRequest.InfoId == "GenericEthernetDiagnosticInfo")
                {
                    // Load and Fill Information
                    response = new GetInfoRsp(panelId)
                    {
                        Value = LoadConfiguration()
                    };
                }
                else
                {
                    response = base.TreatCurrentRequest(request);
                }
            }
            else if (((performRequest = request as PerformActionRqst) != null) && ("ResetCounters".Equals(performRequest.ActionId)))
            {
                // Delete the Counter Files
                string pathFile = GetFilePath();
                // Answered with a PerformActionRsp whose Success reflects the delete result.
                response = DeleteFile(pathFile);
            }
            else if ((request as SetInfoRqst) != null)
            {
                // The HMI wants to modify the value of one of our parameters, the communication will be send to the Business
                response = base.TreatCurrentRequest(request);
            }
            else
            {
                response = base.TreatCurrentRequest(request);
            }

            return response;
        }
        /// <summary>
        /// Virtual so a subclass can point the reset at a different counter file.
        /// </summary>
        protected virtual string GetFilePath()
        {
            const string Path_IpDiagnosticCounter = "Proc:/Mod/Diag/1/ADV/IPCL/DiagBasic0.bin";
            return Path_IpDiagnosticCounter;
        }
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // When a property of the DeviceBrick changed, this method is called

            string changedObjectId = objectId as string;
            // Ignores ids not in the mapping, including a null or non-string objectId.
            if ((paramerIdList != null) && changedObjectId != null && (paramerIdList.ContainsKey(changedObjectId)))
            {
                // Refresh counters
                if (changedObjectId == "ethernetframesrxok")
                {
                    uint counter = 0;
                    // If parsing fails, the counter stays 0.
                    uint.TryParse(newValue.ToString(), out counter);
                    this.FrameRecieved = counter;
                }
                else if (changedObjectId == "ethernetframestxok")
                {
                    uint counter = 0;
                    uint.TryParse(newValue.ToString(), out counter);
                    this.FrameTransmitted = counter;
                }

                // An value has changed, we notify the HMI that an event has occured
                EventInfo infoRqst = new EventInfo(panelId)
                {
                    InfoId = changedObjectId,
                    Value = newValue
                };
                // Send to HMI
                NotifyHMIEventOccured(infoRqst);
            }
        }

        /// <summary>
        /// With link true, it registers one link per mapping. For example, DiagMacAddress becomes
        /// "{domainId}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#DiagAdvancedNetworkData|PRM#DiagMacAddress|ATB#Value".
        /// With false, it unregisters every link the Linker holds.
        /// </summary>
        private void LinkParameters(bool link)
        {
            // We want to be notified when the values of the parameters change, so we register links
            string domainId = kernel.DomainId;
            if (link)
            {
                foreach (KeyValuePair<string, string> m in paramerIdList)
                {
                    string parameter = string.Format(
                        "{0}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#DiagAdvancedNetworkData|PRM#{1}|ATB#Value",
                        domainId,
                        m.Value);

                    Linker.RegisterLink(m.Key, parameter);
                }
            }
            else
            {
                // Releasing the Presenter, unregister all
                Linker.UnRegisterAllLinks();
            }
        }

        /// <summary>
        /// Load parameters
        /// </summary>
        /// <returns>Dictionary of identifier/string</returns>
        private Dictionary<string, string> LoadConfiguration()
        {
            // Every mapped key appears in the result, with an empty string when its parameter is
            // not found.
            Dictionary<string, string> resultDico = new Dictionary<string, string>();
            // Reads the values directly from the device model rather than waiting for link
            // callbacks.
            IConfiguration networkDiagnosticConfig = deviceBrick.ParametersManager.GetModel("DeviceParameters").GetConfiguration("DiagAdvancedNetworkData");

            foreach (KeyValuePair<string, string> m in paramerIdList)
            {
                IParameter parameter = networkDiagnosticConfig.GetParameter(m.Value);
                string parameterValue = string.Empty;

                if (parameter != null)
                {
                    // Counter parameters are also parsed into the stored counters, defaulting to 0
                    // when the text is not a uint.
                    parameterValue = ((IAttribute)parameter.GetAttribute("Value")).AsString();
                    if (m.Key.Equals("ethernetframesrxok"))
                    {
                        uint counter = 0;
                        uint.TryParse(parameterValue, out counter);
                        this.FrameRecieved = counter;
                    }
                    else if (m.Key.Equals("ethernetframestxok"))
                    {
                        uint counter = 0;
                        uint.TryParse(parameterValue, out counter);
                        this.FrameTransmitted = counter;
                    }
                }

                // Add the identifier/value
                resultDico[m.Key] = parameterValue;
            }

            return resultDico;
        }

        /// <summary>
        /// Tries the delete only with a protocols manager that is not in timeout and a non-empty
        /// path; otherwise Success stays false. The service result's first element is parsed as a
        /// bool to give Success.
        /// </summary>
        private UiResponseMessage DeleteFile(string filePath)
        {
            PerformActionRsp response = new PerformActionRsp(panelId);
            bool success = false;
            if (_protocolsManager != null && !_protocolsManager.IsInTimeout() && !string.IsNullOrEmpty(filePath))
            {                    
                FMP.FileTransfert.FileTransferArgs args = new FMP.FileTransfert.FileTransferArgs();
                args.FileOpenMode = "r";
                args.FilePath = filePath;
                args.OperationAborted = true;

                object[] deleteFileReturn = _protocolsManager.ExecuteCommunicationService("DeleteFile", new object[] { args });
                if (deleteFileReturn != null && deleteFileReturn.Length > 0)
                {
                    bool.TryParse(deleteFileReturn[0].ToString(), out success);
                    if (success)
                    {
                        Trace.WriteLine("NVL: EthernetDiagnosticService: upload successfull");

                        string errorMessage = deleteFileReturn[1] as string;

                        Trace.WriteLine("Diag: DeleteFile() File=" + filePath + " errorMessage=" + errorMessage);
                    }
                }
            }
            response.Success = success;
            return response;
        }
    }
}
