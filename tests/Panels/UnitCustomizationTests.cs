/*
 * Tests the unit customization dialog. It checks what Initialize offers for the SUTP and SUCU
 * parameters, and how UpdateUnitsToModel writes the chosen units into the model, or to the
 * simulated drive while synchronized.
 */
using System.Collections.Generic;
using System.Linq;
using CommonDtmShared.UnitCustomization;
using Host;
using ParametersManager.Valorizations.Attributes;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace OpalDtm.Tests.Panels
{
    /// <summary>J60: the unit customization presenter (032) offers the units and writes the chosen ones into the model.</summary>
    public class UnitCustomizationTests
    {
        private const string Dialog = "UnitCustomizationDialog";

        [Fact]
        public void TheUnitsAreOfferedAndTheChosenOnesWrittenToTheModel()
        {
            DtmHost host = TestHost.Start();
            ((IExtendedAttribute)host.Attribute(PanelHost.Ram + "SUTP|ATB#Value")).SetProperty("ReadOnly", "true");

            // ReadOnly is set on SUTP before Initialize, so the first entry reports ReadOnly true
            // and SUCU stays editable.
            var units = (List<UnitCustomizationData>)host.GetInfo(Dialog, "Initialize");

            Assert.Equal(new[] { "SUTP", "SUCU" }, units.Select(u => u.UiControl));
            Assert.Equal(new[] { "Hz", "rpm", "%" }, units[1].UiValue);
            // The entries show display names such as "Frequency" and "Hz", but the model stores
            // codes: after the update SUTP reads "FREQ", and SUCU, set to "rpm", reads "RPM".
            Assert.Equal(new[] { "Frequency", "Hz" }, units.Select(u => u.SelectedValue));
            Assert.Equal(new[] { true, false }, units.Select(u => u.ReadOnly));

            units[1].SelectedValue = "rpm";
            var response = (SetInfoRsp)host.Request(Dialog, new SetInfoRqst(Dialog) { InfoId = "UpdateUnitsToModel", Value = units });

            Assert.Equal("UpdateUnitsToModel", response.InfoId);
            Assert.Equal(new[] { "FREQ", "RPM" }, new[] { "SUTP", "SUCU" }.Select(p => host.Attribute(PanelHost.Ram + p + "|ATB#Value").AsString()));

            // "furlongs" is not one of the offered units, so the model keeps its previous "RPM".
            units[1].SelectedValue = "furlongs";
            host.Request(Dialog, new SetInfoRqst(Dialog) { InfoId = "UpdateUnitsToModel", Value = units });
            Assert.Equal("RPM", host.Attribute(PanelHost.Ram + "SUCU|ATB#Value").AsString());
        }

        [Fact]
        public void OnlineTheChosenUnitIsWrittenToTheDrive()
        {
            var drive = new Drive.SimulatedDrive();
            // Both drive parameters start at zero, so a later change to 11002 can only come from
            // the dialog's write.
            drive.Parameters[11001] = drive.Parameters[11002] = 0;
            DtmHost host = TestHost.Start(drive);
            host.Set(TestHost.Synchronized, "YES");

            var units = (List<UnitCustomizationData>)host.GetInfo(Dialog, "Initialize");
            units[1].SelectedValue = "%";
            host.Request(Dialog, new SetInfoRqst(Dialog) { InfoId = "UpdateUnitsToModel", Value = units });

            // The drive receives 2 for "%", which is the third of the units Initialize offered.
            Assert.Equal(2u, drive.Parameters[11002]);
        }
    }
}
