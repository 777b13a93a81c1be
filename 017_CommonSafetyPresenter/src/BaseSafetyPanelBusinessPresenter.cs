/*
 * Answers UI requests for a safety panel whose page list comes from a wizard model named in the
 * panel's XML configuration. InitializePresenter finds the first Model element in the panel
 * configuration. When the drive's extra-data parameter manager does not yet hold that model, it
 * loads it there, then keeps it in wizardModel. TreatCurrentRequest routes each request:
 * "GetPanels" is built from the model's "Pages" configuration, "IsPS3FDT" and "IsOnline" go to the
 * inherited GetInfoIdValue, and "ShowDialog" opens another panel through the functions manager.
 * Derived presenters can widen PerformAction, which is virtual.
 */
using DD.FM.Architecture;
using GUIDeviceLibrary.SketchView;
using GUIManager.Architecture;
using GUIManager.Common;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using System;
using System.Xml;
using UIMessagesLibrary.UISpecificMessages;

namespace CommonSafetyPresenter
{
    public class BaseSafetyPanelBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        /// <summary>
        /// Null until InitializePresenter finds a Model element with an id; while it is null,
        /// "GetPanels" returns a response with no InfoId or Value.
        /// </summary>
        public ParametersManager.Valorizations.Model.IModel wizardModel;
        /// <summary>
        /// Returns false only when the panel has no data or an empty configuration. A configuration
        /// without a usable Model element still returns true and leaves wizardModel unset.
        /// </summary>
        public override bool InitializePresenter(string id)
        {
            #region Getting Model from panel.xml
            var guiManageBrick = kernel.ElementsProvider.GetElements<GUIManagerBrick>()[0];
            var panelData = guiManageBrick.GetPanelData(id);
            if (panelData == null) return false;

            string panelConfiguration = panelData.Configuration;
            if (string.IsNullOrEmpty(panelConfiguration)) return false;
            // Assigning InnerXml parses the text at once, so a malformed configuration throws here
            // rather than returning false.
            var xDoc = new XmlDocument { InnerXml = panelConfiguration };
            var modelNodes = xDoc.GetElementsByTagName("Model");
            string id2 = kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ExtraData.ParameterModel";

            ParametersManagerBrick parameterManagerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(id2);
            string wizardID = "";
            string wizardConfiguration = "";
            // Only the first Model element counts; any later ones are ignored.
            if (modelNodes.Count > 0 && modelNodes[0] != null && modelNodes[0].Attributes != null)
            {
                wizardID = modelNodes[0].Attributes["id"].Value;
                wizardConfiguration = modelNodes[0].OuterXml;
            }

            if (!string.IsNullOrEmpty(wizardConfiguration) && !string.IsNullOrEmpty(wizardID))
            {
                // The element's own XML is loaded only when the manager has no model under that
                // id, so a model that is already loaded is reused rather than loaded twice.
                if (parameterManagerBrick.GetModel(wizardID) == null)
                    parameterManagerBrick.LoadModelFromResource(wizardConfiguration);

                wizardModel = parameterManagerBrick.GetModel(wizardID);
            }
            #endregion

            return true;
        }

        public override bool ReleasePresenter()
        {
            return true;
        }

