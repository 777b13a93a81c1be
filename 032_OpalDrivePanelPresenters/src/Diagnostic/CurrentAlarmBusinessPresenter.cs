/*
 * Tracks which device alarms are currently active and reports them to the HMI. Initialize looks up
 * the parameter manager brick for the kernel's domain and takes the "Alarms" configuration from
 * its "DeviceParameters" model. GetNotification rebuilds the currentStatusAlarms dictionary from
 * each alarm parameter's AlarmOccured attribute. For every alarm that has that attribute, it
 * registers a link, so later flips arrive in NotificationLinkedDataHasChanged, which adds or
 * removes dictionary entries and sends NewNotification or RemoveNotification. Probable cause and
 * troubleshoot text are read lazily from the Cause and Remedy attributes and cached on the
 * dictionary entry. ReleasePresenter drops every registered link.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace OpalDrivePanelPresenters.Diagnostic
{
    public class CurrentAlarmBusinessPresenter : DiagnosticPresenter.BaseNotificationBusinessPresenter
    {
        /// <summary>
        /// Appended to kernel.DomainId to form the full element path of the brick.
        /// </summary>
        private const string DEVICE_PARAM_MANAGER_BRICK_PATH = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string ALARMS_CONFIGURATION = "Alarms";
        private const string DEVICE_PARAMETERS = "DeviceParameters";

        #region  Variables
        /// <summary>
        /// Stays null until Initialize finds the model; ReadCurretAlarms and
        /// GetTroubleShootInfoForAlarmId return early while it is null.
        /// </summary>
        ParametersManager.Valorizations.Configurations.IConfiguration  alrmConfiguration = null;
        /// <summary>
        /// Keyed by alarm parameter Id. It is null until the first GetNotification, and that call
        /// replaces it with a fresh dictionary every time.
        /// </summary>
        Dictionary<string,DiagnosticCommon.AlarmInfo> currentStatusAlarms = null;
        #endregion

        #region Properties
        /// <summary>
        /// Attribute ids read from each alarm parameter in the Alarms configuration.
        /// </summary>
        protected class AttributeNames
        {
            public const string AtbAlarmOccured = "AlarmOccured";
            public const string AtbCode = "Code";
            public const string AtbLongLabel = "LongLabel";
            public const string AtbCause = "Cause";
            public const string AtbRemedy = "Remedy";
        }

        protected IModel DeviceModel
        {
            get;
            set;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Also removes the links that ReadCurretAlarms registered, so no callbacks reach a
        /// released presenter.
        /// </summary>
        public override bool ReleasePresenter()
        {
            bool releasePresenter = base.ReleasePresenter();
            base.Linker.UnRegisterAllLinks();
            return releasePresenter;
        }
        /// <summary>
        /// Returns true once brick and model are found; alrmConfiguration is stored even if
        /// GetConfiguration gives null, and success is still reported.
        /// </summary>
        protected override bool Initialize()
        {
            bool intializationSuccess = false;
            if (kernel == null)
            {
                return false;
            }

            string domainId = kernel.DomainId;

            ParametersManager.Architecture.ParametersManagerBrick deviceParametersManagerBrick = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(domainId + DEVICE_PARAM_MANAGER_BRICK_PATH);

            if (deviceParametersManagerBrick != null)
            {
                DeviceModel = deviceParametersManagerBrick.GetModel(DEVICE_PARAMETERS);

                if (DeviceModel != null)
                {
                    alrmConfiguration = DeviceModel.GetConfiguration(ALARMS_CONFIGURATION);
                    intializationSuccess = true;
                }
            }

            return intializationSuccess;
        }

        #region Working Methods
        protected override object GetNotification()
        {
            // The read must come first: GetCurrentAlarms copies the dictionary that
            // ReadCurretAlarms has just rebuilt.
            ReadCurretAlarms();
            return GetCurrentAlarms();
        }

        /// <summary>
        /// Returns null for an empty id or an alarm not in the dictionary. Otherwise it returns the
        /// cached cause, or reads the Cause attribute again; if that is empty too, it stores the
        /// resource text, so the next call for that id returns it without any lookup.
        /// </summary>
        protected override string GetProbableCause(string id)
        {
            string probableCauseForAlarm = null;
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (currentStatusAlarms != null && currentStatusAlarms.ContainsKey(id))
            {
                probableCauseForAlarm = currentStatusAlarms[id].ProbableCauseForAlarm;
                if (string.IsNullOrEmpty(probableCauseForAlarm))
                {
                    probableCauseForAlarm = ReadProbableCause(id);
                    if (string.IsNullOrEmpty(probableCauseForAlarm))
                    {
                        probableCauseForAlarm = Properties.Resources.PROBABLE_CAUSE_NOT_AVAILABLE;
                    }
                    currentStatusAlarms[id].ProbableCauseForAlarm = probableCauseForAlarm;
                }
            }
            return probableCauseForAlarm;
        }

        /// <summary>
        /// Same lazy pattern with the Remedy attribute, but the fallback is "", which IsNullOrEmpty
        /// still treats as missing, so every later call for that id scans the configuration again.
        /// </summary>
        protected override string GetTroubleshootLink(string id)
        {
            string troubleShootSection = null;
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (currentStatusAlarms != null && currentStatusAlarms.ContainsKey(id))
            {
                troubleShootSection = currentStatusAlarms[id].TroubleshootSection;
                if (string.IsNullOrEmpty(troubleShootSection))
                {
                    troubleShootSection = ReadTroubleShootLink(id);
                    if (string.IsNullOrEmpty(troubleShootSection))
                    {
                        troubleShootSection = "";
                    }
                    currentStatusAlarms[id].TroubleshootSection = troubleShootSection;
                }
            }
            return troubleShootSection;
        }

        /// <summary>
        /// Alarms have no parameter table, so the caller always receives null here.
        /// </summary>
        protected override DataTable GetNotificationParameterList(string id, int controlId)
        {
            return null;
        }
        #endregion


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
            //A notification parameter has changed
            base.NotificationLinkedDataHasChanged(objectId, newValue);
            // alarmOccured stays false when the value is not a bool or the id is not a non-empty
            // string, which sends such a change into the removal branch.
            bool alarmOccured = false;
            string parameterId = objectId as string;

            if (newValue is bool && !string.IsNullOrEmpty(parameterId))
            {
                alarmOccured = (bool)newValue;
            }

            if (alarmOccured == true)
            {
                // A repeated true for an alarm already in the dictionary is ignored; without this,
                // Add would throw on the duplicate key.
                if (IsAlarmNew(parameterId) == false)
                {
                    return;
                }
                // Builds the entry the same way as ReadCurretAlarms, seeding the probable cause
                // from the Cause attribute.
                IParameter alarm = alrmConfiguration.GetParameter(parameterId);
                if (alarm != null)
                {
                    DiagnosticCommon.AlarmInfo alrmInfo = new DiagnosticCommon.AlarmInfo();
                    alrmInfo.Id = alarm.Id;
                    alrmInfo.Code = GetAttributeValue(alarm, AttributeNames.AtbCode);
                    alrmInfo.LongLabel = GetAttributeValue(alarm, AttributeNames.AtbLongLabel);
                    alrmInfo.ProbableCauseForAlarm = GetAttributeValue(alarm, AttributeNames.AtbCause);
                    currentStatusAlarms.Add(alrmInfo.Id, alrmInfo);
                    SendInfoToHMI("NewNotification", alrmInfo);
                }
            }
            else
            {
                // IsAlarmNew returning false means the id is in a non-empty dictionary, so only
                // tracked alarms are removed and announced.
                if (!(String.IsNullOrEmpty(parameterId)) && IsAlarmNew(parameterId) == false)
                {
                    currentStatusAlarms.Remove(parameterId);
                    SendInfoToHMI("RemoveNotification", parameterId);
                }
            }
        }
        #endregion

        #region Working Methods
        /// <summary>
        /// There are multiple cases in which the Alarm should not be added to the GetCurrentAlarm notification list.
        /// Note:* If the alarm is inhibited it is not added to the notification list, though the AlarmOccured is true.
        /// *If the alarm occurred flag is set back to false it should not be added to the list even when the inhibit is set back to false.
        /// </summary>
        private void ReadCurretAlarms()
        {
            Boolean alarmOccured = false;
            // A new dictionary on each call drops alarms that cleared since the previous read.
            currentStatusAlarms = new Dictionary<string, DiagnosticCommon.AlarmInfo>();

            if (alrmConfiguration == null)
            {
                return;
            }

            foreach (IParameter alarm in alrmConfiguration.GetParameters())
            {
                // Reset per alarm so a parameter without the AlarmOccured attribute does not
                // inherit the previous alarm's state.
                alarmOccured = false;
                IAttribute alarmOccuredAttribute = alarm.GetAttribute(AttributeNames.AtbAlarmOccured);
                if (alarmOccuredAttribute != null)
                {
                    alarmOccured = alarmOccuredAttribute.AsBoolean();
                    // The link is registered for inactive alarms too, so an alarm that later
                    // becomes active reaches NotificationLinkedDataHasChanged; the link id is the
                    // alarm Id and the target is "PMId|Path|ATB#AlarmOccured".
                    Linker.RegisterLink(alarm.Id, alarm.PMId + "|" + alarm.Path + "|ATB#" + AttributeNames.AtbAlarmOccured);
                }

                // IsAlarmNew also skips a second parameter with an Id that is already in the
                // dictionary, keeping Add from throwing.
                if ((alarmOccured == true) && (IsAlarmNew(alarm.Id)))
                {
                    DiagnosticCommon.AlarmInfo alrmInfo = new DiagnosticCommon.AlarmInfo();
                    alrmInfo.Id = alarm.Id;
                    alrmInfo.Code = GetAttributeValue(alarm, AttributeNames.AtbCode);
                    alrmInfo.LongLabel = GetAttributeValue(alarm, AttributeNames.AtbLongLabel);
                    alrmInfo.ProbableCauseForAlarm = GetAttributeValue(alarm, AttributeNames.AtbCause);
                    currentStatusAlarms.Add(alrmInfo.Id, alrmInfo);
                }
            }
        }


        /// <summary>
        /// Gets the current Alarms or null
        /// </summary>
        /// <returns>The current Alarms, or null</returns>
        private IList<DiagnosticCommon.AlarmInfo> GetCurrentAlarms()
        {
            if (currentStatusAlarms == null)
            {
                return null;
            }
            else
            {
                // Returns a copy, so later changes to the dictionary in the callback do not alter
                // a list the caller already holds.
                return new List<DiagnosticCommon.AlarmInfo>(currentStatusAlarms.Values);
            }
        }
        /// <summary>
        /// True when the dictionary is null or empty, whatever the id; otherwise true for a null id
        /// or a key not present. For example, with an empty dictionary any id, tracked or not,
        /// counts as new.
        /// </summary>
        private Boolean IsAlarmNew(String id)
        {
            Boolean isNew = false;
            if ((currentStatusAlarms != null) && (currentStatusAlarms.Count > 0))
            {
                if (id == null || (!currentStatusAlarms.ContainsKey(id)))
                {
                    isNew = true;
                }
            }
            else
            {
                isNew = true;
            }
            return isNew;
        }
        /// <summary>
        /// Tries the attribute through GetAttribute first, then through
        /// ICustomParameter.HasAttribute, and returns String.Empty when neither finds it.
        /// </summary>
        private String GetAttributeValue(IParameter parameter, String attributeId)
        {
            if (parameter != null && !string.IsNullOrEmpty(attributeId))
            {
                IExtendedAttribute extendedAttribute = parameter.GetAttribute(attributeId);
                IAttribute attribute = extendedAttribute;

                if (extendedAttribute != null)
                {
                    return attribute.AsString();
                }
            }

            // Also reached with a null parameter, because the as-cast then yields null and the
            // method falls through to String.Empty.
            ICustomParameter customParameter = parameter as ICustomParameter;
            //Since StandardParameter does not have HasAttribute.
            if (customParameter != null && !String.IsNullOrEmpty(attributeId) && customParameter.HasAttribute(attributeId))
            {
                return customParameter.GetAttributeValue(attributeId);
            }
            return String.Empty;
        }
        private string ReadProbableCause(string id)
        {
            return GetTroubleShootInfoForAlarmId(id, AttributeNames.AtbCause);
        }

        private string ReadTroubleShootLink(string id)
        {
            return GetTroubleShootInfoForAlarmId(id, AttributeNames.AtbRemedy);
        }

        /// <summary>
        /// Scans every parameter with no early exit, so when several share the id the last one's
        /// attribute wins; returns null when nothing matches or there is no configuration.
        /// </summary>
        private string GetTroubleShootInfoForAlarmId(string id, string attribute)
        {
            string remedyForAlarm = null;
            if (alrmConfiguration == null)
                return null;
            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(attribute))
            {
                IList<IParameter> parameters = alrmConfiguration.GetParameters();
                if (parameters != null && parameters.Count > 0)
                {
                    foreach (IParameter param in parameters)
                    {
                        if (param != null && param.Id == id)
                        {
                            remedyForAlarm = GetAttributeValue(param, attribute);
                        }
                    }
                }
            }
            return remedyForAlarm;
        }
        #endregion
    }
}
