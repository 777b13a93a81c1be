/*
 * Runs a polling loop whose wait time is set to 2000. Each step reads the active node from the
 * extra-data parameter model and the Ethernet type. From these it picks one path. It may upload a
 * diagnostic binary file from the device, decode it against an XML structure template and write
 * each decoded value into the DeviceParameters model. It may read a MAC address and one RAM
 * parameter directly. Or it may cyclically read a monitoring parameter group in batches through an
 * UpdateReadGroup. BeforeRun arms the first connection, DoOneStep consumes it, and AfterRun clears
 * and disconnects the group. The launcher class starts and stops this loop by service id on the
 * owning device.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DriveTransportServices.DriveTransportTypes;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using FMP.FileTransfert;
using ParametersManager;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using OpalDeviceServicesV1.Common;
using System.Diagnostics;
using CommonDiagnosticsFileDecoder;
using System.IO;


namespace OpalDeviceServicesV1.EtherDiagnostic
{
    public class EthernetDiagnosticsService : AsynchronousServiceLoop
    {
        private RENLAVO.SysDev.Architecture.IDeviceBrick _deviceBrick;
        /// <summary>
        /// Name of the communication service called with object 0x322 to fetch the bytes the MAC
        /// address is cut from.
        /// </summary>
        private const string ReadObjectsId = "ReadObjects";

        /// <summary>
        /// The owner's parent device. Its protocols manager serves the MAC read, and its kernel is
        /// searched for the Sercos extra-data model.
        /// </summary>
        private RENLAVO.SysDev.Architecture.IDeviceBrick systemDevice;

        /// <summary>
        /// Set by BeforeRun and whenever a refresh returns NeedReConnect. Cleared right after
        /// Connect, so the group connects once per run or per reconnect request.
        /// </summary>
        private bool _needConnection;

        private bool _needDisconnection;

        private string _connectionId;

        private const string ServiceId = "EthernetDiagnosticsService";

        /// <summary>
        /// Resolved once in the constructor. An empty or "None" value switches DoOneStep from the
        /// diagnostic branches to the Profinet check.
        /// </summary>
        private const string ETHERNET_TYPE = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";

        /// <summary>
        /// Serializes whole DoOneStep bodies, so the shared fields they rewrite are not changed by
        /// overlapping steps.
        /// </summary>
        private readonly object mutex;

        private readonly IProtocolsManagerPort _protocolsManager;

        /// <summary>
        /// Taken from the root device, not the owner. DoOneStep dereferences it without a check, so
        /// the loop relies on the constructor finding it.
        /// </summary>
        private IParametersManagerPort _extraDataParametersManagerBrick;
        /// <summary>
        /// Assigned only when the kernel's elements provider holds the Sercos extra-data parameter
        /// model id built from the domain id.
        /// </summary>
        private ParametersManagerBrick _extraDataPMSercosBrick;

        // Path to find Active tab 
        private const string ActiveTabPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ActiveTab";
        /// <summary>
        /// The node value read here drives every branch in DoOneStep, UpdateModel and
        /// GetXmlFileStructurePath.
        /// </summary>
        private const string ActiveNodePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ActiveNode";

        IAttribute activeTab;
        /// <summary>
        /// Refreshed at the start of each step. UpdateModel and GetXmlFileStructurePath read it, so
        /// they see the node of the current step.
        /// </summary>
        IAttribute activeNode;

        private const int TimeOut = 30000;

        /// <summary>
        /// Serializes file uploads independently of the step mutex.
        /// </summary>
        private object syncObj = new object();

        /// <summary>
        /// Set by the file branches of DoOneStep and kept between steps. fileDecoderName decides in
        /// Decode whether FdrFileDecoder or FileDecoder is built.
        /// </summary>
        private string fileNameToDecode;
        private string fileDecoderName;

        private const string DiagnosticsTabPage = "DiagnosticTabPage";


        /// <summary>
        /// Name of a group in the DeviceParameters model. It is kept between steps until another
        /// branch overwrites it.
        /// </summary>
        private string _grpNameToMonitor;

        /// <summary>
        /// Keyed by parameter id. This class adds entries but never removes them, so parameters
        /// collected for earlier groups stay in later batches.
        /// </summary>
        Dictionary<string, IParameter> MonitoringParamDict = new Dictionary<string, IParameter>();

        /// <summary>
        /// Created on the first monitoring step and reused afterwards. AfterRun empties and
        /// disconnects it but keeps the instance.
        /// </summary>
        private OpalDeviceServicesV1.Common.UpdateGroup updateGroup;
        IAttribute ethernetTypeAttrib;

        public EthernetDiagnosticsService(IDeviceBrick serviceOwner)
            : base(ServiceId, serviceOwner)
        {
            this._deviceBrick = serviceOwner;
            this.mutex = new object();                                           // mutex
            this._protocolsManager = this._deviceBrick.ProtocolsManager;

            // Walks ParentDevice links to the top device. Only that device's extra-data manager
            // holds the environment attributes read below.
            IDeviceBrick rootDevice = GetRootDevice(serviceOwner);
            if (rootDevice != null)
            {
                this._extraDataParametersManagerBrick = rootDevice.ExtraDataParametersManager;

            }
            if (this._extraDataParametersManagerBrick != null)
            {
                // Stays null when there is no manager or the element is not an attribute. The
                // Ethernet-type checks then treat the type as absent.
                ethernetTypeAttrib = this._extraDataParametersManagerBrick.GetElement(ETHERNET_TYPE) as IAttribute;
            }
            systemDevice = serviceOwner.ParentDevice;
            if (systemDevice.Kernel != null)
            {
                // The id is the kernel domain id followed by a fixed Sercos suffix. For domain
                // "D1" it starts "D1#DEV#Drive$DEV#Sercos#".
                if (systemDevice.Kernel.ElementsProvider.ContainsElement(string.Format("{0}#DEV#Drive$DEV#Sercos#DeviceModule.CD.ExtraData.ParameterModel", systemDevice.Kernel.DomainId)))
                {
                    this._extraDataPMSercosBrick = systemDevice.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(string.Format("{0}#DEV#Drive$DEV#Sercos#DeviceModule.CD.ExtraData.ParameterModel", systemDevice.Kernel.DomainId));
                }
            }
            // Sets the inherited loop's wait between steps to 2000.
            this.ChangeWaitTime(2000);
        }

        /// <summary>
        /// Forces the update group to connect on the first monitoring batch of every run.
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            _needConnection = true;

            return true;
        }

        /// <summary>
        /// Empties and disconnects the update group. The next run reconnects it because BeforeRun
        /// raises _needConnection again. Always returns an empty array.
        /// </summary>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            if (updateGroup != null)
            {
                updateGroup.ClearAllParams();
                updateGroup.Disconnect();
            }

            if (_needDisconnection)
            {
                _needDisconnection = false;
            }

            return new object[0];
        }

        /// <summary>
        /// Each step recomputes needRCM and isDecodeFile from the active node. needRCM with
        /// isDecodeFile takes the upload-and-decode path, and needRCM without it takes the
        /// group-monitoring path. The Sercos branch does its own reads and leaves needRCM false, so
        /// neither path runs.
        /// </summary>
        protected override void DoOneStep()
        {

            lock (this.mutex)
            {
                activeTab = this._extraDataParametersManagerBrick.GetElement(ActiveTabPath) as IAttribute;
                activeNode = this._extraDataParametersManagerBrick.GetElement(ActiveNodePath) as IAttribute;

                bool needRCM = false;
                bool isDecodeFile = false;

                string ethernetType = ethernetTypeAttrib?.AsString();
                string activeNodeName = activeNode?.AsString();

                // An empty or missing active node makes the step do nothing.
                if (!string.IsNullOrEmpty(activeNodeName))
                {
                    // Here "None" is matched case-insensitively. Any other non-empty type enables
                    // the diagnostic and encoder branches.
                    if (!string.IsNullOrEmpty(ethernetType) && !string.Equals(ethernetType, "None",StringComparison.OrdinalIgnoreCase))
                    {
                        // These are independent ifs, not else-ifs, but the node names are
                        // distinct, so at most one of them matches.
                        if (string.Equals(activeNodeName, "DiagnosticDataSources.TVDiagnostic.GenericSettings", StringComparison.OrdinalIgnoreCase) ||
                           string.Equals(activeNodeName, "DiagnosticDataSources.TVDiagnostic.ProtocolsAndProfiles", StringComparison.OrdinalIgnoreCase))
                        {
                            fileNameToDecode = "Proc:/Mod/Diag/1/ADV/IPCL/DiagBasic0.bin";
                            fileDecoderName = "FileDecoder";
                            needRCM = true;
                            isDecodeFile = true;
                        }
                        // Option-board nodes read the same kind of file from the UAP0 folder
                        // instead of IPCL.
                        if (string.Equals(activeNodeName, "DiagnosticDataSources.TVDiagnostic.OptionBoardEthernetDiagnostics", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(activeNodeName, "DiagnosticDataSources.TVDiagnostic.OptionBoardProtocolDiagnostics", StringComparison.OrdinalIgnoreCase))
                        {
                            fileNameToDecode = "Proc:/Mod/Diag/A/ADV/UAP0/DiagBasic0.bin";
                            fileDecoderName = "FileDecoder";
                            needRCM = true;
                            isDecodeFile = true;
                        }
                        // FDR nodes switch to FdrFileDecoder, which Decode also gives the device
                        // brick.
                        if (string.Equals(activeNodeName, "DiagnosticDataSources.TVDiagnostic.FDRDiagnostics", StringComparison.OrdinalIgnoreCase))
                        {
                            fileNameToDecode = "Proc:/Mod/Diag/1/ADV/IPCL/DiagFdrClient0.bin";
                            fileDecoderName = "FdrFileDecoder";
                            needRCM = true;
                            isDecodeFile = true;
                        }
                        if (string.Equals(activeNodeName, "DiagnosticDataSources.TVDiagnostic.OptionBoardFDRDiagnostics", StringComparison.OrdinalIgnoreCase))
                        {
                            fileNameToDecode = "Proc:/Mod/Diag/A/ADV/UAP0/DiagFdrClient0.bin";
                            fileDecoderName = "FdrFileDecoder";
                            needRCM = true;
                            isDecodeFile = true;
                        }


                        // Encoder panels reached from either the menu tree or the functions tree
                        // select cyclic group monitoring instead of a file.
                        if (string.Equals(activeNodeName, "ParametersListDataSources.TVMenu.DigitalEncoderPanel", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(activeNodeName, "FunctionsDataSources.TVFunctions.DigitalEncoderPanel", StringComparison.OrdinalIgnoreCase))
                        {
                            _grpNameToMonitor = "EncoderMonitoringParameters";
                            needRCM = true;
                            isDecodeFile = false;
                        }
                        if (string.Equals(activeNodeName, "DiagnosticDataSources.TVDiagnostic.SercosGenericSettings", StringComparison.OrdinalIgnoreCase))
                        {

                            // Expects a reply of the form [bool, ReadObjectResult[]]. Any other
                            // shape, or a missing protocols manager, skips the MAC update.
                            var readMacAddress = systemDevice?.ProtocolsManager?.ExecuteCommunicationService(ReadObjectsId, new object[] { Convert.ToUInt16(0x322) }) as object[];

                            // The reply is accepted when it has two elements and the first is a
                            // bool, whatever that bool's value.
                            if (readMacAddress != null && readMacAddress.Length == 2 && readMacAddress[0] is bool)
                            {
                                var readResult = readMacAddress[1] as ReadObjectResult[];
                                if (readResult != null)
                                {
                                    // Takes bytes 2 to 7 of the first result. For a value of 00 00
                                    // 00 1A 2B 3C 4D 5E, the text is "00-1A-2B-3C-4D-5E".
                                    string macAdd = GetMacAddress(readResult[0].value, 2, 6);
                                    // UpdateModel maps the Sercos node to DiagAdvancedNetworkData,
                                    // so this lands in that configuration's DiagMacAddress
                                    // parameter.
                                    UpdateModel("DiagMacAddress", macAdd);
                                }
                            }

                            // Reads S3PH from the RAM configuration and writes it back into the
                            // model. needRCM stays false, so neither later block runs.
                            UploadParameter("S3PH");
                            needRCM = false;
                        }
                    }
                    else if (activeNodeName.Contains("Profinet"))
                    {
                        _grpNameToMonitor = "ProfinetMonitoringParameterList";
                        needRCM = true;
                        isDecodeFile = false;
                    }

                    if (needRCM && isDecodeFile)
                    {
                        // UploadFile returns null when the upload is refused or fails, and Decode
                        // then returns at once.
                        byte[] fileData = UploadFile(fileNameToDecode);
                        Decode(fileData);

                        needRCM = false;
                    }

                    if (needRCM && !isDecodeFile)
                    {
                        // Uses whichever group name the latest matching branch stored.
                        IGroup grp = this._deviceBrick.ParametersManager.GetModel("DeviceParameters").GetGroup(_grpNameToMonitor);
                        LoadMoniterdParamters(grp);
                        if (updateGroup == null)
                        {
                            updateGroup = new UpdateReadGroup(_protocolsManager, _deviceBrick);
                        }
                        else
                        {
                            updateGroup.ClearAllParams();
                        }

                        if (MonitoringParamDict != null)
                        {
                            // Each pass starts a fresh batch. After Fill reports cnt, the for loop
                            // and the while's own MoveNext move the enumerator cnt steps. With cnt
                            // = 4, that is three MoveNext calls here and one in the while.
                            var dictVal = MonitoringParamDict.Values.GetEnumerator();
                            while (dictVal.MoveNext())
                            {
                                updateGroup.ClearAllParams();
                                int cnt = updateGroup.Fill(dictVal);
                                for (int index = 1; index < cnt; index++)
                                {
                                    dictVal.MoveNext();
                                }

                                // Connects only for the first batch after BeforeRun or after a
                                // NeedReConnect result, not for every batch.
                                if (_needConnection)
                                {
                                    updateGroup.Connect();
                                    _needConnection = false;
                                }

                                // NeedReConnect makes the next batch, or the next step, call
                                // Connect again.
                                if (updateGroup.PerformOnUpdateStep() == RefreshResult.NeedReConnect)
                                    _needConnection = true;
                            }
                        }
                        needRCM = false;
                    }
                }
            }
        }


        /// <summary>
        /// Returns an empty string unless the source holds startPos + len bytes. With startPos 2
        /// and len 6, an 8-byte array works and a 7-byte one gives "". BitConverter writes
        /// uppercase hex pairs joined by hyphens.
        /// </summary>
        private string GetMacAddress(byte[] sourceBytes, ushort startPos, int len)
        {
            string s = string.Empty;

            if (sourceBytes.Length >= (startPos + len))
            {
                byte[] destArray = new byte[len];
                Array.Copy(sourceBytes, startPos, destArray, 0, len);
                s = BitConverter.ToString(destArray);
            }
            return s;
        }



        /// <summary>
        /// Both branches add the group's own parameters. The subgroup branch also recurses, so the
        /// whole tree is collected. On a duplicate id, the first parameter seen is kept.
        /// </summary>
        private void LoadMoniterdParamters(IGroup group)
        {
            if (group.GetSubgroups().Count > 0)
            {
                foreach (IParameter param in group.GetParameters())
                {
                    if (!MonitoringParamDict.ContainsKey(param.Id))
                    {
                        MonitoringParamDict.Add(param.Id, param);
                    }
                }

                foreach (IGroup grp in group.GetSubgroups())
                {
                    LoadMoniterdParamters(grp);
                }
            }
            else
            {
                foreach (IParameter param in group.GetParameters())
                {
                    if (!MonitoringParamDict.ContainsKey(param.Id))
                    {
                        MonitoringParamDict.Add(param.Id, param);
                    }
                }
            }


        }

        /// <summary>
        /// Gets the root device.
        /// </summary>
        protected IDeviceBrick GetRootDevice(IDeviceBrick deviceBrick)
        {
            IDeviceBrick rootDevice = deviceBrick;
            // Stops at a device with no parent or one that is its own parent, which also ends the
            // walk for a self-referencing device.
            while (rootDevice.ParentDevice != null && rootDevice.ParentDevice != rootDevice)
                rootDevice = rootDevice.ParentDevice;

            return rootDevice;

        }

        #region Transfer file
        /// <summary>
        /// Returns null unless the manager exists and is not in timeout, the path is non-empty and
        /// no stop has been requested. A failed upload also gives null.
        /// </summary>
        private byte[] UploadFile(string filePath)
        {
            lock (this.syncObj)
            {
                byte[] result = null;
                if (_protocolsManager != null && !_protocolsManager.IsInTimeout() && !string.IsNullOrEmpty(filePath) && !this.StopRequired() )
                {
                    FileTransferArgs arg = new FileTransferArgs { FileOpenMode = "r", FilePath = filePath, OperationAborted = true };
                    object[] obj1 = _protocolsManager.ExecuteCommunicationService("UploadFile", new object[] { arg });
                    if (obj1 != null && obj1.Length > 0)
                    {
                        bool success;
                        // Success is parsed from the first element's text. A value that does not
                        // parse counts as failure.
                        bool.TryParse(obj1[0].ToString(), out success);
                        if (success)
                        {
                            Trace.WriteLine("NVL: EthernetDiagnosticService: upload successfull");
                            // The file bytes are expected at index 1. If they are absent, index 2
                            // is read as the error message and traced.
                            result = obj1[1] as byte[];
                            if (result == null)
                            {
                                string error = obj1[2] as string;
                                Trace.WriteLine("Diag: UploadFile() File=" + filePath + " errorMessage=" + error);
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Looks the id up in the RAM configuration of DeviceParameters and reads its mbAddress
        /// through ReadParamsNonCons. A good result is written into the parameter's Value
        /// attribute.
        /// </summary>
        private void UploadParameter(string parmaterId)
        {
            if (!string.IsNullOrEmpty(parmaterId))
            {
                IConfiguration ramConfig = null;
                UInt16Attribute address = null;
                IParameter param = null;
                if (this._deviceBrick != null)
                {
                    ramConfig = this._deviceBrick.ParametersManager.GetModel("DeviceParameters").GetConfiguration("RAM");
                }
                if (ramConfig != null)
                {
                    param = ramConfig.GetParameter(parmaterId);
                }

                if (param != null)
                {
                    address = param.GetAttribute("mbAddress") as UInt16Attribute;
                }

                object[] requestedParams = null;
                object[] result = null;
                try
                {
                    // When the parameter or its mbAddress attribute is missing, the request still
                    // goes out with address 0.
                    ushort paddress=0;
                    if (address != null)
                    {
                        paddress = address.Value;
                    }

                    requestedParams = new object[] { paddress };

                    if (_protocolsManager != null && !_protocolsManager.IsInTimeout())
                    {
                        result = _protocolsManager.ExecuteCommunicationService("ReadParamsNonCons", requestedParams) as object[];
                    }

                    // Each trace label marks the check that failed. Failed4 means a wrong reply
                    // length, Failed3 a false status, Failed2 a null result array and Failed1 a
                    // per-item read error.
                    if (result != null)
                    {
                        if (result.Length == 2)
                        {
                            if ((bool)result[0])
                            {
                                // A reply whose first element is not a bool, or whose second is
                                // not a ReadParamResult[], throws here and ends in the catch
                                // below.
                                ReadParamResult[] readParams = (ReadParamResult[])result[1];
                                if (readParams != null)
                                {
                                    for (int index = 0; index < readParams.Length; index++)
                                    {
                                        // Exactly one address was requested, so any other result
                                        // count is rejected on the first iteration.
                                        if (readParams.Length != requestedParams.Length)
                                        {
                                            Trace.WriteLine("RNK::The length of the read parameter is not correct !!!");
                                            break;
                                        }
                                        if (readParams[index].result == eReadWriteParam.Read_OK)
                                        {
                                            Trace.WriteLine("RNK::Read Non-Cons Parameter Successful !!!");
                                            Trace.WriteLine("RNK::res:" + readParams[index].value.ToString() + "Param" + parmaterId);

                                            // A value that cannot convert to uint throws, and the
                                            // catch only traces the message.
                                            uint res = Convert.ToUInt32(readParams[index].value);
                                            // The service passes itself as the change source when
                                            // it writes the value.
                                            if (param != null)
                                            {
                                                ((IAttribute)param.GetAttribute("Value")).ChangeFrom(this, res, true);
                                            }

                                            Trace.WriteLine("RNK::res:uint" + res.ToString());
                                        }
                                        else
                                        {
                                            Trace.WriteLine("RNK::Read Non-Cons Parameter is  Failed1 !!!");
                                        }
                                    }
                                }
                                else
                                {
                                    Trace.WriteLine("RNK::Read Non-Cons Parameter is  Failed2 !!!");
                                }

                            }
                            else
                            {
                                Trace.WriteLine("RNK::Read Non-Cons Parameter is  Failed3 !!!");
                            }
                        }
                        else
                        {
                            Trace.WriteLine("RNK::Read Non-Cons Parameter is  Failed4 !!!");
                        }
                    }


                }
                catch (Exception ex)
                {
                    Trace.WriteLine("RNK:: Exception Thrown====>" + ex.Message);
                }
            }
        }


        /// <summary>
        /// Picks the configuration from the active node. GenericSettings-type and Sercos nodes map
        /// to DiagAdvancedNetworkData, and the FDR nodes to DiagAdvancedFDR. Other nodes, or a
        /// parameter the configuration lacks, leave the model untouched.
        /// </summary>
        private void UpdateModel(string paramName, string paramValue)
        {
            if (ethernetTypeAttrib != null && !string.IsNullOrEmpty(paramName))
            {
                // Unlike DoOneStep, this compares with "None" case-sensitively.
                if (!ethernetTypeAttrib.AsString().Equals("None"))
                {
                    string acNode = activeNode?.AsString();
                    if (!string.IsNullOrEmpty(acNode))
                    {
                        string configName = null;
                        switch (acNode)
                        {
                            case "DiagnosticDataSources.TVDiagnostic.GenericSettings":
                            case "DiagnosticDataSources.TVDiagnostic.ProtocolsAndProfiles":
                            case "DiagnosticDataSources.TVDiagnostic.SercosGenericSettings":
                            case "DiagnosticDataSources.TVDiagnostic.OptionBoardEthernetDiagnostics":
                            case "DiagnosticDataSources.TVDiagnostic.OptionBoardProtocolDiagnostics":
                                configName = "DiagAdvancedNetworkData";
                                break;
                            case "DiagnosticDataSources.TVDiagnostic.FDRDiagnostics":
                            case "DiagnosticDataSources.TVDiagnostic.OptionBoardFDRDiagnostics":
                                configName = "DiagAdvancedFDR";
                                break;
                        }
                        if (!string.IsNullOrEmpty(configName))
                        {
                            IParameter param = this._deviceBrick.ParametersManager.GetModel("DeviceParameters").GetConfiguration(configName)?.GetParameter(paramName);
                            if (param == null) return;
                            ((IAttribute)(param.GetAttribute("Value")))?.ChangeFromString(this, paramValue, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the active node to an XML structure file name and resolves it in the device's data
        /// path. When the data folder is zipped, the first extracted path is used instead. Returns
        /// an empty string for unmapped nodes, a "None" Ethernet type or a missing kernel.
        /// </summary>
        private string GetXmlFileStructurePath()
        {
            string xmlFileStructureFile = string.Empty;

            string xmlFileNmae = "";

            if (ethernetTypeAttrib!=null && !(ethernetTypeAttrib.AsString()).Equals("None") && activeNode!=null )
            {
                switch (activeNode.AsString())
                {                    
                    case "DiagnosticDataSources.TVDiagnostic.GenericSettings":
                    case "DiagnosticDataSources.TVDiagnostic.ProtocolsAndProfiles":
                        xmlFileNmae = "DiagnosticBasicFileStructure.xml";
                        break;
                    case "DiagnosticDataSources.TVDiagnostic.OptionBoardEthernetDiagnostics":
                    case "DiagnosticDataSources.TVDiagnostic.OptionBoardProtocolDiagnostics":
                        xmlFileNmae = "DiagnosticOptionFileStructure.xml";
                        break;
                    case "DiagnosticDataSources.TVDiagnostic.FDRDiagnostics":
                        xmlFileNmae = "DiagnosticFdrFileStructure.xml";
                        break;
                    case "DiagnosticDataSources.TVDiagnostic.OptionBoardFDRDiagnostics":
                        xmlFileNmae = "DiagnosticFdrOptionFileStructure.xml";
                        break;
                }
            }


            if (!string.IsNullOrEmpty(xmlFileNmae) && this.kernel != null)
            {
                xmlFileStructureFile = this.kernel.GetFullAbsoluteDataPath(this._deviceBrick, xmlFileNmae);
                // extract the file when the data folder is zipped

                if (this.kernel.FilesManager.DataFolderZipped)
                {
                    xmlFileStructureFile = this.kernel.FilesManager.ExtractFileToIsoLatedStorage(xmlFileStructureFile)[0];

                }
            }


            return xmlFileStructureFile;
        }
        /// <summary>
        /// Builds a template from the XML structure file and decodes the uploaded bytes with it.
        /// Each value that is a string, ushort or uint is written through UpdateModel. Other value
        /// types are traced but not stored.
        /// </summary>
        private void Decode(byte[] fileData)
        {
            if (fileData == null || this.StopRequired())
            {
                return;
            }

            var fileTemplate = new EthernetDiagFileTemplate();
            var xmlFileStructureFile = GetXmlFileStructurePath();
            if (!string.IsNullOrEmpty(xmlFileStructureFile))
            {
                fileTemplate.CreateFileStructureTemplate(xmlFileStructureFile);
                var tmplt = fileTemplate.GetFileTemplate();
                FileDecoder decoder;

                // fileDecoderName comes from the latest file branch taken in DoOneStep.
                if (fileDecoderName == "FdrFileDecoder")
                {
                    decoder = new FdrFileDecoder(tmplt, fileData, this._deviceBrick);
                }
                else
                {
                    decoder = new FileDecoder(tmplt, fileData);
                }

                var response = decoder.DecodeFileData();

                if (response != null && response.Count > 0)
                {
                    foreach (var s in response)
                    {
                        System.Diagnostics.Trace.WriteLine("NVL: ModbusTcp: Service response : code : " + s.Key + " Value: " + s.Value?.ToString());
                        string sValue = s.Value as string;

                        if (sValue != null)
                        {
                            UpdateModel(s.Key, sValue);
                        }
                        else if (s.Value is ushort)
                        {
                            sValue = ((ushort)s.Value).ToString();
                            UpdateModel(s.Key, sValue );
                        }
                        else if (s.Value is uint)
                        {
                            sValue = ((uint)s.Value).ToString();
                            UpdateModel(s.Key, sValue);
                        }

                    }
                }
            }

        }
        #endregion

    }



    /// <summary>
    /// Starts and stops the asynchronous EthernetDiagnosticsService on its device by id. It passes
    /// itself as the launcher, and its completion notification does nothing.
    /// </summary>
    public class EthernetDiagnosticsServiceLauncher : SynchronousService, IAsynchronousServiceLauncher
    {

        #region Constructors

        public EthernetDiagnosticsServiceLauncher(string serviceId, IDeviceBrick serviceOwner)               
            : base(serviceId, serviceOwner)
        {
            deviceBrick = serviceOwner;
        }

        public EthernetDiagnosticsServiceLauncher(IDeviceBrick serviceOwner)
            : base(ServiceId, serviceOwner)
        {
            deviceBrick = serviceOwner;
        }

        #endregion


        #region Service operations

        /// <summary>
        /// Returns a one-element array. It holds false when the service is not registered,
        /// otherwise whatever ExecuteAsynchronousDeviceService returned.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            object[] result = new object[1] { false };

            // If the service exists run it
            if (deviceBrick.AsynchronousServiceExists(EtherDiagServiceId))
            {
                result[0] = deviceBrick.ExecuteAsynchronousDeviceService(EtherDiagServiceId, this, null);
            }

            return result;
        }

        /// <summary>
        /// Stopping is also skipped when the service is not registered on the device.
        /// </summary>
        public override void EndExecute()
        {
            // If the service exists stop it
            if (deviceBrick.AsynchronousServiceExists(EtherDiagServiceId))
            {
                deviceBrick.StopAsynchronousDeviceService(EtherDiagServiceId);
            }
        }

        #endregion

        #region External interface: IAsynchronousServiceLauncher
        /// <summary>
        /// Notifies about the end of the asynchronous service
        /// </summary>
        /// <param name="serviceId">The asynchronous service identifier.</param>
        /// <param name="m_owner">The service owner.</param>
        /// <param name="result">Array of objects - as result of asynchronous job.</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner m_owner, object[] result)
        {

        }
        #endregion

        #region Attributes

        private const string ServiceId = "EthernetDiagnosticsServiceLauncher";

        private const string etherDiagServiceId = "EthernetDiagnosticsService";

        private string EtherDiagServiceId { get { return etherDiagServiceId; } }

        private readonly IDeviceBrick deviceBrick;

        #endregion
    }
}
