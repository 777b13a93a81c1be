/*
 * Answers whether an operation is allowed for a drive, and on a save request reports
 * modified-parameter counts to an asynchronous DtmSutService. The constructor keeps the owner as a
 * DeviceBrick and walks its parent chain to the root system device. DoExecute returns false for
 * any request other than SaveRequest and true for SaveRequest. On a save request it may first send
 * the number of parameters flagged ModifiedFS and then a four-entry list of I/O parameter counts,
 * provided the topology is initialized, the extra-data parameter model exists, the service exists
 * and the view flags allow it. NoOfIOParameterSutCount reuses the deviceModel field set by
 * DoExecute, so it must run after that assignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using Tools.Xml;
using Tools;
using System.Threading;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations;

namespace OpalDeviceServicesV1.Common
{
    /// <summary>
    /// The root system device is resolved once at construction and kept, while the device model and
    /// visibility attribute are fetched again on each qualifying save request.
    /// </summary>
    [DefaultService(true)]
    public class CheckOperationAllowedDriveV1 : SynchronousService, IAsynchronousServiceLauncher
    {
        #region attributes

        private const string ServiceId = "CheckOperationAllowedDriveV1";
        private readonly IDeviceBrick _deviceBrick;
        private readonly SystemDeviceBrick _systemDeviceBrick;

        private const string SaveRequest = "SaveRequest";
        private const string MOTOR_RUNNING_STATE = "MDL#Environment|CFG#DeviceStates|PRM#MotorRunning|ATB#value";
        private const string SCOPE_STATE_RUNNING = "MDL#ScopeDataPM|CFG#ScopeAcquisition|ATB#ScopeStateCurrent";
        private const string _DTM_VIEW_VISIBILITY_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#DtmGuiVisible";
        private const string ISPS3FDT_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";
        
        private IAttribute _dtmviewVisibilityAttr;
        private IConfiguration _ramConfiguration;
        /// <summary>
        /// Set by DoExecute and read by NoOfIOParameterSutCount, which relies on it being non-null
        /// when called.
        /// </summary>
        private IModel deviceModel;
        
        #endregion

        #region constructor

        public CheckOperationAllowedDriveV1(IServiceOwner serviceOwner)
            : base(ServiceId, serviceOwner)
        {
            _deviceBrick = serviceOwner as RENLAVO.SysDev.Architecture.DeviceBrick;
            if (_deviceBrick != null)
            {
                _systemDeviceBrick = GetRootDevice(_deviceBrick) as SystemDeviceBrick;
            }
        }

        /// <summary>
        /// Climbs ParentDevice until it is null or points back to the same device, so a
        /// self-parented device ends the loop; a device with no parent is its own root.
        /// </summary>
        private IDeviceBrick GetRootDevice(IDeviceBrick deviceBrick)
        {
            IDeviceBrick rootDevice = deviceBrick;

            while (rootDevice.ParentDevice != null && rootDevice.ParentDevice != rootDevice)
            {
                rootDevice = rootDevice.ParentDevice;
            }

            return rootDevice;
        }

        #endregion
        #region execution

        protected override object[] DoExecute(params object[] arguments)
        {
            Object[] results = new Object[1];
            results[0] = false;

            // The direct cast throws if the first argument is not a string; a null argument just
            // fails the SaveRequest comparison and returns false.
            var requestType = (string)arguments[0];

            bool result = false;
            if (requestType == SaveRequest)
            {
                #region check ScopeState

                // Every SaveRequest is reported as allowed; the steps below only send counts and
                // never change this value.
                result = true;
                if (kernel != null)
                {
                    ParametersManagerBrick extraDataPmb = null;
                    // Without an initialized topology extraDataPmb stays null, and the else branch
                    // below keeps the result true without sending anything.
                    if (_systemDeviceBrick != null && _systemDeviceBrick.IsTopologyInitialized)
                    {
                        extraDataPmb = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(
                            String.Format("{0}#DEV#Drive#DeviceModule.CD.ExtraData.ParameterModel", kernel.DomainId));
                    }

                    if (extraDataPmb != null)
                    {
                        if (result && _systemDeviceBrick != null)
                        {
                            if (_systemDeviceBrick.AsynchronousServiceExists("DtmSutService") && _deviceBrick != null)
                            {
                                var isPS3Attr = _systemDeviceBrick.ExtraDataParametersManager.GetAttribute(ISPS3FDT_ATTRIBUTE_PATH);

                                _dtmviewVisibilityAttr = _systemDeviceBrick.ExtraDataParametersManager.GetAttribute(_DTM_VIEW_VISIBILITY_ATTR_PATH);
                                // Counts are sent when the GUI is visible, or whenever the
                                // IsPS3Fdt flag is false; both attributes must exist for either
                                // case.
                                if (_dtmviewVisibilityAttr != null && isPS3Attr != null && (_dtmviewVisibilityAttr.AsBoolean() || !isPS3Attr.AsBoolean()))
                                {
                                    IParametersManagerPort deviceParameterManager = _deviceBrick.ParametersManager;

                                    if (deviceParameterManager != null)
                                    {
                                        deviceModel = deviceParameterManager.GetModel("DeviceParameters");

                                        if (deviceModel != null)
                                        {
                                            IGroup groupAllParameter = deviceModel.GetGroup("AllParameters");

                                            if (groupAllParameter != null)
                                            {
                                                IList<IParameter> parameterList = groupAllParameter.GetParameters();
                                                if (parameterList != null)
                                                {
                                                    // Counts every parameter in AllParameters whose
                                                    // Value attribute has the ModifiedFS property set;
                                                    // for example three such parameters send
                                                    // ("NoOfModifiedParameters", 3).
                                                    int modifiedParametersCount = parameterList
                                                        .Count(b => b.GetAttribute("Value").GetProperty("ModifiedFS").AsBoolean()
                                                    );

                                                    _systemDeviceBrick.ExecuteAsynchronousDeviceService("DtmSutService", this, new object[] { "NoOfModifiedParameters", modifiedParametersCount });

                                                    // Waits 50 ms between the two asynchronous requests
                                                    // to the same service.
                                                    System.Threading.Thread.Sleep(50);
                                                }
                                            }

                                            //send no of io parameters
                                            List<int> list = new List<int>() { 0, 0, 0, 0 };
                                            // The list stays four zeros unless the drive qualifies
                                            // as family Standard with a reference ending in E, or
                                            // family Size6-8; it is sent to the service either
                                            // way.
                                            var attr = _systemDeviceBrick.ParametersManager.GetModel("Topology");

                                            if (attr != null)
                                            {
                                                var subConfValue = attr.GetConfiguration("System_Current").GetSubConfiguration("Drive_Current");

                                                if (subConfValue != null)
                                                {
                                                    IParameter identificationParameter = subConfValue.GetParameter("Drive_Identification");

                                                    if (identificationParameter != null)
                                                    {
                                                        var familyPropertyAttribute = identificationParameter.GetAttribute("Drive_Family");

                                                        if (familyPropertyAttribute != null)
                                                        {
                                                            string familyPropertyValue = familyPropertyAttribute.AsString();

                                                            if (familyPropertyValue.Equals("Standard", StringComparison.InvariantCultureIgnoreCase))
                                                            {
                                                                var attrTyperefSize67 = identificationParameter.GetAttribute("Drive_Reference");

                                                                if (attrTyperefSize67 != null)
                                                                {
                                                                    string prodRef = attrTyperefSize67.AsString();
                                                                    if (!string.IsNullOrEmpty(prodRef))
                                                                    {
                                                                        // Only the final character is checked, so a
                                                                        // reference ending in "e" or "E" qualifies.
                                                                        var lastChar = prodRef[(prodRef).Length - 1].ToString();
                                                                        if (lastChar.Equals("E", StringComparison.InvariantCultureIgnoreCase))
                                                                        {
                                                                            list = NoOfIOParameterSutCount();
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else if (familyPropertyValue.Equals("Size6-8", StringComparison.InvariantCultureIgnoreCase))
                                                            {
                                                                list = NoOfIOParameterSutCount();
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            _systemDeviceBrick.ExecuteAsynchronousDeviceService("DtmSutService", this, new object[] { "NoOfIOParametersList", list });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }

                #endregion
            }

            results[0] = result;

            return results;
        }

        private List<int> NoOfIOParameterSutCount()
        {
            // Only the first two entries are filled, index 0 from the input group and index 1 from
            // the output group; entries 2 and 3 stay 0, as does the entry for a missing group.
            List<int> list = new List<int>() { 0, 0, 0, 0 };
            IGroup groupOutPutpara = deviceModel.GetGroup("OutPutEmbbededScanningParameters");
            IGroup groupInPutpara = deviceModel.GetGroup("InPutEmbbededScanningParameters");
            if (groupInPutpara != null)
            {
                IList<IParameter> parameterListInPu = groupInPutpara.GetParameters();

                if (parameterListInPu != null)
                {
                    // A parameter counts when the string form of its Value is anything other than
                    // "0"; for example values 0, 3, 0 and 7 give 2.
                    int modifiedParametersCount = parameterListInPu.Count(p => p.GetAttribute("Value").AsString() != "0");

                    list[0] = modifiedParametersCount;
                }
            }

            if (groupOutPutpara != null)
            {
                IList<IParameter> parameterListOutPut = groupOutPutpara.GetParameters();
                if (parameterListOutPut != null)
                {
                    int modifiedParametersOutPutCount = parameterListOutPut.Count(p => p.GetAttribute("Value").AsString() != "0");

                    list[1] = modifiedParametersOutPutCount;
                }
            }

            return list;
        }
        #endregion

        /// <summary>
        /// Left empty; replies from DtmSutService are not processed.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner m_owner, object[] result)
        {            
        }
    }
}
