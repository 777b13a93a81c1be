// Stand-in for the common framework's parameter grid: the business side of a grid of parameters, its rows and cells.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CommonFmkBusinessLib.ExtPSGridGrouping.Model;
using CommonParameterTemplates;
using GUIDeviceLibrary.SketchView;
using GUILibraryInterfaces.DataObjects.Common;
using GUILibraryInterfaces.DataObjects.ExtPSGridGrouplingModel;
using GUIManager.Architecture;
using GUIManager.Common;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using UIMessagesLibrary.UISpecificMessages;

namespace CommonFmkBusinessLib.ExtPSGridGrouping.Model
{
    /// <summary>A row of the grid: the parameter it shows (its path in the data source) and its cells.</summary>
    public partial class RowInfo
    {
        public RowInfo(string parameterPath, List<CellElement> cellElements)
        {
            ParameterPath = parameterPath;
            CellElements = cellElements;
        }

        public string ParameterPath { get; private set; }

        public List<CellElement> CellElements { get; private set; }
    }
}

namespace CommonFmkBusinessLib.HierarchicalGrid
{
    /// <summary>
    /// The business side of a parameter grid. The panel's element in the device description names the parameters
    /// manager (dataSource="{domain}#…", the drive's by default) and the group of the rows (parameters="MDL#…|GRP#…").
    /// GetInfo "GetHierarchyLevelList" builds one row per parameter (cells Code, Label, CurrentValue, DefaultValue, MinValue,
    /// MaxValue, keyed by the parameter's path) and answers the rows; SetInfo "CellValueChanged" with a
    /// CellValueChangedEventArgs writes a CurrentValue once GetSafetyDialogResult allows it.
    /// </summary>
    public partial class GridPanelBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        private const string DriveParameters = "#DEV#Drive#DeviceModule.CD.ParameterModel";

        protected readonly IDictionary<string, RowInfo> rowsInformation = new Dictionary<string, RowInfo>();

        /// <summary>While true the grid takes many changes at once (the interface is locked).</summary>
        public bool IsBulkUpdate { get; set; }

        /// <summary>The parameters manager the rows come from.</summary>
        protected ParametersManagerBrick dataSourcePM
        {
            get
            {
                string dataSource = PanelSetting("dataSource");
                dataSource = string.IsNullOrEmpty(dataSource) ? kernel.DomainId + DriveParameters : dataSource.Replace("{domain}", kernel.DomainId);
                return kernel.ElementsProvider.GetElement<ParametersManagerBrick>(dataSource);
            }
        }

        public virtual void ApplyExtededCellSettingsForTheRow(List<CellElement> listOfCellElements, IParameter param, string rowId)
        {
        }

        public virtual void RemoveExtendedCellSettingsForTheRow(RowInfo info)
        {
            foreach (CellElement cell in info.CellElements) cell.RemoveEditAttributeValueChnageSubscription();
            rowsInformation.Remove(info.ParameterPath);
        }

        /// <summary>Whether the user may change this parameter (a safety warning may ask); true here.</summary>
        public virtual bool GetSafetyDialogResult(string paramCode)
        {
            return true;
        }

        public override bool ReleasePresenter()
        {
            foreach (RowInfo row in rowsInformation.Values.ToList()) RemoveExtendedCellSettingsForTheRow(row);
            return base.ReleasePresenter();
        }

        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            if (infoId != "GetHierarchyLevelList") return base.GetInfoIdValue(infoId);
            foreach (RowInfo row in rowsInformation.Values.ToList()) RemoveExtendedCellSettingsForTheRow(row);
            var rows = new List<RowInfo>();
            IGroup group = dataSourcePM?.GetElement(PanelSetting("parameters")) as IGroup;
            foreach (IParameter parameter in group != null ? group.GetParameters() : new List<IParameter>())
            {
                List<CellElement> cells = Cells(parameter);
                var row = new RowInfo(parameter.Path, cells);
                rowsInformation[row.ParameterPath] = row;
                ApplyExtededCellSettingsForTheRow(cells, parameter, row.ParameterPath);
                rows.Add(row);
            }
            return new GetInfoRsp(panelId) { InfoId = infoId, Value = rows };
        }

        protected override UiResponseMessage SetInfoIdValue(string infoId, object newValue)
        {
            var change = newValue as CellValueChangedEventArgs;
            if (infoId != "CellValueChanged" || change == null) return base.SetInfoIdValue(infoId, newValue);
            RowInfo row;
            IParameter parameter = rowsInformation.TryGetValue(change.RowId ?? string.Empty, out row) ? dataSourcePM.GetElement(row.ParameterPath) as IParameter : null;
            bool success = parameter != null && change.ColumnId == "CurrentValue" && GetSafetyDialogResult(parameter.Id)
                           && parameter.GetAttribute("Value").ChangeFromDisplayedString(this, change.EditModeValue);
            return new SetInfoRsp(panelId) { InfoId = infoId, Success = success };
        }

        /// <summary>Makes the CurrentValue of the listed parameters read-only while gating off is active, editable otherwise.</summary>
        protected void SetParameterReadOnly(List<string> mutableParameterIds, bool gatingOffActivated)
        {
            foreach (RowInfo row in rowsInformation.Values)
            {
                CellElement code = row.CellElements.Find(c => c.ColumnId == "Code");
                CellElement value = row.CellElements.Find(c => c.ColumnId == "CurrentValue");
                if (code != null && value != null && mutableParameterIds != null && mutableParameterIds.Contains(code.DisplayedValue))
                {
                    value.ReadOnly = gatingOffActivated;
                }
            }
        }

        /// <summary>Sets a functional property of a panel (a shown column, a column header) through the GUI manager.</summary>
        protected void SetPropertyValue(string targetPanelId, string propertyId, object value)
        {
            kernel.ElementsProvider.GetElements<GUIManagerBrick>().FirstOrDefault()?.SetFunctionalProperty(targetPanelId, propertyId, value);
        }

        private static List<CellElement> Cells(IParameter parameter)
        {
            var device = parameter as DeviceParameter;
            IExtendedAttribute value = parameter.GetAttribute("Value");
            return new List<CellElement>
            {
                new CellElement("Code", parameter.Id, null),
                new CellElement("Label", device != null ? device.LongLabel : parameter.GetAttributeValue("LongLabel"), null),
                new CellElement("CurrentValue", device?.DisplayedValue ?? value?.AsDisplayedValue(), value),
                new CellElement("DefaultValue", device?.DisplayedFactoryValue, null),
                new CellElement("MinValue", device?.DisplayedMinValue, null),
                new CellElement("MaxValue", device?.DisplayedMaxValue, null)
            };
        }

        private string PanelSetting(string name)
        {
            PanelData data = kernel.ElementsProvider.GetElements<GUIManagerBrick>().FirstOrDefault()?.GetPanelData(panelId);
            if (data == null) return null;
            var configuration = new XmlDocument();
            configuration.LoadXml(data.Configuration);
            return configuration.DocumentElement.GetAttribute(name);
        }
    }
}
