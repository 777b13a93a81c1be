/*
 * Presents the drive's current fault and the parameter snapshot recorded with it. Initialize looks
 * up the brick as an OpalParametersManagerBrick and takes its "DeviceParameters" model. It then
 * builds the knownFaults catalogue from the FaultDataSources.TVFault.Board subgroup and reads the
 * TVFault.Context subgroup into a single faultInfo, subscribing to the Value attribute of each
 * context parameter. When one of those values changes, attribute_ValueChanged1 updates code, label
 * and timestamp on that same faultInfo and pushes NewNotification. Label, cause and troubleshoot
 * lookups search knownFaults by fault code, and GetNotificationParameterList turns the stored
 * snapshot into a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using OpalParametersManager;
using OpalDrivePanelPresenters.Properties;

namespace OpalDrivePanelPresenters.Diagnostic
{
    public class CurrentFaultBusinessPresenter : DiagnosticPresenter.BaseNotificationBusinessPresenter
    {
        #region Path Constants
        /// <summary>
        /// Appended to kernel.DomainId to form the full element path of the brick.
        /// </summary>
        private const string DeviceParametersManagerBrickPath = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        #endregion

        #region group/config/attribute IDs
        private const string FaultDataSourcesGroup = "FaultDataSources";
        /// <summary>
        /// Full dotted ids; the code compares them with subgroup Id values as whole strings.
        /// </summary>
        private const string FaultBoardGroup = "FaultDataSources.TVFault.Board";
        private const string FaultContextGroup = "FaultDataSources.TVFault.Context";
        private const string DEVICE_PARAMETERS = "DeviceParameters";

        private const string Code = "Code";
        private const string Value = "Value";
        private const string LongLabel = "LongLabel";
        private const string Cause = "Cause";
        /// <summary>
        /// A context Code equal to this value skips the catalogue LongLabel lookup at the end of
        /// ReadAndRegisterFaultDataSource.
        /// </summary>
        private const string NOF = "NOF";
        #endregion

        #region Variables
        /// <summary>
        /// The one fault object for this presenter. The change handler mutates it in place, so
        /// every NewNotification and GetNotification hands out the same reference.
        /// </summary>
        private DiagnosticCommon.FaultInfo faultInfo;
        /// <summary>
        /// Catalogue built from the Board subgroup; it stays null when the FaultDataSources group
        /// is missing.
        /// </summary>
        private IList<DiagnosticCommon.FaultInfo> knownFaults;
        /// <summary>
        /// Context Value attributes this presenter subscribed to, kept so ReleasePresenter can
        /// detach the handler.
        /// </summary>
        private IList<IAttribute> attributeList;
        private IList<IAttribute> parameterAttributeList;
        private OpalParametersManagerBrick _OpalParametersManagerBrick;
        /// <summary>
        /// Taken from the brick's port through an as-cast, so it is null when the port is of
        /// another type.
        /// </summary>
        private CommonParametersManager.IDtmParametersManagerPort _OpalParametersManagerPort;
        #endregion

        #region Properties

        protected IModel DeviceModel
        {
            get;
            set;
        }
        #endregion

        #region Functions

        public override bool InitializePresenter(string id)
        {
            return base.InitializePresenter(id);
        }
        
        protected override bool Initialize()
        {
            bool initializationSuccess = false;
            if (kernel == null)
            {
                return false;
            }

            string domainId = kernel.DomainId;

            // The as-cast yields null if the element found is a plain ParametersManagerBrick,
            // which then counts as failure.
            _OpalParametersManagerBrick = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(domainId + DeviceParametersManagerBrickPath) as OpalParametersManagerBrick;
            if (_OpalParametersManagerBrick != null)
            {
                DeviceModel = _OpalParametersManagerBrick.GetModel(DEVICE_PARAMETERS);

                _OpalParametersManagerPort = _OpalParametersManagerBrick.parameterManagerPort as CommonParametersManager.IDtmParametersManagerPort;

                if (DeviceModel != null)
                {
                    initializationSuccess = true;
                }
            }

            // Both readers run even when initialization failed, each checking DeviceModel itself.
            // Order matters: the catalogue must exist before the context read calls
            // GetFaultLongLabel.
            GetListofAvailableFaults();
            ReadAndRegisterFaultDataSource();

            return initializationSuccess;
        }

        /// <summary>
        ///  Obtains the LongLabel of the fault using the known fault list obtained from the Parameter Model.
        /// </summary>
        /// <param name="id">Fault Code</param>
        /// <returns>If the fault is found in the Known fault List then the LongLabel otherwise "No LongLabel". </returns>
        private string GetFaultLongLabel(string id)
        {
            // Returns the first catalogue entry whose Code equals the id, and "No LongLabel" when
            // the catalogue is null, empty or has no match.
            if (knownFaults == null || knownFaults.Count == 0)
            {
                return "No LongLabel";
            }

            foreach (DiagnosticCommon.FaultInfo fault in knownFaults)
            {
                if (id.Equals(fault.Code))
                {
                    return fault.LongLabel;
                }
            }

            return "No LongLabel";
        }

        /// <summary>
        /// Get the list of faults known by Opal Scanner from the "Faults" group of the Device Model.
        /// </summary>
        private void GetListofAvailableFaults()
        {
            if (DeviceModel != null && !string.IsNullOrEmpty(FaultDataSourcesGroup))
            {
                IGroup group = this.DeviceModel.GetGroup(FaultDataSourcesGroup);
                if (group != null)
                {
                    // A fresh catalogue on each call. Each Board parameter must carry Code,
                    // LongLabel and Cause attributes, since AsString is called on GetAttribute's
                    // result directly.
                    knownFaults = new List<DiagnosticCommon.FaultInfo>();

                    foreach (IGroup subGroup in group.GetSubgroups())
                    {
                        // Only the Board subgroup feeds the catalogue; the Context subgroup under
                        // the same group is read separately.
                        if (FaultBoardGroup.Equals(subGroup.Id))
                        {
                            foreach (IParameter parameter in subGroup.GetParameters())
                            {
                                DiagnosticCommon.FaultInfo fltInfo = new DiagnosticCommon.FaultInfo();
                                fltInfo.Code = parameter.GetAttribute(Code).AsString();
                                fltInfo.LongLabel = parameter.GetAttribute(LongLabel).AsString();
                                fltInfo.ProbableCauseForFault = parameter.GetAttribute(Cause).AsString();
                    
                                // TroubleshootSection is not assigned in this loop;
                                // GetTroubleshootLink returns whatever each FaultInfo holds there.
                                knownFaults.Add(fltInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current Fault set on the drive.
        /// </summary>
        /// <returns>The current fault</returns>
        protected override object GetNotification()
        {
            // Returns the cached object built at initialization and kept current by the change
            // handler; nothing is re-read here.
            return GetCurrentFault();
        }

        /// <summary>
        /// Returns null when the catalogue is null or empty or no entry has this code.
        /// </summary>
        protected override string GetTroubleshootLink(string id)
        {
            if (knownFaults == null || knownFaults.Count == 0)
            {
                return null;
            }

            foreach (DiagnosticCommon.FaultInfo fault in knownFaults)
            {
                if (id.Equals(fault.Code))
                {
                    return fault.TroubleshootSection;
                }
            }

            return null;
        }

        /// <summary>
        /// Falls back to the resource text when the catalogue is null or empty or no code matches.
        /// </summary>
        protected override string GetProbableCause(string id)
        {
            if (knownFaults == null || knownFaults.Count == 0)
            {
                return Resources.PROBABLE_CAUSE_NOT_AVAILABLE;
            }

            foreach (DiagnosticCommon.FaultInfo fault in knownFaults)
            {
                if (id.Equals(fault.Code))
                {
                    return fault.ProbableCauseForFault;
                }
            }

            return Resources.PROBABLE_CAUSE_NOT_AVAILABLE;
        }

        /// <summary>
        /// Produces 13 columns: code, label, current value, then ten sample columns from 2 ms to 20
        /// ms in 2 ms steps. id and controlId are ignored, and rows come from the snapshot taken at
        /// initialization.
        /// </summary>
        protected override DataTable GetNotificationParameterList(string id, int controlId)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(Resources.CODE, typeof(string));
            dt.Columns.Add(Resources.LABEL, typeof(string));
            dt.Columns.Add(Resources.VALUE, typeof(string));
            dt.Columns.Add(Resources.VALUE_2ms, typeof(string));
            dt.Columns.Add(Resources.VALUE_4ms, typeof(string));
            dt.Columns.Add(Resources.VALUE_6ms, typeof(string));
            dt.Columns.Add(Resources.VALUE_8ms, typeof(string));
            dt.Columns.Add(Resources.VALUE_10ms, typeof(string));
            dt.Columns.Add(Resources.VALUE_12ms, typeof(string));
            dt.Columns.Add(Resources.VALUE_14ms, typeof(string));
            dt.Columns.Add(Resources.VALUE_16ms, typeof(string));
            dt.Columns.Add(Resources.VALUE_18ms, typeof(string));
            dt.Columns.Add(Resources.VALUE_20ms, typeof(string));

            if (faultInfo != null && faultInfo.currentFaultParametersList != null)
            {
                foreach (DiagnosticCommon.FaultInfo.CurrentFaultParameters parameter in faultInfo.currentFaultParametersList)
                {
                    // Sample values are null for plain DeviceParameter rows, which never get them,
                    // so GetColumnValue turns them into empty strings for the HMI.
                    dt.Rows.Add(parameter.Code, parameter.Label, parameter.Value,
                        GetColumnValue(parameter.Value2ms), GetColumnValue(parameter.Value4ms),
                        GetColumnValue(parameter.Value6ms), GetColumnValue(parameter.Value8ms),
                        GetColumnValue(parameter.Value10ms), GetColumnValue(parameter.Value12ms),
                        GetColumnValue(parameter.Value14ms), GetColumnValue(parameter.Value16ms),
                        GetColumnValue(parameter.Value18ms), GetColumnValue(parameter.Value20ms));
                }
            }
            
            return dt;
        }
        #endregion

        #region Callback of linked values
        /// <summary>
        /// Callback of the linked data.
        /// Notify the HMI that we have a new notification.
        /// </summary>
        /// <param name="objectId">The Id of the linked data : not used for the moment, but useful for the multiple notification</param>
        /// <param name="newValue">The new value</param>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // Adds nothing to the base behaviour; fault updates arrive through
            // attribute_ValueChanged1 instead.
            base.NotificationLinkedDataHasChanged(objectId, newValue);
        }
        #endregion

        #region Method to manage specific treatments from the HMI.
        /// <summary>
        /// Detaches the handler from every subscribed Value attribute and reports true without
        /// calling the base release.
        /// </summary>
        public override bool ReleasePresenter()
        {
            if (attributeList != null && attributeList.Count > 0)
            {
                foreach (IAttribute attribute in attributeList)
                {
                    attribute.ValueChanged -= attribute_ValueChanged1;
                }
            }
            return true;
        }
        /// <summary>
        /// Builds faultInfo from two subgroups under FaultDataSources.TVFault.Context. The
        /// ".Context" subgroup supplies label, id, code and the subscribed Value attributes, and
        /// the ".Parameters" subgroup supplies the snapshot rows. faultInfo is created only when
        /// the Context subgroup exists.
        /// </summary>
        private void ReadAndRegisterFaultDataSource()
        {
            if (DeviceModel != null && !string.IsNullOrEmpty(FaultDataSourcesGroup))
            {
                IGroup group = DeviceModel.GetGroup(FaultDataSourcesGroup);
                if (group != null)
                {
                    //Contexts
                    IGroup subgroup = group.GetSubgroup(FaultContextGroup);
                    if (subgroup != null)
                    {
                        faultInfo = new DiagnosticCommon.FaultInfo();
                        attributeList = new List<IAttribute>();
                        parameterAttributeList = new List<IAttribute>();

                        IList<IParameter> contexts;
                        // Yields "FaultDataSources.TVFault.Context.Context", looked up below the
                        // Context subgroup.
                        string contextPath = FaultContextGroup + ".Context";
                        IGroup contextsubgroup = subgroup.GetSubgroup(contextPath);
                        if (contextsubgroup != null)
                        {
                            contexts = contextsubgroup.GetParameters();
                            if (contexts != null)
                            {
                                foreach (IParameter context in contexts)
                                {
                                    // Each iteration overwrites label, id and code, so with
                                    // several context parameters the last one decides them, while
                                    // every Value attribute stays subscribed.
                                    faultInfo.LongLabel = context.GetAttribute(LongLabel).AsString();
                                    faultInfo.Id = context.GetAttribute("Mnemo").AsString();
                                    IAttribute attribute = context.GetAttribute(Value);
                                    faultInfo.Code = attribute.AsString();
                                    attribute.ValueChanged += attribute_ValueChanged1;
                                    attributeList.Add(attribute);
                                }
                            }
                            //Timestamp
                            faultInfo.TimeStamp = DateTime.Now.ToString(CultureInfo.CurrentCulture);
                        }
                        // Yields "FaultDataSources.TVFault.Context.Parameters", holding the
                        // parameters recorded with the fault.
                        contextsubgroup = subgroup.GetSubgroup(FaultContextGroup + ".Parameters");
                        if (contextsubgroup != null)
                        {
                            IList<IParameter> parameters = contextsubgroup.GetParameters();

                            if (parameters != null)
                            {
                                IList<DiagnosticCommon.FaultInfo.CurrentFaultParameters> list = new List<DiagnosticCommon.FaultInfo.CurrentFaultParameters>();
                                
                                DiagnosticCommon.FaultInfo.CurrentFaultParameters currentFaultParameters = null;
                                foreach (IParameter parameter in parameters)
                                {
                                    currentFaultParameters = new DiagnosticCommon.FaultInfo.CurrentFaultParameters();
                                    currentFaultParameters.Code = parameter.Id;
                                    currentFaultParameters.Label = parameter.GetAttribute(LongLabel).AsString();
                                    IAttribute attribute = parameter.GetAttribute(Value);
                                    // Converts the raw attribute value to its display form through
                                    // the parameters service; the raw text is kept if the service
                                    // fails.
                                    string value_ = GetDisplayModeValueFromRawValue(attribute.AsString(), attribute);
                                    currentFaultParameters.Value = value_;

                                    parameterAttributeList.Add(attribute);

                                    // The check uses the exact runtime type, so any parameter not
                                    // exactly DeviceParameter must be a FaultContextParameter;
                                    // otherwise the cast throws InvalidCastException.
                                    if (parameter.GetType() != typeof(CommonParameterTemplates.DeviceParameter))
                                    {
                                        OpalParameterTemplates.FaultContextParameter contextParam = (OpalParameterTemplates.FaultContextParameter)parameter;

                                        currentFaultParameters.Value2ms = contextParam.DisplayedVaue2ms;
                                        currentFaultParameters.Value4ms = contextParam.DisplayedVaue4ms;
                                        currentFaultParameters.Value6ms = contextParam.DisplayedVaue6ms;
                                        currentFaultParameters.Value8ms = contextParam.DisplayedVaue8ms;
                                        currentFaultParameters.Value10ms = contextParam.DisplayedVaue10ms;
                                        currentFaultParameters.Value12ms = contextParam.DisplayedVaue12ms;
                                        currentFaultParameters.Value14ms = contextParam.DisplayedVaue14ms;
                                        currentFaultParameters.Value16ms = contextParam.DisplayedVaue16ms;
                                        currentFaultParameters.Value18ms = contextParam.DisplayedVaue18ms;
                                        currentFaultParameters.Value20ms = contextParam.DisplayedVaue20ms;
                                    }
                                    list.Add(currentFaultParameters);
                                }
                                // list was created as a List, so this cast always succeeds.
                                faultInfo.currentFaultParametersList = list as List<DiagnosticCommon.FaultInfo.CurrentFaultParameters>;
                            }
                        }
                        // Replaces the context label with the catalogue label for a real fault
                        // code, which becomes "No LongLabel" when the catalogue lacks it.
                        if (!string.IsNullOrEmpty(faultInfo.Code) && !faultInfo.Code.Equals(NOF))
                        {
                            faultInfo.LongLabel = GetFaultLongLabel(faultInfo.Code);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current Fault or null
        /// </summary>
        /// <returns>The current Fault, or null</returns>
        private DiagnosticCommon.FaultInfo GetCurrentFault()
        {            
            // faultInfo is null when the Context subgroup was never found.
            if ((faultInfo == null))
            {
                return null;
            }

            return faultInfo;
        }

        /// <summary>
        /// Sets to String.Empty when value is null for a parameter
        /// When value is null the HMI expects the string.
        /// </summary>
        /// <param name="value"> The value to be checked whether is null or not. If null set to String.Empty</param>
        /// <returns> Returns value if its not null else  it returns String.Empty for a null value</returns>
        private string GetColumnValue(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value;
        }
        /// <summary>
        /// Sends the operation id, attribute and raw value to the "ParametersManagerServices"
        /// internal service. Any exception, a null result or an empty array leaves the raw value
        /// unchanged; otherwise the first element, which must be a string, is returned.
        /// </summary>
        public string GetDisplayModeValueFromRawValue(string comparedValue, IAttribute editAttribute)
        {
            string displayValue = comparedValue; 
            object[] output;
            try
            {
                output = kernel.ServicesManager.ExecuteInternalService(
                "ParametersManagerServices",
                    new object[]{ PMServicesType.GetDisplayModeValueFromRawValue,
                editAttribute,
                comparedValue});
            }
            catch
            {
                output = null;
            }

            if (output != null && output.Length != 0)
            {
                displayValue = ((string)output[0]);
            }

            return displayValue;
        }
        #endregion

        /// <summary>
        /// Any subscribed Value attribute sets the fault code from its own value, then refreshes
        /// the label and timestamp. The parameter snapshot is not re-read, so the table keeps the
        /// initialization values.
        /// </summary>
        void attribute_ValueChanged1(object sender, IAttribute attribute)
        {
            if (faultInfo != null)
            {
                // Update the fault code
                faultInfo.Code = attribute.AsString();
                faultInfo.LongLabel = GetFaultLongLabel(faultInfo.Code);       
                faultInfo.TimeStamp = DateTime.Now.ToString(CultureInfo.CurrentCulture);
                SendInfoToHMI("NewNotification", faultInfo);
                return;
            }
        }
    }
}
