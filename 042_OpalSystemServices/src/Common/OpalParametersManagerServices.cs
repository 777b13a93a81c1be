/*
 * Specialises the shared parameters manager service for the drive device. Value conversions
 * between raw, display and edit forms go through the drive's parameter manager port, and the
 * apply, cancel and after-apply hooks add drive-specific steps. Before an apply, the modified
 * attributes are scanned to set a process-parameter-modified flag in the extra-data environment
 * model and to note motor parameter changes together with the synchronization state; after the
 * apply, those flags set the dataset-change type, raise an OnParameterChanged event and can show a
 * warning. During the apply, Ethernet and fieldbus attributes are applied one by one with their
 * ModifiedCV property refreshed, Ethernet files are downloaded when online, and security policy
 * parameters are pushed to a secure connection service. Ports, models and helper objects are
 * resolved lazily from the kernel's element provider and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using ArchitectureLayer.SecureCommunication;
using ArchitectureLayer.Services;
using CommonDtmShared.DeviceConfigurationCountersImpl;
using CommonParameterTemplates;
using CommonParametersManager;
using DD.FM;
using RENLAVO.SysDev.Architecture;
using FMP.FileTransfert;
using GUILibraryInterfaces.DataObjects.Common;
using KernelInterfaces.Techno;
using OpalSystemServices.Properties;
using OpalSystemServices.ServiceHelper;
using ParametersManager.Architecture;
using ParametersManager.Descriptors;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Mixed;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Tools.CyberSecurity;
using Parameter = ParametersManager.Valorizations.Parameters.Parameter;
using ParametersManagerServices = ParametersManager.Services.ParametersManagerServices;
using OpalParametersManager;
using System.IO;

namespace OpalSystemServices.Common
{
    /// <summary>
    /// Built on the base ParametersManagerServices. Most overrides call the base method first and
    /// then replace or extend its result through OpalPmPort. When that port cannot be resolved they
    /// fall back to the base result, null, false or the unchanged input, depending on the method,
    /// so callers must cope with all of these.
    /// </summary>
    public class OpalParametersManagerServices : ParametersManagerServices
    {
        #region Private objects

        /// <summary>
        /// The _DeviceInfoService
        /// </summary>
        private const string OpalDeviceBrickPath = "OPAL#DEV#Drive#DeviceModule.DD.Device";

        /// <summary>
        /// The _DTM PropertyModifiedFS
        /// </summary>
        private const string PropertyModifiedfs = "ModifiedFS";

        /// <summary>
        /// The property modified CV
        /// </summary>
        private const string PropertyModifiedcv = "ModifiedCV";

        /// <summary>
        /// The property modified ex
        /// </summary>
        private const string PropertyModifiedex = "ModifiedEx";

        /// <summary>
        /// The process parameter modified attribute path
        /// </summary>
        private const string ProcessParameterModifiedAttributePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified";

        /// <summary>
        /// The motor running
        /// </summary>
        private const string MOTOR_RUNNING = "MDL#Environment|CFG#DeviceStates|PRM#MotorRunning|ATB#value";

        /// <summary>
        /// Path of the current-injection state. IsDriveInRunMode treats the drive as running when
        /// this flag, MOTOR_RUNNING or AUTOTUNE_RUNNING reads true, and a running drive can block
        /// an apply.
        /// </summary>
        private const string DCINJECTION_RUNNING = "MDL#Environment|CFG#DeviceStates|PRM#CurrentInjection|ATB#value";

        /// <summary>
        /// The autotune running
        /// </summary>
        private const string AUTOTUNE_RUNNING = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#AutotuneStates|PRM#Running|ATB#value";

        private const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";

        private const string DOWNGRADEDMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedMode|ATB#value";

        /// <summary>
        /// Attribute in the extra-data environment model that holds the dynamic signature flag.
        /// UpdateDynamicSignFlag writes it and GetDynamicSignFlag reads it, both through the port
        /// of the brick at EXTRADATA_PARAMETERMODEL_PATH.
        /// </summary>
        private const string DynamicSignPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#DynamicSign";

        /// <summary>
        /// The direct mode
        /// </summary>
        private const string DIRECT_MODE = "DIRECT_MODE";

        private const string DriveFirmware = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version";

        /// <summary>
        /// Environment attribute whose string value is compared with the literal "Embeded". It
        /// decides whether embedded advanced Ethernet parameters are applied individually and
        /// whether the embedded Ethernet signature is updated after a download.
        /// </summary>
        private const string ETHERNET_TYPE = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";

        /// <summary>
        /// Flag raised to true at the start of OnCancelActionRequest and lowered to false at its
        /// end, so it reads true only while a cancel is running.
        /// </summary>
        private const string IsCancelApplied = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsCancelApplied";

        /// <summary>
        /// Element path of the parameters manager brick that carries the environment and
        /// applicative-state attributes. Each method looks the brick up again through the kernel
        /// instead of caching it.
        /// </summary>
        private const string EXTRADATA_PARAMETERMODEL_PATH = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        /// <summary>
        /// Payload sent with the OnParameterChanged event after an apply that touched process
        /// parameters.
        /// </summary>
        private const string ON_PARAMETER_CHANGED_ROOT = "<OnParameterChanged/>";

        /// <summary>
        /// The Ethernet model name
        /// </summary>
        private const string EthernetModelName = "EtherNetFileRelatedParameters";

        /// <summary>
        /// The external Ethernet configuration
        /// </summary>
        private const string ExternalEthernetConfiguration = "Ethernet_Embedded_EncoderFile_Name";

        /// <summary>
        /// The option Ethernet configuration
        /// </summary>
        private const string OptionEthernetConfiguration = "Ethernet_Option_EncoderFile_Name";

        /// <summary>
        /// Parameter ids whose modification triggers OpalPmPort.UpdateSignValue during
        /// OnApplyActionRequest. This happens only when online and at most once per apply, before
        /// any attribute is applied.
        /// </summary>
        private readonly IList<string> DriveSignatureParam = new List<string>
                                                                 {
                                                                     "RSA", "LFA", "IDA", "TRA", "RSAS", "LDS", "PHS",
                                                                     "CRFA", "JAPL", "TUS", "LQS"
                                                                 };
        /// <summary>
        /// The ethernet group
        /// </summary>
        private IGroup ethernetGroup;

        /// <summary>
        /// The motorRunning
        /// </summary>
        private IAttribute motorRunning;

        /// <summary>
        /// Refreshed together with motorRunning and autotuneRunning on every IsDriveInRunMode call,
        /// so the cached values are never reused between calls.
        /// </summary>
        private IAttribute dcInjection;

        /// <summary>
        /// The autotune running
        /// </summary>
        private IAttribute autotuneRunning;

        /// <summary>
        /// The opal PM port
        /// </summary>
        private IDtmParametersManagerPort _mPs3PmPort;

        /// <summary>
        /// The _system device brick
        /// </summary>
        private DeviceBrick systemDeviceBrick;

        /// <summary>
        /// The process parameter modifier attribute
        /// </summary>
        private IAttribute processParameterModAttr;

        /// <summary>
        /// The device configuration count parameter
        /// </summary>
        private DeviceConfigStateParameters configStateParameter;

        /// <summary>
        /// The device parameter model
        /// </summary>
        private IModel deviceParameterModel;

        /// <summary>
        /// The drive firmware attribute
        /// </summary>
        private IAttribute driveFirmwareAttribute;

        /// <summary>
        /// The device info service
        /// </summary>
        private DeviceBrick dtmDeviceBrick;

        /// <summary>
        /// The Ethernet type
        /// </summary>
        private IAttribute ethernetType;

        /// <summary>
        /// The action request handler
        /// </summary>
        private ActionRequestHandler _actionRequestHandler;

        /// <summary>
        /// The opal parameters manager port
        /// </summary>
        private OpalParametersManagerPort _opalParametersManagerPort;

        /// <summary>
        /// The environment pm
        /// </summary>
        private ParametersManagerBrick environmentPM;

        /// <summary>
        /// The ethernet type att
        /// </summary>
        private IAttribute ethernetTypeAtt;

        /// <summary>
        /// The process parameters have changed before action
        /// </summary>
        private bool processParametersHaveChanged;

        /// <summary>
        /// The process parameters have changed before action
        /// </summary>
        private List<IAttribute> listofModifiedAttributesBeforeAction;

        /// <summary>
        /// The process parameters have changed before action
        /// </summary>
        private bool motorParametersHaveChanged;

        /// <summary>
        /// Parameter ids treated as motor parameters. When any of them is modified before an apply,
        /// the synchronization state is captured so that OnAfterApplyActionRequest can warn if the
        /// apply left the configuration out of sync.
        /// </summary>
        private List<string> motorParameterList = new List<string>{"JAPL","UNS","FRS","NCR","NSP","COS","NPR","MPC","STUN","PPN","ITH","UFR","SLP", "RSA", "RSAI", "IDA", "IDAI", "LFA", "LFAI", "TRA", "TRAI","NCRS", "NSPS","PPNS","PHS", "LDS", "LQS", "FRSS", "RSAS", "RASI", "TQS", "PHSI", "LDSI","LQSI", "FMX", "ASA","ASV","ASTS","TUNT", "LD1", "LD1I", "LD2", "LD2I", "LD3", "LD3I", "LD4", "LD4I", "LD5", "LD5I", "ID1", "ID1I", "ID2", "ID2I", "ID3", "ID3I", "ID4", "ID4I", "ID5", "ID5I"};

        /// <summary>
        /// Synchronization state recorded by OnBeforeApplyActionRequest. It is reset to false at
        /// the start of each apply and is set only when a motor parameter was modified.
        /// </summary>
        private bool dtmSyncStateBeforeExecute = false;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="OpalParametersManagerServices"/> class.
        /// </summary>
        /// <param name="serviceOwner">The serviceOwner of the service</param>
        public OpalParametersManagerServices(IServiceOwner serviceOwner)
            : base(serviceOwner)
        {
            // The owner is expected to be a DeviceBrick. If it is not, systemDeviceBrick stays
            // null; several methods test it before use, and ActionRequestHandler is then created
            // with null.
            systemDeviceBrick = serviceOwner as DeviceBrick;
        }

        /// <summary>
        /// Gets the action request handler.
        /// </summary>
        /// <value>The action request handler.</value>
        private ActionRequestHandler ActionRequestHandler
        {
            get
            {
                // Created on first use and reused afterwards. It wraps the system device brick
                // captured at construction.
                if (_actionRequestHandler == null)
                {
                    _actionRequestHandler = new ActionRequestHandler(systemDeviceBrick);
                }
                return _actionRequestHandler;
            }
        }

        /// <summary>
        /// Gets the opal parameters manager port.
        /// </summary>
        /// <value>The opal parameters manager port.</value>
        private OpalParametersManagerPort OpalParametersManagerPort
        {
            get
            {
                if (_opalParametersManagerPort == null)
                {
                    // The same object as OpalPmPort, cast to the concrete type to reach
                    // GetOptionEthernetParametersList. If the cast yields null, the field stays
                    // null and the next access tries the cast again.
                    _opalParametersManagerPort = OpalPmPort as OpalParametersManagerPort;
                }
                return _opalParametersManagerPort;
            }
        }

        /// <summary>
        /// Does the execute.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <returns>The result</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool dynamicSignValue = false;
            // Defaults to DoSomethingElse, so that when the first argument is missing or not
            // recognised, the string command in arguments[1] is still examined.
            var dynamicSignExtraPath = PMServicesType.DoSomethingElse;
            if (arguments != null && arguments.Length > 0)
            {
                // The service type may arrive as the enum itself or as its integer value. An int
                // that is not a defined member is ignored and the default is kept.
                if (arguments[0] is PMServicesType)
                    dynamicSignExtraPath = (PMServicesType)arguments[0];
                else if (arguments[0] is int && Enum.IsDefined(typeof(PMServicesType), arguments[0]))
                    dynamicSignExtraPath = (PMServicesType)(int)arguments[0];
            }
            // Command form {DoSomethingElse, "UpdateSignatureFlag", bool}. For example
            // {PMServicesType.DoSomethingElse, "UpdateSignatureFlag", true} sets the flag and
            // returns an empty array without reaching the base service. arguments[2] must be a
            // boxed bool, or the cast throws.
            if (arguments != null && dynamicSignExtraPath == PMServicesType.DoSomethingElse &&
                arguments.Length > 2 && arguments[1].ToString().Equals("UpdateSignatureFlag"))
            {
                dynamicSignValue = (bool)arguments[2];
                UpdateDynamicSignFlag(dynamicSignValue);
                return new object[] { };
            }
            // Command form {DoSomethingElse, "GetSignatureFlag"} returns a one-element array
            // holding the flag. Any other combination, including other service types, goes to the
            // base implementation.
            if (arguments != null && dynamicSignExtraPath == PMServicesType.DoSomethingElse &&
                arguments.Length > 1 && arguments[1].ToString().Equals("GetSignatureFlag"))
            {
                var signFlag = GetDynamicSignFlag();
                return new object[] { signFlag };
            }
            return base.DoExecute(arguments);
        }

        /// <summary>
        /// Writes the flag through the port of the extra-data brick and writes nothing when that
        /// brick has no port. It is also called with true after each successful Ethernet file
        /// download.
        /// </summary>
        private void UpdateDynamicSignFlag(bool value)
        {
            var extradataPm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATA_PARAMETERMODEL_PATH);
            var signatureFlagAttr = extradataPm.parameterManagerPort;
            if (signatureFlagAttr != null)
            {
                signatureFlagAttr.GetAttribute(DynamicSignPath).ChangeFrom(this, value, true);
            }
        }

        /// <summary>
        /// Reads the attribute that UpdateDynamicSignFlag writes. It reports false when the
        /// extra-data brick has no port.
        /// </summary>
        private bool GetDynamicSignFlag()
        {
            var signFlag = false;
            var extradataPm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATA_PARAMETERMODEL_PATH);
            var signatureFlagAttr = extradataPm.parameterManagerPort;
            if (signatureFlagAttr != null)
            {
                signFlag = signatureFlagAttr.GetAttribute(DynamicSignPath).AsBoolean();
            }
            return signFlag;
        }

        /// <summary>
        /// Gets the raw value of an attribute that is defined by its identifier.
        /// </summary>
        /// <param name="deviceParameter">The device Parameter</param>
        /// <param name="attributeId">The attribute identifier</param>
        /// <returns>The raw value of the requested attribute</returns>
        protected override string GetRawValueOfAttribute(ICustomParameter deviceParameter, string attributeId)
        {
            // Delegates fully to the drive port. Without a port the raw value is null, and the
            // base implementation is never consulted.
            string result = null;
            if (OpalPmPort != null)
            {
                result = OpalPmPort.GetRawValueOfAttribute(deviceParameter, attributeId);
            }
            return result;
        }

        /// <summary>
        /// Gets the display mode value of a given attribute.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute</param>
        /// <returns>The value in the displayMode</returns>
        protected override string GetDisplayModeValueOfAttribute(IAttribute relatedAttribute)
        {
            // Starts from the base display value and, when the port exists, converts it to the
            // drive's displayed form. Without a port the base value is returned unchanged and no
            // unit is added.
            var result = base.GetDisplayModeValueOfAttribute(relatedAttribute);

            if (OpalPmPort != null)
            {
                result = OpalPmPort.TransformRealValueToDisplayedValue(relatedAttribute, result);
                // The unit is appended only for these value-carrying attribute ids. Example: a
                // Value attribute converted to "50" whose parent DeviceParameter has UnitLabel
                // "Hz" becomes "50 Hz"; a LongLabel attribute never gets a unit.
                if (relatedAttribute.Id == "Value" || relatedAttribute.Id == "DisplayedValue" || relatedAttribute.Id == "DisplayedFactoryValue" || relatedAttribute.Id == "DisplayedMinValue" || relatedAttribute.Id == "DisplayedMaxValue" || relatedAttribute.Id == "Conf0Value" || relatedAttribute.Id == "DisplayedConf0Value")
                {
                    if (CheckIfUnitIsApplicableForTheValue(relatedAttribute))
                    {
                        var deviceParameter = relatedAttribute.Parent as DeviceParameter;
                        if (deviceParameter != null && !string.IsNullOrEmpty(deviceParameter.UnitLabel))
                        {
                            result = result + " " + deviceParameter.UnitLabel;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Non-mixed attributes always accept a unit. A mixed attribute accepts one only when its
        /// current string parses as a long: "40" gives true and a text entry such as "No" gives
        /// false. A null argument is not a mixed attribute and so yields true.
        /// </summary>
        private bool CheckIfUnitIsApplicableForTheValue(IAttribute valueAttribute)
        {
            var applicableForTheValue = true;
            // set unit is only applicable for the integer value temperature constants which are having mixed data type attribute. 
            if (valueAttribute is AbstractMixedAttribute)
            {
                long test = 0;
                applicableForTheValue = long.TryParse(valueAttribute.AsString(), out test);
            }
            return applicableForTheValue;
        }


        /// <summary>
        /// Gets the display mode value of an attribute that is defined by its identifier.
        /// </summary>
        /// <param name="deviceParameter">The device parameter</param>
        /// <param name="attributeId">The attribute identifier</param>
        /// <returns>The value in the displayMode</returns>
        protected override string GetDisplayModeValueOfAttribute(ICustomParameter deviceParameter, string attributeId)
        {
            // Unlike the IAttribute overload, no port conversion and no unit are applied here. The
            // custom parameter supplies the value itself, and a null parameter gives null.
            string result = null;
            if (deviceParameter != null)
            {
                result = (deviceParameter).GetAttributeValue(attributeId);
            }
            return result;
        }

        /// <summary>
        /// Gets the edit mode value of a given attribute.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute</param>
        /// <returns>The value in the editMode</returns>
        protected override string GetEditModeValueOfAttribute(IAttribute relatedAttribute)
        {
            // Applies the same port conversion as display mode but adds no unit suffix. Without a
            // port the base edit value is returned.
            var result = base.GetEditModeValueOfAttribute(relatedAttribute);
            if (OpalPmPort != null)
            {
                result = OpalPmPort.TransformRealValueToDisplayedValue(relatedAttribute, result);
            }
            return result;
        }

        /// <summary>
        /// Gets the edit mode value of an attribute that is defined by its identifier.
        /// </summary>
        /// <param name="deviceParameter">The device Parameter</param>
        /// <param name="attributeId">The attribute identifier</param>
        /// <returns>The EditedValue</returns>
        protected override string GetEditModeValueOfAttribute(ICustomParameter deviceParameter, string attributeId)
        {
            // Delegates to the port with the parameter and attribute id, and returns null when
            // there is no port.
            string result = null;
            if (OpalPmPort != null)
            {
                result = OpalPmPort.GetEditModeValueOfAttribute(deviceParameter, attributeId);
            }
            return result;
        }

        /// <summary>
        /// Gets the edit mode incremented value.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute</param>
        /// <param name="oldEditModeValue">The old edit mode value to increment</param>
        protected override string GetEditModeIncrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            // The displayed text is converted to a raw value, stepped by the base rules and
            // converted back for display. When there is no port or the text cannot be converted
            // (null), the old text is returned unchanged.
            var result = oldEditModeValue;
            if (OpalPmPort != null)
            {
                var rawValue = OpalPmPort.TransformDisplayedValueToRealValue(relatedAttribute, oldEditModeValue);
                // Conf0Value is stepped with the range and step of the sibling Value attribute,
                // because the base increment is called with that attribute. If the parent or its
                // Value attribute is missing, the old text itself goes through the
                // real-to-displayed conversion.
                if (rawValue != null && relatedAttribute.Id == "Conf0Value")
                {
                    var parameter = relatedAttribute.Parent as ICustomParameter;
                    if (parameter != null)
                    {
                        var attribute = parameter.GetAttribute("Value");
                        if (attribute != null)
                        {
                            // If the base returns null, the unstepped raw value is kept, so the
                            // displayed text is only reformatted.
                            result = base.GetEditModeIncrementedValue(attribute, rawValue) ?? rawValue;
                        }
                    }
                    result = OpalPmPort.TransformRealValueToDisplayedValue(relatedAttribute, result);
                }
                else if (rawValue != null)
                {
                    result = base.GetEditModeIncrementedValue(relatedAttribute, rawValue) ?? rawValue;
                    result = OpalPmPort.TransformRealValueToDisplayedValue(relatedAttribute, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the edit mode decremented value.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute</param>
        /// <param name="oldEditModeValue">The old edit mode value to decrement</param>
        protected override string GetEditModeDecrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            // Mirror of GetEditModeIncrementedValue that uses the base decrement. The same
            // redirection of Conf0Value to the sibling Value attribute applies, and the same
            // fallbacks when the port or the conversion is missing.
            var result = oldEditModeValue;
            if (OpalPmPort != null)
            {
                var rawValue = OpalPmPort.TransformDisplayedValueToRealValue(relatedAttribute, oldEditModeValue);
                if (rawValue != null && relatedAttribute.Id == "Conf0Value")
                {
                    var parameter = relatedAttribute.Parent as ICustomParameter;
                    if (parameter != null)
                    {
                        var attribute = parameter.GetAttribute("Value");
                        if (attribute != null)
                        {
                            result = base.GetEditModeDecrementedValue(attribute, rawValue) ?? rawValue;
                        }
                    }
                    result = OpalPmPort.TransformRealValueToDisplayedValue(relatedAttribute, result);
                }
                else if (rawValue != null)
                {
                    result = base.GetEditModeDecrementedValue(relatedAttribute, rawValue) ?? rawValue;
                    result = OpalPmPort.TransformRealValueToDisplayedValue(relatedAttribute, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Determines a value in editMode is in range of an attribute.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute linked with the dataType that will be used</param>
        /// <param name="editModeValueToCheck">The value to check expressed in the editMode</param>
        protected override bool IsValueInRangeOfAttribute(IAttribute relatedAttribute, string editModeValueToCheck)
        {
            // Text that the port cannot convert to a raw value is reported out of range, and so is
            // every value when the port is missing.
            var result = false;
            if (OpalPmPort != null)
            {
                editModeValueToCheck = OpalPmPort.TransformDisplayedValueToRealValue(relatedAttribute, editModeValueToCheck);
                if (editModeValueToCheck != null)
                {
                    result = base.IsValueInRangeOfAttribute(relatedAttribute, editModeValueToCheck);
                }
            }
            return result;
        }

        /// <summary>
        /// Write the new Edit Mode Value to the attribute.
        /// </summary>
        /// <param name="sender">the sender which try to write the attribute (would be IApplicativeParameter for the common change or the GUI component for a local change).</param>
        /// <param name="relatedAttribute">The related attribute</param>
        /// <param name="newEditModeValue">The new edit mode value</param>
        protected override bool WriteEditModeValueToAttribute(object sender, IAttribute relatedAttribute, string newEditModeValue)
        {
            var result = false;
            if (OpalPmPort != null)
            {
                // The edit text is converted to raw first. A null conversion result means nothing
                // is written and false is returned.
                newEditModeValue = OpalPmPort.TransformDisplayedValueToRealValue(relatedAttribute, newEditModeValue);
                if (newEditModeValue != null)
                {
                    // Conf0Value is validated against the range of the parent's Value attribute
                    // before writing. After a successful write, its display string, with the unit
                    // where applicable, is stored on the DeviceParameter.
                    if (relatedAttribute.Id == "Conf0Value")
                    {
                        var parameter = relatedAttribute.Parent as ICustomParameter;
                        if (parameter != null)
                        {
                            var attribute = parameter.GetAttribute("Value");
                            // If the parent is not an ICustomParameter, result stays false and
                            // nothing is written.
                            result = base.IsValueInRangeOfAttribute(attribute, newEditModeValue);
                        }
                        if (result)
                        {
                            result = base.WriteEditModeValueToAttribute(sender, relatedAttribute, newEditModeValue);
                            var displayedValue = OpalPmPort.TransformRealValueToDisplayedValue(relatedAttribute, newEditModeValue);
                            // we need to prefix the unit if it confirms to some criterion like data type used by that attribute
                            var applicableForTheValue = CheckIfUnitIsApplicableForTheValue(relatedAttribute);
                            // For enumerated attributes, the stored text is the attribute's own
                            // displayed value, with the unit added only for mixed attributes whose
                            // value parses as a long. For other attributes it is the
                            // port-converted text plus the unit, and the stored text is left
                            // untouched when there is no unit label.
                            var deviceParameter = relatedAttribute.Parent as DeviceParameter;
                            //temporarily storing the string value of enum + mixed param, to be used by specialised gui component.
                            if (relatedAttribute is IEnumerableAttribute && deviceParameter != null)
                            {
                                var strval = relatedAttribute.AsDisplayedValue();
                                if (relatedAttribute is AbstractMixedAttribute)
                                {
                                    if (applicableForTheValue)
                                    {
                                        strval = strval + " " + deviceParameter.UnitLabel;
                                    }
                                }
                                deviceParameter.DisplayedConf0Value = strval;
                            }
                            else if (deviceParameter != null && applicableForTheValue && !string.IsNullOrEmpty(deviceParameter.UnitLabel))
                            {
                                deviceParameter.DisplayedConf0Value = displayedValue + " " + deviceParameter.UnitLabel;
                            }
                        }
                    }
                    else
                    {
                        // Every other attribute is written by the base after the raw conversion,
                        // without the Conf0Value range check above.
                        result = base.WriteEditModeValueToAttribute(sender, relatedAttribute, newEditModeValue);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets an value expressed in displayMode from a value in rawMode.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute linked with the dataType that will be used</param>
        /// <param name="rawValue">The value in rawMode</param>
        /// <returns>The value expressed in the displayMode</returns>
        protected override string GetDisplayModeValueFromRawValue(IAttribute relatedAttribute, string rawValue)
        {
            // For enumerated attributes, the raw value is first mapped through a temporary
            // attribute of the same data type, so the port receives the enumeration's displayed
            // text instead of the number.
            var result = base.GetDisplayModeValueFromRawValue(relatedAttribute, rawValue);
            IAttribute attr = null;
            if (relatedAttribute is IEnumerableAttribute)
            {
                var dataType = relatedAttribute.DataType as DataType;
                if (dataType != null)
                {
                    // The temporary attribute is seeded with the current value and given the
                    // type's range, so loading rawValue into it changes only this temporary
                    // instance.
                    attr = dataType.InstantiateAttribute("temp", false, relatedAttribute.AsString());
                    attr.UpdateRange(dataType.GetRange());
                    double number;
                    // Numeric text is loaded as a value and any other text as a displayed string.
                    // For example, "2" selects the entry whose value is 2, while a label is
                    // matched by its text. The mixed and plain numeric branches call the same
                    // method.
                    var isnum = double.TryParse(rawValue, out number);
                    // Conversion errors are swallowed. The temporary attribute then keeps its
                    // seeded value, so the display text of the current value is used instead of
                    // rawValue.
                    try
                    {
                        //for handling the case of 'Mixed(basic + extended) Enum', since we need to still use series of if loops in this method
                        // to determine the param type.
                        if (isnum && relatedAttribute is AbstractMixedAttribute)
                        {
                            attr.ChangeFrom(this, rawValue, true);
                        }
                        else if (isnum)
                        {
                            attr.ChangeFrom(this, rawValue, true);
                        }
                        else
                        {
                            attr.ChangeFromDisplayedString(this, rawValue, true);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    rawValue = attr.AsDisplayedValue();
                }
            }
            // For non-enumerated attributes attr stays null, which
            // CheckIfUnitIsApplicableForTheValue treats as applicable. The unit is then appended
            // whenever the parent DeviceParameter has a label. Without a port, the base result is
            // returned without any unit.
            if (OpalPmPort != null)
            {
                result = OpalPmPort.TransformRealValueToDisplayedValue(relatedAttribute, rawValue);
                if (CheckIfUnitIsApplicableForTheValue(attr))
                {
                    var deviceParameter = relatedAttribute.Parent as DeviceParameter;
                    if (deviceParameter != null && !string.IsNullOrEmpty(deviceParameter.UnitLabel))
                    {
                        result = result + " " + deviceParameter.UnitLabel;
                    }
                }
            }
            return result;
        }

        /// <summary>
        ///  Gets an value expressed in editMode from a value in rawMode.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute  linked with the dataType that will be used</param>
        /// <param name="rawValue">The value in rawMode</param>
        /// <returns>The value expressed in the editMode</returns>
        protected override string GetEditModeValueFromRawValue(IAttribute relatedAttribute, string rawValue)
        {
            // Whenever a port exists, its conversion replaces the base result entirely. The base
            // value is used only when there is no port.
            var result = base.GetEditModeValueFromRawValue(relatedAttribute, rawValue);
            if (OpalPmPort != null)
            {
                result = OpalPmPort.TransformRealValueToDisplayedValue(relatedAttribute, rawValue);
            }
            return result;
        }

        /// <summary>
        /// Gets an value expressed in rawMode from a value in displayMode.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute  linked with the dataType that will be used</param>
        /// <param name="displayModeValue">The value in displayMode</param>
        /// <returns>The value expressed in the rawMode</returns>
        protected override string GetRawValueFromDisplayModeValue(IAttribute relatedAttribute, string displayModeValue)
        {
            // Returns null when there is no port or when the attribute's parent is neither a
            // DeviceParameter nor an IParameter. result is used only as the input to the
            // conversion and is never returned itself.
            var result = displayModeValue;
            string rawValue = null;
            if (OpalPmPort != null)
            {
                if (relatedAttribute != null && relatedAttribute.Parent is DeviceParameter)
                {
                    var deviceParameter = relatedAttribute.Parent as DeviceParameter;
                    if (deviceParameter != null)
                    {
                        if (!string.IsNullOrEmpty(deviceParameter.UnitLabel))
                        {
                            // The unit label is removed wherever it appears in the text before
                            // conversion, and the text is not trimmed. For example, "50 Hz" with
                            // label "Hz" becomes "50 " and is passed on with its trailing space.
                            result = displayModeValue.Replace(deviceParameter.UnitLabel, string.Empty);
                        }

                        rawValue = OpalPmPort?.TransformDisplayedValueToRealValue(relatedAttribute, result);
                    }
                }
                else if (relatedAttribute?.Parent is IParameter && relatedAttribute.Parent is IParameter)
                {
                    rawValue = OpalPmPort?.TransformDisplayedValueToRealValue(relatedAttribute, result);
                }
            }
            return rawValue;
        }

        /// <summary>
        /// Gets the value expressed in rawMode from a value in displayMode for the device parameter and the attributeId name.
        /// </summary>
        /// <param name="customParameter">The device parameter.</param>
        /// <param name="attributeId">The attribute identifier name</param>
        /// <param name="displayModeValue">The value in displayMode</param>
        /// <returns>The value expressed in rawMode</returns>
        protected override string GetRawValueFromDisplayModeValue(ICustomParameter customParameter, string attributeId, string displayModeValue)
        {
            // Strips the unit like the IAttribute overload but also trims the result, so "50 Hz"
            // with label "Hz" becomes "50". Parameters that are not DeviceParameters yield null.
            string result = null;
            if (OpalPmPort != null && customParameter is DeviceParameter)
            {
                var deviceParameter = customParameter as DeviceParameter;
                if (deviceParameter != null)
                {
                    if (displayModeValue != null && !string.IsNullOrEmpty(deviceParameter.UnitLabel))
                    {
                        displayModeValue = displayModeValue.Replace(deviceParameter.UnitLabel, string.Empty);
                    }
                    displayModeValue = displayModeValue?.Trim();
                    if (OpalPmPort != null)
                    {
                        result = OpalPmPort.TransformDisplayedValueToRealValue(deviceParameter, attributeId, displayModeValue);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the value expressed in rawMode from a value in displayMode for the device parameter and the attributeId name.
        /// </summary>
        /// <param name="deviceParameter">The device Parameter</param>
        /// <param name="attributeId">The attribute identifier name</param>
        /// <param name="editModeValue">The value in editMode</param>
        /// <returns>The value expressed in rawMode</returns>
        protected override string GetRawValueFromEditModeValue(ICustomParameter deviceParameter, string attributeId, string editModeValue)
        {
            // Edit-mode text is passed to the port as it is, with no unit stripping. Without a
            // port the result is null.
            string result = null;
            if (OpalPmPort != null)
            {
                result = OpalPmPort.TransformDisplayedValueToRealValue(deviceParameter, attributeId, editModeValue);
            }
            return result;
        }

        /// <summary>
        /// Gets an value expressed in rawMode from a value in displayMode.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute  linked with the dataType that will be used</param>
        /// <param name="editModeValue">The value in editMode</param>
        /// <returns>The value expressed in the rawMode</returns>
        protected override string GetRawValueFromEditModeValue(IAttribute relatedAttribute, string editModeValue)
        {
            // As in the edit-from-raw conversion, the port result replaces the base result
            // whenever a port exists.
            var result = base.GetRawValueFromEditModeValue(relatedAttribute, editModeValue);
            if (OpalPmPort != null)
            {
                result = OpalPmPort.TransformDisplayedValueToRealValue(relatedAttribute, editModeValue);
            }
            return result;
        }

        /// <summary>
        /// Gets the percentage value of an attribute.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute</param>
        /// <returns>The percentage value string</returns>
        protected override string GetPercentageModeValueOfAttribute(IAttribute relatedAttribute)
        {
            // Resolves the attribute's parent and id and uses the port's parameter-based overload.
            // A parent that is not an ICustomParameter is passed on as null; a null attribute or a
            // missing port gives null.
            string result = null;
            if (relatedAttribute != null)
            {
                result = OpalPmPort?.GetPercentageModeValueOfAttribute(relatedAttribute.Parent as ICustomParameter, relatedAttribute.Id);
            }
            return result;
        }

        /// <summary>
        /// Gets the percentage mode value of an attribute.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="attributeId">The attribute id.</param>
        /// <returns></returns>
        protected override string GetPercentageModeValueOfAttribute(ICustomParameter parameter, string attributeId)
        {
            string result = null;
            if (OpalPmPort != null)
            {
                result = OpalPmPort.GetPercentageModeValueOfAttribute(parameter, attributeId);
            }
            return result;
        }

        /// <summary>
        /// Called when [before apply action request].
        /// </summary>
        /// <returns></returns>
        protected override bool OnBeforeApplyActionRequest()
        {
            // Per-apply state is reset here, so flags from an earlier apply do not reach
            // OnAfterApplyActionRequest or GetTypeOfDatasetChange.
            processParametersHaveChanged = false;
            motorParametersHaveChanged = false;
            dtmSyncStateBeforeExecute = false;
            // The snapshot is kept in a field because OnApplyActionRequest later compares it with
            // the list left after the base apply, in order to reset ModifiedCV.
            listofModifiedAttributesBeforeAction = GetListOfModifiedParameters();
            foreach (var item in listofModifiedAttributesBeforeAction)
            {
                if (item.Parent != null && item.Parent.Id != null)
                {
                    var idTemp = item.Parent.Id;
                    // A process parameter is one whose id matches the pattern from
                    // GetRegularExpression, one of the fixed I/O scanning ids, or one whose
                    // grandparent is an I/O scanning configuration. When the flag attribute
                    // exists, the first match raises the flag and ends the loop, so parameters
                    // listed after it are not checked for the motor list.
                    if (GetRegularExpression().IsMatch(idTemp) || idTemp.Equals("IOSA") || idTemp.Equals("CIO2") || idTemp.Equals("IoScanParameter")
                        || item.Parent.Parent.Id.Equals("IOScanningConfiguration") || item.Parent.Parent.Id.Equals("IOScanningConfigurationOption"))
                {
                    if(processParameterModAttr == null)
                        processParameterModAttr = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(ProcessParameterModifiedAttributePath);
                    if (processParameterModAttr != null)
                    {
                            processParameterModAttr.ChangeFrom(this, "true", true);
                        processParametersHaveChanged = true;
                        break;
                    }
                }
                    // The sync state is read each time a motor parameter is found, before any
                    // change is sent, so it reflects the state before the apply.
                    if (motorParameterList.Contains(idTemp))
                    {
                        motorParametersHaveChanged = true;
                        dtmSyncStateBeforeExecute = IsDtmInSync();
                    }
                }
            }
            // When no process parameter was modified, the flag is written false, which clears a
            // true value left by an earlier apply or by a value change.
            if (!processParametersHaveChanged)
            {
                if (processParameterModAttr == null)
                    processParameterModAttr = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(ProcessParameterModifiedAttributePath);
                if (processParameterModAttr != null)
                {
                    processParameterModAttr.ChangeFrom(this, "false", true);
                }
            }
            bool result;
            // With nothing modified, the base pre-apply step is skipped and the apply is allowed
            // to proceed.
            if (listofModifiedAttributesBeforeAction.Count > 0)
            {
                result = base.OnBeforeApplyActionRequest();
            }
            else
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Restricts applies only while the drive is running. Then a modified parameter in the
        /// Ethernet basic or advanced lists, or one the port reports as mutable, blocks the whole
        /// apply and shows a localized information box. When no function manager is available, no
        /// box is shown and the apply stays allowed.
        /// </summary>
        private bool IsApplyActionAllowed()
        {
            var applyActionAllowed = true;
            
                if (IsDriveInRunMode())
                {
                    var isApplyActionRestricted = false;
                    foreach (var parameter in GetListOfModifiedParameters())
                    {
                        if (OpalPmPort.GetEthernetBasicList != null && OpalPmPort.GetEthernetBasicList.Contains(parameter.Parent.Id))
                        {
                            isApplyActionRestricted = true;
                            break;
                        }

                        if (OpalPmPort.GetEthernetAdvanceList != null && OpalPmPort.GetEthernetAdvanceList.Contains(parameter.Parent.Id))
                        {
                        isApplyActionRestricted = true;
                        break;
                        }
                        else if (OpalPmPort.IsMutableParameter(parameter))
                        {
                            isApplyActionRestricted = true;
                            break;
                        }

                    }

                    if (systemDeviceBrick != null && systemDeviceBrick.FunctionManager != null && isApplyActionRestricted)
                    {
                        var applicationLanguage = kernel.ServicesManager.GetUICulture();
                        if (applicationLanguage != null)
                        {
                            // Resources switch to the UI culture before the message is built, so
                            // the title and text come out in that language.
                            Resources.Culture = applicationLanguage;
                        }

                        var dmlSettings = new MsgConf(MsgIco.Information, MsgStyle.OK, MsgBt.Btn_OK, Resources.Message_Title_Apply_Action);
                        var messageLists = new List<string> { Resources.Message_ModificationNotAllowed };
                        systemDeviceBrick.FunctionManager.DisplayMessageDialogBox(dmlSettings, messageLists);
                        applyActionAllowed = false;
                    }
                }     

            return applyActionAllowed;
        }
        /// <summary>
        /// Called when [apply action request].
        /// </summary>
        /// <returns></returns>
        protected override bool OnApplyActionRequest()
        {
            var result = false;
            // Read before the loop below, where its string is compared with "Embeded" for every
            // modified attribute.
            ethernetTypeAtt = systemDeviceBrick?.ExtraDataParametersManager?.GetAttribute(ETHERNET_TYPE);
            // When the apply is refused, nothing below runs and false is returned.
            if (IsApplyActionAllowed())
            {
                // Custom parameters are captured before the base apply, because
                // ManageSecurityParameterUpdate works on the ones that were pending.
                var customParameters = GetListOfModifiedCustomParameters();
                var ethernetAdvCustomParamenter = false;
                var ethernetOption = false;
                var listOfModifiedAttributesBeforeApply = GetListOfModifiedParameters();
                // The signature value is updated at most once per apply, however many signature
                // parameters changed, and only when online.
                foreach (var item in listOfModifiedAttributesBeforeApply)
                {
                    if (DriveSignatureParam.Contains(item.Parent?.Id) && IsOnline())
                    {
                        OpalPmPort.UpdateSignValue();
                        break;
                    }
                }

                var modPropNameUpdated = false;
                // Second pass over the same snapshot. It classifies option and embedded Ethernet
                // changes, updates device names, and applies Ethernet and fieldbus attributes
                // individually before the base apply runs.
                foreach (var item in listOfModifiedAttributesBeforeApply)
                {

                    #region Process related Ethernet IP options auto status change

                    if (IsDpacAndServiceExists())
                    {
                        // The Ethernet flags are set in the same iteration, before the apply
                        // blocks further down, so every matching attribute is itself applied in
                        // that iteration.
                        if (OpalParametersManagerPort.GetOptionEthernetParametersList.Contains(item.Parent.Id))
                        {
                            ethernetOption = true;
                        }
                    }
                    if (ethernetTypeAtt.AsString().Equals("Embeded") && OpalPmPort.GetEthernetAdvanceList.Contains(item.Parent.Id))
                    {
                        ethernetAdvCustomParamenter = true;
                    }

                    #endregion
                    // Update device name in ENV PM.
                    if (!modPropNameUpdated && item.Parent.Id.Contains("PAN"))
                    {
                        // The device name is built from PAN0 to PAN7 together, so one update
                        // covers any number of PAN changes; modPropNameUpdated limits it to a
                        // single call.
                        UpdateDeviceNameToEnvModel();
                        modPropNameUpdated = true;
                    }

                    // A SystemName change sends that attribute's string straight to the
                    // environment model through the action request handler.
                    if (item.Parent.Id.Contains("SystemName"))
                    {
                        ActionRequestHandler.UpdateDeviceNameToEnvModel(item.AsString());
                    }

                    #region Process related Ethernet IP options auto status change

                    // Embedded advanced Ethernet attributes are applied one at a time, and each
                    // one's ModifiedCV property then copies its Modified state.
                    if (ethernetAdvCustomParamenter && OpalPmPort.GetEthernetAdvanceList != null && OpalPmPort.GetEthernetAdvanceList.Contains(item.Parent.Id))
                    {
                        item.ApplyChanges();
                        var extendedAttribute = item as IExtendedAttribute;
                        IAttribute modifiedCv = null;
                        if (extendedAttribute != null)
                        {
                            modifiedCv = extendedAttribute.GetProperty(PropertyModifiedcv);
                            if (modifiedCv != null)
                            {
                                modifiedCv.ChangeFrom(this, item.Modified, true);
                            }
                        }
                    }

                    // Fieldbus list attributes get the same individual apply and ModifiedCV
                    // refresh, whatever the Ethernet type.
                    if (OpalPmPort.GetProfinetParametersList != null && OpalPmPort.GetProfinetParametersList.Contains(item.Parent.Id))
                    {
                        item.ApplyChanges();
                        var extendedAttribute = item as IExtendedAttribute;
                        if (extendedAttribute != null)
                        {
                            var modifiedCv = extendedAttribute.GetProperty(PropertyModifiedcv);
                            if (modifiedCv != null)
                            {
                                modifiedCv.ChangeFrom(this, item.Modified, true);
                            }
                        }
                    }

                    // Basic Ethernet device attributes get the same treatment and also update the
                    // parent's ModifiedPS attribute.
                    if (OpalPmPort.GetEthernetDeviceParametersBasicList != null && OpalPmPort.GetEthernetDeviceParametersBasicList.Contains(item.Parent.Id))
                    {
                        item.ApplyChanges();
                        var extendedAttribute = item as IExtendedAttribute;
                        IAttribute modifiedCv;
                        if (extendedAttribute != null)
                        {
                            modifiedCv = extendedAttribute.GetProperty(PropertyModifiedcv);
                            if (modifiedCv != null)
                            {
                                modifiedCv.ChangeFrom(this, item.Modified, true);
                            }
                        }

                        var parameter = item.Parent as IParameter;
                        if (parameter != null)
                        {
                            var modifiedPs = parameter.GetAttribute("ModifiedPS");
                            if (modifiedPs != null)
                            {
                                // In direct mode, ModifiedPS records whether the new displayed
                                // value differs from FactoryValue. In any other mode it is cleared
                                // to false.
                                if (dtmMode == DIRECT_MODE)
                                {
                                    var factoryValueAttr = parameter.GetAttribute("FactoryValue");
                                    if (factoryValueAttr != null)
                                    {
                                        // Example: factory "0" and new "5" give true; factory "5"
                                        // and new "5" give false; an empty new value always gives
                                        // false.
                                        var isChanged = IsDifferentFromFactoryValue(factoryValueAttr, item.AsDisplayedValue());
                                        modifiedPs.ChangeFrom(this, isChanged, true);
                                    }
                                }
                                else
                                {
                                    modifiedPs.ChangeFrom(this, false, true);
                                }
                            }
                        }
                    }

                    #endregion

                    if (IsDpacAndServiceExists())
                    {
                        if (ethernetOption && OpalParametersManagerPort != null && OpalParametersManagerPort.GetOptionEthernetParametersList != null && OpalParametersManagerPort.GetOptionEthernetParametersList.Contains(item.Parent.Id))
                        {
                            item.ApplyChanges();
                            var extendedAttribute = item as IExtendedAttribute;
                            if (extendedAttribute != null)
                            {
                                var modifiedCv = extendedAttribute.GetProperty(PropertyModifiedcv);
                                if (modifiedCv != null)
                                {
                                    modifiedCv.ChangeFrom(this, item.Modified, true);
                                }
                            }
                        }
                    }
                }


                // The base apply runs after the individual applies above. Security parameters are
                // then pushed, and those whose service call failed are cancelled.
                result = base.OnApplyActionRequest();
                ManageSecurityParameterUpdate(customParameters);

                if (kernel != null)
                {
                    // ethernetType is refreshed here because DownloadEthernetFile uses it to
                    // choose which signature to update.
                    var extradataPm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATA_PARAMETERMODEL_PATH);
                    var ethernetTypeAttr = extradataPm.parameterManagerPort;
                    if (ethernetTypeAttr != null)
                    {
                        ethernetType = ethernetTypeAttr.GetAttribute(ETHERNET_TYPE);
                    }
                }

                // Files are downloaded only when online and the EtherNet model exists. The file
                // name and target path come from parameters of that model.
                var etherNetModel = DeviceParameterModel.GetConfiguration(EthernetModelName);
                if (etherNetModel != null && IsOnline())
                {

                    #region To Download Files only on Apply Operation

                    var fileName = etherNetModel.GetParameter(ExternalEthernetConfiguration);
                    var filePath = etherNetModel.GetParameter("Ethernet_Embedded_File_Path");
                    if (ethernetAdvCustomParamenter) //device ethernet module related
                    {
                        string embFilePath = null;
                        string embEncModelName = null;
                        if (fileName != null)
                        {
                            embEncModelName = fileName.GetAttribute("Value").AsString();
                        }
                        if (filePath != null)
                        {
                            embFilePath = filePath.GetAttribute("Value").AsString();
                        }
                        //downloading the emdedded file
                        var embeddedFileBuffer = DeviceParameterModel.GetFileContent(embEncModelName, "V1", "");
                        // The target path is prefixed with "Proc:/Mod", and no download is tried
                        // when the path parameter is missing.
                        if (embFilePath != null) DownloadEthernetFile(embeddedFileBuffer, "Proc:/Mod" + embFilePath);
                    }

                    if (ethernetOption)// device option module related
                    {
                        string optionsFilePath = null;
                        string optionsEncModelName = null;
                        // The option module uses its own name and path parameters, separate from
                        // the embedded ones.
                        fileName = etherNetModel.GetParameter(OptionEthernetConfiguration);
                        filePath = etherNetModel.GetParameter("Ethernet_Option_File_Path");
                        if (fileName != null)
                        {
                            optionsEncModelName = fileName.GetAttribute("Value").AsString();
                        }
                        if (filePath != null)
                        {
                            optionsFilePath = filePath.GetAttribute("Value").AsString();
                        }
                        //downloading the option file
                        var optionalFileBuffer = deviceParameterModel.GetFileContent(optionsEncModelName, "V1", "");
                        if (optionsFilePath != null) DownloadEthernetFile(optionalFileBuffer, "Proc:/Mod" + optionsFilePath);
                    }

                    #endregion
                }
                // Offline, any Ethernet change resets the configuration counters instead of
                // downloading, under the conditions checked in ResetDeviceConfigurationCounter.
                if (!IsOnline() && (ethernetAdvCustomParamenter || ethernetOption))
                {
                    //Reset Counter Configuration to default value
                    ResetDeviceConfigurationCounter();
                }
                #region Process related Ethernet IP options auto status change

                var listofParametersAfterAction = GetListOfModifiedParameters();
                // Outside direct mode, if the apply emptied the modified list, ModifiedCV and
                // ModifiedEx are recalculated for the attributes that were modified before the
                // action.
                if (dtmMode != DIRECT_MODE)
                {
                    UpdateModifiedCvPropertyOfAttribute(listofParametersAfterAction, listofModifiedAttributesBeforeAction);
                }

                #endregion
            }

            return result;
        }

        /// <summary>
        /// Handles only parameters that are in the port's security list and are
        /// CALSecurityPolicyParameters. Online, each one is sent to the secure connection service;
        /// its attributes are applied on success, and its whole modification is cancelled on
        /// failure. Offline, changes are applied locally without any service call.
        /// </summary>
        private void ManageSecurityParameterUpdate(List<ICustomParameter> customParameters)
        {
            var successCustomParams = new List<ICustomParameter>();
            var errorCustomParams = new List<ICustomParameter>();
            foreach (var cParameter in customParameters)
            {
                if (OpalPmPort?.GetSecurityParams != null && OpalPmPort.GetSecurityParams.Contains(cParameter.Id))
                {

                    var calParameter = cParameter as CALSecurityPolicyParameters;

                    if (calParameter != null)
                    {
                        // SecurityPolicyPrm maps to the CAL parameter channel, and the option and
                        // Dpac variants map to the option module channel. Any other id stays None
                        // and, when online, is neither applied nor cancelled.
                        var slotId = SlotId.None;
                        if (calParameter.Id == "SecurityPolicyPrm")
                        {
                            slotId = SlotId.CalPrmChannel;
                        }
                        else if (calParameter.Id == "SecurityPolicyPrmOption" || calParameter.Id == "SecurityPolicyPrmDpac")
                        {
                            slotId = SlotId.OptionModulePrmChannel;
                        }

                        // Offline there is no device to update, so the attribute changes are
                        // applied directly and counted as successful.
                        if (IsOnline())
                        {
                            if (slotId != SlotId.None)
                            {
                                var returnValue = SetChannelAndUserPolicy(slotId, calParameter);
                                if (returnValue)
                                {
                                    calParameter.ApplyAttributeChanges();
                                    successCustomParams.Add(cParameter);
                                }
                                else
                                {
                                    errorCustomParams.Add(cParameter);
                                }
                            }
                        }
                        else
                        {
                            calParameter.ApplyAttributeChanges();
                            successCustomParams.Add(cParameter);
                        }
                    }
                }
            }
            //if SC PM call fails skip removing from modified params list
            if (successCustomParams.Count > 0)
                RemoveAppliedParametersFromModifiedList(successCustomParams);
            // Failed parameters have their pending modifications cancelled, after the successful
            // ones have been removed from the modified list.
            if (errorCustomParams.Count > 0)
                CancelCustomParametersModification(errorCustomParams);
        }

        /// <summary>
        /// Two-step call to SecureConnectManagerService: first the channel policy, then the user
        /// policy. Returns false when the service is not registered, calParameter is null, or a
        /// step fails.
        /// </summary>
        private bool SetChannelAndUserPolicy(SlotId slotId, CALSecurityPolicyParameters calParameter)
        {
            var returnValue = false;

            if (calParameter != null && kernel.ServicesManager.SynchronousServiceRegistered("SecureConnectManagerService"))
            {
                //Set Channel Policy
                var cyberSecurityEnabled = calParameter.SecurityEnabled;
                var channelPolicyResponse = kernel.ServicesManager.ExecuteInternalService("SecureConnectManagerService", new object[] { "SetSecureChannelPolicy", cyberSecurityEnabled, slotId });
                // The channel step succeeds only when the first response element is a bool true. A
                // null, empty or non-bool response ends the call with false.
                if (channelPolicyResponse != null && channelPolicyResponse.Length > 0 && channelPolicyResponse[0] is bool && (bool)channelPolicyResponse[0])
                {
                    //Set CAL User Profile Policy
                    var credentialRule = new CredentialRules()
                    {
                        MinimumLength = calParameter.MinimumLength,
                        PasswordHistory = calParameter.PasswordHistory,
                        SpecialCharacter = calParameter.SpecialCharacter,
                        NumericCharacters = calParameter.NumericCharacters,
                        AlphaCharacters = calParameter.AlphaCharacters,
                        PolicyMode = calParameter.PolicyMode
                    };
                    // The password rules are sent only when security is enabled and the policy
                    // changed. That response then decides the result by the same bool-true rule.
                    if (cyberSecurityEnabled && calParameter.HasPolicyModified())
                    {
                        var policyResponse = kernel.ServicesManager.ExecuteInternalService("SecureConnectManagerService", new object[] { "SetSecureUserPolicy", credentialRule, slotId });
                        returnValue = policyResponse != null && policyResponse.Length > 0 && policyResponse[0] is bool && (bool)policyResponse[0];
                    }
                    else
                    {
                        // Otherwise the six policy attributes are reverted and the call counts as
                        // successful, so only the channel setting takes effect.
                        calParameter.CancelAttributeChanges("PolicyMode");
                        calParameter.CancelAttributeChanges("PasswordHistory");
                        calParameter.CancelAttributeChanges("SpecialCharacter");
                        calParameter.CancelAttributeChanges("NumericCharacters");
                        calParameter.CancelAttributeChanges("AlphaCharacters");
                        calParameter.CancelAttributeChanges("MinimumLength");
                        returnValue = true;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Resets the counters only when there is no active protocol and the port reports that the
        /// project has not been saved.
        /// </summary>
        private void ResetDeviceConfigurationCounter()
        {
            if (OpalPmPort != null && systemDeviceBrick != null && systemDeviceBrick.ProtocolsManager != null && systemDeviceBrick.ProtocolsManager.GetActiveProtocol() == null && !OpalPmPort.IsSavedProject())
            {
                // The counter parameter is looked up lazily and cached in configStateParameter,
                // which DownloadEthernetFile shares.
                if (configStateParameter == null && DeviceParameterModel != null)
                {
                    string deviceConfigStateManagement = "DeviceConfigStateManagement";
                    configStateParameter = DeviceParameterModel.GetConfiguration(deviceConfigStateManagement).GetParameter("DeviceConfigStatePrm") as DeviceConfigStateParameters;
                }

                if (configStateParameter != null)
                {
                    configStateParameter.ResetToDefaultValue();
                }
            }
        }

        /// <summary>
        /// Dwnload Ethernet file to device
        /// </summary>
        /// <param name="bufferToDownload">The file buffer</param>
        /// <param name="filePath">Ethernet file path</param>
        private void DownloadEthernetFile(byte[] bufferToDownload, string filePath)
        {
            // Sends the buffer to the device with the DownloadFile communication service, in write
            // mode. The result is expected as {status, reason}; a result with fewer than two
            // elements leaves the status false, and the interruption dialog is shown.
            var transferStatus = false;
            string failureReason = null;
            // The O1CT value in the RAM configuration decides below whether the option-module
            // signature is also updated. "ADV" is compared case-insensitively.
            var aliasName = deviceParameterModel?.GetConfiguration("RAM")?.GetParameter("O1CT")?.GetAttribute("Value");
            var fileTransferArgs = new FileTransferArgs
            {
                FileOpenMode = "w",
                FilePath = filePath,
                OperationAborted = false,
                DataToTransfer = bufferToDownload
            };
            if (systemDeviceBrick != null && systemDeviceBrick.ProtocolsManager != null)
            {
                var result = systemDeviceBrick.ProtocolsManager.ExecuteCommunicationService("DownloadFile", new object[] { fileTransferArgs });
                if (result != null && result.Length > 1)
                {
                    // The status is parsed from the first element's text, so a bool true and the
                    // string "True" both count as success.
                    bool.TryParse(result[0].ToString(), out transferStatus);
                    if (!transferStatus)
                    {
                        failureReason = result[1] as string;
                    }
                }
                if (transferStatus)
                {
                    if (configStateParameter == null && DeviceParameterModel != null)
                    {
                        string deviceConfigStateManagement = "DeviceConfigStateManagement";
                        configStateParameter = DeviceParameterModel.GetConfiguration(deviceConfigStateManagement).GetParameter("DeviceConfigStatePrm") as DeviceConfigStateParameters;
                    }
                    // On success, the dynamic signature flag is raised before any counters are
                    // touched.
                    UpdateDynamicSignFlag(true);
                    if (configStateParameter != null)
                    {
                        // The signature is the MD5 hash of the downloaded buffer, written as
                        // hyphen-separated hex pairs. For example, bytes 0x0A and 0xFF give
                        // "0A-FF".
                        var currentEncSignature = BitConverter.ToString(MD5.Create().ComputeHash(bufferToDownload));
                        // The embedded and option signature checks are independent, so one
                        // download can update both.
                        if (ethernetType != null && ethernetType.AsString().Equals("Embeded"))
                            DeviceConfigStateCounterUtility.UpdateEthernetSignature(configStateParameter, currentEncSignature, DeviceConfigStateCounterUtility.StateOperation.LoadFromDevice);

                        if (aliasName != null && string.Equals(aliasName.AsString(), "ADV", StringComparison.OrdinalIgnoreCase))
                            DeviceConfigStateCounterUtility.UpdateOptionEthernetSignature(configStateParameter, currentEncSignature, DeviceConfigStateCounterUtility.StateOperation.LoadFromDevice);

                        // Device configuration counters are then updated on the brick at
                        // OpalDeviceBrickPath, if that brick exists.
                        var driveBrick = kernel.ElementsProvider.GetElement<DeviceBrick>(OpalDeviceBrickPath);
                        if (driveBrick != null)
                            DeviceConfigStateCounterUtility.UpdateDeviceConfigCounters(driveBrick, DeviceConfigStateCounterUtility.StateOperation.LoadFromDevice);
                    }
                }
                else
                {
                    // On failure, the transfer-interruption dialog is shown without a border, and
                    // the reason is traced when one was returned.
                    DisplayModalDialogBox("TransferInterruptionDangerScreen", false, null);
                    if (!string.IsNullOrEmpty(failureReason))
                        Trace.WriteLine("FMP: DownloadEthernetFile status : " + failureReason);
                }

            }
        }

        /// <summary>
        /// To check the attribute value is diffrent from factory value
        /// </summary>
        /// <param name="attribute">The attribute</param>
        /// <param name="value">Checking attribute value</param>
        /// <returns></returns>
        private bool IsDifferentFromFactoryValue(IAttribute attribute, string value)
        {
            // Compares display strings exactly, so "5" and "5.0" count as different. A null
            // attribute or an empty value gives false.
            var isDifferentFromFactory = false;
            if (attribute != null && !string.IsNullOrEmpty(value))
            {
                isDifferentFromFactory = attribute.AsDisplayedValue() != value;
            }
            return isDifferentFromFactory;
        }

        /// <summary>
        /// Online means the synchronization mode attribute reads exactly "YES". A missing attribute
        /// means offline.
        /// </summary>
        private bool IsOnline()
        {
            var result = false;
            if (synchroModeAttr != null && synchroModeAttr.AsString() == "YES")
                result = true;
            return result;
        }

        /// <summary>
        /// The drive is running when any of the three state flags is true. If any of the three
        /// attributes is missing, it is considered not running, and applies are then not
        /// restricted.
        /// </summary>
        private bool IsDriveInRunMode()
        {
            bool isDriveInRun = false;
            var environmentBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATA_PARAMETERMODEL_PATH);
            var environmentParameter = environmentBrick.parameterManagerPort;
            if (environmentParameter != null)
            {
                motorRunning = environmentParameter.GetAttribute(MOTOR_RUNNING);
                dcInjection = environmentParameter.GetAttribute(DCINJECTION_RUNNING);
                autotuneRunning = environmentParameter.GetAttribute(AUTOTUNE_RUNNING);
                if (motorRunning != null && dcInjection != null && autotuneRunning != null)
                {
                    isDriveInRun = motorRunning.AsBoolean() || dcInjection.AsBoolean() || autotuneRunning.AsBoolean();
                }
            }
            return isDriveInRun;
        }
        /// <summary>
        /// Uses the first function manager brick found. Returns 0 when there is none; otherwise it
        /// returns the first element of the dialog result, cast to int.
        /// </summary>
        private int DisplayModalDialogBox(string panelId, bool showBorder, params object[] userData)
        {
            var userAction = 0;
            var functionManagerBricks = kernel.ElementsProvider.GetElements<DD.FM.Architecture.FunctionsManagerBrick>();
            if (functionManagerBricks.Count > 0)
            {
                var functionManagerBrick = functionManagerBricks[0];
                userAction = (int)(showBorder ? functionManagerBrick.DisplayComplexDialogBox(panelId, userData) : functionManagerBrick.DisplayComplexDialogBoxNoBorder(panelId, userData))[0];
            }
            return userAction;
        }

        /// <summary>
        /// An attribute is persistable only in a persistent configuration. When that configuration
        /// lists persistent attribute names, the attribute id must be among them; when the list is
        /// null, every attribute qualifies. A null configuration gives false.
        /// </summary>
        private bool IsPersistable(IAttribute relatedAttribute, IConfiguration configuration)
        {
            var isPersistable = false;
            if (configuration != null && configuration.IsPersistent)
            {
                if (configuration.PersistentParameterAttributes != null)
                {
                    //Means that persistent attributes list is provided so the attribute must be in this list to be persistable
                    foreach (var persistentAttributeName in configuration.PersistentParameterAttributes)
                        if (persistentAttributeName.Equals(relatedAttribute.Id))
                        {
                            isPersistable = true;
                            break;
                        }
                }
                else
                {
                    //No Persistent attributes list is provided so all attributes are considered as persistent
                    isPersistable = true;
                }
            }
            return isPersistable;
        }


        /// <summary>
        /// For security policy parameters, a change to a persistable attribute can mark a delayed
        /// notification and refreshes blocked mode. The base handler then runs, and linked
        /// parameters are updated for every parameter.
        /// </summary>
        protected override void OnAttributeValueChanged(ICustomParameter customParameter, string attributeId)
        {
            if (OpalPmPort != null && OpalPmPort.GetSecurityParams != null && customParameter != null && OpalPmPort.GetSecurityParams.Contains(customParameter.Id))
            {
                var calParameter = customParameter as CALSecurityPolicyParameters;
                if (calParameter != null)
                {
                    // Read before blocked mode is refreshed, because the delayed-notification flag
                    // depends on this attribute alone, while blocked mode depends on whether any
                    // attribute is still modified.
                    var modifiedChanged = calParameter.IsAttributeModified(attributeId);
                    if (IsPersistable(customParameter.GetAttribute(attributeId), customParameter.Parent as IConfiguration))
                    {
                        if (!modifiedChanged)
                        {
                            //Notification was delayed and valueChangedWhenNotificationDelayed must be set to true to send again a notification at the end of delaying if value is back to ungenerated and thus unsaved
                            if (DelayNotificationsToContainer)
                            {
                                valueChangedWhenNotificationDelayed = true;
                            }
                        }
                        // Manage BlockedMode
                        ManageBlockedMode(customParameter, attributeId, calParameter.HasModifiedAttributes());
                    }
                }
            }
            // Runs for every parameter, whether or not it is a security parameter.
            base.OnAttributeValueChanged(customParameter, attributeId);
            UpdateLinkedParameters(customParameter, attributeId);
        }

        protected override void OnAttributeValueChanged(object sender, IAttribute relatedAttribute, bool persistedValueChanged)
        {
            // In direct mode, attributes of Ethernet, pump, option Ethernet, fieldbus, S3AD or
            // basic Ethernet device parameters are handled in the block below. All other
            // attributes, and every attribute outside direct mode, go through the
            // process-parameter check.
            var isDirectModeParameter = false;
            if(dtmMode == DIRECT_MODE)
            {
                if (OpalPmPort != null && ( OpalPmPort.GetEthernetAdvanceList != null && OpalPmPort.GetEthernetAdvanceList.Contains(relatedAttribute.Parent.Id)
                    || (OpalPmPort.GetEthernetBasicList != null && OpalPmPort.GetEthernetBasicList.Contains(relatedAttribute.Parent.Id))
                    || (OpalPmPort.GetPumpProtectionList != null && OpalPmPort.GetPumpProtectionList.Contains(relatedAttribute.Parent.Id))
                    || (OpalPmPort.GetPumpFunctionsList != null && OpalPmPort.GetPumpFunctionsList.Contains(relatedAttribute.Parent.Id))
                    || (OpalParametersManagerPort?.GetOptionEthernetParametersList != null && OpalParametersManagerPort.GetOptionEthernetParametersList.Contains(relatedAttribute.Parent.Id))
                    || (OpalPmPort.GetProfinetParametersList != null && OpalPmPort.GetProfinetParametersList.Contains(relatedAttribute.Parent.Id))
                    || (relatedAttribute.Parent.Id.Equals("S3AD"))
                    || (OpalPmPort.GetEthernetDeviceParametersBasicList != null && OpalPmPort.GetEthernetDeviceParametersBasicList.Contains(relatedAttribute.Parent.Id))))
                {
                    isDirectModeParameter = true;
                    var parameter = relatedAttribute.Parent as IParameter;
                    IConfiguration configuration;
                    // A persisted parameter's configuration is its own parent. Otherwise the
                    // attribute's parent is tried as the configuration, which gives null, and so
                    // no persistence, unless it is one.
                    if (parameter != null && parameter.Persisted)
                    {
                        configuration = parameter.Parent as IConfiguration;
                    }
                    else
                    {
                        configuration = relatedAttribute.Parent as IConfiguration;
                    }
                    if (IsPersistable(relatedAttribute, configuration))
                    {
                        // A change to the persisted value while notifications are delayed is
                        // recorded, so a notification is sent once delaying ends. A change that is
                        // not persisted refreshes blocked mode instead.
                        if (persistedValueChanged)
                        {
                            if (DelayNotificationsToContainer)
                            {
                                valueChangedWhenNotificationDelayed = true;
                            }
                        }
                        if (!persistedValueChanged)
                        {
                            ManageBlockedMode(relatedAttribute);
                        }
                    }
                }
            }
            if (!isDirectModeParameter)
            {
                var customPara = relatedAttribute.Parent.Id;
                // Outside the direct-mode set, a change to the Value attribute of a parameter
                // matching the process pattern raises the process-modified flag at once, before
                // any apply.
                if (GetRegularExpression().IsMatch(customPara))
                {
                    if (processParameterModAttr == null)
                        processParameterModAttr = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(ProcessParameterModifiedAttributePath);
                    if (processParameterModAttr != null)
                    {
                        if (relatedAttribute.Id == "Value")
                        processParameterModAttr.ChangeFrom(this, "true", true);
                    }
                }
            }
            base.OnAttributeValueChanged(sender, relatedAttribute, persistedValueChanged);
        }

        protected override TypeOfDatasetChange GetTypeOfDatasetChange()
        {
            // When the pending apply touched process parameters, Numeric and
            // FlyingObjectDictionary are added to the base change type with bitwise OR.
            var typeOfDatasetChange = base.GetTypeOfDatasetChange();
            if (processParametersHaveChanged)
            {
                typeOfDatasetChange |= TypeOfDatasetChange.Numeric;
                typeOfDatasetChange |= TypeOfDatasetChange.FlyingObjectDictionary;
            }
            return typeOfDatasetChange;
        }

        protected override bool OnAfterApplyActionRequest()
        {
            // The process-modified flag is written true both before and after the base post-apply
            // step, and the OnParameterChanged event is sent only after that step.
            if (processParametersHaveChanged)
            {
                processParameterModAttr.ChangeFrom(this, "true", true);
            }
            var returnValue = base.OnAfterApplyActionRequest();
            if (processParametersHaveChanged)
            {
                processParameterModAttr.ChangeFrom(this, "true", true);
                NotifyToFDTOnParameterChanged();
            }

            // The warning appears only when a motor parameter was applied, the configuration was
            // in sync before the apply, and it is no longer in sync now.
            if (motorParametersHaveChanged && dtmSyncStateBeforeExecute && !IsDtmInSync())
            {
                MsgConf dmlSettings = new MsgConf(MsgIco.Information, MsgStyle.OK,
                                                                MsgBt.Btn_OK, Resources.Message_Title__Apply_action_status);
                List<string> messageLists = new List<string>();
                messageLists.Add(Resources.MOTOR_PARM_APPLIED);
                messageLists.Add(Resources.DTM_NOT_IN_SYNC);
                messageLists.Add(Resources.REFRESH_CONFIGURATION);
                ShowMessage(dmlSettings, messageLists);
            }

            return returnValue;
        }
        private bool IsDtmInSync()
        {
            // In sync only when the DtmSynchronized value reads exactly "SYNC". A missing port or
            // attribute means not in sync.
            var isInSync = false;
            var extradataPm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATA_PARAMETERMODEL_PATH);
            var environmentParameter = extradataPm.parameterManagerPort;
            if (environmentParameter != null)
            {
                var dtmSyncState = environmentParameter.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DtmSynchronized|ATB#value");
                if (dtmSyncState != null && "SYNC".Equals(dtmSyncState.AsString()))
                {
                    isInSync = true;
                }
            }

            return isInSync;
        }
        /// <summary>
        /// Set the ModifiedCV for when restore configuration call is invoked in On Apply
        /// </summary>
        /// <param name="listofParametersAfterAction"></param>
        /// <param name="listofParametersBeforeAction"></param>
        private void UpdateModifiedCvPropertyOfAttribute(List<IAttribute> listofParametersAfterAction, List<IAttribute> listofParametersBeforeAction)
        {
            // Acts only when the after-list is empty, that is, when the action cleared every
            // modification. Only Value attributes from the before-list are updated.
            if (listofParametersAfterAction != null && listofParametersAfterAction.Count == 0 && listofParametersBeforeAction != null)
            {
                foreach (var parameter in listofParametersBeforeAction)
                {
                    if (parameter != null)
                    {
                        if (parameter.Id.Equals("Value"))
                        {
                            var extendedAttribute = parameter as IExtendedAttribute;
                            if (extendedAttribute != null)
                            {
                                var cvProp = extendedAttribute.GetProperty(PropertyModifiedcv);
                                if (cvProp != null)
                                {
                                    cvProp.ChangeFrom(this, false, true);
                                }

                                if (cvProp != null)
                                {
                                    IAttribute fsProp;
                                    if ((fsProp = extendedAttribute.GetProperty(PropertyModifiedfs)) != null)
                                    {
                                        IAttribute exProp;
                                        if ((exProp = extendedAttribute.GetProperty(PropertyModifiedex)) != null)
                                        {
                                            // ModifiedCV has just been cleared, so ModifiedEx
                                            // becomes ModifiedFS OR false. For example, FS true
                                            // gives Ex true, and FS false gives Ex false.
                                            exProp.ChangeFrom(this, (fsProp.AsBoolean() || cvProp.AsBoolean()), true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override bool OnCancelActionRequest()
        {
            // Returns false without cancelling anything when there is no system device brick.
            var result = false;
            if (systemDeviceBrick != null)
            {

                var isCancelAppliedAttr = systemDeviceBrick.ExtraDataParametersManager?.GetAttribute(IsCancelApplied);
                if (isCancelAppliedAttr != null)
                    isCancelAppliedAttr?.ChangeFrom(this, true, true);

                // Notifications are turned off around the base cancel and its follow-up updates,
                // and are turned back on just before IsCancelApplied is lowered.
                systemDeviceBrick.NotifyFDTEnabled = false;

                // Captured before the base cancel, so ModifiedCV can be reset for the attributes
                // the cancel restored.
                var listofParametersBeforeAction = GetListOfModifiedParameters();
                result = base.OnCancelActionRequest();

                var listofParametersAfterAction = GetListOfModifiedParameters();

                #region Process related Ethernet IP options auto status change

                if (dtmMode != DIRECT_MODE)
                {
                    UpdateModifiedCvPropertyOfAttribute(listofParametersAfterAction, listofParametersBeforeAction);
                }
                #endregion
                //Update device name only on cancel operation
                UpdateDeviceNameToEnvModel();
                systemDeviceBrick.NotifyFDTEnabled = true;

                var isCancelAppliedAttrAfter = systemDeviceBrick.ExtraDataParametersManager?.GetAttribute(IsCancelApplied);
                if (isCancelAppliedAttrAfter != null)
                    isCancelAppliedAttrAfter?.ChangeFrom(this, false, true);
            }
            return result;
        }

        public override object[] GetListOfModifiedParametersInfo()
        {
            // CustomProfile, InputSize and OutputSize attributes are left out of the report.
            var skipAttrs = new List<string> { "CustomProfile", "InputSize", "OutputSize" };
            var modifiedAttrs = GetListOfModifiedParameters();
            var modifiedParamInfo = new List<ModifiedParametersInfo>();
            // The first element tells whether the modified list was available, and the second is
            // the info list. The list can be empty even when the flag is true, for example when
            // there is no port.
            if (modifiedAttrs != null)
            {
                foreach (var attr in modifiedAttrs)
                {
                    if (!skipAttrs.Contains(attr.Id))
                    {
                        // DeviceParameters report their Mnemo as the code and their DisplayedValue
                        // as the current value. Other Parameters report their id and the
                        // attribute's displayed value. Entries are added only when the port
                        // exists, because the persisted value needs its conversion.
                        if (attr.Parent is DeviceParameter)
                        {
                            var deviceParameter = (attr.Parent as DeviceParameter);
                            if (deviceParameter != null)
                            {
                                var modifiedInfo = new ModifiedParametersInfo();

                                var mnemoAttribute = deviceParameter.GetAttribute("Mnemo");
                                var longLabelAtt = deviceParameter.GetAttribute("LongLabel");
                                if (mnemoAttribute != null)
                                {
                                    modifiedInfo.Code = mnemoAttribute.AsString();
                                }

                                if (longLabelAtt != null)
                                {
                                    modifiedInfo.LongLabel = longLabelAtt.AsString();
                                }

                                modifiedInfo.CurrentValue = deviceParameter.DisplayedValue;
                                if (OpalPmPort != null)
                                {
                                    var displayValue = OpalPmPort.TransformRealValueToDisplayedValue(attr, attr.PersistedValueAsDisplayedValue());
                                    // Example: a persisted value converted to "10" with UnitLabel
                                    // "s" gives "10 s". An empty label leaves a trailing space.
                                    modifiedInfo.PersistedValue = displayValue + " " + deviceParameter.UnitLabel;
                                    modifiedParamInfo.Add(modifiedInfo);
                                }
                            }
                        }
                        else
                        {
                            var parameter = (attr.Parent as Parameter);
                            if (parameter != null)
                            {
                                var modifiedInfo = new ModifiedParametersInfo();

                                var longLabelAtt = parameter.GetAttribute("LongLabel");
                                modifiedInfo.Code = parameter.Id;
                                if (longLabelAtt != null)
                                {
                                    modifiedInfo.LongLabel = longLabelAtt.AsString();
                                }

                                modifiedInfo.CurrentValue = attr.AsDisplayedValue();
                                if (OpalPmPort != null)
                                {
                                    var displayValue = OpalPmPort.TransformRealValueToDisplayedValue(attr, attr.PersistedValueAsDisplayedValue());
                                    var unit = string.Empty;
                                    var unitLabelAtt = parameter.GetAttribute("UnitLabel");
                                    if (unitLabelAtt != null)
                                    {
                                        unit = unitLabelAtt.AsString();
                                    }
                                    // Here the unit comes from a UnitLabel attribute instead of a
                                    // property, and an empty string is used when that attribute is
                                    // missing.
                                    modifiedInfo.PersistedValue = displayValue + " " + unit;
                                    modifiedParamInfo.Add(modifiedInfo);
                                }
                            }
                        }
                    }
                }
                return new object[] { true, modifiedParamInfo };
            }
            else
            {
                return new object[] { false, modifiedParamInfo };
            }
        }

        private void UpdateDeviceNameToEnvModel()
        {
            // The name is stored in eight 16-bit attributes, PAN0 to PAN7, with up to two
            // characters each. Attributes that are missing stay 0 and add nothing to the name.
            var nameArr = new ushort[8];
            for (var index = 0; index < 8; index++)
            {
                if (kernel.ElementsProvider.ContainsElement(kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel"))
                {
                    var brick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel");
                    if (brick != null)
                    {
                        if (brick.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#PAN" + index + "|ATB#Value") is IAttribute panAttribute)
                        {
                            // AsObject must return a boxed ushort here, because unboxing with this
                            // cast needs that exact type.
                            nameArr[index] = (ushort)panAttribute.AsObject();
                        }
                    }
                }
            }
            // The decoded name is written to the DeviceName attribute in the project information
            // of the extra-data environment model.
            string deviceName = GetUintToString(nameArr);
            var environmentParameter = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATA_PARAMETERMODEL_PATH).parameterManagerPort;
            if (environmentParameter != null)
            {
                var deviceNameAttr = environmentParameter.GetAttribute("MDL#Environment|CFG#ProjectInformation|ATB#DeviceName");
                if (deviceNameAttr != null)
                {
                    deviceNameAttr.ChangeFrom(this, deviceName);
                }
            }
        }

        /// <summary>
        /// Gets the string value from uint array.
        /// </summary>
        /// <param name="nameArray">The name array.</param>
        /// <returns></returns>
        private string GetUintToString(ushort[] nameArray)
        {
            // Each value is split into its high byte and then its low byte, with zero bytes
            // skipped, and the bytes are read as ASCII. On a little-endian machine, 0x4142 and
            // 0x4300 give "AB" and "C", so the name is "ABC".
            var encodedString = new List<byte>();
            for (var index = 0; index < nameArray.Length; index++)
            {
                var charVal = BitConverter.GetBytes((short)nameArray[index]);
                if (charVal[1] != 0)
                {
                    encodedString.Add(charVal[1]);
                }
                if (charVal[0] != 0)
                {
                    encodedString.Add(charVal[0]);
                }
            }
            return Encoding.ASCII.GetString(encodedString.ToArray());
        }

        /// <summary>
        /// Notifies to FDT on parameter changed.
        /// </summary>
        private void NotifyToFDTOnParameterChanged()
        {
            // Raised through the kernel services manager, with ON_PARAMETER_CHANGED_ROOT as the
            // payload.
            kernel.ServicesManager.NotifyEvent("OnParameterChanged", ON_PARAMETER_CHANGED_ROOT);
        }

        /// <summary>
        /// Shows the error message when parameters writing to the device failed.
        /// </summary>
        /// <param name="failedAttributes">The failed attributes.</param>
        protected override void ShowErrorMessageWhenParametersWritingToTheDeviceFailed(List<IAttribute> failedAttributes)
        {
            // Builds one line per failed attribute whose parent is an IParameter, as "Id :
            // LongLabel" or just the id, and shows them after the generic error text in a single
            // box. An empty list still shows the box, with only the generic text.
            if (failedAttributes != null)
            {
                string failedAttributesString = null;
                foreach (var failedAttribute in failedAttributes)
                {
                    var parameter = failedAttribute.Parent as IParameter;
                    if (parameter != null)
                    {
                        var longLabelAttr = parameter.GetAttribute("LongLabel");
                        string longLabel = null;
                        if (longLabelAttr != null)
                        {
                            longLabel = longLabelAttr.AsString();
                        }
                        if (!string.IsNullOrEmpty(longLabel))
                        {
                            failedAttributesString += parameter.Id + " : " + longLabel + Environment.NewLine;
                        }
                        else
                        {
                            failedAttributesString += parameter.Id + Environment.NewLine;
                        }
                    }
                }

                var messageSettings = new MsgConf(
                    MsgIco.Information,
                    MsgStyle.OK,
                    MsgBt.Btn_OK,
                    Resources.Message_Title__Apply_action_status);
                var messageLists = new List<string>();
                messageLists.Add(
                    Resources.Message_Parameter_Apply_Error + Environment.NewLine + Environment.NewLine +
                    failedAttributesString);
                ShowMessage(messageSettings, messageLists);
            }
        }

        private void ShowMessage(MsgConf msgSettings, List<string> messagesList)
        {
            // Messages are shown only when the system device brick has a function manager. The
            // resource culture is set to the UI culture first.
            var driveBrick = systemDeviceBrick;
            if (driveBrick != null && driveBrick.FunctionManager != null)
            {
                var applicationLanguage = kernel.ServicesManager.GetUICulture();
                if (applicationLanguage != null)
                {
                    Resources.Culture = applicationLanguage;
                }
                driveBrick.FunctionManager.DisplayMessageDialogBox(msgSettings, messagesList);
            }
        }

        private bool IsDpacAndServiceExists()
        {
            // True only when the Drive sub-device offers DpacModuleValidaterService and the option
            // board name attribute starts with a fixed product prefix. This result also chooses
            // the process-parameter pattern in GetRegularExpression.
            bool result = false;
            if (systemDeviceBrick != null && systemDeviceBrick.SubDevices != null)
            {
                var driveKey = "Drive";
                var driveSubDevice = systemDeviceBrick.SubDevices.ContainsKey(driveKey) ? systemDeviceBrick.SubDevices[driveKey] : null;
                if (driveSubDevice != null && driveSubDevice.SynchronousServiceExists("DpacModuleValidaterService"))
                {
                    var productAttr = systemDeviceBrick.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB1_Current|PRM#OB1_Identification|ATB#OB1_Name");
                    if (productAttr != null)
                    {
                        var attributeValue = productAttr.AsString();
                        if (attributeValue != null && attributeValue.StartsWith("ATV dPAC (VW3A3530D)"))
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        private void UpdateLinkedParameters(ICustomParameter customParameter, string attributeId)
        {
            // Linked parameters map a key parameter to attribute-name and parameter pairs. When
            // the changed parameter and attribute match a pair, the attribute value is copied into
            // the key, provided the key is a DeviceParameter.
            var linkedParameters = DeviceParameterModel?.GetLinkedParametersWithCustomAttribute();
            if (linkedParameters != null)
            {
                foreach (KeyValuePair<Parameter, Dictionary<string, Parameter>> kvp in linkedParameters)
                {
                    foreach (KeyValuePair<string, Parameter> innerKVP in kvp.Value)
                    {
                        var attr = innerKVP.Key;
                        var innerParam = innerKVP.Value;
                        if (customParameter.Id.Equals(innerParam.Id) && attributeId.Equals(attr))
                        {
                            var deviceParam = kvp.Key as DeviceParameter;
                            if (deviceParam != null)
                            {
                                deviceParam.SetAttributeValue(attributeId, (customParameter).GetAttributeValue(attributeId));
                            }
                        }
                    }
                }
            }
        }

        private Regex GetRegularExpression()
        {
            // The pattern depends on the option module: P1 followed by two digits when
            // IsDpacAndServiceExists holds, and P0 followed by two digits otherwise. It is not
            // anchored, so "P012" and "XP012Y" both match. A new Regex is built on every call.
            Regex procInput;
            if (IsDpacAndServiceExists())
            {
                procInput = new Regex(@"[P][1][0-9][0-9]");
            }
            else
            {
                procInput = new Regex(@"[P][0][0-9][0-9]");
            }
            return procInput;
        }

        /// <summary>
        /// Gets the opal PM port.
        /// </summary>
        /// <value>The opal PM port.</value>
        private IDtmParametersManagerPort OpalPmPort
        {
            get
            {
                // Resolved when not yet set, or when the cached port reports Released, so a
                // reloaded device model is picked up. It stays null while the device parameter
                // model element is absent.
                if ((_mPs3PmPort == null && kernel != null) || (_mPs3PmPort != null && _mPs3PmPort.Released))
                {
                    if (kernel != null && kernel.ElementsProvider.ContainsElement(kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel"))
                    {
                        _mPs3PmPort = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel").parameterManagerPort as IDtmParametersManagerPort;
                    }
                }
                return _mPs3PmPort;
            }
        }

        private IModel DeviceParameterModel
        {
            get
            {
                // The DeviceParameters model is fetched from the port on first access and cached
                // once found. While it is null, each access tries again.
                if (deviceParameterModel == null && OpalPmPort != null)
                {
                    deviceParameterModel = OpalPmPort.GetModel("DeviceParameters");
                }
                return deviceParameterModel;
            }
        }
    }
}
