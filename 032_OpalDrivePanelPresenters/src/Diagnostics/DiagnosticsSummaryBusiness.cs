/*
 * Builds a drive diagnostics summary from the device's RAM parameter configuration and keeps it
 * current. The summary is a set of DiagonsticInfo entries: last fault and last alarm with date and
 * time, five alarm group states, drive state, run times, motor starts and an output power
 * estimate. InitializePresenter finds the parameters manager brick and the root device brick, then
 * loads the RAM configuration. A "GetDiagnosticsSummary" info request reads each listed parameter,
 * subscribes to its Value attribute and fills the shared dictionary. After that,
 * AttributeOnValueChanged overwrites the matching entries and pushes the whole list to the UI as a
 * "DiagnosticsSummaryChange" event, while ReleasePresenter detaches every handler and empties the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RENLAVO.SysDev.Architecture;

using GUIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using static OpalDriveCommon.DiagnosticsSummaryCommon;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using UIMessagesLibrary.UISpecificMessages;

namespace OpalDrivePanelPresenters.Diagnostics
{
    /// <summary>
    /// The UI asks for the summary through TreatCurrentRequest and receives later changes as HMI
    /// events.
    /// </summary>
    public class DiagnosticsSummaryBusiness : SketchViewBaseBusinessPresenter
    {
        /// <summary>
        /// Entries are keyed by the same string as their ID, such as "LastFault" or "AlarmGroup1".
        /// The request path only adds missing keys and the change handler overwrites them, so the
        /// first read seeds each entry and events keep it current.
        /// </summary>
        Dictionary<string, DiagonsticInfo> _diagnosticsSummaryInfo = new Dictionary<string, DiagonsticInfo>();

        #region Member Fields

        /// <summary>
        /// Appended to kernel.DomainId to form the element id of the parameters manager brick that
        /// InitializePresenter looks up.
        /// </summary>
        private const string DeviceModuleElementId = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string DeviceParametersModel = "DeviceParameters";
        private const string RAM = "RAM";
        private const string VALUE = "Value";
        private const string PARAMETER_MANAGER_SERVICE = "ParametersManagerServices";

        /// <summary>
        /// These are parameter ids in the RAM configuration. Both switch statements compare them
        /// with the parent id of a changed or collected Value attribute.
        /// </summary>
        private const string LAST_DETECTED_ALARM = "LALR";
        private const string LAST_DETECTED_ALARM_DATE = "LAMD";
        private const string LAST_DETECTED_ALARM_TIME = "LADM";
        private const string ALARM_GROUP_STATUS = "AGS";
        private const string LAST_DETECTED_FAULT = "LFT";
        /// <summary>
        /// The fault date and time parameters are read only on the offline path and written back by
        /// UpdateFaultDateAndTimeParameters. They are not in the subscribed parameter list.
        /// </summary>
        private const string LAST_DETECTED_FAULT_DATE = "MD0";
        private const string LAST_DETECTED_FAULT_TIME = "DM0";
        private const string DRIVE_STATE = "HMIS";
        private const string DRIVE_RUNNING_TIME = "PTH";
        private const string MOTOR_RUNNING_TIME = "RTH";
        private const string NUMBER_OF_MOTOR_STARTS = "NSM";
        private const string ACTIVE_ELECTRICAL_OUTPUT_POWER_ESTIMATION = "EPRW";

        /// <summary>
        /// Set during initialization. Every parameter read goes through ramConfiguration, which is
        /// loaded from this brick, and returns nothing while ramConfiguration is null.
        /// </summary>
        private ParametersManagerBrick _devicePm;
        private IConfiguration ramConfiguration;
        /// <summary>
        /// Holds every Value attribute this presenter has subscribed to, without duplicates. It
        /// drives the summary loop and the unsubscription in ReleasePresenter.
        /// </summary>
        private List<IAttribute> attributes;

        // for LFT
        private string lastDetectedFaultDate;
        /// <summary>
        /// Cached last fault date ("dd/MM/yy") and time, filled by ReadFaultObject and read right
        /// after it by both LFT branches.
        /// </summary>
        private string lastDetectedFaultTime;

        /// <summary>
        /// The alarm text, date and time arrive as separate parameters, so each part is cached and
        /// "LastAlarm" is rebuilt from all three whenever one of them changes.
        /// </summary>
        private string lastDetectedAlarm;
        private string lastDetectedAlarmDate;
        private string lastDetectedAlarmTime;
        /// <summary>
        /// Root of the drive's device tree. Its ProtocolsManager carries the online fault record
        /// read.
        /// </summary>
        private RENLAVO.SysDev.Architecture.DeviceBrick _systemBrick;
        #endregion

        #region SketchViewBasePresenter Members

        /// <summary>
        /// Returns false at once, without calling the base, when there is no kernel. Otherwise each
        /// later step clears status on failure and the method goes on.
        /// </summary>
        public override bool InitializePresenter(string id)
        {
            bool status = true;

            if (kernel == null)
            {
                return false;
            }

            ParametersManagerBrick pm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + DeviceModuleElementId);
            IList<DeviceBrick> bricks = kernel.ElementsProvider.GetElements<DeviceBrick>();
            // Used as the fallback when no brick matches either id, so systemBrick is never null
            // below.
            DeviceBrick systemBrick = new DeviceBrick();

            // When several bricks match, the last match in the list wins.
            foreach (var brick in bricks)
            {
                if (brick?.DeviceId == "DEV#Drive")
                {
                    systemBrick = brick;
                }
                else if (brick?.DeviceId == "Drive")
                {
                    systemBrick = brick;
                }
            }
            
            if (systemBrick != null)
            {
                // Walks up to the topmost parent, so a match nested inside a device tree still
                // yields the root brick.
                _systemBrick = (DeviceBrick)GetRootDevice(systemBrick);
                if (_systemBrick == null)
                {
                    status = false;
                }
            }

            if (pm != null)
            {
                _devicePm = pm;
            }
            else
                status = false;

            // The list is created only once. ReleasePresenter detaches handlers from it but does
            // not empty it.
            if (attributes == null)
            {
                attributes = new List<IAttribute>();
            }

            // Depends on _devicePm having been set above, and fails when no parameters manager was
            // found.
            status &= LoadConfiguration();

            // The non-short-circuit & makes base.InitializePresenter run even when an earlier step
            // failed.
            return status & base.InitializePresenter(id);
        }

        public override bool ReleasePresenter()
        {
            // Handlers are removed for every collected attribute.
            if (attributes != null)
            {
                foreach (var attr in attributes)
                {
                    if (attr != null)
                        attr.ValueChanged -= AttributeOnValueChanged;
                }
            }
            // Clearing lets the next summary request add every entry again from fresh values,
            // because GetDiagnosticsSummaryInfo only adds missing keys.
            if (_diagnosticsSummaryInfo != null)
            {
                _diagnosticsSummaryInfo.Clear();
            }
            return base.ReleasePresenter();
        }

        #endregion

        #region BaseBusinessPresenter Members
        /// <summary>
        /// Handles the requests sent during communication from UI.
        /// </summary>
        /// <param name="request">request of type UiRequestMessage sent during communication with UI</param>
        /// <returns>UiResponseMessage object to the requesting message</returns>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            // Stays null for a null request, a request that is not a GetInfoRqst, or a null
            // InfoId, so callers must accept a null response.
            UiResponseMessage result = null;
            if (request != null)
            {
                GetInfoRqst msg = request as GetInfoRqst;
                if (msg != null)
                {
                    // "IsPS3FDT" is answered by the base implementation. Every other id goes to
                    // this class's override, which fills a value only for "GetDiagnosticsSummary".
                    if (msg.InfoId != null && msg.InfoId != "IsPS3FDT")
                    {
                        result = GetInfoIdValue(msg.InfoId);
                    }
                    else if (msg.InfoId != null && msg.InfoId == "IsPS3FDT")
                    {
                        result = base.GetInfoIdValue(msg.InfoId);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Follows ParentDevice links upward and stops at a brick with no parent or one that is its
        /// own parent. A brick without a parent is returned as it is.
        /// </summary>
        protected IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
            IDeviceBrick rootBrick = deviceBrick;
            while (rootBrick.ParentDevice != null && rootBrick.ParentDevice != rootBrick)
            {
                rootBrick = rootBrick.ParentDevice;
            }
            return rootBrick;
        }

        /// <summary>
        /// Fetches the RAM configuration of the "DeviceParameters" model and returns true only when
        /// it is found.
        /// </summary>
        private bool LoadConfiguration()
        {

            if (_devicePm != null)
            {
                ramConfiguration = _devicePm.GetModel(DeviceParametersModel).GetConfiguration(RAM);
                if (ramConfiguration != null)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A null or empty id gives no response. Any other id gets a GetInfoRsp echoing the id,
        /// with Value set only for "GetDiagnosticsSummary".
        /// </summary>
        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            if (string.IsNullOrEmpty(infoId))
            {
                return null;
            }
                
            var result = new GetInfoRsp(panelId) { InfoId = infoId };

            if (infoId == "GetDiagnosticsSummary")
                result.Value = GetDiagnosticsSummaryInfo();

            return result;
        }
        #endregion

        #region Current Business

        /// <summary>
        /// Reads and subscribes the listed parameters, then turns each collected attribute into
        /// summary entries, adding only keys not yet present. Entries already filled by an earlier
        /// request or by change events are returned as they are. The last alarm is assembled after
        /// the loop because its date and time are handled in separate iterations.
        /// </summary>
        private List<DiagonsticInfo> GetDiagnosticsSummaryInfo()
        {

            // "PS30" has no case in the loop below. It is read only so that its changes reach
            // AttributeOnValueChanged, which then refreshes the last fault.
            var paramLst = new List<string>
            {
                LAST_DETECTED_ALARM,
                LAST_DETECTED_ALARM_DATE,
                LAST_DETECTED_ALARM_TIME,
                ALARM_GROUP_STATUS,
                LAST_DETECTED_FAULT,
                "PS30",
                DRIVE_STATE,
                DRIVE_RUNNING_TIME,
                MOTOR_RUNNING_TIME,
                NUMBER_OF_MOTOR_STARTS,
                ACTIVE_ELECTRICAL_OUTPUT_POWER_ESTIMATION

            };

            // Each read subscribes the attribute to ValueChanged once, however often this runs.
            foreach (string param in paramLst)
            {
                ReadParameterValueAttribute(param);
            }

            // Attributes appear in the order they were first subscribed, which follows paramLst on
            // the first call.
            foreach (var attr in attributes)
            {
                string paramId = attr.Parent.Id;
                switch (paramId)
                {
                    case LAST_DETECTED_FAULT:

                        //Get the LFT object
                        ReadFaultObject();
                        // The text is the displayed value followed by the raw string value in
                        // brackets.
                        string faultDis = attr.AsDisplayedValue() + " [" + attr.AsString() + "]";
                        if (!_diagnosticsSummaryInfo.ContainsKey("LastFault"))
                        {
                            if (!string.IsNullOrEmpty(lastDetectedFaultDate) && !string.IsNullOrEmpty(lastDetectedFaultTime))
                            { 
                                // Date and time are appended only when the stored value is not
                                // "NOF" and the date parses. For example, "15/03/24" passes, while
                                // "00/03/24" with a zero day does not.
                                if (!attr.PersistedValueAsString().Equals("NOF") && IsValidDate(lastDetectedFaultDate))
                                {
                                    faultDis += "   " + lastDetectedFaultDate + "   " + lastDetectedFaultTime;
                                }
                            }
                            _diagnosticsSummaryInfo.Add("LastFault",
                                new DiagonsticInfo() { ID = "LastFault", Value = faultDis });
                        }
                        break;
                    case LAST_DETECTED_ALARM:
                        // Only cached here, because the LastAlarm entry is built after the loop.
                        lastDetectedAlarm = attr.AsDisplayedValue() + " [" + attr.AsString() + "]";
                        break;
                    case LAST_DETECTED_ALARM_DATE:
                        lastDetectedAlarmDate = GetDate(attr);
                        break;
                    case LAST_DETECTED_ALARM_TIME:
                        lastDetectedAlarmTime = GetTime(attr);
                        break;
                    case ALARM_GROUP_STATUS:
                        // ReadAGSValue always returns six entries, so indexes 0 to 4 always exist.
                        // The sixth entry, taken from bit 15, is not shown.
                        List<string> agsVals = ReadAGSValue(attr);
                        if (!_diagnosticsSummaryInfo.ContainsKey("AlarmGroup1"))
                        {
                            _diagnosticsSummaryInfo.Add("AlarmGroup1",
                                new DiagonsticInfo() { ID = "AlarmGroup1", Value = agsVals[0] });
                        }
                        if (!_diagnosticsSummaryInfo.ContainsKey("AlarmGroup2"))
                        {
                            _diagnosticsSummaryInfo.Add("AlarmGroup2",
                                new DiagonsticInfo() { ID = "AlarmGroup2", Value = agsVals[1] });
                        }
                        if (!_diagnosticsSummaryInfo.ContainsKey("AlarmGroup3"))
                        {
                            _diagnosticsSummaryInfo.Add("AlarmGroup3",
                                new DiagonsticInfo() { ID = "AlarmGroup3", Value = agsVals[2] });
                        }
                        if (!_diagnosticsSummaryInfo.ContainsKey("AlarmGroup4"))
                        {
                            _diagnosticsSummaryInfo.Add("AlarmGroup4",
                                new DiagonsticInfo() { ID = "AlarmGroup4", Value = agsVals[3] });
                        }
                        if (!_diagnosticsSummaryInfo.ContainsKey("AlarmGroup5"))
                        {
                            _diagnosticsSummaryInfo.Add("AlarmGroup5",
                                new DiagonsticInfo() { ID = "AlarmGroup5", Value = agsVals[4] });
                        }
                        break;
                    case DRIVE_STATE:
                        if (!_diagnosticsSummaryInfo.ContainsKey("DriveState"))
                        {
                            // When offline, the drive state is shown as "---" instead of the
                            // stored value.
                            string driveState = "---";
                            if (IsOnline)
                            {
                                driveState = attr.AsDisplayedValue();
                            }
                            _diagnosticsSummaryInfo.Add("DriveState",
                                new DiagonsticInfo() { ID = "DriveState", Value = driveState });
                        }
                        break;
                    case DRIVE_RUNNING_TIME:
                        if (!_diagnosticsSummaryInfo.ContainsKey("DriveRunningTime"))
                        {
                            // The displayed value must be a whole number of seconds, because
                            // Convert.ToInt32 throws on other text. Example: "90061" becomes
                            // "25:01:01".
                            string driveRTstr = SecondsToTime(Convert.ToInt32(attr.AsDisplayedValue()));
                            _diagnosticsSummaryInfo.Add("DriveRunningTime",
                                new DiagonsticInfo() { ID = "DriveRunningTime", Value = driveRTstr });
                        }
                        break;
                    case MOTOR_RUNNING_TIME:
                        if (!_diagnosticsSummaryInfo.ContainsKey("MotorRunTime"))
                        {
                            string motorRTstr = SecondsToTime(Convert.ToInt32(attr.AsDisplayedValue()));
                            _diagnosticsSummaryInfo.Add("MotorRunTime",
                                new DiagonsticInfo() { ID = "MotorRunTime", Value = motorRTstr });
                        }
                        break;
                    case NUMBER_OF_MOTOR_STARTS:
                        if (!_diagnosticsSummaryInfo.ContainsKey("NumberOfMotorStarts"))
                        {
                            _diagnosticsSummaryInfo.Add("NumberOfMotorStarts",
                                new DiagonsticInfo()
                                {
                                    ID = "NumberOfMotorStarts",
                                    Value = GetDisplayModeValue(attr)
                                });
                        }
                        break;
                    case ACTIVE_ELECTRICAL_OUTPUT_POWER_ESTIMATION:
                        if (!_diagnosticsSummaryInfo.ContainsKey("ActiveElectricalOpPowerEstmation"))
                        {
                            _diagnosticsSummaryInfo.Add("ActiveElectricalOpPowerEstmation",
                                new DiagonsticInfo()
                                {
                                    ID = "ActiveElectricalOpPowerEstmation",
                                    Value = GetDisplayModeValue(attr)
                                });
                        }
                        break;
                }

            }

            // Date and time are added only when both are present and the date parses; otherwise
            // the alarm text stands alone.
            if (!string.IsNullOrEmpty(lastDetectedAlarm))
            {
                string alarm = lastDetectedAlarm;
                if (!string.IsNullOrEmpty(lastDetectedAlarmDate) && !string.IsNullOrEmpty(lastDetectedAlarmTime) && IsValidDate(lastDetectedAlarmDate))
                {
                    alarm = lastDetectedAlarm + "   " + lastDetectedAlarmDate + "   " + lastDetectedAlarmTime;
                }
                if (!_diagnosticsSummaryInfo.ContainsKey("LastAlarm"))
                {
                    _diagnosticsSummaryInfo.Add("LastAlarm",
                        new DiagonsticInfo() { ID = "LastAlarm", Value = alarm });
                }
            }

            return _diagnosticsSummaryInfo.Values.ToList();
        }

        /// <summary>
        /// Returns the Value attribute of the named RAM parameter. It returns null when the id is
        /// empty, the configuration is missing, or the parameter or attribute is absent. A found
        /// attribute is subscribed to ValueChanged and recorded in attributes.
        /// </summary>
        private IAttribute ReadParameterValueAttribute(string paramId)
        {
            IAttribute paramValueAttribute = null;

            if (string.IsNullOrEmpty(paramId))
            {
                return null;
            }

            if (ramConfiguration != null)
            {
                IParameter parameter = ramConfiguration.GetParameter(paramId);
                if (parameter != null)
                {
                    paramValueAttribute = parameter.GetAttribute(VALUE);

                    if (paramValueAttribute != null)
                    {
                        // Removed first, so a repeated read leaves one subscription.
                        paramValueAttribute.ValueChanged -= AttributeOnValueChanged;
                        paramValueAttribute.ValueChanged += AttributeOnValueChanged;
                        if (attributes != null && !attributes.Contains(paramValueAttribute))
                        {
                            attributes.Add(paramValueAttribute);
                        }
                    }
                }
            }

            return paramValueAttribute;
        }

        /// <summary>
        /// When online, reads the fault record from the device through the root brick's
        /// "ReadObjects" communication service and decodes it. When offline, decodes the fault date
        /// and time parameters stored in the RAM configuration. Either way the result lands in
        /// lastDetectedFaultDate and lastDetectedFaultTime.
        /// </summary>
        private void ReadFaultObject()
        {
            if (IsOnline)
            {

                // The service receives this single ushort argument.
                object[] args = new object[] { (ushort)0x1200 };

                var results = _systemBrick.ProtocolsManager.ExecuteCommunicationService("ReadObjects", args);

                // Only a two-element reply made of a bool and a ReadObjectResult array with
                // exactly one element is decoded. Any other reply leaves the cached date and time
                // untouched.
                if (results != null && results.Length == 2 && results[0] is bool &&
                    results[1] is DriveTransportServices.DriveTransportTypes.ReadObjectResult[])
                {
                    DriveTransportServices.DriveTransportTypes.ReadObjectResult[] readObjectResult =
                        (DriveTransportServices.DriveTransportTypes.ReadObjectResult[])results[1];
                    if (readObjectResult != null && readObjectResult.Length == 1)
                    {
                            
                            GetObjectValue(readObjectResult[0]);
                            return;
                        
                    }
                }
            }
            else
            {
                // When offline, the date and time come from the MD0 and DM0 parameters, which
                // GetObjectValue also updates after an online read.
                lastDetectedFaultDate = GetDate();
                lastDetectedFaultTime = GetTime();
            }
        }

        /// <summary>
        /// Decodes the raw text of the fault date parameter as a packed date. Returns empty when
        /// the parameter or its text is missing, and Convert.ToUInt16 throws on text that is not a
        /// number from 0 to 65535.
        /// </summary>
        private string GetDate()
        {
            string date = string.Empty;
            ushort dateVal;
            IParameter parameter = ramConfiguration?.GetParameter(LAST_DETECTED_FAULT_DATE);

            if (parameter != null)
            {
                var attr = parameter?.GetAttribute(VALUE);

                if (!string.IsNullOrEmpty(attr?.AsString()))
                {
                    dateVal = Convert.ToUInt16(attr.AsString());
                    date = ConstructDate(dateVal);
                }
            }
            return date;
        }

        /// <summary>
        /// Splits the stored 16-bit time into two bytes with BitConverter, which puts the low byte
        /// first on a little-endian machine. ConstructTime then prints the high byte before the low
        /// one. Example: 2590 (0x0A1E) gives bytes 30 and 10, and the text "10:30".
        /// </summary>
        private string GetTime()
        {
            string timeStr = string.Empty;
            IParameter parameter = ramConfiguration?.GetParameter(LAST_DETECTED_FAULT_TIME);

            if (parameter != null)
            {
                var attr = parameter?.GetAttribute(VALUE);
                if (!string.IsNullOrEmpty(attr?.AsString()))
                {
                    byte[] timeValue = BitConverter.GetBytes(Convert.ToUInt16(attr.AsString()));
                    timeStr = ConstructTime(timeValue);
                }
            }

            return timeStr;
        }

        /// <summary>
        /// Clears the cached date and time first, so a failed or short read leaves them empty.
        /// Decoding needs a successful result that reports at least 12 bytes.
        /// </summary>
        private void GetObjectValue(DriveTransportServices.DriveTransportTypes.ReadObjectResult readObjectResult)
        {
            lastDetectedFaultDate = "";
            lastDetectedFaultTime = "";

            if (readObjectResult.result != DriveTransportServices.DriveTransportTypes.eReadWriteObj.result_success ||
                readObjectResult.value == null || readObjectResult.length < 12)
            {
                return;
            }

            byte[] buffer = readObjectResult.value;

            // Bytes 3 and 4 hold the date with the high byte first, so swapping them before the
            // little-endian BitConverter rebuilds the value. Example: bytes 0x30 and 0x6F give
            // 0x306F = 12399, which ConstructDate decodes as "15/03/24".
            ushort dateValue = BitConverter.ToUInt16(new byte[] { buffer[4], buffer[3] }, 0);
            // Bytes 8 and 9 hold the time in the same byte order. ConstructTime gets the swapped
            // pair and prints byte 8 before byte 9.
            ushort timeValue = BitConverter.ToUInt16(new byte[] { buffer[9], buffer[8] }, 0);

            lastDetectedFaultDate = ConstructDate(dateValue);
            lastDetectedFaultTime = ConstructTime(new byte[] { buffer[9], buffer[8] });

            // Writes the decoded raw values back into the RAM date and time parameters, which the
            // offline path reads.
            UpdateFaultDateAndTimeParameters(dateValue, timeValue);
        }

        /// <summary>
        /// Index 0 writes the date to MD0 and index 1 writes the time to DM0. A missing
        /// configuration, parameter or attribute skips that write.
        /// </summary>
        private void UpdateFaultDateAndTimeParameters(ushort faultDateValue, ushort faultTimeValue)
        {
            string[] paramIds = new string[2] { LAST_DETECTED_FAULT_DATE, LAST_DETECTED_FAULT_TIME };

            for (int i = 0; i < 2; i++)
            {
                IAttribute dateTimeAttr = ramConfiguration?.GetParameter(paramIds[i])?.GetAttribute(VALUE);
                dateTimeAttr?.ChangeFrom(this, i == 0 ? faultDateValue : faultTimeValue, true);
            }
        }

        /// <summary>
        /// Asks the "ParametersManagerServices" internal service for the attribute's value in
        /// display mode and returns the first returned item as text. Returns an empty string when
        /// the attribute is null or the service returns nothing usable.
        /// </summary>
        protected string GetDisplayModeValue(IAttribute attribute)
        {
            if (attribute != null)
            {
                object[] values = kernel.ServicesManager.ExecuteInternalService(PARAMETER_MANAGER_SERVICE,
                    new object[] {PMServicesType.DISPLAY_MODE, attribute});

                if (values != null && values.Length > 0 && values[0] != null)
                {
                    return values[0].ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps bits of the alarm group status word to ACTIVE or INACTIVE resource strings: bits 0
        /// to 4 go to entries 0 to 4 and bit 15 to entry 5. Example: 0x8005 marks entries 0, 2 and
        /// 5 active. A zero value or a null attribute leaves all six inactive, and non-numeric text
        /// makes Convert.ToUInt16 throw.
        /// </summary>
        private List<string> ReadAGSValue(IAttribute agsValueAttribute)
        {
            var agsStates = new List<string>()
            {
                Properties.Resources.INACTIVE, Properties.Resources.INACTIVE, Properties.Resources.INACTIVE,
                Properties.Resources.INACTIVE, Properties.Resources.INACTIVE, Properties.Resources.INACTIVE
            };
            if (agsValueAttribute != null)
            {
                ushort agsValue = Convert.ToUInt16(agsValueAttribute.AsString());

                if (agsValue != 0)
                {
                    agsStates[0] = ((agsValue >> 0) & 1) == 1 ? Properties.Resources.ACTIVE : Properties.Resources.INACTIVE;
                    agsStates[1] = ((agsValue >> 1) & 1) == 1 ? Properties.Resources.ACTIVE : Properties.Resources.INACTIVE;
                    agsStates[2] = ((agsValue >> 2) & 1) == 1 ? Properties.Resources.ACTIVE : Properties.Resources.INACTIVE;
                    agsStates[3] = ((agsValue >> 3) & 1) == 1 ? Properties.Resources.ACTIVE : Properties.Resources.INACTIVE;
                    agsStates[4] = ((agsValue >> 4) & 1) == 1 ? Properties.Resources.ACTIVE : Properties.Resources.INACTIVE;
                    agsStates[5] = ((agsValue >> 15) & 1) == 1 ? Properties.Resources.ACTIVE : Properties.Resources.INACTIVE;
                }
            }

            return agsStates;
        }

        #region Fault Date and time

        /// <summary>
        /// Parses the displayed value as a packed ushort date. Text that is not such a number gives
        /// an empty string instead of an exception.
        /// </summary>
        private string GetDate(IAttribute attribute)
        {
            string date = "";
            
            ushort dateValue;

            if (ushort.TryParse(attribute.AsDisplayedValue(), out dateValue))
            {
                date = ConstructDate(dateValue);
            }
            return date;
        }

        /// <summary>
        /// Accepts only two-digit day, month and year separated by slashes, using the invariant
        /// culture. "15/03/24" passes, while an empty string or a day or month of 00 fails.
        /// </summary>
        private bool IsValidDate(string date)
        {
            DateTime validDate;
            validDate = new DateTime();
            return DateTime.TryParseExact(date, "dd'/'MM'/'yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out validDate);
        }

        /// <summary>
        /// Unpacks the day from bits 0 to 4, the month from bits 5 to 8 and the year from bits 9 to
        /// 15, each printed with two digits. Example: 12399 gives day 15, month 3 and year 24, so
        /// "15/03/24". Zero gives an empty string.
        /// </summary>
        private string ConstructDate(ushort dateValue)
        {
            string date = "";
            if (dateValue != 0)
            {
                ushort day = (ushort)((dateValue >> 0) & (0x1F));
                ushort month = (ushort)((dateValue >> 5) & (0xF));
                ushort year = (ushort)((dateValue >> 9) & (0x7F));

                date = string.Format("{0:00}/{1:00}/{2:00}", day, month, year);
            }
            return date;
        }

        /// <summary>
        /// Uses the attribute's raw bytes. Anything other than exactly two bytes yields an empty
        /// string.
        /// </summary>
        private string GetTime(IAttribute attribute)
        {
            byte[] buffer;

            buffer = attribute.AsBytes();
            
            return ConstructTime(buffer);
        }

        /// <summary>
        /// Prints the second byte, then the first, each as a two-digit decimal, so bytes 30 and 10
        /// give "10:30". A null array or one whose length is not two gives an empty string.
        /// </summary>
        private string ConstructTime(byte[] timeBytes)
        {

            string time = "";
            if (timeBytes != null && timeBytes.Length == 2)
            {
                ushort min = Convert.ToUInt16(timeBytes[0].ToString(), 10);
                ushort sec = Convert.ToUInt16(timeBytes[1].ToString(), 10);

                time = string.Format("{0:00}:{1:00}", sec, min);
            }
            return time;
        }

        /// <summary>
        /// Prints whole hours without wrapping at 24, then minutes and seconds. Example: 90061
        /// gives "25:01:01" and 59 gives "0:00:59".
        /// </summary>
        private string SecondsToTime(int seconds)
        {
            TimeSpan parsedSeconds = new TimeSpan(0, 0, seconds);
            return string.Format("{0:0}:{1:00}:{2:00}", Math.Floor(parsedSeconds.TotalHours), parsedSeconds.Minutes, parsedSeconds.Seconds);
        }

        #endregion

        #endregion

        #region Support Business

        /// <summary>
        /// Builds an entry whose ID matches its dictionary key. It is used for the alarm group
        /// entries.
        /// </summary>
        DiagonsticInfo GetDiagonsticInfoObject(string id, string value)
        {
            return new DiagonsticInfo()
            {
                ID = id,
                Value = value
            };
        }

        /// <summary>
        /// Based on the Attribute session Id and update the Corresponding 
        /// Diagnostics Dtm attribute and update the UI field 
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="attribute"> attribute whose value is changed</param>
        private void AttributeOnValueChanged(object sender, IAttribute attribute)
        {
            // Dispatches on the changed attribute's parameter id and overwrites the affected
            // entries, adding them if absent. It then sends the full list to the UI even when no
            // case matched.
            string paramId = attribute.Parent.Id;

            DiagonsticInfo info = new DiagonsticInfo()
            {
                ID = string.Empty,
                Value = string.Empty
            };

            switch (paramId)
            {
                #region Last Detected Fault (LFT)
                case LAST_DETECTED_FAULT:
                    // Refreshes the cached fault date and time before composing the text. Here
                    // they are appended whenever both are non-empty.
                    ReadFaultObject();
                    string faultDis = attribute.AsDisplayedValue() + " [" + attribute.AsString() + "]";
                    if (!string.IsNullOrEmpty(lastDetectedFaultDate) && !string.IsNullOrEmpty(lastDetectedFaultTime))
                    {
                        faultDis += "   " + lastDetectedFaultDate + "   " + lastDetectedFaultTime;
                    }

                    info.ID = "LastFault";
                    info.Value = faultDis;
                    _diagnosticsSummaryInfo["LastFault"] = info;
                    break;
                #endregion

                // A PS30 change re-runs this handler for the LFT attribute, which rebuilds
                // "LastFault". That inner call sends its own event, so one PS30 change produces
                // two notifications.
                case "PS30":
                    // Re-reading also re-subscribes the attribute, and ReadParameterValueAttribute
                    // keeps that to a single subscription.
                    var _lastDetectedFaultAttr = ReadParameterValueAttribute(LAST_DETECTED_FAULT);
                    if (_lastDetectedFaultAttr != null)
                        AttributeOnValueChanged(this, _lastDetectedFaultAttr);
                break;

                #region Last Detected Alarm (LALR)
                case LAST_DETECTED_ALARM :
                    lastDetectedAlarm = attribute.AsDisplayedValue() + " [" + attribute.AsString() + "]";
                    string alarmDis = lastDetectedAlarm;

                    if (!string.IsNullOrEmpty(lastDetectedAlarmDate) && !string.IsNullOrEmpty(lastDetectedAlarmTime))
                    {
                        alarmDis += "   " + lastDetectedAlarmDate + "   " + lastDetectedAlarmTime;
                    }

                    info.ID = "LastAlarm";
                    info.Value = alarmDis;
                    _diagnosticsSummaryInfo["LastAlarm"] = info;
                    break;
                case LAST_DETECTED_ALARM_DATE :
                    lastDetectedAlarmDate = GetDate(attribute);

                    // Rebuilds the whole alarm text from the new date plus the alarm and time
                    // already cached.
                    string aldDis = lastDetectedAlarm + "   " +  lastDetectedAlarmDate + "   " + lastDetectedAlarmTime;

                    info.ID = "LastAlarm";
                    info.Value = aldDis;
                    _diagnosticsSummaryInfo["LastAlarm"] = info;
                    break;
                case LAST_DETECTED_ALARM_TIME :

                    lastDetectedAlarmTime = GetTime(attribute);

                    // Rebuilds the alarm text from the new time plus the alarm and date already
                    // cached.
                    string altDis = lastDetectedAlarm + "   " + lastDetectedAlarmDate + "   " + lastDetectedAlarmTime;

                    info.ID = "LastAlarm";
                    info.Value = altDis;
                    _diagnosticsSummaryInfo["LastAlarm"] = info;
                    break;
                #endregion
                #region Alarm group states (AGS)
                // Only the first five group states are stored, as in the summary request.
                case ALARM_GROUP_STATUS :
                    List<string> agsVals = ReadAGSValue(attribute);
                    _diagnosticsSummaryInfo["AlarmGroup1"] = GetDiagonsticInfoObject("AlarmGroup1", agsVals[0]);
                    _diagnosticsSummaryInfo["AlarmGroup2"] = GetDiagonsticInfoObject("AlarmGroup2", agsVals[1]);
                    _diagnosticsSummaryInfo["AlarmGroup3"] = GetDiagonsticInfoObject("AlarmGroup3", agsVals[2]);
                    _diagnosticsSummaryInfo["AlarmGroup4"] = GetDiagonsticInfoObject("AlarmGroup4", agsVals[3]);
                    _diagnosticsSummaryInfo["AlarmGroup5"] = GetDiagonsticInfoObject("AlarmGroup5", agsVals[4]);
                    break;
                #endregion
                #region Device State (HMIS)
                // This stores the displayed value whether or not the presenter is online.
                case DRIVE_STATE :


                    info.ID = "DriveState";
                    info.Value = attribute.AsDisplayedValue();
                    _diagnosticsSummaryInfo["DriveState"] = info;
                    break;
                #endregion
                #region Time Running (RTH)
                case DRIVE_RUNNING_TIME:
                    // Uses the same seconds-to-"h:mm:ss" formatting as the summary request.
                    // Non-numeric text throws here, inside the event handler.
                    string driveRTstr = SecondsToTime(Convert.ToInt32(attribute.AsDisplayedValue()));

                    info.ID = "DriveRunningTime";
                    info.Value = driveRTstr;
                    _diagnosticsSummaryInfo["DriveRunningTime"] = info;
                    break;
                case MOTOR_RUNNING_TIME:
                    string motorRTstr = SecondsToTime(Convert.ToInt32(attribute.AsDisplayedValue()));

                    info.ID = "MotorRunTime";
                    info.Value = motorRTstr;
                    _diagnosticsSummaryInfo["MotorRunTime"] = info;
                    break;
                #endregion
                #region Number of Motor Starts (NSM)
                case NUMBER_OF_MOTOR_STARTS :
                    info.ID = "NumberOfMotorStarts";
                    info.Value = attribute.AsDisplayedValue();
                    _diagnosticsSummaryInfo["NumberOfMotorStarts"] = info;
                    break;
                #endregion

                case ACTIVE_ELECTRICAL_OUTPUT_POWER_ESTIMATION:
                    info.ID = "ActiveElectricalOpPowerEstmation";
                    info.Value = GetDisplayModeValue(attribute);
                    _diagnosticsSummaryInfo["ActiveElectricalOpPowerEstmation"] = info;
                    break;
            }

            //Notify the value changes
            NotifyHMIEventOccured(new UiEventMessage[]
            {
                new HMIEventMessage(
                    panelId,
                    "DiagnosticsSummaryChange",
                    _diagnosticsSummaryInfo.Values.ToList())
            });
        }

        #endregion
    }
}
