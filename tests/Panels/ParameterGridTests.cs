/*
 * Tests the parameter grid panel through the host's GUI manager. It covers the rows built for the
 * drive's RAM parameters, the VALUE_CHANGED events sent when a model value changes, and how edited
 * cells become raw values again. It also checks that the column headers follow the
 * multi-configuration state and that the UI lock sets bulk updating. Each test starts its own
 * host, so no state carries from one test to the next.
 */
using System.Collections.Generic;
using System.Linq;
using CommonFmkBusinessLib.ExtPSGridGrouping.Model;
using GUILibraryInterfaces.DataObjects.Common;
using Host;
using OpalDrivePanelPresenters.HierarchicalGrid;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace OpalDtm.Tests.Panels
{
    /// <summary>J58: the parameter grid presenter (032) and its rows, each following its device parameter.</summary>
    public class ParameterGridTests
    {
        private const string Grid = "ParameterGridPanel";

        /// <summary>
        /// Single throws if the column is missing or appears twice, so a wrong row layout fails the
        /// test here.
        /// </summary>
        private static string Cell(RowInfo row, string column)
        {
            return row.CellElements.Single(c => c.ColumnId == column).DisplayedValue;
        }

        [Fact]
        public void AValueChangeReachesItsRowAsValueChanged()
        {
            DtmHost host = TestHost.Start();
            // The event list subscribes before the change, so the handler catches the
            // VALUE_CHANGED event sent for it.
            var events = host.Events(Grid);
            var rows = (List<RowInfo>)host.GetInfo(Grid, "GetHierarchyLevelList");
            Assert.Equal(new[] { "ACC", "DEC" }, rows.Select(r => Cell(r, "Code")));
            Assert.Equal("3.0 s", Cell(rows[0], "CurrentValue"));

            // The raw 50 is shown as "5.0 s" because the display divides by ten and adds the unit,
            // the same way the start value shows as "3.0 s".
            host.Set(PanelHost.Ram + "ACC|ATB#Value", "50");

            var change = events.OfType<HMIEventMessage>().Last(e => e.EventId == "VALUE_CHANGED");
            var cell = (CellValueChangedEventArgs)change.EventData;
            // The event names its row by the parameter path, so RowId must equal the ParameterPath
            // the grid gave the first row.
            Assert.Equal(new[] { rows[0].ParameterPath, "CurrentValue", "5.0 s" }, new[] { cell.RowId, cell.ColumnId, cell.DisplayedValue });
            Assert.Equal("5.0 s", Cell(rows[0], "CurrentValue"));

            // An edited cell is a displayed value: its unit dropped, the engine's decimals applied, past the limits refused.
            System.Func<string, bool> edit = text => ((SetInfoRsp)host.Request(Grid, new SetInfoRqst(Grid)
            {
                InfoId = "CellValueChanged", Value = new CellValueChangedEventArgs(rows[0].ParameterPath, "CurrentValue", text, text, true)
            })).Success;
            Assert.Equal(new[] { true, true, false }, new[] { "7.5", "8.8 s", "12345.6" }.Select(edit));
            // Only the last accepted edit stays in the model: "8.8 s" loses its unit and its
            // decimal point, giving the raw 88, and the refused "12345.6" leaves that value in
            // place.
            Assert.Equal("88", host.Attribute(PanelHost.Ram + "ACC|ATB#Value").AsString());
        }

        [Fact]
        public void ColumnHeadersFollowTheMultiConfigurationAndTheLockHoldsUpdates()
        {
            DtmHost host = TestHost.Start();
            // Both attributes are written before the rows are requested, and only after that
            // request does the second column header read the project name "Pump".
            host.Set(PanelHost.Drive + "CFG#DeviceConfigStateManagement|PRM#DeviceConfigStatePrm|ATB#MultiConfState", "2");
            host.Set(TestHost.SystemExtraData + "MDL#Environment|CFG#ConfigurationCompare|PRM#MultiConfigDtmGridColumnHeader|ATB#ProjectName", "Pump");
            var presenter = (OpalGridPanelBusinessPresenter)host.Gui().GetPanelData(Grid).Presenter;

            host.GetInfo(Grid, "GetHierarchyLevelList");
            Assert.Equal(new object[] { "CurrentValue", "Pump" }, (object[])host.Gui().FunctionalProperties[Grid]["SetColumnHeader"]);

            host.Set(PanelHost.Drive + "CFG#UIManagement|PRM#LockUI|ATB#Value", "true");
            Assert.True(presenter.IsBulkUpdate);
            host.Set(PanelHost.Drive + "CFG#UIManagement|PRM#LockUI|ATB#Value", "false");
            Assert.False(presenter.IsBulkUpdate);
        }
    }
}
