#region using directives
using System;
using ArchitectureLayer.Services;
using CommonDtmComponent.CommonDtmParameterManager;
using CommonDtmInterfaces;
using DD.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using KernelInterfaces;
using ParametersManager.Architecture;
using ParametersManager.Tools;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using What = CommonDtmInterfaces.CommonInterfaces;
using CommonDtmShared.Protection;
using CommonParametersManager;
#endregion


namespace OpalParametersManager
{
    public partial class OpalParametersManagerBrick:CommonDtmComponent.CommonDtmParameterManager.DtmParameterManagerBrickV2, IAsynchronousServiceLauncher
    {
        #region Constants

        public bool _conf1Exists;
        public bool _conf2Exists;
        public bool _conf3Exists;
        public bool openingTheSavedProject;
        public bool ToplogyUpdateInProgress;
        private const string SystemBrickPath = "OPAL#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private const string DeviceBrickPath = "#DEV#Drive#DeviceModule.DD.Device";
        private const string OnParameterChangedRoot = "<OnParameterChanged/>";
        private const string DevicePMModelId = "DeviceParameters";
        private const string ValidModified = "VALID_MODIFIED";
        private const string AttributeConnexionPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        private const string DeviceNameAttributePath = "MDL#Environment|CFG#ProjectInformation|ATB#DeviceName";
        private const string SynchronizationStatusAttributPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const string CurrentoperationLabel = "MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";
        private const string RollingModeattr = "MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.UseRollingMode";
        public ParametersManager.Valorizations.Parameters.IParameter driveIdentParam;
        public ParametersManager.Valorizations.Attributes.IAttribute motorRunStatusAttribute;
        public ParametersManager.Valorizations.Attributes.IAttribute currentInjectionStatusAttribute;
        public ParametersManager.Valorizations.Attributes.Enum.UInt16EnumAttribute dataSetState;
        public string wrapperDllPath;
        private const string deviceBrickId = "{0}#DEV#Drive#DeviceModule.DD.Device";
        private const string etherNetDeviceBrickId = "{0}#DEV#Drive$DEV#Ethernet#DeviceModule.DD.Device";
        private const string CurrentUcPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC";
        #region Contatnt to detect community or option Card
        private const string ETHERNET_IP_ID = "6cd80f51-019d-4e60-aeac-b10144943b4b";
        private const string MODBUS_TCP_ID = "59629a41-285f-11db-a98b-0800200c9a66";
        private const string CURRENT_COMM_PROTOCOL = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentCommProtocol";
        #endregion
        private const string RefreshConfiStatusAtbPath = "MDL#SystemFunctions|CFG#SystemDeviceFunctions|CFG#RefreshConfiguration|PRM#Status|ATB#enabled";
        private const string DtmSyncAttbValuePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DtmSynchronized|ATB#value";
        private const string TDCParameterService = "TimeDelayControlGroupVisibilityService";
        private const string EnableDisableChangePasswordForCAL = "EnableDisableChangePasswordForCAL";
        private const string Full_Group = "Full";
        private const string CompleteSettings_Group = "CompleteSettings";
        private const string DeviceModuleElementId = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string ETHERNET_TYPE_PATH = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";

        private ParametersManager.Architecture.ParametersManagerBrick _devicePm;
        private IBaseFunctionHandlerManager _baseFunctionHandlerManager;
        private CommonDtmInterfaces.CommonInterfaces.IBaseHandlerManagerV2 _baseHandlerManager;
        private OpalParameterHandler opalParameterHandler;
        private OpalTopologyHandler opalTopologyHandler;
        private RENLAVO.SysDev.Architecture.SystemDeviceBrick _systemDeviceBrick;
        private ParametersManager.Valorizations.Attributes.IAttribute continueInLockMode;
        private ParametersManager.Valorizations.Attributes.IAttribute refreshConfigStatusAtb;
        private ParametersManager.Valorizations.Attributes.IAttribute dtmSyncAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute currentComProtocol;
        private ParametersManager.Valorizations.Attributes.IAttribute ethernetType;
        private ParametersManager.Valorizations.Attributes.IAttribute ap25Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute _isHandshakeDoneAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute ServiceSparepartManagement;
        private Dictionary<int, string> modbusAddressParameterId;
        private bool _conf0Exists;
        private bool isItContinueInLockedMode;
        private bool isEnableConsistencyInProgress;
        private bool isZallanexFactory;

