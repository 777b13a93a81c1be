/*
 * Keeps one grid row's cells in step with the parameter object behind it. The presenter creates
 * one instance per row id and calls Initialise with the parameter and that row's cells, which
 * subscribes the instance to the parameter's AttributeChanged event. On each attribute change the
 * handler looks up the row's RowInfo in the presenter's RowInformation dictionary, copies the new
 * value into the matching cell and sends an HMI event message through the presenter. A change to
 * Hidden sets HideRow on every cell of the row and sends a visibility message.
 * ReleaseEventHandlers detaches the handler so the parameter stops calling into a row that is
 * gone.
 */
using System;
using System.Collections.Generic;
using CommonParameterTemplates;
using CommonFmkBusinessLib.ExtPSGridGrouping.Model;
using GUILibraryInterfaces.DataObjects.Common;
using ParametersManager.Valorizations.Parameters;
using GUILibraryInterfaces.DataObjects.ExtPSGridGrouplingModel;
using CommonFmkBusinessLib.CommonHelpers;
using KernelInterfaces.Techno;

using UIMessagesLibrary.UISpecificMessages;
using OpalDrivePanelPresenters.HierarchicalGrid;

namespace OpalDrivePanelPresenters.ExtPSGridGrouping.Model
	{
	/// <summary>
	/// Two instances are equal when their RowId matches, so the presenter's list holds at most one
	/// instance per row id.
	/// </summary>
	public class OpalParameterRowInfo
	{
		/// <summary>
		/// Shared back-reference that supplies PanelId and RowInformation and carries every
		/// notification this row sends.
		/// </summary>
		private OpalGridPanelBusinessPresenter gridPanelBusinessPresenter;
		/// <summary>
		/// Set only when Initialise receives a DeviceParameter, and kept so ReleaseEventHandlers
		/// can unsubscribe later.
		/// </summary>
		private DeviceParameter parameterRef;
        /// <summary>
        /// Set only when Initialise receives a CustomEthernetParameter, for the same unsubscribe
        /// purpose as parameterRef.
        /// </summary>
        private CustomEthernetParameter parameterRef2;

		public String RowId { get; private set; }
		public OpalParameterRowInfo(String rowId, OpalGridPanelBusinessPresenter gridPanelBusinessPresenter)
		{
			RowId = rowId;
			this.gridPanelBusinessPresenter = gridPanelBusinessPresenter;
		}


		/// <summary>
		/// Must run once the cells exist, because the CurrentValue cell's edit subscription is
		/// removed here and hidden rows are applied at once when the row is already registered.
		/// </summary>
		public void Initialise(IParameter parameter, List<CellElement> cellElements)
		{
            if (parameter is DeviceParameter)
            {
                
				// Only the first cell whose column is CurrentValue loses its edit value-change
				// subscription; the break stops the search there.
				foreach (var cell in cellElements)
				    {
				    if (cell.ColumnId == "CurrentValue")
				        {
				        cell.RemoveEditAttributeValueChnageSubscription();
				        break;
				        }
				    }

                parameterRef = parameter as DeviceParameter;
                // Removing before adding leaves exactly one subscription of this instance's
                // handler, even if Initialise runs twice on the same parameter.
                parameterRef.AttributeChanged -= DeviceParameterAttributeChanged;
                parameterRef.AttributeChanged += DeviceParameterAttributeChanged;

				RowInfo info;
				// A parameter that is hidden at start is applied immediately only if
				// RowInformation already has this row; otherwise nothing happens until Hidden
				// changes.
				if (parameterRef.Hidden && gridPanelBusinessPresenter.RowInformation.TryGetValue(RowId, out info))
				    {
				    VisibilityChanged(parameterRef, info);
				    }
				
            }
            // An Ethernet parameter is only subscribed: its cells keep their edit subscription and
            // its Hidden state is not applied.
            if (parameter is CustomEthernetParameter)
            {
                
                parameterRef2 = parameter as CustomEthernetParameter;
                parameterRef2.AttributeChanged -= DeviceParameterAttributeChanged;
                parameterRef2.AttributeChanged += DeviceParameterAttributeChanged;
            }

			}


		/// <summary>
		/// List.Contains in the presenter calls this, which is what stops a second instance for the
		/// same row id.
		/// </summary>
		public override bool Equals(object obj)
			{
			OpalParameterRowInfo row = obj as OpalParameterRowInfo;

			return row != null && row.RowId.Equals(RowId);
			}

		/// <summary>
		/// Sender type picks the branch; any other sender, or a row missing from RowInformation, is
		/// ignored without notification.
		/// </summary>
		private void DeviceParameterAttributeChanged(object sender, AttributeChangedEventArgs e)
			{
			DeviceParameter param = sender as DeviceParameter;
			if (param != null)
				{
				RowInfo info;
				if (gridPanelBusinessPresenter.RowInformation.TryGetValue(RowId, out info))
					{
					// Each displayed attribute maps to one column and one message id:
					// DisplayedValue to CurrentValue with VALUE_CHANGED, factory to DefaultValue,
					// min to MinValue, max to MaxValue.
					if (e.AttributeName == "DisplayedValue")
						{
						var displayedValue = param.DisplayedValue;
						var cellElement = info.CellElements.Find(x => x.ColumnId == "CurrentValue");
						if (cellElement != null)
							{
							// EditModeValue is set as well, so opening the cell for editing starts
							// from the new value rather than the old one.
							cellElement.DisplayedValue = displayedValue;
							cellElement.EditModeValue = displayedValue;

							// The new value is passed as both argument values, and the message
							// reaches the grid through the presenter under its PanelId.
							CellValueChangedEventArgs eventArgs = new CellValueChangedEventArgs(RowId, "CurrentValue", displayedValue, displayedValue, true);
							HMIEventMessage message = new HMIEventMessage(gridPanelBusinessPresenter.PanelId, "VALUE_CHANGED", eventArgs);
							gridPanelBusinessPresenter.NotifyHMIEventOccured(new UiEventMessage[] { message }, false);
							}
						}
					else if (e.AttributeName == "DisplayedFactoryValue")
						{
						var cellElement = info.CellElements.Find(x => x.ColumnId == "DefaultValue");
						if (cellElement != null)
							{
							cellElement.DisplayedValue = param.DisplayedFactoryValue;
							cellElement.EditModeValue = param.DisplayedFactoryValue;

							CellValueChangedEventArgs eventArgs = new CellValueChangedEventArgs(RowId, "DefaultValue", param.DisplayedFactoryValue, param.DisplayedFactoryValue, true);
							HMIEventMessage message = new HMIEventMessage(gridPanelBusinessPresenter.PanelId, "DISPLAYED_FACTORY_VALUE_CHANGED", eventArgs);
							gridPanelBusinessPresenter.NotifyHMIEventOccured(new UiEventMessage[] { message }, false);
							}
						}
					else if (e.AttributeName == "DisplayedMinValue")
						{
						var cellElement = info.CellElements.Find(x => x.ColumnId == "MinValue");
						if (cellElement != null)
							{
							cellElement.DisplayedValue = param.DisplayedMinValue;
							cellElement.EditModeValue = param.DisplayedMinValue;

							CellValueChangedEventArgs eventArgs = new CellValueChangedEventArgs(RowId, "MinValue", param.DisplayedMinValue, param.DisplayedMinValue, true);
							HMIEventMessage message = new HMIEventMessage(gridPanelBusinessPresenter.PanelId, "DISPLAYED_MIN_VALUE_CHANGED", eventArgs);
							gridPanelBusinessPresenter.NotifyHMIEventOccured(new UiEventMessage[] { message }, false);
							}
						}
					else if (e.AttributeName == "DisplayedMaxValue")
						{
						var cellElement = info.CellElements.Find(x => x.ColumnId == "MaxValue");
						if (cellElement != null)
							{
							cellElement.DisplayedValue = param.DisplayedMaxValue;
							cellElement.EditModeValue = param.DisplayedMaxValue;

							CellValueChangedEventArgs eventArgs = new CellValueChangedEventArgs(RowId, "MaxValue", param.DisplayedMaxValue, param.DisplayedMaxValue, true);
							HMIEventMessage message = new HMIEventMessage(gridPanelBusinessPresenter.PanelId, "DISPLAYED_MAX_VALUE_CHANGED", eventArgs);
							gridPanelBusinessPresenter.NotifyHMIEventOccured(new UiEventMessage[] { message }, false);
							}
						}
					else if(e.AttributeName == "Hidden")
					    {
					    // The Hidden attribute hides or shows every cell of the row.
					    VisibilityChanged(param, info);
					    }
					}
				}
            else if (sender is CustomEthernetParameter)
            {
                // Only the Value attribute is handled here; it is read back through
                // GetAttributeValue and sent as VALUE_CHANGED on the CurrentValue column.
                CustomEthernetParameter ethernetParameter = sender as CustomEthernetParameter;
                RowInfo info;
                if (gridPanelBusinessPresenter.RowInformation.TryGetValue(RowId, out info))
                {
                    if (e.AttributeName == "Value")
                    {
                        var cellElement = info.CellElements.Find(x => x.ColumnId == "CurrentValue");
                        if (cellElement != null)
                        {
                            var displayedValue = ethernetParameter.GetAttributeValue("Value");
                            cellElement.DisplayedValue = displayedValue;
                            cellElement.EditModeValue = displayedValue;

                            CellValueChangedEventArgs eventArgs = new CellValueChangedEventArgs(RowId, "CurrentValue", displayedValue, displayedValue, true);
                            HMIEventMessage message = new HMIEventMessage(gridPanelBusinessPresenter.PanelId, "VALUE_CHANGED", eventArgs);
                            gridPanelBusinessPresenter.NotifyHMIEventOccured(new UiEventMessage[] { message }, false);
                        }
                    }
                }
			    }
			}

		/// <summary>
		/// When rowInformation is null, no cells change but the Visibility_Changed message is still
		/// sent with the row id and the Hidden flag.
		/// </summary>
		private void VisibilityChanged(DeviceParameter deviceParameter, RowInfo rowInformation)
		    {
		    if (rowInformation != null)
		        {
		        foreach (var cell in rowInformation.CellElements)
		            {
		            cell.HideRow = deviceParameter.Hidden;
		            }
		        }

            object[] eventArguments = new object[] { RowId, deviceParameter.Hidden };
            HMIEventMessage message = new HMIEventMessage(gridPanelBusinessPresenter.PanelId, "Visibility_Changed", eventArguments);
            gridPanelBusinessPresenter.NotifyHMIEventOccured(new UiEventMessage[] { message }, false);
		    }

		/// <summary>
		/// Safe to call repeatedly, since removing a handler that is not attached does nothing.
		/// </summary>
		internal void ReleaseEventHandlers()
			{
			if (parameterRef != null)
				{
				parameterRef.AttributeChanged -= DeviceParameterAttributeChanged;
				}
            if (parameterRef2 != null)
            {
                parameterRef2.AttributeChanged -= DeviceParameterAttributeChanged;
            }
			}
		}
	}
