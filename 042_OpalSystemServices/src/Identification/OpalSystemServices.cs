/*
 * Provides several device services: reading and writing drive parameters that describe a fieldbus
 * option module, comparing two topology records field by field, checking help files against known
 * SHA-256 hashes, writing help-file footprint hashes into system attributes, and running a
 * download across every sub-device. Parameter access goes through a lazily resolved
 * parameters-manager port and walks the path model, configuration, parameter, then its "Value"
 * attribute. Both help-file services find the system device by climbing parent links from their
 * owner. The download service keeps its state in fields that BeforeRun, OnRun and AfterRun set and
 * read in that order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Tools;
using System.Collections;
using Ionic.Zip;
using CommonDtmShared;
using OpalSystemServices.Identification;

namespace OpalSystemServices.Identification
{
    /// <summary>
    /// Reads and writes fields of the "DeviceParameters" model's "RAM" configuration to detect the
    /// option module and set the PRFD/PRFC pair that matches it.
    /// </summary>
    public class ProfinetCompatibilityHandler
    {
        /// <summary>
        /// Null when the owner is not a SystemDeviceBrick; PmPort and IsProfinetV2BoardUsed read
        /// their data through it.
        /// </summary>
        private readonly RENLAVO.SysDev.Architecture.SystemDeviceBrick m_SystemDevice;
        /// <summary>
        /// Cache for PmPort, replaced when it is null or reports Released.
        /// </summary>
        CommonParametersManager.IDtmParametersManagerPort m_MPs3PmPort = null;
        public RENLAVO.SysDev.Architecture.IDeviceBrick Brick { get; private set; }

        /// <summary>
        /// The two module codes that O1CT may hold; ProfinetModuleExist accepts either, and
        /// UpdateProfinetV2Module maps each to its own PRFD/PRFC values.
        /// </summary>
        const string IdentificationProfinetV1 = "PNT";
        const string IdentificationProfinetV2 = "PNT2";

        /// <summary>
        /// Brick keeps the owner as given, while m_SystemDevice holds it only if the cast succeeds.
        /// </summary>
        public ProfinetCompatibilityHandler(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner)
        {
            m_SystemDevice = serviceOwner as RENLAVO.SysDev.Architecture.SystemDeviceBrick;
            Brick = serviceOwner;
        }

        /// <summary>
        /// Returns the parameter's "Value" as a string, or null as soon as any link in the port,
        /// model, configuration, parameter, attribute chain is missing.
        /// </summary>
        private string GetDtmParameterValue(string paramId)
        {
            var pmPort = PmPort;
            if (pmPort == null)
            {
                return null;
            }

            ParametersManager.Valorizations.Model.IModel model = pmPort.GetModel("DeviceParameters");

            if (model == null)
            {
                return null;
            }

            ParametersManager.Valorizations.Configurations.IConfiguration carConfiguration = model.GetConfiguration("RAM");
            if (carConfiguration == null)
            {
                return null;
            }

            ParametersManager.Valorizations.Parameters.IParameter currentParameter = carConfiguration.GetParameter(paramId);
            if (currentParameter == null)
            {
                return null;
            }

            ParametersManager.Valorizations.Attributes.IExtendedAttribute valueAttribue = currentParameter.GetAttribute("Value");
            if (valueAttribue == null)
            {
                return null;
            }

            return valueAttribue.AsString();
        }

        /// <summary>
        /// Resolves the parameters-manager port from the kernel's element provider under the id
        /// DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel". Reads of m_SystemDevice.Kernel
        /// assume m_SystemDevice is not null.
        /// </summary>
        private CommonParametersManager.IDtmParametersManagerPort PmPort
        {
            get
            {
                // Looks the port up again only when nothing is cached and a kernel exists, or when
                // the cached port is Released. If the element is absent, the current cache is
                // returned, even a released one.
                if ((m_MPs3PmPort == null && m_SystemDevice.Kernel != null) || (m_MPs3PmPort != null && m_MPs3PmPort.Released))
                {
                    if (m_SystemDevice.Kernel != null &&
                         (m_SystemDevice.Kernel.ElementsProvider.ContainsElement(m_SystemDevice.Kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel")))
                    {
                        m_MPs3PmPort =
                            m_SystemDevice.Kernel.ElementsProvider
                                .GetElement<ParametersManagerBrick>(m_SystemDevice.Kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel")
                                .parameterManagerPort as CommonParametersManager.IDtmParametersManagerPort;
                    }
                }
                return m_MPs3PmPort;
            }
        }

        /// <summary>
        /// True only when O1CT reads exactly "PNT" or "PNT2"; a null, empty or other value gives
        /// false.
        /// </summary>
        public bool ProfinetModuleExist()
        {
            bool profinetExist = false;
            string module = GetDtmParameterValue("O1CT");

            if (!(String.IsNullOrEmpty(module)))
            {
                if ((module == IdentificationProfinetV2) || (module == IdentificationProfinetV1))
                {
                    profinetExist = true;
                }
            }

            return profinetExist;
        }

        /// <summary>
        /// Checks whether the current option-board name attribute contains the fixed reference
        /// text. Any exception is written to the console and then rethrown to the caller.
        /// </summary>
        public bool IsProfinetV2BoardUsed()
        {
            try
            {
                bool profinetV2BoardUsed = false;
                if (m_SystemDevice != null)
                {
                    // The path runs through model, configuration levels, parameter and attribute;
                    // a null result leaves the answer false.
                    var productDefAttr = m_SystemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB1_Current|PRM#OB1_Identification|ATB#OB1_Name");
                    if (productDefAttr != null)
                    {
                        string productCurrentDef = productDefAttr.AsString();
                        if (productCurrentDef != null && productCurrentDef.Contains("VW3A3647"))
                        {
                            profinetV2BoardUsed = true;
                        }
                    }
                }

                return profinetV2BoardUsed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Writes PRFD and PRFC from the O1CT code. Exceptions from the read or from the writes are
        /// swallowed, so the caller gets no failure signal.
        /// </summary>
        public void UpdateProfinetV2Module()
        {
            try
            {
                string module = GetDtmParameterValue("O1CT");

                // "PNT2" gives PRFD=0x28 and PRFC=0, "PNT" gives 0 and 1, "NO" clears both. A null
                // or unknown code falls to default and writes nothing.
                switch (module)
                {
                    case (IdentificationProfinetV2):
                        SetDtmParameterValue("PRFD", 0x28);
                        SetDtmParameterValue("PRFC", 0);
                        break;
                    case (IdentificationProfinetV1):
                        SetDtmParameterValue("PRFD", 0);
                        SetDtmParameterValue("PRFC", 1);
                        break;
                    case ("NO"):
                        SetDtmParameterValue("PRFD", 0);
                        SetDtmParameterValue("PRFC", 0);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Uses the same chain as GetDtmParameterValue, written with null-conditional operators. If
        /// any link is missing the write is skipped without a message.
        /// </summary>
        void SetDtmParameterValue(string paramId, ushort value)
        {
            ParametersManager.Valorizations.Attributes.IExtendedAttribute valueAttribue = PmPort?.GetModel("DeviceParameters")?.GetConfiguration("RAM")?.GetParameter(paramId)?.GetAttribute("Value");
            if (valueAttribue == null)
            {
                return;
            }

            // The change is made with this handler as its source; the value is passed as a ushort.
            valueAttribue.ChangeFrom(this, value, true);
        }
    }

    /// <summary>
    /// A serializable record of a device's reference, firmware, three option slots and mode. Equals
    /// compares it through IsExactMatch.
    /// </summary>
    [Serializable]
    public class TopologyInfo
    {
        public string Reference { get; set; }
        public string FirmwareVersion { get; set; }
        public string SlotA { get; set; }
        public string SlotAReference { get; set; }
        public string SlotB { get; set; }
        public string SlotBReference { get; set; }
        public string SlotC { get; set; }
        public string SlotCReference { get; set; }
        public string FWToUpdate { get; set; }
        public bool IsStandardMode { get; set; }
        public string Family { get; set; }
        public string ThreePhase { get; set; }
        public string SinglePhase { get; set; }

        /// <summary>
        /// Null and instances of another runtime type, including subclasses, compare unequal; the
        /// same instance is always equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return IsExactMatch((TopologyInfo)obj);
        }

        /// <summary>
        /// Compares Reference, FirmwareVersion, the three slots and their references, Family and
        /// IsStandardMode, and stops at the first difference. FWToUpdate, ThreePhase and
        /// SinglePhase play no part.
        /// </summary>
        public bool IsExactMatch(TopologyInfo projectTopologyInfo)
        {
            bool isExactMatch = true;

            // A null string on this instance counts as a mismatch even when the other record's is
            // null too, so a record whose Reference is null does not match itself through this
            // method.
            if (this.Reference == null || (this.Reference.Equals(projectTopologyInfo.Reference) == false))
            {
                isExactMatch = false;
            }
            else if (this.FirmwareVersion == null || (this.FirmwareVersion.Equals(projectTopologyInfo.FirmwareVersion) == false))
            {
                isExactMatch = false;
            }
            else if (this.SlotA == null || (this.SlotA.Equals(projectTopologyInfo.SlotA) == false))
            {
                isExactMatch = false;
            }
            else if (this.SlotAReference == null || (this.SlotAReference.Equals(projectTopologyInfo.SlotAReference) == false))
            {
                isExactMatch = false;
            }
            else if (this.SlotB == null || (this.SlotB.Equals(projectTopologyInfo.SlotB) == false))
            {
                isExactMatch = false;
            }
            else if (this.SlotBReference == null || (this.SlotBReference.Equals(projectTopologyInfo.SlotBReference) == false))
            {
                isExactMatch = false;
            }
            else if (this.SlotC == null || (this.SlotC.Equals(projectTopologyInfo.SlotC) == false))
            {
                isExactMatch = false;
            }
            else if (this.SlotCReference == null || (this.SlotCReference.Equals(projectTopologyInfo.SlotCReference) == false))
            {
                isExactMatch = false;
            }
            else if (this.Family == null || (this.Family.Equals(projectTopologyInfo.Family) == false))
            {
                isExactMatch = false;
            }
            else if (this.IsStandardMode != projectTopologyInfo.IsStandardMode)
            {
                isExactMatch = false;
            }

            return isExactMatch;
        }
    }
}

namespace OpalSystemServices.HelpFileService
{
    /// <summary>
    /// A synchronous service that checks a help file's SHA-256 against the known help-file hashes
    /// and shows an error dialog when the file is missing or unrecognised.
    /// </summary>
    public class ATV340HelpFileServices : SynchronousService
    {
        const string serviceId = "ValidateHelpFileService";
        private readonly RENLAVO.SysDev.Architecture.IDeviceBrick _deviceBrick;
        private readonly RENLAVO.SysDev.Architecture.SystemDeviceBrick _systemDeviceBrick;


        /// <summary>
        /// Set after an error is shown for a path containing ATV340progGuideFileName; the next
        /// DoExecute clears it and returns {null} without showing a dialog.
        /// </summary>
        bool programmingGuideErrorDisplayed = false;
        const string ATV340progGuideFileName = "ATV340prog";

        public ATV340HelpFileServices(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner) : base(serviceId, serviceOwner)
        {
            _deviceBrick = serviceOwner as RENLAVO.SysDev.Architecture.DeviceBrick;
            if (_deviceBrick != null)
            {
                _systemDeviceBrick = GetRootDevice(_deviceBrick) as RENLAVO.SysDev.Architecture.SystemDeviceBrick;
            }
        }

        /// <summary>
        /// Follows ParentDevice until it is null or points back to the same device, then returns
        /// that top device.
        /// </summary>
        RENLAVO.SysDev.Architecture.IDeviceBrick GetRootDevice(RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick)
        {
            var sd = deviceBrick;
            while (sd.ParentDevice != null && sd.ParentDevice != sd)
            {
                sd = sd.ParentDevice;
            }

            return sd;
        }

        /// <summary>
        /// Returns {true}, {false} or {null}: valid file, hash not in the list, or no path or no
        /// file. For example, a failed check of "...ATV340prog..." shows one dialog and sets the
        /// flag. The following call, whatever its path, returns {null} silently.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool? isFileCorrect = null;
            string dllPath = null;

            // Reading arguments[0] needs at least one argument; a null first argument leaves the
            // result null, which is reported as a missing file.
            if (arguments[0] != null)
            {
                dllPath = arguments[0] as string;
                isFileCorrect = ValidateChecksum(dllPath, OpalChecksumManager.OpalChecksumManager.PossibleCHMHashKeys);
            }

            // This check follows validation, so the file is still hashed on the suppressed call.
            if (programmingGuideErrorDisplayed)
            {
                programmingGuideErrorDisplayed = false;
                return new object[] { null };
            }

            if (isFileCorrect != true)
            {
                var msgConf = new DD.FM.MsgConf()
                {
                    defaultResultButton = DD.FM.MsgBt.btCancel,
                    buttonsList = DD.FM.MsgStyle.btOK,
                    iconType = DD.FM.MsgIco.icError,
                    title = Properties.Resources.Message_Title_HelpFile
                };
                //If no help file found dispaly the message no help file found.

                string Message = Properties.Resources.HELP_FILE_NOT_EXIST;
                // The null case keeps the "not exist" text; only false switches to the "not valid"
                // text.
                if (isFileCorrect == null)
                {
                    Message = Properties.Resources.HELP_FILE_NOT_EXIST;
                }

                if (isFileCorrect == false)
                {
                    Message = Properties.Resources.HELP_FILE_NOT_VALID;
                }

                // Needs _systemDeviceBrick, which stays null when the owner is not a DeviceBrick.
                _systemDeviceBrick.FunctionManager.DisplayMessageDialogBox(msgConf, new List<string> { Message });

                if (dllPath != null && dllPath.Contains(ATV340progGuideFileName))
                {
                    programmingGuideErrorDisplayed = true;
                }
            }

            return new object[] { isFileCorrect };
        }

        /// <summary>
        /// Returns null when the path is null, empty or not an existing file. Otherwise it hashes
        /// the file's content with SHA-256 and returns true on the first equal key in dKeys, or
        /// false if none matches or dKeys is empty.
        /// </summary>
        public static bool? ValidateChecksum(string dllPath, IEnumerable<byte[]> dKeys)
        {
            bool? correctFile = false;
            if (!string.IsNullOrEmpty(dllPath) && File.Exists(dllPath))
            {
                using (var sha = System.Security.Cryptography.SHA256.Create())
                {
                    using (var stream = File.OpenRead(dllPath))
                    {
                        var checkSumByte = sha.ComputeHash(stream);

                        foreach (var dKey in dKeys)
                        {
                            if (SequenceEqual(dKey, checkSumByte, null))
                            {
                                correctFile = true;
                                break;
                            }
                        }
                    }

                }
            }
            else
            {
                correctFile = null;
            }

            return correctFile;
        }
        /// <summary>
        /// Compares byte by byte with the default comparer when none is given; false if either side
        /// is null or the lengths differ.
        /// </summary>
        private static bool SequenceEqual(IEnumerable<byte> first, IEnumerable<byte> second, IEqualityComparer<byte> comparer)
        { 
        if (comparer == null)
            comparer = EqualityComparer<byte>.Default;

        if (first != null && second != null)
        {   
            using (IEnumerator<byte> e1 = first.GetEnumerator())
            using (IEnumerator<byte> e2 = second.GetEnumerator())
            {
                // If the second sequence ends first, MoveNext fails and the method returns false.
                while (e1.MoveNext())
                {
                    if (!(e2.MoveNext() && comparer.Equals(e1.Current, e2.Current)))
                        return false;
                }

                // Items left in the second sequence after the first ends mean it is longer, so the
                // result is false.
                if (e2.MoveNext())
                    return false;
            }
            return true;
        }
        else
        {
            return false;
        }

        }
    }

/// <summary>
/// Writes four footprint attributes, programming manual and online help in the current language and
/// in the "1033" language, taking each value from the matching hash table.
/// </summary>
public class Atv340SetFootPrintDataService : SynchronousService
{
    const string ServiceId = "SetHelpFileFootPrintData";
    private readonly RENLAVO.SysDev.Architecture.IDeviceBrick m_DeviceBrick;
    private readonly RENLAVO.SysDev.Architecture.SystemDeviceBrick m_SystemDeviceBrick;
    private IParametersManagerPort m_SystemExtraPmPort;

    public Atv340SetFootPrintDataService(IServiceOwner serviceOwner)
        : base(ServiceId, serviceOwner)
    {
        m_DeviceBrick = serviceOwner as RENLAVO.SysDev.Architecture.DeviceBrick;
        if (m_DeviceBrick != null)
        {
            m_SystemDeviceBrick = GetRootDevice(m_DeviceBrick) as RENLAVO.SysDev.Architecture.SystemDeviceBrick;
        }
    }

    /// <summary>
    /// Fetches the extra-data port before each run; it stays null when no system device was found,
    /// and DoExecute then only looks up the hash keys.
    /// </summary>
    public override bool BeforeExecute()
    {
        m_SystemExtraPmPort = m_SystemDeviceBrick?.ExtraDataParametersManager;
        return true;
    }

    /// <summary>
    /// Always returns {true}, even when every attribute is missing and nothing is written.
    /// </summary>
    protected override object[] DoExecute(params object[] arguments)
    {

        var progManAttr = m_SystemExtraPmPort?.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProgramingManualFootPrint");
        var helpFileAttr = m_SystemExtraPmPort?.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#DtmHelpFootPrint");
        var progManAttrEn = m_SystemExtraPmPort?.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProgramingManualFootPrintEn");
        var helpFileAttrEn = m_SystemExtraPmPort?.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#DtmHelpFootPrintEn");

        // Each attribute is set to empty first, so it holds an empty value before its hash key is
        // written below.
        progManAttr?.ChangeFrom(this, string.Empty, true);
        helpFileAttr?.ChangeFrom(this, string.Empty, true);
        progManAttrEn?.ChangeFrom(this, string.Empty, true);
        helpFileAttrEn?.ChangeFrom(this, string.Empty, true);

        var lang = GetCurrentLanguage();

        // The current language id indexes both tables; the "1033" lookups feed the En attributes.
        var progmanHashkey = OpalChecksumManager.OpalChecksumManager.ProgrammingManualHashKeys[lang];
        var onlinehelpHashkey = OpalChecksumManager.OpalChecksumManager.OnlineHelpHashKeys[lang];
        var enProgmanHashkey = OpalChecksumManager.OpalChecksumManager.ProgrammingManualHashKeys["1033"];
        var enOnlinehelpHashkey = OpalChecksumManager.OpalChecksumManager.OnlineHelpHashKeys["1033"];

        progManAttr?.ChangeFrom(this, progmanHashkey, true);
        helpFileAttr?.ChangeFrom(this, onlinehelpHashkey, true);
        progManAttrEn?.ChangeFrom(this, enProgmanHashkey, true);
        helpFileAttrEn?.ChangeFrom(this, enOnlinehelpHashkey, true);
        return new object[] { true };
    }

    RENLAVO.SysDev.Architecture.IDeviceBrick GetRootDevice(RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick)
    {
        RENLAVO.SysDev.Architecture.IDeviceBrick result = deviceBrick;
        while (((result.ParentDevice != null) && (result.ParentDevice != result)))
        {
            result = result.ParentDevice;
        }

        return result;
    }

    /// <summary>
    /// Falls back to "1033" unless exactly one languages manager is registered; with none or
    /// several, the current-language id is never asked for.
    /// </summary>
    private string GetCurrentLanguage()
    {
        string lang = "1033";
        IList<ArchitectureLayer.Languages.ILanguagesManager> langManagers =
                this.kernel.ElementsProvider.GetElements<ArchitectureLayer.Languages.ILanguagesManager>();
        if (langManagers.Count == 1)
        {
            lang = langManagers[0].GetCurrentLanguageId();
        }

        return lang;
    }
}
}

namespace OpalSystemServices.Download
{
    /// <summary>
    /// Runs the system download. BeforeRun shows a warning, OnRun calls each sub-device's
    /// "DownloadDevice" service, and AfterRun reports success and returns {TranferSuceeded}.
    /// </summary>
    [DefaultService(true)]
    public class OpalDownloadProduct : AsynchronousService
    {
        OpalSystemServices.Identification.IdentificationTools identificationTools;
        const string DownloadDriveServiceId = "DownloadDevice";
        const string DownloadSystemServiceId = "DownloadSystem";

        ParametersManager.Valorizations.Attributes.IAttribute processParameterModAttr;
        const string FdtToolIdentificationPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name";
        const string ProcessParameterModifiedAttributePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified";

        protected bool TranferSuceeded = false;
        protected RENLAVO.SysDev.Architecture.IDeviceBrick systemDevice = null;
        RENLAVO.SysDev.Architecture.IDeviceBrick currentDevice = null;
        RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDeviceBrick = null;

        public OpalDownloadProduct(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner)
            : base(DownloadSystemServiceId, serviceOwner)
        {
            systemDevice = serviceOwner;
            identificationTools = new OpalSystemServices.Identification.IdentificationTools(systemDevice);
        }

        /// <summary>
        /// Skipped for a PS3FDT system or a non-system owner. Otherwise a dialog warns when the
        /// tool identification attribute exists and lacks "Unity"; in every other case a module
        /// warning is sent through the services manager. It always returns true.
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            systemDeviceBrick = systemDevice as RENLAVO.SysDev.Architecture.SystemDeviceBrick;
            var warningMessage = Properties.Resources.Message_Download_Warning;

            if (systemDeviceBrick != null && !systemDeviceBrick.IsPS3FDT())
            {

                // When the process-parameter-modified flag is true, the offline-build variant of
                // the warning is used instead.
                if (ProcessParameterModAttr != null && ProcessParameterModAttr.AsBoolean())
                {
                    warningMessage = Properties.Resources.Message_Download_Warning_Offline_Build;
                }

                var fdtToolIdentificationattr = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(FdtToolIdentificationPath);
                if (fdtToolIdentificationattr != null && !fdtToolIdentificationattr.AsString().Contains("Unity"))
                {
                    DD.FM.MsgConf msgConf = new DD.FM.MsgConf(DD.FM.MsgIco.icWarning, DD.FM.MsgStyle.btOK, DD.FM.MsgBt.btCancel, Properties.Resources.Message_Title_Download_Status);
                    List<string> message = new List<string>() { warningMessage };
                    systemDeviceBrick.FunctionManager.DisplayMessageDialogBox(msgConf, message);
                }
                else
                {
                    this.kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.MODULE_WARNING, warningMessage);
                }
            }

            return true;
        }

        protected override void OnRun(params object[] arguments)
        {
            LaunchTransfer();
        }

        /// <summary>
        /// Each sub-device that has "DownloadDevice" and initialises it runs it, and
        /// TranferSuceeded takes the latest result. For example, results true then false leave it
        /// false.
        /// </summary>
        private void LaunchTransfer()
        {
            TranferSuceeded = false;
            if (systemDevice != null && systemDevice.SubDevices != null && systemDevice.SubDevices.Count > 0)
            {
                foreach (RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick in systemDevice.SubDevices.Values)
                {
                    // Set for every sub-device, including those without the service, so after the
                    // loop it holds the last one iterated.
                    currentDevice = deviceBrick;
                    if (deviceBrick.SynchronousServiceExists(DownloadDriveServiceId) && deviceBrick.InitSynchronousDeviceService(DownloadDriveServiceId, null))
                    {
                        object[] retArgs = (object[])deviceBrick.ExecuteSynchronousDeviceService(DownloadDriveServiceId, null);
                        if (retArgs != null && retArgs.Length > 0)
                            TranferSuceeded = (bool)retArgs[0];
                    }
                }
            }
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            try
            {
                // Only the last sub-device from the loop has its download service ended here.
                if (currentDevice != null)
                    currentDevice.EndSynchronousDeviceService(DownloadDriveServiceId, null);

                // The success message follows BeforeRun's rules: a dialog when the identification
                // attribute exists and lacks "Unity", otherwise an information notification.
                if (TranferSuceeded && systemDeviceBrick != null && !systemDeviceBrick.IsPS3FDT())
                {
                    var fdtToolIdentificationattr = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(FdtToolIdentificationPath);
                    if (fdtToolIdentificationattr != null && !fdtToolIdentificationattr.AsString().Contains("Unity"))
                    {
                        DD.FM.MsgConf msgConf = new DD.FM.MsgConf(DD.FM.MsgIco.icInformation, DD.FM.MsgStyle.btOK, DD.FM.MsgBt.btCancel, Properties.Resources.Message_Title_Download_Status);
                        List<string> message = new List<string>() { Properties.Resources.MESSAGE_DOWNLOAD_SUCCESSFULL };
                        systemDeviceBrick.FunctionManager.DisplayMessageDialogBox(msgConf, message);
                    }
                    else
                    {
                        this.kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.INFORMATION, Properties.Resources.MESSAGE_DOWNLOAD_SUCCESSFULL);
                    }
                }
            }
            catch (Exception) { }

            return new object[] { TranferSuceeded };
        }

        /// <summary>
        /// Runs "UploadDevice" on the first sub-device that has it and initialises it, ends that
        /// service right away and stops the loop. It returns that device's result, or false if no
        /// sub-device qualifies.
        /// </summary>
        private bool UploadDriveData()
        {
            TranferSuceeded = false;
            foreach (RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick in systemDevice.SubDevices.Values)
            {
                currentDevice = deviceBrick;
                if (deviceBrick.SynchronousServiceExists("UploadDevice") && deviceBrick.InitSynchronousDeviceService("UploadDevice", null))
                {
                    object[] retArgs = (object[])deviceBrick.ExecuteSynchronousDeviceService("UploadDevice", null);
                    if (retArgs != null && retArgs.Length > 0)
                        TranferSuceeded = (bool)retArgs[0];
                    deviceBrick.EndSynchronousDeviceService("UploadDevice", null);
                    break;
                }
            }

            return TranferSuceeded;
        }

        /// <summary>
        /// Looks up the attribute lazily on systemDeviceBrick, which BeforeRun sets first. A null
        /// result is not cached, so it is fetched again on the next read.
        /// </summary>
        ParametersManager.Valorizations.Attributes.IAttribute ProcessParameterModAttr
        {
            get
            {
                if (processParameterModAttr == null)
                {
                    processParameterModAttr = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(ProcessParameterModifiedAttributePath);
                }
                return processParameterModAttr;
            }
        }
    }
}