        private bool isServiceSparepartManagement;


        #endregion

        #region PropertyReadonly
        private const string PropertyReadonly = "ReadOnly";
        #endregion

        private const string AttributeFactoryvalue = "FactoryValue";
        private const string AttributeValue = "Value";
        private const string AttributeUserfsvalue = "UserFactoryValue";
        private const string RangeChangedAttributeName = "RangeChanged";
        private const string AttributeShortlabel = "ShortLabel";
        private const string PropertyModifiedfs = "ModifiedFS";
        private const string PropertyModifiedcv = "ModifiedCV";
        private const string PropertyModifiedex = "ModifiedEx";

        #region Conf
        private const string ConfUnitId = "UNITS";
        private const string GatingOff = "GatingOff";
        private const string ActiveConfigValue = "1";
        #endregion

        private const string BrhParam = "BRH";
        private const string BrhParamHigh = "True";
        private const string BrhParamLow = "False";
        private const string BitHigh = "1";
        private const string OEMValue = "OEM";
        private const string TimeDelay_Parameters_Group = "TimeDelaycontrol";
        private const string GenericFunction_Group = "GenericFunction";
        private const string ParametersManagerServicesId = "ParametersManagerServices";
        private const string SynchronizedYes = "YES";
        private const string SwitchingParameterSuffix = "_SwitchingParameter";
        private const string ParameterVisibilityModeAtbPath = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#ParameterVisibilityState|ATB#ParameterVisibilityModeOn";

        private ParametersManager.Valorizations.Groups.IGroup servicesGroup;

        #region drive status
        private const string MOTOR_RUNNING = "MotorRunning";
        private const string CURRENT_INJECTION = "CurrentInjection";
        private const string DEVICE_STATES_CONFIG = "DeviceStates";
        private const string ENVIRONEMENT_MODEL_ID = "Environment";
        #endregion

        #region unused contant ,attribute and group
        private const string EXTRADATAPM = "OPAL#DEV#Drive#DeviceModule.CD.ExtraData.ParameterModel";
        private const string EXTRADATAPM_SYSTEM = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        private const string COLUMN_NAME_CURRENT_VALUE = "CurrentValue";
        private const string _SET_COLUMN_HEADER = "SetColumnHeader";
        private const string DEVICE_GRID_PANEL_ID = "PS3GridPanel";
        private const string DEVICE_MENU_GRID_PANEL_ID = "PS3MenuGridPanel";
        private const string DEVICE_MODIFIED_PANEL_ID = "PS3ModifiedPanel";
        private const string DEVICE_MCE_GRID_PANEL_ID = "PS3MCEGridPanel";
        private const string DEVICE_MCE_MENU_GRID_PANEL_ID = "PS3MCEMenuGridPanel";
        private const string CANOPEN_OPTION_CARD_GRID_PANEL_ID = "CANOpenGridPanel";
        private const string DEVICENET_OPTION_CARD_MENU_PANEL_ID = "DeviceNetMenuPanel";
        private const string POWERLINK_OPTION_CARD_MENU_PANEL_ID = "PowerlinkMenuPanel";
        private const string PROFIBUSDPV_OPTION_CARD_MENU_PANEL_ID = "ProfibusDPV1MenuPanel";
        private const string ETHERCAT_OPTION_CARD_MENU_PANEL_ID = "EtherCATMenuPanel";
        private const string DIGITAL_ENCODER_OPTION_CARD_PANEL_ID = "DigitalEncoderPanel";
        private const string HTL_DIGITAL_ENCODER_OPTION_CARD_PANEL_ID = "HTLDigitalEncoderPanel";

        #endregion

        #region onlineoffline project

        private const string CONNECT_FROM_OFFLINE_PROJECT = "ConnectToDevice";
        private const string CONNECT_FROM_HOME_PAGE = "CreateProjectOnlineAction";
        private const string LOAD_FROM_DEVICE = "LoadValuesFromDevice";
        #endregion

