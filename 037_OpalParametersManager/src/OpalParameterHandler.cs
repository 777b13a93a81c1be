/*
 * Extends DtmParameterHandler for the Opal device. It pulls ports, the current configuration and
 * an OpalParametersManagerBrick from the handler manager, then records drive identification, data
 * set state and motor status attributes on that brick. InstantiateGp creates one GP per
 * configuration name, feeds its interpreter values read from the drive identification parameter,
 * and caches it in the brick's dictionary. InitializeFromCurrentConfiguration resets the
 * interpreter, classifies parameters by supported file, and copies interpreter values, labels and
 * ranges onto each parameter. The brick is the state shared by all these steps, and the
 * classification has to be built before the per-parameter pass reads it.
 */
namespace OpalParametersManager
{
    using System;
    using System.IO;
    using OpalParametersManager.Properties;
    using CommonDtmInterfaces;
    using CommonDtmInterfaces.CommonInterfaces;
    using CommonParameterTemplates;
    using CommonDtmComponent.CommonDtmParameterManager;
    using RENLAVO.SysDev.Architecture;
    using ParametersManager.Valorizations;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Parameters;
    using System.Collections.Generic;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Attributes.Enum;
    using ParametersManager.Valorizations.Files;

    /// <summary>
    /// Inherits from DtmParameterHandler class.
    /// It implements access to parameters via access levels management
    /// </summary>
    public class OpalParameterHandler : DtmParameterHandler
    {
        /// <summary>
        /// Brick shared with the other handlers; InitializeMembers stores attributes on it and the
        /// GP cache and parameter type dictionary live on it.
        /// </summary>
        OpalParametersManagerBrick opalPmBrick;

        /// <summary>
        /// Configuration attribute that InstantiateGp reads to decide whether a GP is created at
        /// all.
        /// </summary>
        private const string AttributeConfneedgpinstance = "NeedGpInstance";
        /// <summary>
        /// Path handed to the extra data port in InitializeMembers to fetch the data set state
        /// attribute stored on the brick.
        /// </summary>
        private const string DataSetStateAttributePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSetState.Value";

        /// <summary>
        /// List of monitored parameters
        /// </summary>
        List<string> m_monitoredParameters = new List<string>();

        /// <summary>
        /// IO parameters
        /// </summary>
        List<string> ioParameters = new List<string>();

        /// <summary>
        /// Parameters excluded from the range update
        /// </summary>
        private List<string> ignoreEnumParametersForRangeUpdate = new List<string> { "INF6", "ENCE" };

        /// <summary>
        /// Size parameter
        /// </summary>
        private UInt16 SizeParamValue = 255;

        /// <summary>
        /// Object of ParamanagerPort
        /// </summary>
        IParametersManagerPort systDevicePMPort;

        /// <summary>
        /// attribute containing the device
        /// </summary>
        IAttribute driveFamily;

        /// <summary>
        /// device model
        /// </summary>
        IModel deviceModel;

        /// <summary>
        /// Model id used both for the device model (MultiConfiguration's file source) and for the
        /// linked visibility configuration.
        /// </summary>
        private const string DevicePMModelId = "DeviceParameters";

        /// <summary>
        /// _baseHandlerManager
        /// </summary>
        readonly IBaseHandlerManagerV2 _baseHandlerManager;

        /// <summary>
        /// System device object
        /// </summary>
        private ISystemDevice systemDevice;

        /// <summary>
        /// Object of System extra parameter manager port
        /// </summary>
        private IParametersManagerPort systExtraPMPort;

        /// <summary>
        /// Object to OpalInterpreter.IOpalInterpreter interface to communicate with Opal Interpreter
        /// </summary>
        OpalInterpreter.IOpalInterpreter opalInterpreterObject;

        /// <summary>
        /// Interpreter of the device
        /// </summary>
        IDtmInterpreter opalInterpreter;

        /// <summary>
        /// Flag to check if the members are initialized successfully
        /// </summary>
        private bool bMembersInitialized;

        /// <summary>
        /// configuration from the HMI
        /// </summary>
        private IConfiguration currentConfiguration;

        /// <summary>
        /// DEVICE_STATES_CONFIG and ENVIRONEMENT_MODEL_ID locate the configuration holding the
        /// MotorRunning and CurrentInjection parameters read in InitializeMembers.
        /// </summary>
        private const string DEVICE_STATES_CONFIG = "DeviceStates";
        private const string ENVIRONEMENT_MODEL_ID = "Environment";
        /// <summary>
        /// Configuration inside the DeviceParameters model whose parameters
        /// InitializeFromLinkedParamConfiguration refreshes.
        /// </summary>
        private const string _parameterVisibilityLinkedConfigId = "ParameterVisibility";
        const string MOTOR_RUNNING = "MotorRunning";
        const string CURRENT_INJECTION = "CurrentInjection";

