/*
 * Backs a dialog that shows and edits the unit options of two drive parameters.
 * InitializePresenter resolves the device parameter manager, its RAM configuration, the device and
 * system device bricks, and the synchronization-state attribute. TreatCurrentExternalRequest sends
 * a GetInfoRqst for InitializeString to Initialize, which reads each listed parameter's enumerated
 * Value into a UnitCustomizationData. It sends a SetInfoRqst for UpdateValueToModelString to
 * UpdateValueToModel, which writes the selected values back and, when synchronized, asks the
 * kernel to write them to the device. InitializePresenter must run first, because both handlers
 * read the fields it fills.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ArchitectureLayer.Services;
using CommonDtmShared.UnitCustomization;
using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using CommonParameterTemplates;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using KernelInterfaces;

namespace OpalDrivePanelPresenters.UnitCustomization
{
    public class UnitCustomizationBusinessPresenter : PSDialogBoxGenericPresenter
    {
        #region Private fields

        private ParametersManagerBrick _devicePm;
        /// <summary>
        /// Parameter names looked up in the RAM configuration. Initialize returns entries in this
        /// order and leaves out any name that is not found or whose Value is not enumerable.
        /// </summary>
        private readonly List<string> _paramsList = new List<string>() { "SUTP", "SUCU" };
        /// <summary>
        /// Appended to kernel.DomainId to locate the parameter manager brick.
        /// </summary>
        private const string DeviceModuleElementId = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        /// <summary>
        /// This field and the two below are scratch state, overwritten on each loop pass in
        /// Initialize and UpdateValueToModel. After a call they hold whatever was processed last.
        /// </summary>
        private IParameter _parameter;
        private IConfiguration _ramConfiguration;
        private IAttribute _valueAttribute;
        private IEnumerableAttribute _enumValAttribute;
        private List<UnitCustomizationData> _initiliazeData;
        private UnitCustomizationData _unitData;
        private IDeviceBrick _deviceBrick;
        private IAttribute _isSynchroMode;
        private IDeviceBrick _systemDevice;

        #endregion

        #region Public Methods

        public override UiResponseMessage TreatCurrentExternalRequest(UiRequestMessage request)
        {
            // Stays null for any other request type or InfoId, so the caller then receives null.
            UiResponseMessage response = null;
            switch (request)
            {
                case SetInfoRqst setInfoRequest:
                    {
                        if (setInfoRequest.InfoId == UpdateValueToModelString)
                        {
                            // Because of the `as` cast, a Value that is not a
                            // List<UnitCustomizationData> arrives as null, and UpdateValueToModel
                            // then only returns an empty SetInfoRsp.
                            response = UpdateValueToModel(setInfoRequest.InfoId, setInfoRequest.Value as List<UnitCustomizationData>);
                        }

                        break;
                    }

                case GetInfoRqst getInfoRequest:
                    {
                        if (getInfoRequest.InfoId == InitializeString)
                        {
                            response = Initialize(getInfoRequest.InfoId);
                        }

                        break;
                    }


            }

            return response;
        }

        #endregion

        #region Private Methods

        private UiResponseMessage Initialize(string infoId)
        {
            var resp = new GetInfoRsp(panelId)
            {

                InfoId = infoId,
            };
            // A fresh list is built on every call. If _ramConfiguration is null, the response
            // carries an empty list.
            _initiliazeData = new List<UnitCustomizationData>();
            foreach (var unitOption in _paramsList)
            {
                if (_ramConfiguration != null)
                {
                    _parameter = _ramConfiguration.GetParameter(unitOption);
                    if (_parameter != null)
                    {
                        _valueAttribute = _parameter.GetAttribute("Value");
                        if (_valueAttribute != null)
                        {
                            // Only enumerated Value attributes are reported, since the dialog
                            // offers a choice from their possible displayed values.
                            if ((_enumValAttribute = _valueAttribute as IEnumerableAttribute) != null)
                            {
                                string factoryValue = null;
                                // ReadOnly stays false unless the attribute exposes a "ReadOnly"
                                // property.
                                var isReadOnly = false;
                                // If the possible values come back as some collection other than
                                // List<string>, UiValue is null.
                                var displayedValue = _enumValAttribute.GetPossibleDisplayedValues() as List<string>;
                                var currnetValue = _valueAttribute.AsDisplayedValue();
                                var attribute = (_valueAttribute as IExtendedAttribute).GetProperty("ReadOnly");
                                if (attribute != null)
                                {
                                    isReadOnly = attribute.AsBoolean();
                                }
                                // DefaultValue is filled only for DeviceParameter instances with a
                                // displayed factory value; otherwise it stays null.
                                var deviceParamater = _parameter as DeviceParameter;
                                if (deviceParamater != null)
                                {
                                    var factoryDisValue = deviceParamater.DisplayedFactoryValue;
                                    if (factoryDisValue != null)
                                    {
                                        factoryValue = factoryDisValue;
                                    }
                                }
                                _unitData = new UnitCustomizationData()
                                {
                                    UiControl = unitOption,
                                    UiValue = displayedValue,
                                    SelectedValue = currnetValue,
                                    DefaultValue = factoryValue,
                                    ReadOnly = isReadOnly
                                };
                                _initiliazeData.Add(_unitData);
                            }
                        }
                    }
                }
            }

            resp.Value = _initiliazeData;
            return resp;
        }

        private UiResponseMessage UpdateValueToModel(string infoId, List<UnitCustomizationData> updatedVal)
        {
            var resp = new SetInfoRsp(panelId)
            {
                InfoId = infoId
            };
            if (updatedVal != null && _ramConfiguration != null)
            {
                // Holds the parameters that resolved. It decides whether the service bracket and
                // the device write happen, and it is also the payload of that write.
                IList<IParameter> listOfParams = new List<IParameter>();
                foreach (var val in updatedVal)
                {
                    var param = _ramConfiguration.GetParameter(val.UiControl);
                    if (param != null)
                        listOfParams.Add(param);
                }
                if (listOfParams.Count > 0)
                    _systemDevice?.ExecuteSynchronousDeviceService("ParametersManagerServices", new object[] { PMServicesType.IndicatedAttributeCollection, false });

                foreach (var val in updatedVal)
                {
                    // Each entry is looked up again by its UiControl name. Entries whose name is
                    // not in the RAM configuration are ignored.
                    _parameter = _ramConfiguration.GetParameter(val.UiControl);
                    if (_parameter != null)
                    {
                        _valueAttribute = _parameter.GetAttribute("Value");
                        if (_valueAttribute != null)
                        {
                            // Converts the chosen displayed string back into the attribute's
                            // value, passing this presenter as the originator of the change.
                            _valueAttribute.ChangeFromDisplayedString(this, val.SelectedValue, true);
                        }
                    }
                }
                if (listOfParams.Count > 0)
                    _systemDevice?.ExecuteSynchronousDeviceService("ParametersManagerServices", new object[] { PMServicesType.IndicatedAttributeCollection, true });

                // The device write happens only if some parameter resolved and the system device
                // reports the synchronized state. Offline, the values are changed only in the RAM
                // model.
                if (listOfParams.Count > 0 && IsOnline)
                {
                    //Write the value to the Device
                    var result = kernel.ServicesManager.ExecuteInternalService("WriteSynchronizedParameters", (IServiceOwner)_deviceBrick, new object[] { listOfParams });
                    if (result != null)
                    {
                        var sucess = (bool)result[0];
                    }
                }
            }
            // The same empty SetInfoRsp is returned whether or not anything was changed or
            // written.
            return resp;
        }

        #endregion

        #region PrivateProperties
        private bool IsOnline
        {
            // Exact match on "YES". A missing system device or a missing attribute counts as
            // offline.
            get { return _isSynchroMode != null && _isSynchroMode.AsString() == "YES"; }
        }

        #endregion

        #region Public Fields

        public const string InitializeString = "Initialize";
        public const string UpdateValueToModelString = "UpdateUnitsToModel";

        #endregion

        private const string DeviceBrickPath = @"DEV#Drive#DeviceModule.DD.Device";
        private const string SystemDeviceBrickPath = @"#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        #region Public Methods
        public override bool InitializePresenter(string pnlId)
        {
            // Without the kernel no element can be resolved, so the method fails before panelId is
            // set.
            if (kernel == null)
                return false;
            this.panelId = pnlId;
            var domainId = kernel.DomainId;
            _devicePm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>
                        (kernel.DomainId + DeviceModuleElementId);
            // With no parameter manager, _ramConfiguration stays null. Both handlers would then
            // return empty results, although the method below also returns false.
            _ramConfiguration = _devicePm?.GetModel("DeviceParameters").GetConfiguration("RAM");
            _deviceBrick = kernel.ElementsProvider.GetElement<DeviceBrick>(domainId + "#DEV#Drive#DeviceModule.DD.Device");
            _systemDevice = kernel.ElementsProvider.GetElement<DeviceBrick>(domainId + SystemDeviceBrickPath);
            // The synchronization-state attribute is looked up only when the system device exists;
            // otherwise IsOnline is always false.
            if (_systemDevice != null)
                _isSynchroMode =
                        _systemDevice.ExtraDataParametersManager.GetAttribute(@"MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");


            // Succeeds only when the parameter manager was found and base initialization succeeds.
            // Missing device bricks do not fail it; they only disable the service bracket and the
            // online write.
            return _devicePm != null && base.InitializePresenter(pnlId);
        }
        #endregion
    }
}