        #region Contant
        private const string MODEL_PATH = "OPAL#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string ProjectName = "MDL#Environment|CFG#ConfigurationCompare|PRM#MultiConfigDtmGridColumnHeader|ATB#ProjectName";
        private const string servicesGroupPath = "MDL#ExtraDataPM|GRP#Services|GRP#Services.TVServices";
        private const string _ramConfigurationId = "RAM";
        private const string _visibilityConfigurationId = "ParameterVisibility";
        #endregion

        #region DTM applicative state Attribute
        private ParametersManager.Valorizations.Attributes.IAttribute cnfsAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute cnf1Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute cnf2Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute chmAttribute;
        #endregion

        private bool m_Released = false;
        private bool bConfigurationChangeInProgress;
        private bool bParameterInitialisationInProgress;
        public bool factorySettingisInProgress;
        private bool uploadInProgress;
        public bool modifyTopologyInProgress;
        private string ps3PamDllPath;
        private bool isInPretreatmentsMode;
        private bool bAConfIsLoading;
        private bool bConsistencyEnabled;
        private bool gpAccessInProgressNotifNotAllowed = false;
        protected ParametersManager.Valorizations.Attributes.IAttribute currentUCAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute editingMode;

        private ParametersManager.Valorizations.Attributes.IAttribute allowModification;

        private ISystemDevice systemDevice;
        private IConfiguration ramConfiguration;
        private IConfiguration personalizeConfiguration;
        private IConfiguration hmiPresenceTokenMenuConfiguration;
        private IConfiguration driveSignatureConfiguration;
        private ParametersManager.Valorizations.Attributes.StringAttribute currentOperationLabelAttribute;
        private ParametersManager.Valorizations.Attributes.BooleanAttribute rollingAttrib;
        private ParametersManager.Valorizations.Attributes.IAttribute connexionAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute synchronizationAtt;
        private ParametersManager.Valorizations.Attributes.IAttribute cgtyAttribute;
        private IConfiguration switchingConfiguration;
        private ParametersManager.Valorizations.Attributes.IAttribute activeParameterSetAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute commandActiveAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute frhAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute il1rAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute cmdAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute cmd1Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute cmd2Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute cmd3Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute cmd4Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute cha1Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute cha2Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute rcbAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute rfcAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute floAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute ccsAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute CmdAndRefRelatedRcbAttrib;
        private ParametersManager.Valorizations.Attributes.IAttribute CmdAndRefRelatedRfcAttrib;
        private ParametersManager.Valorizations.Attributes.IAttribute CmdAndRefRelatedFloAttrib;
        private ParametersManager.Valorizations.Attributes.IAttribute CmdAndRefRelatedCcsAttrib;
        private ParametersManager.Valorizations.Attributes.IAttribute dtmActionAreaAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute fdrStatusAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute fds1ValueAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute fdr0ValueAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute _fdrEnableParamAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute _synchroDirectionParamAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute ftdAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute f2dAttribute;
        private RENLAVO.SysDev.Architecture.DeviceBrick dtmDeviceBrick;
        private DD.FM.Architecture.FunctionsManagerBrick functionManager;
        private ParametersManager.Valorizations.Attributes.IAttribute brhAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute brh0Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute brh1Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute brh2Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute brh3Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute brh4Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute brh5Attribute;
        private ParametersManager.Valorizations.Attributes.IAttribute brh6Attribute;

        private ParametersManager.Valorizations.Attributes.IAttribute driveFamily;
        private ParametersManager.Valorizations.Parameters.IParameter driveIdentCurrentParam;
        private ParametersManager.Valorizations.Model.IModel deviceModel;
        private ParametersManager.Valorizations.Attributes.IAttribute currentDCInjection;
        private ParametersManager.Valorizations.Attributes.IAttribute motorRunningStatus;
        private ParametersManager.Valorizations.Model.IModel provider;
        private IParametersManagerPort systExtraPMPort;
        private IParametersManagerPort systDevicePMPort;

        private ParametersManagerBrick extraDataPm;

