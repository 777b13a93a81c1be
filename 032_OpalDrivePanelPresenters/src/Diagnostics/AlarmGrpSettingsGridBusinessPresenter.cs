using System.Collections.Generic;
using GUIDeviceLibrary.SketchView;
using OpalDriveCommon;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace OpalDrivePanelPresenters.Diagnostics
{
    /// <summary>
    /// Presenter of the alarm group settings grid ("AlarmSettingsPanel"): one row per alarm of the drive's Alarms
    /// configuration, in its order, and one column per alarm group (1 to 5). The cells the dialog changes are held until
    /// UpdateParamModel writes them into the alarms' AlarmGroup1 to AlarmGroup5 attributes.
    /// </summary>
    public class AlarmGrpSettingsGridBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        private const string DeviceParametersManagerBrickPath = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const int AlarmGroups = 5;
        private readonly List<AlarmGrpSetting> pendingCells = new List<AlarmGrpSetting>();

        /// <summary>
        /// Holds a changed cell; a later change of the same cell replaces it.
        /// </summary>
        public void UpdateGridData(AlarmGrpSetting cell)
        {
            if (cell == null)
            {
                return;
            }
            lock (pendingCells)
            {
                pendingCells.RemoveAll(c => c.Rowno == cell.Rowno && c.Columnno == cell.Columnno);
                pendingCells.Add(cell);
            }
        }

        /// <summary>
        /// Writes the held cells into the alarms' group attributes; cells outside the grid are dropped.
        /// </summary>
        public void UpdateParamModel()
        {
            IConfiguration alarms = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + DeviceParametersManagerBrickPath)?
                .GetModel("DeviceParameters")?.GetConfiguration("Alarms");
            List<AlarmGrpSetting> cells;
            lock (pendingCells)
            {
                cells = new List<AlarmGrpSetting>(pendingCells);
                pendingCells.Clear();
            }
            if (alarms == null)
            {
                return;
            }
            IList<IParameter> rows = alarms.GetParameters();
            foreach (AlarmGrpSetting cell in cells)
            {
                if (cell.Rowno >= 0 && cell.Rowno < rows.Count && cell.Columnno >= 1 && cell.Columnno <= AlarmGroups)
                {
                    IAttribute group = rows[cell.Rowno].GetAttribute("AlarmGroup" + cell.Columnno);
                    group?.ChangeFrom(this, cell.ValofCell);
                }
            }
        }
    }
}