        /// <summary>
        /// struct GP
        /// </summary>
        OpalParametersManagerBrick.struct_GP gp;

        /// <summary>
        /// Returns the dictionary of struct_GP with key as GP's dll name and value as struct_GP
        /// </summary>
        public Dictionary<string, OpalParametersManagerBrick.struct_GP> DicoGpByConfId
        {
            // Returns the brick's own dictionary, so GPs added by InstanciateConfigurationGp are
            // visible here under their configuration GP name.
            get { return opalPmBrick.dicoGpByConfId; }
        }

        /// <summary>
        /// Explicit Constructor
        /// </summary>
        /// <param name="baseHandlerManager">Object of IBaseHandlerManager interface</param>
        public OpalParameterHandler( IBaseHandlerManager baseHandlerManager )
            : base( baseHandlerManager )
        {
            // The manager must implement IBaseHandlerManagerV2; otherwise this cast gives null and
            // the next line throws NullReferenceException.
            _baseHandlerManager = baseHandlerManager as IBaseHandlerManagerV2;
            systemDevice = _baseHandlerManager.GetSystemDevice();
            systExtraPMPort = _baseHandlerManager.GetExtraDataParameterManagerPort();
            systDevicePMPort = _baseHandlerManager.GetSystemDeviceParameterManagerPort();
            currentConfiguration = _baseHandlerManager.GetCurrentConfiguration();
            // The brick comes from the parameter rather than the V2 reference, and the cast gives
            // null if the brick is another type.
            opalPmBrick = baseHandlerManager.GetParametersManagerBrick() as OpalParametersManagerBrick;
            // Runs last because it dereferences the ports and the brick assigned just above.
            InitializeMembers();
        }

        /// <summary>
        /// Creates an instance of premac gp
        /// </summary>
        /// <param name="ps3PamDllPath">It is used to access the remote object</param>
        /// <returns>Returns an instance of premac gp</returns>
        public override bool InstantiateGp( String ps3PamDllPath )
        {
            // Stays false when the configuration does not ask for a GP, so callers can tell
            // whether one was created.
            bool bResult = false;

            // A missing attribute yields null, which the condition below treats as "no GP needed".
            IExtendedAttribute gpInstanceAttribute = currentConfiguration.GetAttribute( AttributeConfneedgpinstance );
            // Refreshes the monitored list on every call; InitializeParametersRuntimeState later
            // uses this field to decide which numeric ranges to update.
            m_monitoredParameters = _baseHandlerManager.DtmMonitoringParameterHandler.GetMonitoredParameters();
            // Compared with bool.TrueString ("True") using ordinary string equality, so a value
            // such as "true" does not trigger GP creation.
            if( ( gpInstanceAttribute != null ) && ( gpInstanceAttribute.AsString() == bool.TrueString ) )
            {
                // The brick maps the configuration id to a GP name, and that name is the cache key
                // in dicoGpByConfId.
                string psGpConfName = opalPmBrick.GetGpNameForConfig( currentConfiguration.Id );
                // Passes the freshly read monitored list on, and the new GP's interpreter receives
                // it.
                bResult = this.InstanciateConfigurationGp( psGpConfName, m_monitoredParameters, ps3PamDllPath );
            }
            return (bResult);
        }

        /// <summary>
        /// Resets a few attributes to values required for the DeviceSettingsView display mode. This is only applicable
        /// to OLCM23 protocol
        /// </summary>
        public override void ResetAnyPersistedAttributes()
        {
            // Nothing is required for display mode as required currently
        }

        /// <summary>
        /// Resets the IsReadOnly property of parameters relevant to OLCM23 protocol to value expected
        /// for the DeviceSettingsView display
        /// </summary>
        public override void ResetReadOnlyPropertyOfParameters()
        {
            // Nothing is required for display mode as required currently
        }

        /// <summary>
        /// Initializes parameters with default valorizations
        /// </summary>
        public override void InitializeParameters()
        {
            // Hands the interpreter the monitoring handler's list of monitored settings
            // parameters.
            _baseHandlerManager.DtmInterpreter.SetMonitoredSettingsParameters( _baseHandlerManager.DtmMonitoringParameterHandler.ListOfMonitoredSettingsParameters );
        }