        #region const Filepath
        private const string Ps3ConfigurationXmlValidationSchemaName = @".\data\Schemas\Opal\OpalParametersManager\CD.PS3PM.Config.xsd";
        private const string Ps3PamDllFileXmlNodeName = "Ps3PamDll";
        protected const string WrapperDllFileXmlNodeName = "WrapperDll";
        private const string OperationsFileXmlAttributeName = "file"; 
        #endregion

        private const string MYMENU_GROUP = "MyMenu";


#if false // stale copy of struct_GP: Brick.7 declares the class that all code uses
        public struct struct_GP
        {
            public string IdGp;
            public string IdConf;
            public ParametersManager.Valorizations.Model.IModel Model;
            public ParametersManager.Valorizations.Configurations.IConfiguration DriveConf;
            public ParametersManager.Valorizations.Configurations.IConfiguration GpConf;
            public List<ParametersManager.Valorizations.Parameters.IParameter> LockedParametersList;
            public string OriginalFile;

        }
#endif

        private struct_GP GpOfRAM;
        private bool gatingOffActivated;
        public bool GatingOffActivated
        {
            get { return this.gatingOffActivated; }
        }


        private List<string> persistedGroupNames;
        private ParametersManager.Valorizations.Attributes.IAttribute persistAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute isPS3FdtAttr;
        private ParametersManager.Valorizations.Attributes.IAttribute showPersistCheckboxAttr;
        private List<string> listOfParametersToIgnoreFromGp;
        private ParametersManager.Valorizations.Attributes.IAttribute codaParamValueAttribute;
        /// <summary>
        /// DataSet and DEVICE share the values 1 and 2 for the unlocked and locked states of their
        /// data sources.
        /// </summary>
        private const ushort DataSet = 1;
        private const ushort DataSetLocked = 2;
        private const ushort DEVICE = 1;
        private const ushort DEVICELocked = 2;
        private ParametersManager.Valorizations.Attributes.IAttribute _dataSourceDatatSet;
        private ParametersManager.Valorizations.Attributes.IAttribute _dataSourceDevice;
        private CommonDtmShared.Protection.ProtectionManager protectionManager;
        private bool RestoreConfigurationInProgress;


        #region List
        private readonly List<string> _ethernetAdvanceList = new List<string>();
        private readonly List<string> _pumpProtectionList = new List<string>();
        private readonly List<string> _pumpFunctionsList = new List<string>();
        private readonly List<string> _profinetParametersList = new List<string>();
        private readonly List<string> _optionEthernetParametersList = new List<string>();
        private readonly List<string> _ethernetDeviceParametersList = new List<string>();
        private readonly List<string> _securityParamList = new List<string>();
        /// <summary>
        /// AD01 to AD15 are kept in order as one fixed list of fifteen ids.
        /// </summary>
        private readonly IList<string> adxxParameterIds = new List<string>() { "AD01", "AD02", "AD03", "AD04", "AD05", "AD06", "AD07", "AD08", "AD09", "AD10", "AD11", "AD12", "AD13", "AD14", "AD15" };
        /// <summary>
        /// One entry per BRH bit, BRH0 to BRH6, matching brh0Attribute to brh6Attribute.
        /// </summary>
        private readonly IList<string> BrhBitParameters = new List<string>() { "BRH0", "BRH1", "BRH2", "BRH3", "BRH4", "BRH5", "BRH6" };
        private readonly IList<string> DriveSignatureParam = new List<string>() { "RSA", "LFA", "IDA", "TRA", "RSAS", "LDS", "PHS", "CRFA", "JAPL", "TUS", "LQS" };
        public Dictionary<string, OpalParametersManagerBrick.ParamType> ParamTypeDictionary = new Dictionary<string, OpalParametersManagerBrick.ParamType>();
        /// <summary>
        /// File names for the Common group in GetParamType.
        /// </summary>
        List<string> CommonParam = new List<string>() 
        { 
            "CfgCommonNotFactVar",
            "CfgCommonPrm",
            "CfgHmiConfigurationsNameVar",
            "CfgParametersProtectionVar",
            "PrdConfigPackCompat"
        };