        /// <summary>
        /// SetInfoRqst and any request type not matched below get a null response.
        /// </summary>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            UiResponseMessage response = null;
            if (request is SetInfoRqst)
            {
            }
            else if (request is GetInfoRqst)
            {
                var getInfoRequest = (GetInfoRqst)request;
                // These two ids are answered by the inherited GetInfoIdValue; every other id goes
                // to GetInfoIdValues, which only knows "GetPanels".
                if (getInfoRequest.InfoId == "IsPS3FDT" || getInfoRequest.InfoId == "IsOnline")
                {
                    response = GetInfoIdValue(getInfoRequest.InfoId);
                }
                else
                {
                    response = GetInfoIdValues(getInfoRequest.InfoId);
                }

            }
            else if (request is PerformActionRqst)
            {
                PerformActionRqst performActionrequest = (PerformActionRqst)request;
                response = PerformAction(performActionrequest.ActionId, performActionrequest.Arguments);
            }
            return response;
        }

        /// <summary>
        /// Perform an action on the presenter depending on the argument
        /// </summary>
        /// <param name="actionId">ActionId of the arguments.</param>
        /// <param name="arguments">The argument which want to be perform.</param>
        /// <returns></returns>
        public virtual UiResponseMessage PerformAction(string actionId, object arguments)
        {
            // Success is never set to true here. The dialog outcome travels in Result, which stays
            // unset for unknown actions or non-string arguments.
            var performActionResponse = new PerformActionRspExt(panelId) { Success = false };
            if (actionId == "ShowDialog")
            {
                if (arguments is string)
                    performActionResponse.Result = ShowDialog(arguments.ToString());
            }
            return performActionResponse;
        }

        #region Privatemethod

        /// <summary>
        /// Show Panel Dialog In HMI
        /// </summary>
        /// <param name="PanelId">PanelId.</param>
        /// <returns></returns>
        private bool ShowDialog(string PanelId)
        {
            bool returnValue = false;
            if (PanelId == null) return returnValue;
            // The first FunctionsManagerBrick shows the dialog and returns its outputs as an
            // object array; only the first element is inspected.
            object[] out_params = kernel.ElementsProvider.GetElements<FunctionsManagerBrick>()[0].DisplayComplexDialogBox(PanelId);
            // True only when that element is a boxed int equal to 1: {1} gives true, while {0}, an
            // empty array or a boxed long 1 give false.
            if (out_params != null && out_params.Length > 0 && out_params[0] is Int32 && (int)out_params[0] == 1)
            {
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Get panels from wizard
        /// </summary>
        /// <param name="infoId">The infoId.</param>
        /// <returns></returns>
        private UiResponseMessage GetInfoIdValues(string infoId)
        {
            var getInfoResponse = new GetInfoRsp(panelId);
            // Any other id returns a response whose InfoId and Value are left unset.
            if (infoId == "GetPanels")
            {
                if (wizardModel != null)
                {
                    var panels = wizardModel.GetConfiguration("Pages");
                    // The "Context" attribute of the "Pages" configuration serves as both the
                    // SafetyPanelInfo prefix and its header text.
                    var prefix = panels.GetAttribute("Context").AsString();
                    var currentPanelInfo = new CommonDtmShared.SafetyModule.SafetyPanelInfo(prefix);
                    currentPanelInfo.PanelHeaderString = prefix;
                    // Each parameter of the Pages configuration describes one page, keyed in
                    // SafetyPanelsDictionary by its "PanelId" attribute.
                    foreach (var panel in panels.GetParameters())
                    {
                        var tag = panel.GetAttribute("PanelId").AsString();
                        string panelTitle = "";
                        // Defaults used when an attribute is missing: an empty title, "Black" font
                        // colour and no separate display.
                        string panelFontColor = "Black";
                        bool panelSeparateDisplay = false;
                        IExtendedAttribute panelTitleAttribute = panel.GetAttribute("PageTitle");
                        if (panelTitleAttribute != null)
                        {
                            panelTitle = panelTitleAttribute.AsString();
                        }
                        IExtendedAttribute panelTitleFontColorAttribute = panel.GetAttribute("PageTitleFontColor");
                        if (panelTitleFontColorAttribute != null)
                        {
                            panelFontColor = panelTitleFontColorAttribute.AsString();
                        }
                        IExtendedAttribute panelSeparateDisplayAttribute = panel.GetAttribute("SeparateDisplay");
                        if (panelSeparateDisplayAttribute != null)
                        {
                             // A value that bool.TryParse rejects, such as "yes" or "1", leaves
                             // panelSeparateDisplay false, because a failed TryParse writes false
                             // to its out argument. "True" in any letter case gives true.
                             bool.TryParse(panelSeparateDisplayAttribute.AsString(), out panelSeparateDisplay);
                        }
                        var info = new CommonDtmShared.SafetyModule.IndividualPanelInfo() { PanelTitle = panelTitle, PanelTitleFontColor = panelFontColor, PanelSeparateDisplay = panelSeparateDisplay };
                        currentPanelInfo.SafetyPanelsDictionary.Add(tag, info);
                    }
                    // InfoId and Value are filled only when a wizard model exists.
                    getInfoResponse.InfoId = infoId;
                    getInfoResponse.Value = currentPanelInfo;
                }
            }
            return getInfoResponse;
        }

        #endregion

    }
}
