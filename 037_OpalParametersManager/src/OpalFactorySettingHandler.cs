/*
 * Restores factory values on the device parameters in three ways: a full reset through the
 * interpreter, an OEM variant, and a targeted copy of factory values for Ethernet parameter
 * groups. The full reset turns consistency off around the interpreter call and keeps the CTVU
 * value across the reset. It then refreshes parameters, visibility, configuration mode and
 * multi-configuration copies on the brick. The Ethernet path picks its groups from the Ethernet
 * type attribute and the option slot 1 identification value. It reads XML control parameters to
 * decide whether network-identity parameters are left alone, then copies FactoryValue and
 * recomputes each parameter's modified flags. Each public operation swallows any exception it
 * raises.
 */
using CommonDtmComponent.DtmOperations;
using CommonDtmInterfaces;
using CommonDtmShared;
using ParametersManager.Architecture;
using ParametersManager.Tools;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace OpalParametersManager
{
    public class OpalFactorySettingHandler:DtmFactorySettingHandler
    {
        #region Const

        /// <summary>
        /// This attribute path is read from the extra-data port, not from the device model, and is
        /// passed to EnableDisableMultiConfigFunctions after a reset.
        /// </summary>
        private const string SynchronizationStatusAttributePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        // Ethernet Parameter Constants
        private const string EthernetTypePath = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";
        /// <summary>
        /// FactoryValue is the source of every Ethernet copy, and Value is the live attribute it
        /// overwrites.
        /// </summary>
        private const string AttributeFactoryValue = "FactoryValue";
        private const string AttributeValue = "Value";
        /// <summary>
        /// These are property names on the Value attribute's extended properties, and
        /// UpdateEthernetModificationFlags recomputes them.
        /// </summary>
        private const string ModifiedFsAttr = "ModifiedFS";
        private const string ModifiedCvAttr = "ModifiedCV";
        private const string ModifiedExAttr = "ModifiedEx";

        #endregion Const

        private int _nameArraySize = 0;
        private IAttribute _ethernetType;
        public OpalParametersManagerBrick _opalPmBrickObject;
        private readonly ParametersManagerBrick _opalPmBrick;
        private IConfiguration _configuration;
        private IAttribute _synchronizationAtt;
        private readonly IModel _deviceModel;
        private readonly IParametersManagerPort _systExtraPmPort;
        private readonly IBaseHandlerManager _baseHandlerManager;

        /// <summary>
        /// These ids are left untouched by the Ethernet factory copy, but only while
        /// _skipEthernetParameterUpdates is true. The lookup is an exact, case-sensitive match on
        /// Parameter.Id.
        /// </summary>
        private readonly string[] _parametersToSkip = { "DeviceName", "IpAddress", "SubnetMask", "Gateway", "IM00", "IM10", "IC01", "IC02", "IC03", "IC04",
                                                    "IM01", "IM02", "IM03", "IM04", "IG01", "IG02", "IG03", "IG04", "PAN0", "PAN1", "PAN2", "PAN3",
                                                    "PAN4", "PAN5", "PAN6", "PAN7" };
        /// <summary>
        /// EvaluateSkipEthernetParameterUpdates sets this flag, and ExecuteAdvancedEthernetFCS sets
        /// it back to false once a pass finishes without an exception.
        /// </summary>
        private bool _skipEthernetParameterUpdates = false;

        /// <summary>
        /// One copier is reused for every copy. Reset must come before each AddAttributeToCopy, or
        /// attribute pairs from the previous copy would be applied again.
        /// </summary>
        private readonly ParametersManagerElementCopier _modelCopier = new ParametersManagerElementCopier();

        /// <summary>
        /// Every dependency is read once here and used for the life of the handler. A configuration
        /// or attribute that the manager swaps in later is not seen.
        /// </summary>
        public OpalFactorySettingHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        
        {
            _baseHandlerManager = baseHandlerManager;
            _opalPmBrick = _baseHandlerManager.GetParametersManagerBrick();
            _deviceModel = _opalPmBrick.GetModel("DeviceParameters");
            _systExtraPmPort = _baseHandlerManager.GetExtraDataParameterManagerPort();
            _configuration = _baseHandlerManager.GetCurrentConfiguration();
            _synchronizationAtt = _baseHandlerManager.GetExtraDataParameterManagerPort()?.GetAttribute(SynchronizationStatusAttributePath);
            // This is the same brick as _opalPmBrick, cast to the concrete type whose reset,
            // consistency and multi-configuration members the methods below call.
            _opalPmBrickObject = baseHandlerManager.GetParametersManagerBrick() as OpalParametersManagerBrick;
        }
        /// <summary>
        /// The attribute with this name receives FactoryValue during the Ethernet copy, next to
        /// Value.
        /// </summary>
        public override string CustomProfile { get { return "CustomProfile"; } }

        public override string AssemblyProfile { get { return "100/101AssemblyProfile"; } }

        public override int NameArraySize
        {
            get { return _nameArraySize; }
        }
        /// <summary>
        /// Any exception during the reset is swallowed; consistency is re-enabled if it was left
        /// disabled and factorySettingisInProgress is cleared.
        /// </summary>
        public override void ResetToFactorySettings()
        {
            // This flag records whether the catch block still has to turn consistency back on, so
            // an exception cannot leave it off.
            bool consistencyDisabled = false;
            try
            {
                // The product type is captured before the reset so that the multi-configuration
                // decision at the end uses the value from before the reset.
                string productType = _opalPmBrickObject.MultiConf;
                _opalPmBrickObject.factorySettingisInProgress = true;
                IParameter cTVUParam;
                ushort eTypBkpVal = 0;
                // CTVU's value is saved before the interpreter reset and written back afterwards,
                // so it survives the reset. The cast to ushort throws if the boxed value is
                // another type, and the catch block then ends the reset.
                cTVUParam = _configuration.GetParameter("CTVU");
                if (cTVUParam != null)
                {
                    eTypBkpVal = (ushort)(cTVUParam.GetAttribute(AttributeValue) as IAttribute).AsObject();
                }
                // Consistency is off only for the interpreter call. It is turned back on before
                // UpdateAllParameters and the visibility refresh run.
                _opalPmBrickObject.DisableConsistency();
                consistencyDisabled = true;
                _baseHandlerManager.DtmInterpreter.ResetToFactorySettings();
                _opalPmBrickObject.EnableConsistency();
                consistencyDisabled = false;
                _opalPmBrickObject.UpdateAllParameters();
                _baseHandlerManager?.DtmParameterVisibilityHandler?.RefreshParameterVisibilityState();
                // The restore runs after the parameter update and visibility refresh, so the saved
                // CTVU value is the one left in place.
                if (cTVUParam != null)
                {
                    (cTVUParam.GetAttribute(AttributeValue) as IAttribute).ChangeFrom(this, eTypBkpVal);
                }
                _opalPmBrickObject.SetSpannerIconForBrhParameters();
                // The in-progress flag is cleared before UpdateConfigurationMode and the
                // multi-configuration calls, so they run with the flag off.
                _opalPmBrickObject.factorySettingisInProgress = false;
                _opalPmBrickObject.UpdateConfigurationMode(this, null);
                _opalPmBrickObject.EnableDisableMultiConfigFunctions(_synchronizationAtt);
                // For any product type other than "1", each custom configuration that exists gets
                // a copy of the freshly reset Value. For example, with MultiConf "2" and only
                // conf1 and conf3 present, CusConf1Value and CusConf3Value are overwritten, while
                // CusConf2Value keeps its old content.
                if (productType != "1")
                {
                    if (_opalPmBrickObject._conf1Exists) _opalPmBrickObject.CopyConfiguration(AttributeValue, "CusConf1Value", _configuration, _configuration);
                    if (_opalPmBrickObject._conf2Exists) _opalPmBrickObject.CopyConfiguration(AttributeValue, "CusConf2Value", _configuration, _configuration);
                    if (_opalPmBrickObject._conf3Exists) _opalPmBrickObject.CopyConfiguration(AttributeValue, "CusConf3Value", _configuration, _configuration);
                }
            }
            catch
            {
                // On failure the brick is put back into a usable state: consistency is re-enabled
                // only if it was still off, and the in-progress flag is cleared. The parameters
                // themselves may be left partly reset.
                if (_opalPmBrickObject != null)
                {
                    if (consistencyDisabled)
                    {
                        _opalPmBrickObject.EnableConsistency();
                    }
                    _opalPmBrickObject.factorySettingisInProgress = false;
                }
            }
            finally
            {
            }
        }

        public override void ExecuteOemFactorySettings()
        {
            try
            {
                // The base OEM settings run first, and the two Modbus I/O profile parameters are
                // then adjusted on top of them. If the base call throws, neither customisation
                // runs.
                base.ExecuteOemFactorySettings();

                _opalPmBrickObject.CustomizeOemFactorySettingsForModbusIoProfileParam("ModbusTCPIOAdvanceProfile");
                _opalPmBrickObject.CustomizeOemFactorySettingsForModbusIoProfileParam("ModbusTCPIOProfile");
            }
            catch
            {
            }
        }

        public override void ExecuteAdvancedEthernetFCS()
        {
            try
            {
                List<string> groupsToProcess = new List<string>();


                // Option slot 1 counts as present only when its identification value equals 135.
                // The nonzero test adds nothing, because 135 is already nonzero.
                ushort mec1 = _opalPmBrickObject.GetIdentificationParameter("Drive_O1CT");
                bool option1Exists = mec1 != 0 && mec1.Equals((ushort)135);

                _ethernetType = _systExtraPmPort.GetAttribute(EthernetTypePath);
                // Condition to decide advanced groups can be processed.
                if (_ethernetType != null && _ethernetType.AsString() == "Embeded")
                {
                    groupsToProcess.Add("EthernetParameterAdvancedGroup");
                }
                if (option1Exists)
                {
                    groupsToProcess.Add("EthernetParameterOptionGroup");
                }

                // The skip flag is worked out once per pass, before any group is walked, and its
                // return value is not used here.
                this.EvaluateSkipEthernetParameterUpdates();
                foreach (string ethParamGroup in groupsToProcess)
                {
                    IGroup group = _deviceModel.GetGroup(ethParamGroup);
                    if (group != null)
                    {
                        foreach (IParameter parameter in group.GetParameters())
                        {
                            if (_skipEthernetParameterUpdates)
                            {
                                // The cast assumes every group member is a Parameter. If one is
                                // not, reading Id throws, and the whole pass ends in the catch.
                                Parameter parameterPrm = parameter as Parameter;
                                if (_parametersToSkip.Contains(parameterPrm.Id))
                                {
                                    continue;
                                }
                            }
                            if (_modelCopier != null)
                            {
                                // Process parameter only if it has both FactoryValue and Value.
                                if (parameter.GetAttribute(AttributeFactoryValue) != null)
                                {
                                    if (parameter.GetAttribute(AttributeValue) != null)
                                    {
                                        _modelCopier.Reset();
                                        _modelCopier.AddAttributeToCopy(AttributeFactoryValue, AttributeValue);
                                        // The source and destination are the same parameter, so
                                        // the configured attribute pair is copied within it.
                                        _modelCopier.CopyParameter(parameter, parameter, true);
                                    }

                                    // Process parameter only if it has both FactoryValue and Custom Profile.
                                    if (parameter.GetAttribute(CustomProfile) != null)
                                    {
                                        _modelCopier.Reset();
                                        _modelCopier.AddAttributeToCopy(AttributeFactoryValue, CustomProfile);
                                        _modelCopier.CopyParameter(parameter, parameter, true);
                                    }
                                }
                                // The flags are recomputed for every parameter that is not
                                // skipped, including ones that have no FactoryValue and so were
                                // not copied.
                                this.UpdateEthernetModificationFlags(parameter);
                            }
                        }
                    }
                }
                _skipEthernetParameterUpdates = false;
            }
            catch (Exception) { }
            finally
            {
            }
        }

        /// <summary>
        /// A null factory attribute or an empty current string counts as unchanged. Otherwise the
        /// displayed strings are compared exactly: a factory value of "10" against a current "20"
        /// gives true, and "10" against "10" gives false.
        /// </summary>
        private static bool IsDifferentFromFactoryValue(IAttribute factoryAttribute, string currentValue)
        {
            bool isDifferent = false;
            if (factoryAttribute == null || string.IsNullOrEmpty(currentValue))
            {
                isDifferent = false;
            }
            else
            {
                isDifferent = factoryAttribute.AsDisplayedValue() != currentValue;
            }
            return isDifferent;
        }

        /// <summary>
        /// ModifiedFS is set to whether the displayed value differs from the factory value,
        /// ModifiedCV to Value.Modified, and ModifiedEx to their OR. For example, Modified false
        /// with a differing value gives FS true, CV false and Ex true. Any property the attribute
        /// lacks is skipped.
        /// </summary>
        private void UpdateEthernetModificationFlags(IParameter parameter)
        {
            // Update modification flags based on Factory Value comparison.
            IAttribute valueAttribute = parameter?.GetAttribute(AttributeValue);
            if (valueAttribute != null)
            {
                IAttribute modifiedFsAttr = (valueAttribute as IExtendedAttribute)?.GetProperty(ModifiedFsAttr);
                IAttribute modifiedCvAttr = (valueAttribute as IExtendedAttribute)?.GetProperty(ModifiedCvAttr);
                IAttribute modifiedExAttr = (valueAttribute as IExtendedAttribute)?.GetProperty(ModifiedExAttr);
                string sValueField = valueAttribute.AsDisplayedValue();
                bool isDifferentFromFactoryValue = false;
                IAttribute factoryAttribute = parameter.GetAttribute(AttributeFactoryValue);
                if (factoryAttribute != null)
                {
                    isDifferentFromFactoryValue = IsDifferentFromFactoryValue(factoryAttribute, sValueField);
                }
                modifiedFsAttr?.ChangeFrom(this, isDifferentFromFactoryValue);
                modifiedCvAttr?.ChangeFrom(this, valueAttribute.Modified);
                modifiedExAttr?.ChangeFrom(this, (valueAttribute.Modified || isDifferentFromFactoryValue));
            }
        }

        /// <summary>
        /// The ControlParameters attribute is parsed as XML, and the skip flag is set only when it
        /// holds a ParameterGroup with id EthernetParameters that has child nodes. Malformed XML
        /// clears the flag. A missing brick or an empty or missing attribute leaves the flag as it
        /// was.
        /// </summary>
        private bool EvaluateSkipEthernetParameterUpdates()
        {
            if (_opalPmBrick != null)
            {
                IAttribute controlParamAttribute = _systExtraPmPort?.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ControlParameters");
                string controlParamValue = (controlParamAttribute != null && !string.IsNullOrEmpty(controlParamAttribute.AsString())) ? controlParamAttribute.AsString() : string.Empty;
                if (!string.IsNullOrEmpty(controlParamValue))
                {
                    XmlDocument document = new XmlDocument();
                    try
                    {
                        document.LoadXml(controlParamValue);
                        XmlNode node = document.SelectSingleNode("//ParameterGroup[@id='EthernetParameters']");
                        // For example, a ParameterGroup with id EthernetParameters containing one
                        // child element gives true, while the same group with no children, or no
                        // such group at all, gives false.
                        _skipEthernetParameterUpdates = node != null && node.ChildNodes.Count > 0;
                    }
                    catch
                    {
                        _skipEthernetParameterUpdates = false;
                    }
                }
            }
            return _skipEthernetParameterUpdates;
        }
    }
}
