using ParametersManager.Architecture;
using ParametersManager.Tools;
using ParametersManager.Valorizations.Groups;
using UIMessagesLibrary.UISpecificMessages;

namespace CommonSafetyPresenter.Dialogs
{
    using System;
    using GUILibraryInterfaces.UIPresenter;
    using KernelInterfaces.Techno;
    using CommonDtmPresenter.Module.ConfViewer.Common;
    using ParametersManager.Valorizations.Model;

    /// <summary>
    /// Business presenter for the dialog cancelling the safety parameter changes
    /// </summary>
    public class CancelSafetyParameterChangesDialogBusinessPresenter : PSDialogBoxGenericPresenter
    {
        /// <summary>
        /// Memory of the drive parameters model
        /// </summary>
        private IModel _safetydeviceParametersModel;

        /// <summary>
        /// The safety device parameter model path
        /// </summary>
        [ElementPath("#DEV#Drive$DEV#OB3#DeviceModule.CD.ParameterModel")]
        protected const string SafetyDeviceParametersModelPath = "#DEV#Drive$DEV#OB3#DeviceModule.CD.ParameterModel";

        /// <summary>
        /// The model copier
        /// </summary>
        private readonly ParametersManagerElementCopier _modelCopier = new ParametersManagerElementCopier();

        /// <summary>
        /// Treats the current request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>producted response message</returns>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            UiResponseMessage rsp = null;
            // Only "ResetSafetyMode" is handled here; any other SetInfo request is passed to the
            // base presenter.
            if (request is SetInfoRqst)
            {
                var rqst = request as SetInfoRqst;

                if (rqst.InfoId == "ResetSafetyMode")
                {
                    rsp = SetInfo(rqst.InfoId, rqst.Value);
                }
                else
                {
                    rsp = base.TreatCurrentRequest(request);
                }
            }
            else if (request is GetInfoRqst)
            {
                // GetInfo requests go to the base presenter unchanged. Any other request type
                // leaves the response null.
                rsp = base.TreatCurrentRequest(request);
            }
            else
            {
                // NOP for now 
            }

            return rsp;
        }

        /// <summary>
        /// Sets the info.
        /// </summary>
        /// <param name="infoId">The info id.</param>
        /// <param name="arguments">The arguments.</param>
        /// <returns>producted response message</returns>
        public virtual UiResponseMessage SetInfo(string infoId, object arguments)
        {
            // The response reports Success only for "ResetSafetyMode". For any other info id it is
            // returned with Success left at its default.
            var rsp = new SetInfoRsp(panelId);
            if (infoId == "ResetSafetyMode")
            {
                rsp.Success = ResetSafetyParameters();
            }

            return rsp;
        }

        /// <summary>
        /// Resets the safety parameters.
        /// </summary>
        /// <returns>true if Success</returns>
        private bool ResetSafetyParameters()
        {
            // This relies on InitializePresenter having set the model first. Without that, this
            // line throws on a null reference.
            IGroup safetyGroup = _safetydeviceParametersModel.GetGroup("SafetyConfigParameters");
            // With no such group, nothing is reset, but the method still reports success.
            if (safetyGroup != null)
            {

                foreach (var drvParameter in safetyGroup.GetParameters())
                {
                    // Every parameter except "SC29" is reset, so SC29 keeps its current value.
                    if (drvParameter.Id != "SC29")
                    {
                        // The copier is shared across calls, so its attribute list is cleared each
                        // time. Without the Reset, the "FactoryValue" to "Value" mapping would be
                        // added again on every parameter.
                        _modelCopier.Reset();
                        _modelCopier.AddAttributeToCopy("FactoryValue", "Value");
                        // Source and target are the same parameter, so its own FactoryValue is
                        // copied into its Value.
                        _modelCopier.CopyParameter(drvParameter, drvParameter, true);
                    }
                }
            }

            // The result never reports a failure, even when the group is missing.
            return true;
        }

        /// <summary>
        /// Captures the response generated from the external presenter.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>producted response message</returns>
        public override UiResponseMessage TreatCurrentExternalRequest(UiRequestMessage request)
        {
            return null;
        }

        /// <summary>
        /// Initializes the presenter.
        /// </summary>
        /// <param name="Id">Presenter's identifier</param>
        /// <returns>true if success</returns>
        public override bool InitializePresenter(String Id)
        {
            // The element path is the domain id followed by the model path constant. The same path
            // and the "DeviceParameters" model name are used by the panel presenter, so both edit
            // one model.
            var elementBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + SafetyDeviceParametersModelPath);
            _safetydeviceParametersModel = elementBrick.GetModel("DeviceParameters");

            return base.InitializePresenter(Id);
        }

        /// <summary>
        /// Releases the presenter.
        /// </summary>
        /// <returns>true if success</returns>
        public override bool ReleasePresenter()
        {
            return true;
        }

    }
}
