/*
 * Answers HMI requests for an Ethernet IP diagnostic panel: an "EthernetIpDiagnosticInfo" info
 * request gets an empty list, a "ResetCounters" action gets a null response, and every other
 * request goes to the base presenter.
 */
using System;
using System.Collections.Generic;
using UIMessagesLibrary.UISpecificMessages;
using KernelInterfaces.Techno;
using GUIDeviceLibrary.SketchView;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;

namespace OpalDrivePanelPresenters.Diagnostic
{
    public class EthernetIpBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        private const string DEVICE_PARAM_MANAGER_BRICK_PATH = "#DEV#Drive#DeviceModule.CD.ParameterModel";

        public override bool InitializePresenter(string id)
        {
            string domainId = kernel.DomainId;

            ParametersManagerBrick deviceParametersManagerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(domainId + DEVICE_PARAM_MANAGER_BRICK_PATH);

            return base.InitializePresenter(id);
        }

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            GetInfoRqst getinfo;
            PerformActionRqst performActionRqst;
            // Stays null unless a branch assigns it; the ResetCounters branch assigns nothing, so
            // that request is answered with null.
            UiResponseMessage response = null;

            if ((getinfo = request as GetInfoRqst) != null)
            {
                // Only this info id is handled here; other info requests fall to the base
                // presenter.
                if (getinfo.InfoId == "EthernetIpDiagnosticInfo")
                {
                    // Load and Fill Info
                    response = new GetInfoRsp(panelId)
                    {
                        Value = GetEthernetIpInfo()
                    };
                }
                else
                {
                   response = base.TreatCurrentRequest(request);
                }
            }
            else  if (((performActionRqst = request as PerformActionRqst) != null)&& ("ResetCounters".Equals(performActionRqst.ActionId)))
            {

            }else
            {
                response = base.TreatCurrentRequest(request);
            }

            return response;
        }        

        /// <summary>
        /// Always returns a new, empty list, so the panel receives no entries.
        /// </summary>
        private List<GetInfoRsp> GetEthernetIpInfo()
        {
            List<GetInfoRsp> infoRspList = new List<GetInfoRsp>();
            return infoRspList;
        }
    }
}
