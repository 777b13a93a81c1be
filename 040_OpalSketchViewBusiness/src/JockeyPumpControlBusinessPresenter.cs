/*
 * Answers the "InitData" info request itself: it gathers the "Value" attribute of each parameter
 * in the device model's "JockeyPump" group into a per-instance dictionary keyed by parameter id.
 * All other requests, initialization and actions go to SketchViewCommonBusinessPresenter. The
 * dictionary lasts across requests until ReleasePresenter clears it, so a repeated InitData adds
 * only ids not yet cached.
 */
using CommonDtmPresenter.Common;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using System.Collections.Generic;

using UIMessagesLibrary.UISpecificMessages;

namespace OpalSketchViewBusiness
{
    public class JockeyPumpControlBusinessPresenter : SketchViewCommonBusinessPresenter
    {
        #region Data Members

        /// <summary>
        /// Writable parameters,where key value is the parameter Id and IAttribute value the parameter
        /// </summary>
        private readonly Dictionary<string, IAttribute> writableParameters = new Dictionary<string, IAttribute>();

        #endregion

        #region Public methods

        #region ISketchViewBusinessPresenter Interface
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            UiResponseMessage response = null;

            // Only a GetInfoRqst whose InfoId matches "InitData" exactly (case-sensitive) is
            // answered here. Other info ids and all other message types go to the base presenter.
            switch (request)
            {
                case GetInfoRqst getInfoRqst:
                    {
                        if (getInfoRqst.InfoId == "InitData")
                        {
                            response = GetInfoIdValue(getInfoRqst.InfoId);
                        }
                        else
                        {
                            response = base.TreatCurrentRequest(request);
                        }
                    }
                    break;
                default:
                    {
                        response = base.TreatCurrentRequest(request);
                        break;
                    }
            }
            return response;
        }

        public override bool InitializePresenter(string jockeyPumpPanelId)
        {
            return base.InitializePresenter(jockeyPumpPanelId);
        }

        public override bool ReleasePresenter()
        {
            // Clearing first means a later InitData rebuilds the cache from the current device
            // model and drops the old entries.
            writableParameters.Clear();

            return base.ReleasePresenter();
        }
        #endregion

        #region BusinessPresenterBase Abstract Methods
        #region Actions methods
        public override PerformActionRspExt ExecuteAction(string actionId, object arguments)
        {
            var response = new PerformActionRspExt(panelId) { Success = true };
            return base.ExecuteAction(actionId, arguments);
        }
        #endregion
        #endregion
        #endregion

        #region Private methods

        /// <summary>
        /// Gets the value of the requested information.
        /// </summary>
        /// <param name="infoId">The information unique ID.</param>
        private UiResponseMessage GetInfoIdValue(string infoId)
        {
            // The response carries this presenter's panel id and echoes the InfoId. Value stays
            // unset for any id other than "InitData".
            var response = new GetInfoRsp(this.panelId)
            {
                InfoId = infoId
            };

            if (infoId == "InitData")
            {
                response.Value = GetInitialData();
            }

            return response;
        }

        /// <summary>
        /// Gets the initial data.
        /// </summary>
        private object GetInitialData()
        {
            var pageParameters = DeviceModel.GetGroup("JockeyPump").GetParameters();
            // For an empty group, the response value is false and the dictionary is left
            // unchanged.
            if (pageParameters.Count == 0)
                return false;

            foreach (var parameter in pageParameters)
            {
                IExtendedAttribute attribute = parameter.GetAttribute("Value");
                // Parameters without a "Value" attribute are skipped. An id already present keeps
                // its first attribute, so repeated calls do not hit a duplicate key.
                if (attribute != null && !writableParameters.ContainsKey(parameter.Id))
                    writableParameters.Add(parameter.Id, attribute);
            }

            // True only means the group had parameters, even if none of them had a "Value"
            // attribute.
            return true;
        }
        #endregion
    }
}