        /// <summary>
        /// File names for the Motor group, which is checked first in GetParamType.
        /// </summary>
        List<string> MotorParam = new List<string>() 
        { 
            "CfgMotorPrm",
            "CfgMotorWithRglConfPrm"
        };

        /// <summary>
        /// File names for the User group, which is checked last before NotClassified.
        /// </summary>
        List<string> UserParam = new List<string>() 
        { 
            "CfgCheckCompatNotFactVar",
            "CfgConfigurationPrm",
            "CfgConfWithRglMotorPrm",
            "CfgHmiLastModifiedParamVar",
            "CfgHmiParamUserMenuCustomVar",
            "CfgHmiPresenceTokenMenuVar",
            "CfgNetPrm", 
            "CfgProductCommPrm"
        };

        private string conf0Name = "Conf0";
        private string conf1Name = "Conf1";
        private string conf2Name = "Conf2";
        private string conf3Name = "Conf3";
        /// <summary>
        /// Kept as text; DoInit compares the RAM ActiveConfig value numerically, not against this
        /// string.
        /// </summary>
        public string ActiveConf = "1";
        public string MultiConf = "1";
        private string ActiveConfig = string.Empty;
        private object LockAccess = new object();
        #endregion
        #region Array
        private string[] DeviceMenuFunctions = new string[] { "CustomFactorySettingService", "ExecuteFactorySettingService", "UnitCustomizationService", "RestoreConfigurationService", "SaveConfigurationService", "TransferRightService", "ScopeSlowService", "ScopeFastService", "ScopeImportService", "ScopeExportService", "ScopeChannelService", "ScopeTriggerService", "ScopeParameterSettingsService", "ScopeCaptureDataService", "ScopeSaveConfigurationService", "ScopeOpenConfigurationService", "ScopeAddTraceCommentService", "PrmFileTransferService", "ScopeCopyTraceImageService", "ScopeFFTConfigurationService", "DialogBoxFunction_FftConfiguratio", "DriveRebootService", "FunctionPersonalisationId", "LaunchHelpChmService", "LaunchProgrammingHelpService", "ImportService", "ExportService", "FirmwareUpdateService","MultiConfigService","SetParameterVisibilityMode" };
        #endregion

        private List<ParametersManager.Valorizations.Attributes.IAttribute> m_MutableParameterList = new List<ParametersManager.Valorizations.Attributes.IAttribute>();
        private List<string> m_MutableParameterIdList = new List<string>();
        public List<string> MutableParameterIdList
        {
            get { return this.m_MutableParameterIdList; }
        }

        List<string> monitoredParameters = new List<string>();
        public readonly Dictionary<string, ParametersManager.Valorizations.Parameters.IParameter> dicoUnitParameterById = new Dictionary<string, ParametersManager.Valorizations.Parameters.IParameter>();
        private readonly ParametersManagerElementCopier modelCopier = new ParametersManagerElementCopier();

        public Dictionary<string, struct_GP> dicoGpByConfId = new Dictionary<string, struct_GP>();
        /// <summary>
        /// Range updates skip these enumeration mnemonics.
        /// </summary>
        private readonly List<string> ignoredEnumMnemosForRangeUpdate = new List<string>() { "NAME", "CGTY", "FSTS" };
        public readonly List<string> MonitoredSettingsParamList = new List<string>() { "RPI", "R1","R2","R3","R4","R5","R6", "AO1", "AO2", "DO1", "DO2", "DO11", "DO12", "PTO", "PTOE", "RLS" };
        private readonly List<string> isEnumTypeWithNumericDisplay = new List<string> { "TBR",  "TBR2", "TFO",  "LO1S", "TAR", "USB", "INTP", "INR",  "URES", "R1S", "R2S", "R3S", "R4S", "R5S", "DO1S", "DO2S", "D11S", "D12S", "TRES","INRT" };

        public bool Released
        {
            get { return this.m_Released; }
        }

               

        public Dictionary<string, struct_GP> DicoGpByConfId
        {
            get { return this.dicoGpByConfId; }
        }


