/*
 * Decides whether the HMI shows a parameter. Members of the TimeDelaycontrol group are shown only
 * when the TimeDelayControlGroupVisibilityService is registered on the device or the displayed RAM
 * AP25 value is "1". Every other parameter is always shown. The group's parameter ids are read
 * from the device model and cached once the group has been found.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;

using ArchitectureLayer.Architecture;
using CommonDtmPresenter.Personalisation;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace OpalDriveFunctionServices.QrCode
{
    /// <summary>
    /// OpalPersonalisationPresenter is the class for all the textboxes in sheet user customization and qrcode
    /// </summary>
    public class OpalPersonalisationPresenter : PersonalisationPresenter
    {
        #region Variable

        /// <summary>
        /// Set by UpdateParameterGroup when the group exists. IsParameterDisplayedInHmiNode copies
        /// it into _isTimDelayGroupListUpdated so the group list stops being re-read.
        /// </summary>
        private bool _isTdcGroupListUpdated = false;
        private bool _isTimDelayGroupListUpdated = false;
        private List<string> _timeDelayGroupParameters = new List<string>();
        private const string TimeDelayGroup = "TimeDelaycontrol";

        private IAttribute _synchronizedAttribute = null;

        private const string EnvironmentModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        private const string TDCParameterService = "TimeDelayControlGroupVisibilityService";

        #endregion

        public override bool IsParameterDisplayedInHmiNode(IParameter parameter)
        {
            bool isVisible = true;

            try
            {
                // The group list is read until the model's group has been found; an empty list
                // from a missing model or group is read again on the next call.
                if (!_isTimDelayGroupListUpdated)
                {
                    _timeDelayGroupParameters = UpdateParameterGroup(TimeDelayGroup);
                    if (_isTdcGroupListUpdated)
                    {
                        _isTimDelayGroupListUpdated = true;
                    }
                }

                // Ids are compared as strings. A null parameter, or one outside the group, keeps
                // the default of visible.
                if (parameter != null && _timeDelayGroupParameters != null && _timeDelayGroupParameters.Contains(parameter != null ? parameter.Id.ToString() : null))
                {
                    // The service check comes first, so AP25 is read only when the service is
                    // absent.
                    isVisible = IsTDCParameterServiceRegistered() || this.GetAp25Value();
                }
            }
            catch (Exception e)
            {

            }
            // An exception during the checks leaves the parameter visible.
            return isVisible;

        }

        private bool IsTDCParameterServiceRegistered()
        {
            return deviceBrick.SynchronousServiceExists(TDCParameterService);
        }

        private List<string> UpdateParameterGroup(string groupName)
        {

            List<string> parameterList = new List<string>();

            IGroup timeDelayGroup = deviceModel?.GetGroup(groupName);
            if (timeDelayGroup != null)
            {
                // Collects the group's parameter ids in its local-id order. An entry that is not
                // an IParameter adds a null id.
                foreach (var prm in timeDelayGroup?.GetParametersByLocalId())
                {
                    IParameter parameter = prm.Value as IParameter;
                    parameterList.Add(parameter?.Id);
                }

                _isTdcGroupListUpdated = true;
            }

            return parameterList;
        }

        private bool GetAp25Value()
        {
            bool isVisible = false;
            if (deviceModel != null)
            {
                IParameter keyPressLockStatus = deviceModel?.GetConfiguration("RAM")?.GetParameter("AP25");
                if (keyPressLockStatus != null)
                {
                    var parameterAttribute = keyPressLockStatus?.GetAttribute("Value");
                    var value = parameterAttribute?.AsDisplayedValue();
                    // Only a displayed value of exactly "1" counts. A missing model, parameter or
                    // attribute hides the group members unless the service exists.
                    isVisible = value == "1" ? true : false;
                }
            }

            return isVisible;
        }
    }
}
