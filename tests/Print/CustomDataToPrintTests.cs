/*
 * Tests the parameter tables that the CustomDataToPrint service returns for the Ethernet, Sercos
 * and two option board devices. Each call yields an XML table whose Parameter rows hold label and
 * value attributes. The rows are built from RAM parameters, the synchronization state and the RSTP
 * support mode, and a data source the service does not handle yields an Empty table.
 */
using System.Linq;
using System.Xml.Linq;
using Host;
using Xunit;

namespace OpalDtm.Tests.Print
{
    // J48: the parameter tables that the four CustomDataToPrint services give the documentation (010, 016, 033, 027).
    public class CustomDataToPrintTests
    {
        private const string Ram = "{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#RAM|";
        private const string SupportRstp = TestHost.SystemExtraData + "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#SupportRstpFunction|ATB#value";

        private static XElement Print(DtmHost host, string device, string dataSource)
        {
            // The service receives false, "Network", the data source, "Custom" and null, and the
            // first element of its result is the table as an XML string.
            object[] result = host.Run(device, "CustomDataToPrint", false, "Network", dataSource, "Custom", null);
            return XElement.Parse((string)result[0]);
        }

        /// <summary>The (label, value) cells of the row with this id.</summary>
        private static string[] Row(XElement table, string id)
        {
            // Single throws if no row, or more than one row, has the id, so a missing row fails
            // the test.
            XElement row = table.Descendants("Parameter").Single(p => (string)p.Attribute("id") == id);
            // The cells come in document order, label first and then value.
            return row.Elements("Attribute").Select(a => (string)a.Attribute("value")).ToArray();
        }

        [Fact]
        public void EmbeddedEthernetTableShowsTheModelValuesAndResolvesTheIoSlots()
        {
            var host = TestHost.Start();
            string[] address = { "10", "0", "0", "99" };
            for (int i = 0; i < 4; i++) host.Attribute(Ram + "PRM#IC0" + (i + 1) + "|ATB#Value").ChangeFrom(this, address[i]);
            // Each I/O slot row shows a code and a name along with the raw value: P051 set to 1001
            // gives "STW : Status word : 1001".
            host.Attribute(Ram + "PRM#P051|ATB#Value").ChangeFrom(this, "1001");
            host.Attribute(Ram + "PRM#P052|ATB#Value").ChangeFrom(this, "1101");
            host.Attribute(Ram + "PRM#P001|ATB#Value").ChangeFrom(this, "1002");

            XElement table = Print(host, "Drive/Ethernet", "ModbusTCPCustom");

            Assert.Equal("Network", (string)table.Attribute("id"));
            Assert.Equal(new[] { "Devicename", "OpalDrive01" }, Row(table, "devicename"));
            Assert.Equal("10.0.0.99", Row(table, "ipaddress")[1]);
            Assert.Equal("STW : Status word : 1001", Row(table, "51")[1]);
            Assert.Equal("ASP : Actual speed : 1101", Row(table, "52")[1]);
            Assert.Equal("CTW : Control word : 1002", Row(table, "1")[1]);
            Assert.DoesNotContain(table.Descendants("Parameter"), p => (string)p.Attribute("id") == "53");
        }