        /// <summary>
        /// Throws KeyNotFoundException until a GP has been registered under the RAM configuration
        /// id.
        /// </summary>
        public struct_GP ActiveGP
        {
            // The active GP is always the one stored under "RAM", whatever ActiveConf holds.
            get { return this.DicoGpByConfId[_ramConfigurationId]; }
        }
        private readonly List<string> _DEVICE_CONFIG = new List<string>() { "RAM" };

        private object AccessLock = new object();



        #region mappingtable

        /// <summary>
        /// Registers the XSD used to validate this brick's XML setup and marks this manager as
        /// holding the device parameter model.
        /// </summary>
        public OpalParametersManagerBrick()
        {
            configSchemas = new List<String>();
            configSchemas.Add(Ps3ConfigurationXmlValidationSchemaName);
            deviceParameterModel = true;
        }

        /// <summary>
        /// The base configuration must load first; after that both DLL paths are read from the same
        /// XML document and the port is created last, so it sees the final brick state.
        /// </summary>
        protected override void DoLoadConfiguration(XmlDocument configDocument)
        {
            base.DoLoadConfiguration(configDocument);
            // Both paths come back empty when their nodes are absent, so callers must allow an
            // empty path.
            ps3PamDllPath = SetDllPathFromXml(configDocument, Ps3PamDllFileXmlNodeName);
            wrapperDllPath = SetDllPathFromXml(configDocument, WrapperDllFileXmlNodeName);
            this.parameterManagerPort = new OpalParametersManagerPort(this, this);
        }

        /// <summary>
        /// Returns the "file" attribute of the named child of the root element, or an empty string
        /// when the root or the node is missing.
        /// </summary>
        private string SetDllPathFromXml(XmlDocument configDocument, string XmlNodeName)
        {
            var tempPath = string.Empty;
            if (configDocument.DocumentElement != null)
            {
                var operationsNode = configDocument.DocumentElement.SelectSingleNode(XmlNodeName);
                // It's an optional element, we do nothing if not found in configuration
                if (operationsNode != null && operationsNode.Attributes!=null)
                {
                    // When the node exists but has no "file" attribute, the indexer returns null
                    // and reading Value throws NullReferenceException, so only the whole node is
                    // optional.
                    tempPath = operationsNode.Attributes[OperationsFileXmlAttributeName].Value;
                }
            }
            return tempPath;
        }



        #endregion



        /// <summary>
        /// Sorts a parameter file name into a group by exact, case-sensitive match. Motor is
        /// checked first, then Common, then User, so a name listed in two groups takes the first
        /// match. For example "CfgNetPrm" gives User and an unknown name gives NotClassified.
        /// </summary>
        public ParamType GetParamType(string fileName)
        {
            if (MotorParam.Contains(fileName))
            {
                return ParamType.Motor;
            }
            else if (CommonParam.Contains(fileName))
            {
                return ParamType.Common;
            }
            else if (UserParam.Contains(fileName))
            {
                return ParamType.User;
            }
            else
            {
                return ParamType.NotClassified;
            }
        }

        protected override void LoadingData(XmlElement dataElement)
        {
            // The flag is set before loading and never cleared in this method, so later code can
            // still tell that the data came from a saved project.
            openingTheSavedProject = true;
            // Consistency stays off while the base class restores stored values, so checks run
            // once on the complete data in EnableConsistency instead of on each half-loaded value.
            DisableConsistency();
            base.LoadingData(dataElement);
            // Re-enabling here must come after base.LoadingData; moving it earlier would run
            // checks against partly restored parameters.
            EnableConsistency();
            this.UpdateCommunityNameParameters();
            // The protection manager may not exist yet when a project loads, so the data source
            // refresh is skipped in that case.
            if (null != protectionManager)
            {
                protectionManager.UpdateDataSourceStatus();
                
            }
            ResetAnyPesistedAttributes();
            // The group is only closed for modification when it exists and already holds
            // parameters; an empty or missing MyMenu group is left as is.
            IGroup serviceGrp = deviceModel?.GetGroup("MyMenu");
            if(serviceGrp != null && serviceGrp.GetParameters() != null && serviceGrp.GetParameters().Count > 0)
            {
                serviceGrp.EndModification = true;
            }
            // While the project is synchronized with the device, switching between configurations
            // 0 to 3 is blocked and the normal enable/disable pass is skipped by the early return.
            if(synchronizationAtt?.AsString() == "YES")
            {
                // When dtmDeviceBrick is null nothing is disabled, but the method still returns
                // without re-evaluating the configuration services.
                dtmDeviceBrick?.FunctionManager.DisableFunctions(new string[] { "Config0Service", "Config1Service", "Config2Service", "Config3Service" });
                return;
            }
            // Reached only when the project is not synchronized; this decides which configuration
            // services are available.
            this.EnableOrDisableConfigurationService();
        }

       

