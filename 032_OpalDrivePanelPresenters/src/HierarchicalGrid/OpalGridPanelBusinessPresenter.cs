/*
 * Grid presenter for drive parameters that adds per-row value tracking, UI lock handling,
 * compare-column headers and a safety confirmation dialog to the base grid presenter.
 * ApplyExtededCellSettingsForTheRow registers one OpalParameterRowInfo per row id.
 * RemoveExtendedCellSettingsForTheRow and ReleasePresenter release those rows together with their
 * event subscriptions. InitializePresenter resolves kernel elements and subscribes to the LockUI
 * and UploadInProgress attributes before handing over to the base class. TreatCurrentRequest sets
 * column visibility and headers when the hierarchy level list is requested. GetSafetyDialogResult
 * decides whether an edit needs confirmation, and it remembers the last edited code so that a
 * parameter already confirmed is not asked about again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonDtmPresenter;
using CommonDtmShared;
using CommonFmkBusinessLib;
using CommonFmkBusinessLib.ExtPSGridGrouping.Model;
using CommonFmkBusinessLib.HierarchicalGrid;
using CommonParameterTemplates;
using DD.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using GUIDeviceLibrary.SafetyPopup;
using GUILibraryInterfaces.DataObjects.Common;
using GUILibraryInterfaces.DataObjects.ExtPSGridGrouplingModel;
using KernelInterfaces.Techno;
using OpalDrivePanelPresenters.ExtPSGridGrouping.Model;
using OpalParameterTemplates;
using UIMessagesLibrary.UISpecificMessages;
using OpalParametersManager;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using CommonParametersManager;
using GUIManager; 
using Operate.Common; 
using Operate.Model;
using OperateV2.Model;
using CommonFmkBusinessLib.CommonHelpers;

namespace OpalDrivePanelPresenters.HierarchicalGrid
	{
	public class OpalGridPanelBusinessPresenter : GridPanelBusinessPresenter
		{
		
		/// <summary>
		///     This list is for holding the parameter references
		///     for accessing the remote attributes
		/// </summary>
		private readonly List<OpalParameterRowInfo> ParameterRowsInfoList = new List<OpalParameterRowInfo>();
			
		/// <summary>
		/// Resolved in InitializePresenter; while it is null, GetSafetyDialogResult refuses every
		/// edit by returning false.
		/// </summary>
		private FunctionsManagerBrick _functionManager;
		private const string FunctionsManagerBrickPath = "FunctionModule#FunctionModule.DD.UserFunctions";
        /// <summary>
        /// Filled from dataSourcePM at initialisation; its SafetyParameters dictionary, keyed by
        /// parameter code, decides which edits need the dialog.
        /// </summary>
        private SafetyMessages m_safetyMsgs = new SafetyMessages();
		private const string SafetyWarningDialogId = "SafetyWarningDialogId";
		private const string _SHOW_COLUMN = "ShowColumn";	
		private const string _COLUMN_NAME = "CompareValue";
		/// <summary>
		/// Queued HMI messages that UploadInProgressAttribute_ValueChanged sends and clears once
		/// the upload flag turns false.
		/// </summary>
		private List<HMIEventMessage> cellUpdateEventInfo = new List<HMIEventMessage>();
		private const string _SET_COLUMN_HEADER = "SetColumnHeader";


		/// <summary>
		/// Appended to kernel.DomainId to form the element id; it is the source of the upload,
		/// compare and project-name attributes.
		/// </summary>
		private const string SystemDeviceModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
		private const string EnviromentCompareStatusAttribute = "MDL#Environment|CFG#ConfigurationCompare|PRM#ConfigurationCompare|ATB#CompareStatus";
		private const string EnviromentProjectNameAttribute = "MDL#Environment|CFG#ConfigurationCompare|PRM#ConfigurationCompare|ATB#ProjectName";
		private const string ProjectNameMultiConf = "MDL#Environment|CFG#ConfigurationCompare|PRM#MultiConfigDtmGridColumnHeader|ATB#ProjectName";

		private IAttribute lockUiAttribute;
		private OpalParametersManagerBrick devicePm = null;
		private IAttribute UploadInProgressAttribute = null;
		private IAttribute compareStatus = null;
		private IAttribute projectName = null;
		private IAttribute configName = null;
		
		/// <summary>
		/// Records that a lock was seen, so that an unlock restores read-only state only after a
		/// lock.
		/// </summary>
		private bool lockUI = false;
		/// <summary>
		/// Together with _lastEditiedParamCode, decides whether editing the same code again shows
		/// the dialog again.
		/// </summary>
		private bool _safetyValidated = false;
		private string _lastEditiedParamCode;

		/// <summary>
		/// The temporary row is compared by RowId only; if that id is already listed, the new
		/// instance is discarded without Initialise, so the first registration keeps the
		/// subscription.
		/// </summary>
		public override void ApplyExtededCellSettingsForTheRow(List<CellElement> listOfCellElements, IParameter param, string rowId)
			{
			var tempRow = new OpalDrivePanelPresenters.ExtPSGridGrouping.Model.OpalParameterRowInfo(rowId, this);

			if (!ParameterRowsInfoList.Contains(tempRow))
				{
				tempRow.Initialise(param, listOfCellElements);
				ParameterRowsInfoList.Add(tempRow);
				}
			}

		public override void RemoveExtendedCellSettingsForTheRow(RowInfo info)
			{
			foreach (var row in ParameterRowsInfoList)
				{
				// Row ids are matched against ParameterPath, so rows must be registered under the
				// parameter path.
				if (row.RowId == info.ParameterPath)
					{
					OpalDrivePanelPresenters.ExtPSGridGrouping.Model.OpalParameterRowInfo rowPar = row;
					rowPar.ReleaseEventHandlers();
					ParameterRowsInfoList.Remove(rowPar);
					// Leaving right after Remove is required, because continuing a foreach over a
					// list that has just changed throws.
					break;
					}
				}

			base.RemoveExtendedCellSettingsForTheRow(info);
			}

		public string PanelId
			{
			get
				{
				return panelId;
				}
			}

		/// <summary>
		/// Returns the base class's row dictionary itself, which row infos read to reach their
		/// cells.
		/// </summary>
		public IDictionary<string, RowInfo> RowInformation
			{
			get
				{
				return rowsInformation;
				}
			}

		/// <summary>
		/// Detaches every row and both attribute handlers before the base release, so no callbacks
		/// reach a released presenter.
		/// </summary>
		public override bool ReleasePresenter()
			{
			if (ParameterRowsInfoList != null)
				{
					foreach (OpalDrivePanelPresenters.ExtPSGridGrouping.Model.OpalParameterRowInfo paramRowInfo in ParameterRowsInfoList)
					{
						paramRowInfo.ReleaseEventHandlers();
					}

					ParameterRowsInfoList.Clear();
				}
			if (lockUiAttribute != null)
				{
					lockUiAttribute.ValueChanged -= lockUiAttribute_ValueChanged;
				}
			if (UploadInProgressAttribute != null)
				{
					UploadInProgressAttribute.ValueChanged -= UploadInProgressAttribute_ValueChanged;
				}
			return base.ReleasePresenter();
			}
		public override bool InitializePresenter(string m_panelId)
			{
			// Safety dictionaries are filled first so that edits are checked once the base
			// presenter is running.
			m_safetyMsgs.FillSafetyDictionaries(dataSourcePM);
			_functionManager = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(kernel.DomainId + "#" + FunctionsManagerBrickPath);
			// The as cast yields null for any other brick type, and then LockUI is not subscribed.
			devicePm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel") as OpalParametersManagerBrick;

			if (devicePm != null)
				{
					lockUiAttribute = ((ParametersManagerBrick)devicePm).GetModel("DeviceParameters").GetConfiguration("UIManagement").GetParameter("LockUI").GetAttribute("Value");
					if (lockUiAttribute != null)
						{
						lockUiAttribute.ValueChanged += lockUiAttribute_ValueChanged;
						}
				}

			var systemDeviceManagerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + SystemDeviceModuleElementId);
            if (systemDeviceManagerBrick != null)
            {
                // All four attributes come from the system device module; only UploadInProgress is
                // subscribed, while the others are read on demand.
                UploadInProgressAttribute = systemDeviceManagerBrick.parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#UploadInProgress");
                compareStatus = systemDeviceManagerBrick.parameterManagerPort.GetAttribute(EnviromentCompareStatusAttribute);
                projectName = systemDeviceManagerBrick.parameterManagerPort.GetAttribute(EnviromentProjectNameAttribute);
                configName = systemDeviceManagerBrick.parameterManagerPort.GetAttribute(ProjectNameMultiConf);
                if ((UploadInProgressAttribute != null))
                {
                    UploadInProgressAttribute.ValueChanged += UploadInProgressAttribute_ValueChanged;
                }
            }
			return base.InitializePresenter(m_panelId);
			}
		/// <summary>
		/// Only a GetInfoRqst with GetHierarchyLevelList gets extra handling; every request,
		/// including that one, still goes to the base class.
		/// </summary>
		public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
			{
			if (request.GetType() == typeof(GetInfoRqst))
				{
				GetInfoRqst getInfoRequest = (GetInfoRqst)request;
				string infoId = getInfoRequest.InfoId;
				object[] arguments = getInfoRequest.arguments;
				if (infoId == "GetHierarchyLevelList")
				{

				// While comparison is active, the CompareValue column is shown and, if the
				// attribute exists, its header shows the project name.
				if (compareStatus != null && compareStatus.AsBoolean())
				    {
				        this.SetPropertyValue(panelId, _SHOW_COLUMN, _COLUMN_NAME);

				        if (projectName != null)
				        {
				            this.SetPropertyValue(panelId, _SET_COLUMN_HEADER, new object[]
				            {
				                _COLUMN_NAME,
				                projectName.AsString()
				            });
				        }
				    }
					string commonBrickId = "{0}#DEV#Drive#DeviceModule.DD.Device";

					DeviceBrick commonBrick = kernel.ElementsProvider.GetElement<DeviceBrick>(string.Format(commonBrickId, kernel.DomainId));
					
					DeviceConfigStateParameters DeviceConfigStatePrm = commonBrick.ParametersManager.GetModel("DeviceParameters").GetConfiguration("DeviceConfigStateManagement").GetParameter("DeviceConfigStatePrm") as DeviceConfigStateParameters;

                    if (DeviceConfigStatePrm != null)
				        {
                        var state = DeviceConfigStatePrm.MultiConfState.ToString();

				        // MultiConfState is compared as text, so only the strings "2" and "3"
				        // rename the CurrentValue header to the configuration name.
				        if (state == "2" || state == "3")
				        {
				            if (configName != null)
				            {
				                this.SetPropertyValue(panelId, _SET_COLUMN_HEADER, new object[]
				                {
				                    "CurrentValue",
				                    configName.AsString()
				                });

				            }
				        }

                    }
				}
				}
			return base.TreatCurrentRequest(request);
			}

		private void UploadInProgressAttribute_ValueChanged(object sender, IAttribute attribute)
			{
			// Messages are replayed in queue order only when the flag is false; a null attribute
			// or true leaves the queue untouched.
			if(attribute != null && !attribute.AsBoolean())
				{
				foreach (var data in cellUpdateEventInfo)
					{
					NotifyCellRefreshEvent(data);
					}

				cellUpdateEventInfo.Clear();
				}
			}

		private void NotifyCellRefreshEvent(HMIEventMessage cellRefreshEventInfo)
			{
			// Null queue entries are skipped instead of being sent.
			if (cellRefreshEventInfo != null)
				{
				NotifyHMIEventOccured(new UiEventMessage[]
				{
				cellRefreshEventInfo
				}, false);
				}
			}
		private void lockUiAttribute_ValueChanged(object sender, IAttribute attribute)
			{
			// Locking turns bulk update on; unlocking after a lock reapplies read-only state from
			// devicePm's mutable list and gating flag, then turns bulk update off.
			if (attribute.AsBoolean())
				{
				IsBulkUpdate = true;
				lockUI = attribute.AsBoolean();
				}
			else if (lockUI && !lockUiAttribute.AsBoolean())
				{
				SetParameterReadOnly(devicePm.MutableParameterIdList, devicePm.GatingOffActivated);
				IsBulkUpdate = false;
				}
			}
		/// <summary>
		/// Example: confirm A gives true and marks it validated, A again gives true with no dialog,
		/// B without safety data gives true and becomes the last code, then A again shows the
		/// dialog.
		/// </summary>
		public override bool GetSafetyDialogResult(string paramCode)
			{
			bool res = false;
			if (_functionManager != null)
				{
				SafetyMessages.SafetyParameter safetyparam;
				if (m_safetyMsgs.SafetyParameters.TryGetValue(paramCode, out safetyparam))
					{
					if (safetyparam != null && (_lastEditiedParamCode != paramCode || (_lastEditiedParamCode == paramCode && !_safetyValidated)))
						{
						_lastEditiedParamCode = paramCode;
						string avoidanceMsg;
						string hazardMsg;
						string consequenceMsg;
						string title;
						avoidanceMsg = safetyparam.StatementOfAvoidance;
						hazardMsg = safetyparam.StatementOfHazard;
						consequenceMsg = safetyparam.Category.StatementOfConsequence;
						title = safetyparam.Category.Title;

						// Category.Type must name an eSafetyType member, because Enum.Parse throws
						// on any other name.
						SafetyParams param = new SafetyParams(
							(SafetyParams.eSafetyType) Enum.Parse(typeof (SafetyParams.eSafetyType), safetyparam.Category.Type.ToString()),
							title,
							default(SafetyParams.ePopupButtonType),
							hazardMsg,
							avoidanceMsg,
							consequenceMsg,
							"");

						object[] resultsDialog = _functionManager.DisplayComplexDialogBoxNoBorder(SafetyWarningDialogId, param);
						// Only an int 1 as the first result counts as confirmation; a null, empty
						// or other result refuses the edit and clears the validated flag.
						if (resultsDialog != null && resultsDialog.Length > 0 && resultsDialog[0] is int && (int)resultsDialog[0] == 1) // ok
							{
							res = true;
							_safetyValidated = true;
							}
						else
							{
							_safetyValidated = false;
							}
						}
					else
						{
						res = true;
						}
				}
				else
					{
					res = true;
					_lastEditiedParamCode = paramCode;
					}
				}
			return res;
			}
		}
	}