        [Fact]
        public void NewRstpPanelRowsReadTheirOwnParametersUnderTheirOwnLabels()
        {
            var host = TestHost.Start();
            host.Attribute(TestHost.Synchronized).ChangeFrom(this, "YES");
            // With NEW support and the drive synchronized, the RSTP rows carry their own print
            // labels and live values.
            host.Attribute(SupportRstp).ChangeFrom(this, "NEW");

            XElement table = Print(host, "Drive/Ethernet", "ModbusTCPCustom");
            Assert.Equal(new[] { "Print_Rstp_Requested_State", "Start" }, Row(table, "ST0C"));
            Assert.Equal(new[] { "Print_Rstp_Service_State", "Active" }, Row(table, "ST0S"));
            Assert.Equal(new[] { "Print_Rstp_Request_State", "Done" }, Row(table, "ST0V"));

            // Out of synchronization, the service state row reads "Offline".
            host.Attribute(TestHost.Synchronized).ChangeFrom(this, "NO");
            table = Print(host, "Drive/Ethernet", "ModbusTCPCustom");
            Assert.Equal(new[] { "Print_Rstp_Service_State", "Offline" }, Row(table, "ST0S"));

            // OLD support replaces those rows with a single RSTPState row, so ST0C disappears.
            host.Attribute(SupportRstp).ChangeFrom(this, "OLD");
            table = Print(host, "Drive/Ethernet", "ModbusTCPCustom");
            Assert.Equal(new[] { "Print_Enable_RSTP", "Enabled" }, Row(table, "RSTPState"));
            Assert.DoesNotContain(table.Descendants("Parameter"), p => (string)p.Attribute("id") == "ST0C");
        }

        [Fact]
        public void SercosTableShowsTheEmbeddedEthernetSettings()
        {
            var host = TestHost.Start();

            // The Sercos device prints the embedded Ethernet settings: device name, word order and
            // RSTP state.
            XElement table = Print(host, "Drive/Sercos", "ModbusTCPCustom");

            Assert.Equal("OpalDrive01", Row(table, "devicename")[1]);
            Assert.Equal("No", Row(table, "Swapwordorder")[1]);
            Assert.Equal(new[] { "Print_Enable_RSTP", "Enabled" }, Row(table, "RSTPState"));
        }

        [Fact]
        public void ProfinetTableShowsTheOptionBoardSettings()
        {
            var host = TestHost.Start();

            // OB1 prints the option board's Profinet settings under readable labels.
            XElement table = Print(host, "Drive/OB1", "ProfinetCustom");

            Assert.Equal(new[] { "IP Address", "10.0.0.20" }, Row(table, "ipaddress"));
            Assert.Equal(new[] { "Enable Web Service", "Yes" }, Row(table, "Enable Web Service"));
            Assert.Equal(new[] { "MAC Address", "00-80-F4-01-02-03" }, Row(table, "macaddress"));
        }

        [Fact]
        public void ProfinetV2TableShowsTheAddressesOfTheAssignmentMode()
        {
            var host = TestHost.Start();

            XElement table = Print(host, "Drive/OB2", "ProfinetCustom");
            Assert.Equal(new[] { "IP address", "10.0.0.20" }, Row(table, "ipaddress"));
            Assert.Equal(new[] { "Modbus word order", "High word first" }, Row(table, "modbusWordorder"));

            // Setting IPM to 1 switches the assignment mode to DHCP, and the address and gateway
            // rows then show the DHCP settings under DHCP labels.
            host.Attribute(Ram + "PRM#IPM|ATB#Value").ChangeFrom(this, "1");
            table = Print(host, "Drive/OB2", "ProfinetCustom");
            Assert.Equal(new[] { "IP assignment mode", "DHCP" }, Row(table, "IPassignmentmode"));
            Assert.Equal(new[] { "IP address DHCP settings", "10.0.0.30" }, Row(table, "ipaddress"));
            Assert.Equal(new[] { "IP gateway DHCP settings", "10.0.0.254" }, Row(table, "gatewayaddress"));
        }

        [Fact]
        public void AnotherDataSourceGetsTheEmptyTable()
        {
            var host = TestHost.Start();

            // Every device returns an Empty table with no rows for the DriveParameters source.
            foreach (string device in new[] { "Drive/Ethernet", "Drive/Sercos", "Drive/OB1", "Drive/OB2" })
            {
                XElement table = Print(host, device, "DriveParameters");
                Assert.Equal("Empty", (string)table.Attribute("id"));
                Assert.Empty(table.Descendants("Parameter"));
            }
        }
    }
}