        /// <summary>
        /// Parameters manager brick Configuration loading
        /// </summary>
        protected override void DoInit()
        {
           
            base.DoInit();
            // Transactions are tied to the device parameter model at level 0, matching
            // DevicePMModelId.
            this.TransactionalParameterModelId = "DeviceParameters";
            this.transactionalParameterModelLevel = 0;
            IConfigurationModelProvider rampm;
            IConfigurationModelProvider modelProvider;
            if (this.TryGetConfigurationModelProvider("RAM", true, out modelProvider))
            {
                rampm = modelProvider;
            }
            else
            {
                // Initialization stops here when the RAM configuration has no model provider,
                // because the active configuration is read from that provider's model.
                throw new SystemException("No providers found in RAM configuration.");
            }
            string activeConfigText = string.Empty;
            // The attribute lookup's result is ignored, so if ActiveConfig is absent
            // activeConfigText stays empty and ActiveConfig is stored as an empty string.
            TryGetPrmAttribute(rampm.Model, DriveIdentificationConf.ActiveConfig, AttributeNameData.BaseValue, out activeConfigText);
            this.ActiveConfig = activeConfigText;
            uint activeConfig = 0;
            // A missing or non-numeric value fails to parse and leaves activeConfig at 0, so it is
            // treated as configuration 0. For example "2" sets _conf2Exists, while "" or "abc"
            // sets _conf0Exists.
            uint.TryParse(activeConfigText, out activeConfig);
            // This check is separate from the chain below, so value 0 sets only _conf0Exists, and
            // any value above 3 sets none of the flags.
            if (activeConfig == 0)
            {
                _conf0Exists = true;
            }
            if (activeConfig == 1)
            {
                _conf1Exists = true;
            }
            else if (activeConfig == 2)
            {
                _conf2Exists = true;
                // Only configuration 2 unlocks its parameters from the HMI presence access level,
                // and only when it is the active one at init.
                UnlockConfig2ParameterFromHmiPresenceAccessLevel();
            }
            else if (activeConfig == 3)
            {
                _conf3Exists = true;
            }
        }
       
        /// <summary>
        /// After the base class disables model access, BRH and AMAX in the active RAM provider are
        /// set back to writable. This applies only to the RAM provider, and a parameter or property
        /// that is missing is skipped.
        /// </summary>
        protected override void DisableModelAccess()
        {
            base.DisableModelAccess();
            DataVariant dataVariant;

            foreach (IConfiguration conf in priority)
            {
                // The provider is used without a null check, so every configuration in priority
                // must have an active provider.
                IConfigurationModelProvider activeMP = conf.GetActiveConfigurationModelProvider();
                if (activeMP.Id == _ramConfigurationId)
                {
                    IParameter brhParmaeter;
                    if (TryGetParameter(activeMP.Model, "BRH", out brhParmaeter))
                        if (TryGetProperty(brhParmaeter, PropertyReadonly, out dataVariant))
                        {
                                dataVariant.SetBooleanValue(false);
                        }
                    IParameter AmaxParmaeter;
                    if (TryGetParameter(activeMP.Model, "AMAX", out AmaxParmaeter))
                        if (TryGetProperty(AmaxParmaeter, PropertyReadonly, out dataVariant))
                        {
                                dataVariant.SetBooleanValue(false);
                        }
                }
            }
            
        }

       
        #region Configuration

        /// <summary>
        /// Sets the upload-in-progress flag directly from the argument; callers pass true to
        /// suspend configuration updates and false to resume them.
        /// </summary>
        public void DisableConfigurationUpdate(bool value)
        {
            this.uploadInProgress = value;
            
        }


       

        #endregion

    }
}