        /// <summary>
        /// Initialize members
        /// </summary>
        private void InitializeMembers()
        {
            if (!bMembersInitialized)
            {
                // The lines below dereference both ports, so the block runs only when each is
                // present.
                if (systExtraPMPort != null && systDevicePMPort != null)
                {
                    // Topology model of the system device; without it no drive identification,
                    // data set state or motor status is recorded.
                    IModel topologyModel = systDevicePMPort.GetModel("Topology");

                    if (topologyModel != null)
                    {
                        // Drive_Identification is reached through System_New, then Drive_New; if
                        // either is missing, driveIdentParam keeps its previous value.
                        IConfiguration systemNewConfig = topologyModel.GetConfiguration("System_New");
                        IConfiguration systemEmptyConfig = topologyModel.GetConfiguration("System_Current");
                        if (systemNewConfig != null)
                        {
                            IConfiguration driveNewConfig = systemNewConfig.GetSubConfiguration("Drive_New");
                            if (driveNewConfig != null)
                            {
                                // RetrieveExtendedValue reads its drive attributes from this
                                // parameter.
                                opalPmBrick.driveIdentParam = driveNewConfig.GetParameter("Drive_Identification");
                            }
                        }
                        // The "as" cast gives null when the attribute at that path is not a
                        // UInt16EnumAttribute, and that blocks the initialized flag below.
                        opalPmBrick.dataSetState = systExtraPMPort.GetAttribute(DataSetStateAttributePath) as UInt16EnumAttribute;
                        // The model that MultiConfiguration enumerates for supported files.
                        deviceModel = _baseHandlerManager.GetParametersManagerBrick().GetModel(DevicePMModelId);
                        // The flag is set only when identification, data set state and device
                        // model were all found; once set, the outer guard skips the whole body.
                        if(opalPmBrick != null && opalPmBrick.driveIdentParam != null && opalPmBrick.dataSetState != null && deviceModel != null)
                        { bMembersInitialized = true; }

                        // This lookup runs whether or not the initialized flag was set just above.
                        IModel EnvModel = systExtraPMPort.GetModel(ENVIRONEMENT_MODEL_ID);

                        if (EnvModel != null)
                        {
                            // Both status attributes come from the same DeviceStates configuration
                            // and are stored on the brick through their "value" attribute.
                            IConfiguration devconfig = EnvModel.GetConfiguration(DEVICE_STATES_CONFIG);
                            IParameter motorRunParam = devconfig.GetParameter(MOTOR_RUNNING);
                            opalPmBrick.motorRunStatusAttribute = motorRunParam.GetAttribute("value");
                            // The variable is reused for the current-injection parameter; only its
                            // attribute is kept.
                            motorRunParam = devconfig.GetParameter(CURRENT_INJECTION);
                            opalPmBrick.currentInjectionStatusAttribute = motorRunParam.GetAttribute("value");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Instanciates the configuration gp.
        /// </summary>
        /// <param name="gpConfigName">Name of the gp config.</param>
        /// <param name="m_monitoredParameters">The m_monitored parameters.</param>
        /// <param name="ps3PamDllPath">Folder path for premac.</param>
        /// <returns></returns>
        private bool InstanciateConfigurationGp( string gpConfigName, List<string> m_monitoredParameters, String ps3PamDllPath )
        {
            // Returns true in every case, including when a GP for this name already exists.
            bool bResult = true;
            // Only one GP exists per configuration name; later calls with the same name return at
            // once without touching the interpreter.
            if (!opalPmBrick.dicoGpByConfId.ContainsKey( gpConfigName ))
            {
                bool bIsFullProduct = false;
                // Location is the full path of the running assembly file; cutting at the last
                // directory separator leaves its folder.
                string folder = System.Reflection.Assembly.GetExecutingAssembly().Location;
                int slashIndex = folder.LastIndexOf( System.IO.Path.DirectorySeparatorChar );
                string filePath = System.IO.Path.Combine( folder.Substring( 0, slashIndex ), "FullProdctCheck.txt" );
                // The file counts only if it has exactly one line of the form "key:value", e.g.
                // "Mode:true" splits into two parts and bool.TryParse("true") yields true. "a:b:c"
                // or two lines leave the flag false.
                if (File.Exists( filePath ))
                {
                    string[] text = System.IO.File.ReadAllLines(filePath);
                    if ((text != null) && (text.Length == 1))
                    {
                        text = text[0].Split( ':' );
                        if ((text != null) && (text.Length == 2))
                        {
                            bool.TryParse(text[1], out bIsFullProduct);
                        }
                    }
                }

                // The field always points at the GP created last, which GpObject returns.
                gp = null;

                gp = new OpalParametersManagerBrick.struct_GP();
                // The interpreter must implement OpalInterpreter.IOpalInterpreter; otherwise
                // ps3Interpreter is null and the next call throws.
                gp.ps3Interpreter = _baseHandlerManager.DtmInterpreter as OpalInterpreter.IOpalInterpreter;

                // The monitored list is set before InitializePam.
                gp.ps3Interpreter.SetMonitoredParameters( m_monitoredParameters );
                UInt16 SPNValue;
                UInt16 SFE1Value;
                UInt16 SFE2Value;
                UInt16 SFE3Value;
                UInt16 SFE4Value;
                UInt16 NCVValue;
                UInt16 VCALValue;
                UInt16 PWVU;
                UInt16 C1CT;
                UInt16 sizeValue;
                UInt16 c1hvValue;
                UInt16 occtValue;
                UInt16 pwtValue;
                string ProductName;
                string VGP;
                // Fills each value with a default, then overwrites it from drive identification
                // attributes. The returned success flag is not checked here, so a value that
                // failed to parse arrives as 0.
                RetrieveExtendedValue
                    (
                    out NCVValue,
                    out VCALValue,
                    out SPNValue,
                    out SFE1Value,
                    out SFE2Value,
                    out SFE3Value,
                    out SFE4Value,
                    out PWVU,
                    out C1CT,
                    out ProductName,
                    out sizeValue,
                    out occtValue,
                    out pwtValue,
                    out VGP,
                    out c1hvValue
                    );

                // Further identification values, read from the brick by attribute name.
                UInt16 O1CT = opalPmBrick.GetIdentificationParameter("Drive_O1CT");
                UInt16 O1CG = opalPmBrick.GetIdentificationParameter("Drive_O1CG");
                UInt16 O2CT = opalPmBrick.GetIdentificationParameter("Drive_O2CT");
                UInt16 O2CG = opalPmBrick.GetIdentificationParameter("Drive_O2CG");
                UInt16 O3CT = opalPmBrick.GetIdentificationParameter("Drive_O3CT");
                UInt16 O3CG = opalPmBrick.GetIdentificationParameter("Drive_O3CG");
                UInt16 O3SV = opalPmBrick.GetIdentificationParameter("Drive_O3SV");
                UInt16 C6CT = opalPmBrick.GetIdentificationParameter("Drive_C6CT");
                UInt16 CTVU = opalPmBrick.GetIdentificationParameter("Drive_CTVU");
                // These fixed values go to InitializePam alongside the drive-derived ones.
                UInt16 DeviceID = 16;
                string ProductNameValue = "ATV930";
                UInt16 ncvValue = 0x4154;
                UInt16 vcalValue = 0x5633;
                UInt16 spnValue = 0x3430;

                if (bIsFullProduct)
                { DeviceID = 16; }

                // Many arguments share the UInt16 type, so a swapped position still compiles.
                // NCVValue/ncvValue and the other pairs differing only in case are separate
                // variables (drive-derived versus fixed).
                gp.ps3Interpreter.InitializePam
                    (
                    ps3PamDllPath,
                    NCVValue,
                    VCALValue,
                    SPNValue,
                    SFE1Value,
                    SFE2Value,
                    SFE3Value,
                    SFE4Value,
                    DeviceID,
                    C1CT,
                    ProductNameValue,
                    ncvValue,
                    vcalValue,
                    spnValue,
                    O1CT,
                    O1CG,
                    O2CT,
                    O2CG,
                    O3CT,
                    O3CG,
                    O3SV,
                    CTVU,
                    sizeValue,
                    occtValue,
                    pwtValue,
                    VGP,
                    C6CT,
                    c1hvValue,
                    opalPmBrick.wrapperDllPath
                    );

                // The GP is cached only after InitializePam returns; if anything above throws,
                // nothing is added and the next call tries again.
                opalPmBrick.dicoGpByConfId.Add( gpConfigName, gp );
            }
            return (bResult);
        }

        /// <summary>
        /// This function is used to retrieve the Extended values
        /// </summary>
        /// <param name="SPNValue"></param>
        /// <param name="SFE1Value"></param>
        /// <param name="SFE2Value"></param>
        /// <param name="SFE3Value"></param>
        /// <param name="SFE4Value"></param>
        /// <param name="NCVValue"></param>
        /// <param name="VCALValue"></param>
        /// <param name="PWVUValue"></param>
        /// <param name="C1CTValue"></param>
        /// <param name="ProductNameValue"></param>
        /// <param name="sizeValue"></param>
        /// <param name="occtValue"></param>
        /// <param name="FirmwareVersion"></param>
        /// <param name="pwtValue"></param>
        /// <param name="c1hvValue"></param>
        /// <returns></returns>
        private bool RetrieveExtendedValue
            (
                out UInt16 ncvValue,
                out UInt16 vcalValue,
                out UInt16 SPNValue,
                out UInt16 SFE1Value,
                out UInt16 SFE2Value,
                out UInt16 SFE3Value,
                out UInt16 SFE4Value,
                out UInt16 PWVUValue,
                out UInt16 C1CTValue,
                out string ProductNameValue,
                out UInt16 sizeValue,
                out UInt16 occtValue,
                out UInt16 pwtValue,
                out string FirmwareVersion,
                out UInt16 c1hvValue
            )
        {
            // Starts true, and each parse is ANDed in, so one failed parse makes the result false.
            bool bResult = true;
            // Defaults that stay in place when driveIdentParam or the matching attribute is
            // missing.
            ncvValue = 0x0006;
            vcalValue = 0x0004;
            sizeValue = 0xFF;
            SPNValue = 0x0000;
            SFE1Value = 0x0000;
            SFE2Value = 0x0000;
            SFE3Value = 0x0000;
            SFE4Value = 0x0000;
            PWVUValue = 0x0010;
            C1CTValue = 0x0046;
            occtValue = 0x0000;
            ProductNameValue = "INDUST";
            FirmwareVersion = "1.1IEXX";
            pwtValue = 0x0005;
            c1hvValue = 0x0050;
            try
            {
                string strValue;
                IAttribute ncvParam = null;
                // Each attribute is read only when the identification parameter exists; otherwise
                // the default is kept.
                if ((opalPmBrick.driveIdentParam != null))
                {
                    ncvParam = opalPmBrick.driveIdentParam.GetAttribute("Drive_NCV");
                }
                if (ncvParam != null)
                {
                    strValue = ncvParam.AsString();
                    // UInt16.TryParse accepts decimal text only: "6" gives 6. "0x0006" or "70000"
                    // fails, setting ncvValue to 0 rather than back to the default.
                    bResult &= UInt16.TryParse( strValue, out ncvValue );
                }

                IAttribute vcalParam = null;
                if ((opalPmBrick.driveIdentParam != null))
                {
                    vcalParam = opalPmBrick.driveIdentParam.GetAttribute("Drive_VCAL");
                }
                if (vcalParam != null)
                {
                    strValue = vcalParam.AsString();
                    bResult &= UInt16.TryParse( strValue, out vcalValue );
                }

                IAttribute sizeParam = null;
                if ((opalPmBrick.driveIdentParam != null))
                {
                    sizeParam = opalPmBrick.driveIdentParam.GetAttribute( "Drive_SIZE" );
                }
                if (sizeParam != null)
                {
                    strValue = sizeParam.AsString();
                    // On a failed parse sizeValue becomes 0, and that 0 is stored in the field
                    // too.
                    bResult &= UInt16.TryParse( strValue, out sizeValue );

                    // The field changes only when the Drive_SIZE attribute exists.
                    SizeParamValue = sizeValue;
                }

                IAttribute vgpParam = null;
                if ((opalPmBrick.driveIdentParam != null))
                {
                    vgpParam = opalPmBrick.driveIdentParam.GetAttribute( "Drive_VGP" );
                }
                if (vgpParam != null)
                {
                    strValue = vgpParam.AsString();
                    // Copied as text without parsing, so it never affects the result flag.
                    FirmwareVersion = strValue;
                }

                //destructuration infos drive
                driveFamily = null;
                // driveFamily is set back to null above on each call, so a family read on an
                // earlier call is not reused.
                if (opalPmBrick.driveIdentParam != null)
                {
                    driveFamily = opalPmBrick.driveIdentParam.GetAttribute( "Drive_Family" );
                }

                if (driveFamily != null)
                {
                    string strDriveFamily = driveFamily.AsString();
                    // Case-sensitive exact match: only "Standard" replaces the c1hv default 0x0050
                    // with 0x350; any other family keeps the default.
                    if (strDriveFamily.Equals( "Standard" ))
                    {
                        c1hvValue = 0x350;
                    }
                }

                IAttribute c1ctParam = null;
                if (opalPmBrick.driveIdentParam != null)
                {
                    c1ctParam = opalPmBrick.driveIdentParam.GetAttribute( "Drive_C1CT" );
                }

                if (c1ctParam != null)
                {
                    strValue = c1ctParam.AsString();
                    // C1CT follows the same rule: a present but non-numeric attribute yields 0 and
                    // a false result.
                    bResult &= UInt16.TryParse( strValue, out C1CTValue );
                }
            }
            catch (System.Exception ex)
            {
            }
            // If an exception was caught, the outputs keep what they held at that point and the
            // flag reached so far is returned.
            return (bResult);
        }

        internal void InitializeFromCurrentConfiguration()
        {
            try
            {
                // Both interpreter fields are set here and read by
                // InitializeParametersRuntimeState, so this method must run before
                // InitializeFromLinkedParamConfiguration, which does not set them.
                opalInterpreter = _baseHandlerManager.DtmInterpreter;
                opalInterpreterObject = _baseHandlerManager.DtmInterpreter as OpalInterpreter.IOpalInterpreter;
                // The interpreter goes back to factory settings before its values are copied onto
                // the parameters below.
                _baseHandlerManager.DtmInterpreter.ResetToFactorySettings();
                IList<IParameter> listOfParameter = currentConfiguration.GetParameters();
                // Builds ParamTypeDictionary, which the runtime-state pass reads to set each
                // parameter's ParamType.
                MultiConfiguration();

                InitializeParametersRuntimeState( listOfParameter );
                // PWT is then forced to 5 in the interpreter and in the configuration's PWT Value
                // attribute, after the general copy.
                int pwtVal = 5;
                _baseHandlerManager.DtmInterpreter.SetParameterCurrentValue( "PWT", pwtVal );

                IParameter pwtParam = currentConfiguration.GetParameter( "PWT" );
                if (pwtParam != null)
                {
                    IExtendedAttribute attPwtValue = pwtParam.GetAttribute( "Value" );
                    if (attPwtValue != null)
                    {
                        // ChangeFrom names this handler as the source of the change.
                        attPwtValue.ChangeFrom( this, pwtVal, true );
                    }
                }
            }
            catch (System.Exception e)
            {
            }
        }

        /// <summary>
        /// Refreshes the linked ParameterVisibility parameters; it uses the interpreter fields set
        /// by InitializeFromCurrentConfiguration.
        /// </summary>
        internal void InitializeFromLinkedParamConfiguration()
        {
            try
            {
                // The null-conditional gives null when the DeviceParameters model is missing, and
                // then nothing is done.
                IConfiguration linkedParamConfig = _baseHandlerManager.GetParametersManagerBrick().GetModel( DevicePMModelId )?.GetConfiguration( _parameterVisibilityLinkedConfigId );
                if (linkedParamConfig != null)
                {
                    IList<IParameter> listOfParameter = linkedParamConfig.GetParameters();
                    InitializeParametersRuntimeState( listOfParameter );
                }
            }
            catch (System.Exception e)
            {
            }
        }

        /// <summary>
        /// Returns struct_GP
        /// </summary>
        /// <returns></returns>
        public OpalParametersManagerBrick.struct_GP GpObject()
        {
            // Null until InstanciateConfigurationGp has created a GP; afterwards the one created
            // most recently.
            return (gp);
        }

        /// <summary>
        /// Initialize parameters
        /// </summary>
        /// <param name="listOfParameters">Contains all parameters of the device</param>
        private void InitializeParametersRuntimeState( IList<IParameter> listOfParameters )
        {
            // The whole pass is skipped when the interpreter exposes no mnemonic list.
            if (_baseHandlerManager.DtmInterpreter.ParameterMnemos != null)
            {
                foreach (IParameter parameter in listOfParameters)
                {
                    // A DeviceParameter with linked attributes is looked up by its Mnemo
                    // attribute, e.g. Id "X" with Mnemo "ABC" is looked up as "ABC"; a null Mnemo
                    // falls back to the Id.
                    CommonParameterTemplates.DeviceParameter deviceParameter = parameter as CommonParameterTemplates.DeviceParameter;
                    string paramId = parameter.Id;
                    if ((deviceParameter != null) && deviceParameter.HasLinkedAttributes())
                    {
                        object mnemo = deviceParameter.GetAttributeValue("Mnemo");
                        paramId = mnemo != null ? mnemo.ToString() : parameter.Id;
                    }
                    // Only parameters the interpreter knows get values copied; all others skip
                    // straight to visibility setup.
                    if (_baseHandlerManager.DtmInterpreter.ParameterMnemos.Contains( paramId )) //If TRUE ,dynamic parameter is not removed
                    {
                        // A null answer from the interpreter skips the value update too.
                        DtmParameter dtmParam = opalInterpreter.GetParameterInfo( paramId );

                        if (dtmParam != null)
                        {
                            IExtendedAttribute valueAttribute = parameter.GetAttribute( "Value" );

                            //add ParamType
                            BaseDeviceParameter baseDeviceParameter = parameter as BaseDeviceParameter;
                            // The value attribute's parent Id is the same section key that
                            // MultiConfiguration stores in ParamTypeDictionary.
                            string grayOptionValue = (valueAttribute != null && valueAttribute.Parent != null) ? valueAttribute.Parent.Id : null;
                            OpalParametersManagerBrick.ParamType paramType = OpalParametersManagerBrick.ParamType.NotClassified;
                            if ((grayOptionValue != null) && (opalPmBrick.ParamTypeDictionary != null))
                            {
                                // A section that no file classifies stays NotClassified.
                                if (!opalPmBrick.ParamTypeDictionary.TryGetValue(grayOptionValue, out paramType))
                                    paramType = OpalParametersManagerBrick.ParamType.NotClassified;
                            }
                            if (baseDeviceParameter != null)
                            {
                                // ParamType is stored as the enum member's name.
                                baseDeviceParameter.SetAttributeValue("ParamType", paramType.ToString(), true);
                            }

                            // The full display update needs both a DeviceParameter and a Value
                            // attribute; a parameter that only has a Value attribute gets just the
                            // raw value.
                            if ((deviceParameter != null) && (valueAttribute != null))
                            {
                                deviceParameter.Mnemo = dtmParam.Mnemo;
                                string unitId = opalInterpreter.GetParameterUnitId(paramId);
                                // The unit label changes only when the interpreter's unit id is in
                                // the brick's unit dictionary and that parameter has a ShortLabel.
                                if (opalPmBrick.dicoUnitParameterById != null && opalPmBrick.dicoUnitParameterById.ContainsKey(unitId))
                                {
                                    IParameter unitParameter = opalPmBrick.dicoUnitParameterById[unitId];
                                    if (unitParameter != null)
                                    {
                                        IExtendedAttribute shortLabelAtt = unitParameter.GetAttribute("ShortLabel");
                                        if (shortLabelAtt != null)
                                        {
                                            deviceParameter.UnitLabel = shortLabelAtt.AsString();
                                        }
                                    }
                                }
                                // Read after the lookup, so it is either the new label or whatever
                                // the parameter already held.
                                string unit = deviceParameter.UnitLabel;
                                string displayValue = opalInterpreterObject.GetParameterDisplayedCurrentValue(paramId);
                                string defaultValue = opalInterpreterObject.GetParameterDisplayedDefaultValue(paramId);

                                //Update Displayed values, min, max...
                                if (displayValue != null)
                                {
                                    // TrimEnd drops the separator when the unit is empty: "50"
                                    // with unit "" gives "50", with "Hz" gives "50 Hz". A null
                                    // unit concatenates as empty.
                                    deviceParameter.DisplayedValue = (displayValue + " " + unit).TrimEnd();
                                }
                                // The interpreter's current value is written before the enum
                                // branch, which decodes the text of this same attribute.
                                valueAttribute.ChangeFrom( this, dtmParam.CurrentValue, true );
                                if (valueAttribute is IEnumerableAttribute)
                                {
                                    IEnumerableAttribute enumerableAttribute = valueAttribute as IEnumerableAttribute;
                                    // A mixed attribute whose current code has no label falls back
                                    // to the numeric text plus unit.
                                    if ((valueAttribute is ParametersManager.Valorizations.Attributes.Mixed.AbstractMixedAttribute)
                                        && (enumerableAttribute.GetDisplayedValueFromCode(valueAttribute.AsString()) == null))
                                    {
                                        deviceParameter.DisplayedValue = (displayValue + " " + unit).TrimEnd();
                                        deviceParameter.DisplayedFactoryValue = (defaultValue + " " + unit).TrimEnd();

                                    }
                                    else
                                    {
                                        deviceParameter.DisplayedValue = enumerableAttribute.GetDisplayedValueFromCode(valueAttribute.AsString());
                                        deviceParameter.DisplayedFactoryValue = enumerableAttribute.GetDisplayedValueFromCode(valueAttribute.AsString());
                                    }
                                }
                                else
                                {
                                    // Non-enumerable values take their factory text from the
                                    // interpreter's displayed default.
                                    deviceParameter.DisplayedFactoryValue = (defaultValue + " " + unit).TrimEnd();
                                }
                                // Parameters in the ignore list keep their existing range and
                                // min/max text.
                                if (!ignoreEnumParametersForRangeUpdate.Contains(paramId))
                                {
                                    DtmParameter.EnumType enumType = opalInterpreter.GetParameterType(paramId);
                                    switch (enumType)
                                    {
                                        case DtmParameter.EnumType.NumericTyped:
                                            // A numeric range is updated when the parameter is not
                                            // monitored; a monitored one only if it is also a
                                            // monitored setting or in ioParameters.
                                            if (!m_monitoredParameters.Contains(paramId) || opalPmBrick.MonitoredSettingsParamList.Contains(paramId) || ioParameters.Contains(paramId))
                                            {
                                                opalPmBrick.UpdateSimpleParameterAttributeRange(this, paramId, parameter, _baseHandlerManager.DtmInterpreter as OpalInterpreter.IOpalInterpreter);
                                            }
                                            break;
                                        case DtmParameter.EnumType.MultiTyped:
                                            if (!m_monitoredParameters.Contains(paramId) || opalPmBrick.MonitoredSettingsParamList.Contains(paramId) || ioParameters.Contains(paramId))
                                            {
                                                opalPmBrick.UpdateMixedParameterAttributeRange(this, paramId, parameter, _baseHandlerManager.DtmInterpreter as OpalInterpreter.IOpalInterpreter);
                                            }
                                            break;
                                        case DtmParameter.EnumType.EnumTyped:
                                        case DtmParameter.EnumType.BitsTyped:
                                            // Enum and bit-field parameters always get their range
                                            // updated, monitored or not; any other type is left as
                                            // is.
                                            opalPmBrick.UpdateEnumParameterAttributeRange(this, paramId, parameter, _baseHandlerManager.DtmInterpreter as OpalInterpreter.IOpalInterpreter);
                                            break;
                                    }
                                    //Update the min and max values.(String (min/max) + Unit)
                                    string minValue = opalInterpreterObject.GetParameterDisplayedMinValue(paramId);
                                    // Empty min or max text leaves the previously displayed bound
                                    // unchanged.
                                    if (!string.IsNullOrEmpty(minValue))
                                    {
                                        deviceParameter.DisplayedMinValue = (minValue + " " + unit).TrimEnd();
                                    }
                                    string maxValue = opalInterpreterObject.GetParameterDisplayedMaxValue(paramId);
                                    if (!string.IsNullOrEmpty(maxValue))
                                    {
                                        deviceParameter.DisplayedMaxValue = (maxValue + " " + unit).TrimEnd();
                                    }
                                }
                                //Update label from resources
                                string shortLabel = Resources.ResourceManager.GetString(paramId + "_ShortLabel");
                                // ResourceManager.GetString returns null for a missing key, and
                                // then the existing labels stay.
                                string longLabel = Resources.ResourceManager.GetString(paramId + "_LongLabel");

                                if (!string.IsNullOrEmpty(shortLabel))
                                {
                                    deviceParameter.ShortLabel = shortLabel;
                                }
                                if (!string.IsNullOrEmpty(longLabel))
                                {
                                    deviceParameter.LongLabel = longLabel;
                                }

                                // No MutableValue attribute means gating-off is cleared; with the
                                // attribute, only the exact text "GatingOff" sets it, and any
                                // other value leaves the flag as it was.
                                IAttribute mutableValueAtt = deviceParameter.GetAttribute("MutableValue");
                                if (mutableValueAtt == null)
                                {
                                    deviceParameter.GatingOffStatus = false;
                                }
                                else
                                {
                                    var items = mutableValueAtt.AsString();
                                    if (!string.IsNullOrEmpty(items) && (items == "GatingOff"))
                                    {
                                        deviceParameter.GatingOffStatus = true;
                                    }
                                }
                            }
                            else if (valueAttribute != null)
                            {
                                //if DeviceParameter has no  HashLinkedAttribute
                                valueAttribute.ChangeFrom(this, dtmParam.CurrentValue, true);
                            }
                        }
                    }
                    // Called for every parameter in the list, even unknown ones; deviceParameter
                    // is null when the parameter is not a DeviceParameter.
                    _baseHandlerManager.DtmParameterVisibilityHandler.InitializeParameterForVisibilityMgmt( deviceParameter );
                }
            }
        }

        /// <summary>
        /// Classifies the parameters of the supported configuration files
        /// </summary>
        private void MultiConfiguration()
        {
            // deviceModel is set in InitializeMembers; if that lookup failed, this line throws,
            // and the caller's catch ends the whole initialization.
            var filecontents = deviceModel.GetSupportedFileDetails();
            foreach (var v in filecontents)
            {
                IFileContent ifile = deviceModel.GetIFileContent(v.Key, v.Value);
                IList<FileContentElement> fileContent = ifile.GetContent();
                string fileName = ifile.GetName();
                // Every section listed in one file gets that file's type.
                var currentParamType = opalPmBrick.GetParamType(fileName);
                //The first two lines contain comments. WE ignore these two lines.
                for (int i = 2; i < fileContent.Count; i++)
                {
                    // A null element or an element without a parent attribute has no section and
                    // is skipped.
                    IAttribute value = fileContent[i] != null ? fileContent[i].GetAttribute() : null;
                    string paramSection = (value != null && value.Parent != null) ? value.Parent.Id : null;
                    if (!String.IsNullOrEmpty(paramSection))
                    {
                        // Files whose name contains "PrdConfigPackCompat" overwrite an earlier
                        // classification. Other files only add sections not yet present, so with
                        // files A then B a section in both keeps A's type.
                        if (fileName.Contains("PrdConfigPackCompat") && opalPmBrick.ParamTypeDictionary.ContainsKey(paramSection))
                            opalPmBrick.ParamTypeDictionary[paramSection] = currentParamType;
                        if (!opalPmBrick.ParamTypeDictionary.ContainsKey(paramSection))
                            opalPmBrick.ParamTypeDictionary.Add(paramSection, currentParamType);
                    }
                }
            }
            // NCV and VCAL are forced to Common after all files are read, whatever the files said.
            // The dictionary is never cleared, so entries from earlier calls remain.
            if (opalPmBrick.ParamTypeDictionary.ContainsKey("NCV"))
                opalPmBrick.ParamTypeDictionary["NCV"] = OpalParametersManagerBrick.ParamType.Common;
            if (opalPmBrick.ParamTypeDictionary.ContainsKey("VCAL"))
                opalPmBrick.ParamTypeDictionary["VCAL"] = OpalParametersManagerBrick.ParamType.Common;
        }
    }
}
