/*
 * Builds the XML parameter table that the print service returns for the "ModbusTCPCustom" data
 * source, filled from a device's parameter model. DoExecute stores its arguments in fields and
 * returns either a placeholder table or the string built by GetModbusTCPCustom. That builder
 * writes the root, its column mappings and headers, then calls section writers in a fixed order:
 * Ethernet settings, protocol and I/O profile, FDR, RSTP, DNS, SNTP, SNMP, security. Every section
 * opens NestedTable elements with WriteGroupTable and must close each with WriteGroupTableEnd,
 * because all writers share one XmlTextWriter. Values come from the RAM configuration and named
 * configurations of the "DeviceParameters" model, resolved through the device brick found in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Globalization;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using DeviceParam = EvbeTor.OB.Profinet.Service.Print.DeviceParam;
using Properties = EvbeTor.Emb.Ethernet.Service.Properties;
using ArchitectureLayer.Services;

namespace EvbeTor.Emb.Sercos.Service.Print
{
    /// <summary>
    /// Synchronous print service that answers a single request with a one-element array holding the
    /// XML table as a string. The fields set in the constructor and in DoExecute persist between
    /// calls on the same instance.
    /// </summary>
    class CustomDataToPrint : SynchronousService
    {
        /// <summary>
        /// Document variables a column can be mapped to; GetFdtDocumentVariableMapping turns each
        /// into a column id, though only Descriptor and Display are written to the output.
        /// </summary>
        protected enum eFdtDocVariable
        {
            FdtDocVar_Name,
            FdtDocVar_Descriptor,
            FdtDocVar_Display,
            FdtDocVar_Unit,
            FdtDocVar_LowerRange,
            FdtDocVar_UpperRange,
            FdtDocVar_StatusFlag,
        }
        /// <summary>
        /// Element ids appended to the kernel's DomainId to look up the system and device parameter
        /// bricks; the same DomainId prefix is applied to both.
        /// </summary>
        private const string SystemModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        private const string DeviceModuleElementId = "#DEV#Drive#DeviceModule.CD.ParameterModel";

        /// <summary>
        /// Model name every configuration lookup in this class goes through.
        /// </summary>
        private const string DeviceParametersModel = "DeviceParameters";
        /// <summary>
        /// XML element names of the table format: ParameterTable is the root, NestedTable a
        /// labelled group, and Parameter a row made of Attribute cells.
        /// </summary>
        private const string _XMLELEMENT_PARAMTABLE = "ParameterTable";
        private const string _XMLELEMENT_FDTDOCVAR = "FdtDocumentVariables";
        private const string _XMLELEMENT_FDTMAPPING = "FdtMapping";
        private const string _XMLELEMENT_TABLEHEADER = "TableHeader";
        private const string _XMLELEMENT_COLUMNHEADER = "ColumnHeader";
        private const string _XMLELEMENT_NESTEDTABLE = "NestedTable";
        private const string _XMLELEMENT_PARAMETER = "Parameter";
        private const string _XMLELEMENT_ATTRIBUTE = "Attribute";

        /// <summary>
        /// Attribute names on those elements; colId in a row cell must match an id declared by a
        /// ColumnHeader in the TableHeader.
        /// </summary>
        private const string _XMLELEMENTATTRIB_ID = "id";
        private const string _XMLELEMENTATTRIB_LABEL = "label";
        private const string _XMLELEMENTATTRIB_FDTID = "fdtId";
        private const string _XMLELEMENTATTRIB_COLID = "colId";
        private const string _XMLELEMENTATTRIB_VALUE = "value";
        private const string _XMLELEMENTATTRIB_ALIGN = "align";
        private const string _XMLELEMENTATTRIB_PREFIX = "prefix";
        private const string _XMLELEMENTATTRIB_COLSPAN = "colspan";
        private const string _XMLELEMENTATTRIB_BGCOLOR = "bgcolor";
        private const string _XMLELEMENTATTRIB_FDTDESC = "descriptor";
        private const string _XMLELEMENTATTRIB_FDTDISP = "display";


        /// <summary>
        /// Identifier passed to the base SynchronousService constructor.
        /// </summary>
        private const string serviceId = "CustomDataToPrint";

        /// <summary>
        /// Set from the first DoExecute argument; the table-building methods in this class do not
        /// read it.
        /// </summary>
        private bool online=false;
        private string title;
        private string representationId;
        private string dataSourceId;

        /// <summary>
        /// Device parameter brick; null when the lookup in the constructor finds nothing, and every
        /// configuration property below dereferences it without a check.
        /// </summary>
        private ParametersManagerBrick devicePm;

        private IModel deviceModel;

        /// <summary>
        /// RAM configuration of the device model, assigned only when devicePm was found; most
        /// per-parameter reads in the section writers go through it.
        /// </summary>
        private IConfiguration ramConfiguration;
        
        /// <summary>
        /// Name attributes of the two option board slots read from the topology model of the system
        /// brick; both stay null when that brick is not found.
        /// </summary>
        private IAttribute _optionBoard1NameAttr = null;
        private IAttribute _optionBoard2NameAttr = null;

        /// <summary>
        /// Lookup from Modbus address string to I/O scan parameter, built on first use by
        /// GetIoPrameterList and then reused by every later I/O profile section of this instance.
        /// </summary>
        private Dictionary<string, DeviceParam> ioParameterList;
        
        /// <summary>
        /// These properties fetch the model and the named configuration again on every access
        /// rather than caching them, so each call costs a lookup and sees the model's current
        /// state.
        /// </summary>
        private IConfiguration GenericInfomationConfiguration
        {
            get
            {
                string configurationId = "GenericInformationAdvanced";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationId);
            }
        }

        private IConfiguration IoScanningConfiguration
        {
            get
            {
                string configurationId = "IOScanningConfiguration";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationId);
            }
        }

        private IConfiguration DnsConfiguration
        {
            get
            {
                string configurationId = "AdvanceDNS";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationId);
            }
        }

        private IConfiguration FdrConfiguration
        {
            get
            {
                string configurationId = "AdvanceFDRConfiguration";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationId);
            }
        }

        private IConfiguration RstpConfiguration
        {
            get
            {
                string configurationId = "RSTP";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationId);
            }
        }

        private IConfiguration SnmpConfiguration
        {
            get
            {
                string configurationId = "SNMPAdvanced";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationId);
            }
        }

        private IConfiguration SntpConfiguration
        {
            get
            {
                string configurationId = "SNTPAdvanced";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationId);
            }
        }

        /// <summary>
        /// Resolves both parameter bricks and caches the device model handles; later reads depend
        /// on these succeeding.
        /// </summary>
        public CustomDataToPrint(IDeviceBrick serviceOwner) : base(serviceId, serviceOwner)
        {
            // The system brick is needed only to read the option board name attributes below.
            ParametersManagerBrick pmbrick = serviceOwner.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(serviceOwner.Kernel.DomainId + SystemModuleElementId);

            devicePm = serviceOwner.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(serviceOwner.Kernel.DomainId + DeviceModuleElementId);
            // When the device brick is missing, deviceModel stays null and GetModbusTCPCustom then
            // writes only the root and header.
            if (devicePm != null)
            {
                deviceModel = devicePm.GetModel(DeviceParametersModel);
                ramConfiguration = deviceModel.GetConfiguration("RAM");
            }
            // Each lookup result is cast with as, so an element that is found but is not an
            // IAttribute also leaves the field null.
            if (pmbrick != null)
            {
                _optionBoard1NameAttr = pmbrick.GetElement("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB1_Current|PRM#OB1_Identification|ATB#OB1_Name") as IAttribute;
                _optionBoard2NameAttr = pmbrick.GetElement("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB2_Current|PRM#OB2_Identification|ATB#OB2_Name") as IAttribute;
            }
        }

        /// <summary>
        /// Returns a one-element array holding the XML string; the placeholder table is the result
        /// for null arguments, a count other than five, or any other data source.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            string dataTable = GetXmlEmptyDataTable();

            // Exactly five arguments are required; the fifth is not read. The casts below throw
            // InvalidCastException if an argument has the wrong type, since the boolean is unboxed
            // directly.
            if ((arguments != null) && (arguments.Length == 5))
            {
                // These assignments happen before the data source check, so the fields keep the
                // latest request even when the placeholder table is returned.
                online = (Boolean) arguments[0];
                title = (string) arguments[1];
                dataSourceId = (string) arguments[2];
                representationId = (string) arguments[3];
                // Ordinal, case-sensitive comparison; "modbustcpcustom" would fall back to the
                // empty table.
                if (dataSourceId == "ModbusTCPCustom")
                {
                    dataTable = GetModbusTCPCustom();
                }
            }
            // The service result is always a single string wrapped in an object array.
            return new object[] {dataTable};
        }

        /// <summary>
        /// Writes the whole report through one XmlTextWriter over a StringBuilder; the using blocks
        /// dispose the writers before the builder is read. The title from DoExecute becomes both
        /// the id and the label of the root element.
        /// </summary>
        private string GetModbusTCPCustom()
        {
            StringBuilder stringBuilder = new StringBuilder();
            using (StringWriter stringWriter = new StringWriter(stringBuilder))
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter))
                {
                    // Only these two document variables are mapped, so FdtDocumentVariables gets
                    // two FdtMapping children: descriptor to "LongLabel" and display to
                    // "CurrentValue".
                    Dictionary<eFdtDocVariable, string> fdtDocVarMapsIds = new Dictionary<eFdtDocVariable, string> 
                    { 
                        { eFdtDocVariable.FdtDocVar_Descriptor, _XMLELEMENTATTRIB_FDTDESC}, 
                        { eFdtDocVariable.FdtDocVar_Display, _XMLELEMENTATTRIB_FDTDISP}
                    };
                    xmlWriter.WriteStartElement(_XMLELEMENT_PARAMTABLE);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, title);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, title);

                    // A mapping whose column id comes back null or empty would be skipped; both
                    // keys here map to non-empty ids.
                    xmlWriter.WriteStartElement(_XMLELEMENT_FDTDOCVAR);
                    foreach (eFdtDocVariable docVar in fdtDocVarMapsIds.Keys)
                    {
                        string mappedDocVar = GetFdtDocumentVariableMapping(docVar);
                        // Each mapping element pairs the document variable's attribute name
                        // (fdtId) with the column id (id) that WriteParameter uses as colId.
                        if (!string.IsNullOrEmpty(mappedDocVar))
                        {
                            xmlWriter.WriteStartElement(_XMLELEMENT_FDTMAPPING);
                            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_FDTID, fdtDocVarMapsIds[docVar]);
                            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, mappedDocVar);
                            xmlWriter.WriteEndElement();
                        }
                    }
                    xmlWriter.WriteEndElement();

                    // Declares the two columns every Parameter row fills: "LongLabel" with the row
                    // label and "CurrentValue" with its value.
                    xmlWriter.WriteStartElement(_XMLELEMENT_TABLEHEADER);
                    xmlWriter.WriteStartElement(_XMLELEMENT_COLUMNHEADER);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "LongLabel");
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, Properties.Resources.LongLabel);
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement(_XMLELEMENT_COLUMNHEADER);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "CurrentValue");
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, Properties.Resources.CurrentValue);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();


                    // Without a device model, the table holds just its header and mappings; the
                    // root is still closed below.
                    if (deviceModel != null)
                    {

                        // This group and ramConfiguration are read without null checks, so the
                        // named group and parameters must exist in the model.
                        IGroup ethernetParameterAdvancedGroup = deviceModel.GetGroup("EthernetParameterAdvancedGroup");
                        WriteGroupTable(xmlWriter, Properties.Resources.GenericEthernetSettings, 0);
                        WriteGroupTable(xmlWriter, Properties.Resources.IPAddress, 1);
                        // The level 0 and level 1 tables opened above stay open across these rows
                        // and are closed by the two WriteGroupTableEnd calls after the word order
                        // row.
                        string deviceName = "";
                        deviceName = ReadDeviceName();
                        WriteParameter(xmlWriter, "devicename", Properties.Resources.Devicename, deviceName);
                        // AsDisplayedValue is used for enumerated settings so the row shows the
                        // value's display text; the address octets below use AsString for the raw
                        // number.
                        string configValue =
                                ((IAttribute)
                                 ethernetParameterAdvancedGroup.GetParameter("IM00").GetAttribute("Value")).
                                    AsDisplayedValue();
                        WriteParameter(xmlWriter, "IPassignmentmode", Properties.Resources.IPassignemntmode, configValue);
                        string ib1 = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("IC01").GetAttribute("Value")).AsString();
                        string ib2 = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("IC02").GetAttribute("Value")).AsString();
                        string ib3 = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("IC03").GetAttribute("Value")).AsString();
                        string ib4 = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("IC04").GetAttribute("Value")).AsString();       
                        // Subnet mask and gateway follow the same pattern with the IM and IG
                        // parameter sets.
                        WriteParameter(xmlWriter, "ipaddress", Properties.Resources.IPAddress, String.Format("{0}.{1}.{2}.{3}", ib1, ib2, ib3, ib4));
                        ib1 =((IAttribute)ethernetParameterAdvancedGroup.GetParameter("IM01").GetAttribute("Value")).AsString();
                        ib2 = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("IM02").GetAttribute("Value")).AsString();
                        ib3 = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("IM03").GetAttribute("Value")).AsString();
                        ib4 = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("IM04").GetAttribute("Value")).AsString();
                        WriteParameter(xmlWriter, "subnetmask", Properties.Resources.Subnetmask, String.Format("{0}.{1}.{2}.{3}", ib1, ib2, ib3, ib4)); 

                        ib1 = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("IG01").GetAttribute("Value")).AsString();
                        ib2 = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("IG02").GetAttribute("Value")).AsString();
                        ib3 = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("IG03").GetAttribute("Value")).AsString();
                        ib4 = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("IG04").GetAttribute("Value")).AsString();
                        WriteParameter(xmlWriter, "gatewayaddress", Properties.Resources.Gatewayaddress, String.Format("{0}.{1}.{2}.{3}", ib1, ib2, ib3, ib4));

                        // Both rate settings rows share the parameter id "ratesettings" and are
                        // told apart only by their labels.
                        configValue = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("RDS1").GetAttribute("Value")).AsDisplayedValue();
                        WriteParameter(xmlWriter, "ratesettings", Properties.Resources.Ratesetting1, configValue);
                        configValue = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("RDS2").GetAttribute("Value")).AsDisplayedValue();
                        WriteParameter(xmlWriter, "ratesettings", Properties.Resources.Ratesetting2, configValue);

                        configValue = ((IAttribute)ethernetParameterAdvancedGroup.GetParameter("StormProtection").GetAttribute("Value")).AsDisplayedValue();
                        WriteParameter(xmlWriter, "StormProtection", Properties.Resources.Print_Storm_Protection, configValue);

                        // Word order is read from the RAM configuration rather than from the
                        // Ethernet group.
                        configValue = ((IAttribute)ramConfiguration.GetParameter("TWOE").GetAttribute("Value")).AsDisplayedValue();
                        WriteParameter(xmlWriter, "Swapwordorder", Properties.Resources.Swapwordorder, configValue);

                        // Two closes match the level 0 Ethernet table and the level 1 IP address
                        // table opened above; removing either would nest the following sections
                        // inside them.
                        WriteGroupTableEnd(xmlWriter);
                        WriteGroupTableEnd(xmlWriter);
                        // Each section writer opens and closes its own tables, so this order is
                        // the order the sections appear in the printout.
                        WriteProtocolAndProfileInformation(xmlWriter);
                        WriteFDRInformation(xmlWriter);
                        WriteRstpInformation(xmlWriter);
                        WriteDNSInformation(xmlWriter);
                        WriteSNTPInformation(xmlWriter);
                        WriteSNMPInformation(xmlWriter);                 
                        WriteSecurityInformation(xmlWriter);
                    }

                    // Closes the ParameterTable root.
                    xmlWriter.WriteEndElement();
                }
            }
            // The builder holds the complete XML once the writers have been disposed.
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Prints the active drive protocol and then the profile section that matches it, all
        /// inside one level 0 table.
        /// </summary>
        private void WriteProtocolAndProfileInformation(XmlTextWriter xmlWriter)
        {
            WriteGroupTable(xmlWriter, Properties.Resources.Print_Protocols_and_Drive_Profiles, 0);
            // The raw value is compared against "EthernetIP"; every other value, including an
            // empty string, selects the Modbus TCP branch.
            string configValue =((IAttribute)IoScanningConfiguration.GetParameter("DriveProtocol").GetAttribute("Value")).AsString();
            bool isModbusTcp = true;
            string IOPtotocolType = Properties.Resources.Print_Profile_Modbus_TCP;
            if ("EthernetIP".Equals(configValue))
            {
                isModbusTcp = false;
                IOPtotocolType = Properties.Resources.Print_Profile_EtherNet_IP;
            }
            WriteParameter(xmlWriter, "DriveProtocol", Properties.Resources.Print_Ethernet_Protocol, IOPtotocolType);

            // Exactly one profile writer runs, and each closes every table it opens before this
            // method closes its own.
            if (isModbusTcp)
            {
                WriteIoProfileModbus(xmlWriter);
            }
            else
            {
                WriteIoProfileEtherNetIp(xmlWriter);
            }

            WriteGroupTableEnd(xmlWriter);
        }
        
        /// <summary>
        /// Writes the EtherNet/IP profile: connection settings, input and output assembly settings,
        /// then the input and output channel mapping. It opens six tables in total and closes six,
        /// leaving the caller's table open.
        /// </summary>
        private void WriteIoProfileEtherNetIp(XmlTextWriter xmlWriter)
        {
            WriteGroupTable(xmlWriter, Properties.Resources.Print_Profile_EtherNet_IP, 1);
            // Connection profile and fallback mode come from the RAM configuration, the connection
            // type from the I/O scanning configuration.
            string configValue = ((IAttribute)ramConfiguration.GetParameter("CIO2").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "IOProfile", Properties.Resources.Print_IO_Connected_Profile, configValue);

            configValue = ((IAttribute)ramConfiguration.GetParameter("CLL").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "CLL", Properties.Resources.Print_Fallback_Mode, configValue);

            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("ConnectionType").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "ConnectionType", Properties.Resources.Print_Connection_Type, configValue);
            
            // Size, type and trigger are attributes of the single "IoScanParameter" parameter,
            // while RPI, priority and mode are separate parameters with a "Value" attribute.
            WriteGroupTable(xmlWriter, Properties.Resources.Print_Input_T_O, 1);
            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("Input_RPI").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "Input_RPI", Properties.Resources.Print_RPI, configValue);
            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("IoScanParameter").GetAttribute("InputSize")).AsDisplayedValue();
            WriteParameter(xmlWriter, "InputSize", Properties.Resources.Print_Input_Size, configValue);
            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("InputPriority").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "InputPriority", Properties.Resources.Print_Input_Priority, configValue);          
            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("IoScanParameter").GetAttribute("InputType")).AsDisplayedValue();
            WriteParameter(xmlWriter, "InputType", Properties.Resources.Print_Input_Type, configValue);
            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("InputMode").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "InputMode", Properties.Resources.Print_Input_Mode, configValue);       
            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("IoScanParameter").GetAttribute("InputTrigger")).AsDisplayedValue();
            WriteParameter(xmlWriter, "InputTrigger", Properties.Resources.Print_Input_Trigger, configValue);

            WriteGroupTableEnd(xmlWriter);

            WriteGroupTable(xmlWriter, Properties.Resources.Print_Output_O_T, 1);
            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("Output_RPI").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "Output_RPI", Properties.Resources.Print_RPI, configValue);
            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("IoScanParameter").GetAttribute("OutputSize")).AsDisplayedValue();
            WriteParameter(xmlWriter, "OutputSize", Properties.Resources.Print_Output_Size, configValue);
            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("OutputPriority").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "OutputPriority", Properties.Resources.Print_Output_Priority, configValue);
            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("IoScanParameter").GetAttribute("OutputType")).AsDisplayedValue();
            WriteParameter(xmlWriter, "OutputType", Properties.Resources.Print_Output_Type, configValue);
            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("OutputMode").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "OutputMode", Properties.Resources.Print_Output_Mode, configValue);
            configValue = ((IAttribute)IoScanningConfiguration.GetParameter("IoScanParameter").GetAttribute("OutputTrigger")).AsDisplayedValue();
            WriteParameter(xmlWriter, "OutputTrigger", Properties.Resources.Print_Output_Trigger, configValue);
            
            WriteGroupTableEnd(xmlWriter);

            // This table stays open around both channel tables and is closed by the second of the
            // two consecutive closes at the end.
            WriteGroupTable(xmlWriter, Properties.Resources.Print_Drive_I_O_Profile, 1);

            // The list is built once per service instance and then reused by both profile writers;
            // the channel loops below call ContainsKey on it, so a model without
            // "IOScanParametersGroup" leaves it null.
            if (ioParameterList == null)
            {
                ioParameterList =GetIoPrameterList();
            }

            // Input channels are slots P051 to P082, each holding the Modbus address mapped to
            // that slot.
            WriteGroupTable(xmlWriter, Properties.Resources.Print_Inputs_Drive_to_Controller, 1);
            int iDx = 1;
            // 32 slots; paramCount 51 gives id "P051" and channel 1, paramCount 82 gives "P082"
            // and channel 32.
            for (int paramCount = 51; paramCount <= 82; paramCount++)
            {
                configValue = String.Empty;
                // The "000" format pads to three digits, so 51 becomes "P051" and 5 becomes
                // "P005".
                string paramId = "P" + paramCount.ToString("000");
                string mbAddress = ((IAttribute)ramConfiguration.GetParameter(paramId).GetAttribute("Value")).AsString();
                ushort mbAdd = 0;
                bool isParsed = ushort.TryParse(mbAddress, out mbAdd);
                // A slot value found in the I/O scan list prints as "code : label : address".
                // Otherwise a value that parses as a non-zero ushort is looked up in the RAM
                // configuration, and anything else (zero, empty, non-numeric or above 65535)
                // yields no row.
                if (ioParameterList.ContainsKey(mbAddress))
                {
                    configValue = String.Format("{0} : {1} : {2}", ioParameterList[mbAddress].Code, ioParameterList[mbAddress].Description, ioParameterList[mbAddress].LogicalAddress);
                }
                else if (isParsed && mbAdd!=0)
                {
                    // GetParamFromMbaddress returns an empty string when no RAM parameter carries
                    // this address, which also suppresses the row.
                    configValue = GetParamFromMbaddress(mbAddress);
                }
                // Only mapped slots produce rows; the row id is the bare number, for example "51"
                // rather than "P051".
                if (!String.IsNullOrEmpty(configValue))
                {
                    WriteParameter(xmlWriter, paramCount.ToString(), String.Format(Properties.Resources.Print_Channel, iDx), configValue);
                }
                // The channel counter advances even for skipped slots, so a mapping in P053 always
                // prints as channel 3 whether or not P051 and P052 are used.
                iDx++;
            }
            WriteGroupTableEnd(xmlWriter);

            // Output channels use slots P001 to P032 with the same lookup, numbered 1 to 32.
            WriteGroupTable(xmlWriter, Properties.Resources.Print_Outputs_Controller_to_Drive, 1);
            iDx = 1;
            // Same lookup as the input loop; only the slot range differs.
            for (int paramCount = 1; paramCount <= 32; paramCount++)
            {
                configValue = String.Empty;
                string paramId = "P" + paramCount.ToString("000");
                string mbAddress = ((IAttribute)ramConfiguration.GetParameter(paramId).GetAttribute("Value")).AsString();
                ushort mbAdd = 0;
                bool isParsed = ushort.TryParse(mbAddress, out mbAdd);
                if (ioParameterList.ContainsKey(mbAddress))
                {
                    configValue = String.Format("{0} : {1} : {2}", ioParameterList[mbAddress].Code, ioParameterList[mbAddress].Description, ioParameterList[mbAddress].LogicalAddress);
                }
                else if (isParsed && mbAdd != 0)
                {
                    configValue = GetParamFromMbaddress(mbAddress);
                }
                if (!String.IsNullOrEmpty(configValue))
                {
                    WriteParameter(xmlWriter, paramCount.ToString(), String.Format(Properties.Resources.Print_Channel, iDx), configValue);
                    
                }
                iDx++;
            }

            // Closes the outputs table, then the Drive I/O profile table; the next close ends the
            // EtherNet/IP profile table.
            WriteGroupTableEnd(xmlWriter);
            WriteGroupTableEnd(xmlWriter);

            WriteGroupTableEnd(xmlWriter);
        }

        /// <summary>
        /// Modbus TCP counterpart of the EtherNet/IP writer: profile, holdup time and fallback
        /// rows, then the same input and output channel mapping. It opens four tables and closes
        /// four.
        /// </summary>
        private void WriteIoProfileModbus(XmlTextWriter xmlWriter)
        {
            WriteGroupTable(xmlWriter, Properties.Resources.Print_Profile_Modbus_TCP, 1);
            string configValue = ((IAttribute)IoScanningConfiguration.GetParameter("ModbusTCPIOAdvanceProfile").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "IOProfile", Properties.Resources.Print_IO_Profile, configValue);

            // Holdup time and fallback mode are read from the RAM configuration.
            configValue = ((IAttribute)ramConfiguration.GetParameter("TTOB").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "TTOB", Properties.Resources.Print_Holdup_Time, configValue);

            configValue = ((IAttribute)ramConfiguration.GetParameter("CLL").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "CLL", Properties.Resources.Print_Fallback_Mode, configValue);


            // This table contains both channel tables and is closed by the second of the two
            // consecutive closes at the end.
            WriteGroupTable(xmlWriter, Properties.Resources.Print_Drive_I_O_Profile, 1);

            // Shares the cached list with the EtherNet/IP writer, so it is built only once
            // whichever profile is printed first.
            if (ioParameterList == null)
            {
                ioParameterList = GetIoPrameterList();
            }

            // Input slots P051 to P082, numbered as channels 1 to 32 with skipped slots still
            // counted.
            WriteGroupTable(xmlWriter, Properties.Resources.Print_Inputs_Drive_to_Controller, 1);
            int iDx = 1;
            // Each slot is resolved in the same order as in the EtherNet/IP writer: I/O scan list
            // first, then a non-zero parsed address searched in the RAM configuration.
            for (int paramCount = 51; paramCount <= 82; paramCount++)
            {
                
                configValue = String.Empty;
                string paramId = "P" + paramCount.ToString("000");
                string mbAddress = ((IAttribute)ramConfiguration.GetParameter(paramId).GetAttribute("Value")).AsString();
                ushort mbAdd = 0;
                bool isParsed = ushort.TryParse(mbAddress, out mbAdd);
                if (ioParameterList.ContainsKey(mbAddress))
                {
                    configValue = String.Format("{0} : {1} : {2}", ioParameterList[mbAddress].Code, ioParameterList[mbAddress].Description, ioParameterList[mbAddress].LogicalAddress);
                }
                else if (isParsed && mbAdd != 0)
                {
                    configValue = GetParamFromMbaddress(mbAddress);
                }
                if (!String.IsNullOrEmpty(configValue))
                {
                    WriteParameter(xmlWriter, paramCount.ToString(), String.Format(Properties.Resources.Print_Channel, iDx), configValue);
                }
                iDx++;
               
                
            }

            WriteGroupTableEnd(xmlWriter);

            WriteGroupTable(xmlWriter, Properties.Resources.Print_Outputs_Controller_to_Drive, 1);
            iDx = 1;
            // Output slots P001 to P032 map to channels 1 to 32.
            for (int paramCount = 1; paramCount <= 32; paramCount++)
            {
                
                configValue = String.Empty;
                string paramId = "P" + paramCount.ToString("000");
                string mbAddress = ((IAttribute)ramConfiguration.GetParameter(paramId).GetAttribute("Value")).AsString();
                ushort mbAdd = 0;
                bool isParsed = ushort.TryParse(mbAddress, out mbAdd);
                if (ioParameterList.ContainsKey(mbAddress))
                {
                    configValue = String.Format("{0} : {1} : {2}", ioParameterList[mbAddress].Code, ioParameterList[mbAddress].Description, ioParameterList[mbAddress].LogicalAddress);
                }
                else if (isParsed && mbAdd != 0)
                {
                    configValue = GetParamFromMbaddress(mbAddress);
                }
                if (!String.IsNullOrEmpty(configValue))
                {
                    WriteParameter(xmlWriter, paramCount.ToString(), String.Format(Properties.Resources.Print_Channel, iDx), configValue);         
                }
                iDx++;
            }

            // Closes the outputs table and the Drive I/O profile table; the last close ends the
            // Modbus TCP profile table.
            WriteGroupTableEnd(xmlWriter);
            WriteGroupTableEnd(xmlWriter);

            WriteGroupTableEnd(xmlWriter);

        }

        /// <summary>
        /// Builds the address-to-parameter lookup from "IOScanParametersGroup", keyed by each
        /// parameter's mbAddress string. Returns null when the device brick or the group is
        /// missing, and assigns the field as well as returning it.
        /// </summary>
        private Dictionary<string,DeviceParam> GetIoPrameterList()
        {
            if (devicePm != null)
            {
                IGroup ramParamGroup = devicePm.GetModel(DeviceParametersModel).GetGroup("IOScanParametersGroup");
                if (ramParamGroup != null)
                {
                    // A fresh dictionary replaces any earlier one, so entries from a previous
                    // build are dropped.
                    ioParameterList = new Dictionary<string, DeviceParam>();
                    foreach (IParameter param in ramParamGroup.GetParameters())
                    {
                        if (param != null)
                        {
                            DeviceParam devParam = new DeviceParam();
                            devParam.Code = param.Id;
                            // A parameter without a LongLabel attribute gets an empty description,
                            // which still prints as "code :  : address".
                            IAttribute longLabAttr = param.GetAttribute("LongLabel");
                            if (longLabAttr != null)
                            {
                                devParam.Description = longLabAttr.AsDisplayedValue();
                            }
                            else
                            {
                                devParam.Description = string.Empty;
                            }
                            // Only parameters carrying an mbAddress attribute enter the lookup;
                            // the rest are ignored.
                            IAttribute mbAddAttr = param.GetAttribute("mbAddress");
                            if (mbAddAttr != null)
                            {
                                devParam.LogicalAddress = mbAddAttr.AsString();
                                // Dictionary.Add throws ArgumentException if two parameters share
                                // the same address string, so addresses in the group must be
                                // unique.
                                ioParameterList.Add(devParam.LogicalAddress, devParam);
                            }
                        }
                    }
                    // Returned even when empty, so callers then fall back to GetParamFromMbaddress
                    // for every slot.
                    return ioParameterList;
                }
            }
            // Reached when the brick or the group is missing.
            return null;
        }

        /// <summary>
        /// Searches the RAM configuration for the first parameter whose mbAddress persisted value
        /// equals the given text and formats it as "id : label : address"; returns an empty string
        /// when the text is not a ushort or no parameter matches.
        /// </summary>
        private string GetParamFromMbaddress(string mbAddress)
        {
            string retValue = string.Empty;
            bool isFound = false;
            string paramId = string.Empty;
            string paramLabel = string.Empty;
            ushort mbAdd=0;
            // The parse only gates the search; the match itself compares strings, so "0100" would
            // not match a parameter persisted as "100".
            if (ushort.TryParse(mbAddress, out mbAdd))
            {
                // Linear scan over every RAM parameter on each call, repeated for each channel
                // slot that misses the I/O scan list.
                foreach (IParameter param in ramConfiguration.GetParameters())
                {
                    ParametersManager.Valorizations.Attributes.IExtendedAttribute mbAddAttr = param.GetAttribute("mbAddress");
                    // The extended attribute is cast to IAttribute to compare its persisted value
                    // rather than its current one.
                    if (mbAddAttr != null && ((IAttribute)mbAddAttr).PersistedValueAsString() == mbAddress)
                    {
                        isFound = true;
                        paramId = param.Id;
                        ParametersManager.Valorizations.Attributes.IExtendedAttribute longLabAttr = param.GetAttribute("LongLabel");
                        if (longLabAttr != null)
                        {
                            // The label uses AsString, not the displayed value used for the I/O
                            // scan list descriptions.
                            paramLabel = ((IAttribute)longLabAttr).AsString();
                        }
                        else
                        {
                            // Without a LongLabel the match still counts; the label stays empty,
                            // so the result reads "id :  : address".
                            break;
                        }
                        break;
                    }
                }
            }
            if (isFound)
            {
                // For example parameter id "X" with label "Speed" at address "3201" gives "X :
                // Speed : 3201".
                retValue = String.Format("{0} : {1} : {2}", paramId, paramLabel, mbAddress);
            }
            return retValue;
        }
            
        /// <summary>
        /// Writes the SNMP section: manager addresses, agent identity, community names and trap
        /// flags, each as a nested level 1 table inside one level 0 table.
        /// </summary>
        private void WriteSNMPInformation(XmlTextWriter xmlWriter)
        {
            // Any exception while reading the SNMP configuration is traced and swallowed, so the
            // security section is still written afterwards.
            try
            {
                WriteGroupTable(xmlWriter, "SNMP Configuration", 0);
                WriteGroupTable(xmlWriter, Properties.Resources.Print_Manager_IP_Address, 1);
                // GetAttributeValue returns the attribute value as a string, so these rows print
                // it without conversion.
                string configValue = SnmpConfiguration.GetParameter("SnmpManager1").GetAttributeValue("Value");
                WriteParameter(xmlWriter, "Manager1", Properties.Resources.Print_Manager_1, configValue);

                configValue = SnmpConfiguration.GetParameter("SnmpManager2").GetAttributeValue("Value");
                WriteParameter(xmlWriter, "Manager2", Properties.Resources.Print_Manager_2, configValue);

                WriteGroupTableEnd(xmlWriter);

                WriteGroupTable(xmlWriter, "Agent", 1);
                configValue = SnmpConfiguration.GetParameter("SystemName").GetAttributeValue("Value");
                // String values may carry trailing NUL characters, which Trim removes at both
                // ends; a null value prints as an empty cell.
                WriteParameter(xmlWriter, "SystemName", Properties.Resources.Print_System_Name, configValue == null ? "" : configValue.Trim('\0'));

                configValue = SnmpConfiguration.GetParameter("SystemLocation").GetAttributeValue("Value");
                WriteParameter(xmlWriter, "SystemLocation", "System Location", configValue == null ? "" : configValue.Trim('\0'));

                configValue = SnmpConfiguration.GetParameter("SystemContact").GetAttributeValue("Value");
                WriteParameter(xmlWriter, "SystemContact", Properties.Resources.Print_System_Contact, configValue == null ? "" : configValue.Trim('\0'));

                WriteGroupTableEnd(xmlWriter);

                WriteGroupTable(xmlWriter, "Comunity Names", 1);
                configValue = SnmpConfiguration.GetParameter("GetCommunityName").GetAttributeValue("Value");
                WriteParameter(xmlWriter, "GetCommunityName", Properties.Resources.Print_Get, configValue == null ? "" : configValue.Trim('\0'));

                configValue = SnmpConfiguration.GetParameter("SetCommunityName").GetAttributeValue("Value");
                WriteParameter(xmlWriter, "SetCommunityName", Properties.Resources.Print_Set, configValue == null ? "" : configValue.Trim('\0'));

                configValue = SnmpConfiguration.GetParameter("TrapCommunityName").GetAttributeValue("Value");
                WriteParameter(xmlWriter, "TrapCommunityName", Properties.Resources.Print_Trap, configValue == null ? "" : configValue.Trim('\0'));

                WriteGroupTableEnd(xmlWriter);

                WriteGroupTable(xmlWriter, "Enabled Traps", 1);
                // Trap flags are printed as the raw string of each trap's "TrapEnable" attribute.
                configValue = ((IAttribute)SnmpConfiguration.GetParameter("ColdStartTrap").GetAttribute("TrapEnable")).AsString();
                WriteParameter(xmlWriter, "ColdStartTrap", Properties.Resources.Print_Cold_Start_Trap, configValue);               
                configValue = ((IAttribute)SnmpConfiguration.GetParameter("LinkDownTrap").GetAttribute("TrapEnable")).AsString();
                WriteParameter(xmlWriter, "LinkDownTrap", Properties.Resources.Print_Link_Down_Trap, configValue);
                configValue = ((IAttribute)SnmpConfiguration.GetParameter("LinkUpTrap").GetAttribute("TrapEnable")).AsString();
                WriteParameter(xmlWriter, "LinkUpTrap", Properties.Resources.Print_Link_Up_Trap, configValue);
                configValue = ((IAttribute)SnmpConfiguration.GetParameter("AuthenticationFailureTrap").GetAttribute("TrapEnable")).AsString();
                WriteParameter(xmlWriter, "AuthenticationFailureTrap", Properties.Resources.Print_Authentication_Failure_Trap, configValue);

                WriteGroupTableEnd(xmlWriter);

                WriteGroupTableEnd(xmlWriter);

            }
            catch (Exception e)
            {
                // Only the message reaches the trace output; the rows written before the failure
                // stay in the document.
                System.Diagnostics.Trace.WriteLine("Print::Error in WriteSNMPInformation() Error=" + e.Message);
            }
        }

        /// <summary>
        /// Writes the SNTP enable flag, both server addresses and the polling interval as strings
        /// taken directly from the SNTP configuration, inside a level 0 table with one level 1
        /// table.
        /// </summary>
        private void WriteSNTPInformation(XmlTextWriter xmlWriter)
        {
            WriteGroupTable(xmlWriter, Properties.Resources.Print_SNTP_Configuration, 0);
            WriteGroupTable(xmlWriter, Properties.Resources.Print_SNTP_Settings, 1);
            // Values are printed as returned by GetAttributeValue, with no mapping to display
            // text.
            string configValue = SntpConfiguration.GetParameter("EnableSNTP").GetAttributeValue("Value");
            WriteParameter(xmlWriter, "EnableSNTP", Properties.Resources.Print_SNTP, configValue);

            configValue = SntpConfiguration.GetParameter("SntpPrimaryServer").GetAttributeValue("Value");
            WriteParameter(xmlWriter, "PrimaryServerIP", Properties.Resources.Print_Server_1_IP_Address, configValue);

            configValue = SntpConfiguration.GetParameter("SntpSecondaryServer").GetAttributeValue("Value");
            WriteParameter(xmlWriter, "SecondaryServerIP", Properties.Resources.Print_Server_2_IP_Address, configValue);

            configValue = SntpConfiguration.GetParameter("PollingInterval").GetAttributeValue("Value");
            WriteParameter(xmlWriter, "PollingInterval", Properties.Resources.Print_Polling_Interval, configValue);

            WriteGroupTableEnd(xmlWriter);
            WriteGroupTableEnd(xmlWriter);
        }

        /// <summary>
        /// Writes the HTTP enable flag and the IP master settings; the master list sits in a level
        /// 1 table within the level 0 security table.
        /// </summary>
        private void WriteSecurityInformation(XmlTextWriter xmlWriter)
        {
            WriteGroupTable(xmlWriter, Properties.Resources.Print_Security, 0);           

            // Only the exact string "1" prints as Enabled; any other value, including "0" or
            // empty, prints as Disabled.
            string configValue = ((IAttribute)ramConfiguration.GetParameter("EWEE").GetAttribute("Value")).AsString();
            WriteParameter(xmlWriter, "EWEE", Properties.Resources.Print_Enable_HTTP, configValue=="1"? Properties.Resources.Enabled:Properties.Resources.Disabled);
            WriteGroupTable(xmlWriter, Properties.Resources.IPMaster, 1);
            // The comparison is case-sensitive, so only lowercase "true" prints as Enabled.
            configValue = GenericInfomationConfiguration.GetParameter("EnableIPMaster").GetAttributeValue("Value");
            WriteParameter(xmlWriter, "EnableIPMaster", Properties.Resources.EnableIPMaster, configValue =="true"? Properties.Resources.Enabled : Properties.Resources.Disabled);

            // Each of the three master addresses is assembled from four octet parameters into
            // dotted form, like the addresses in the Ethernet section.
            string ib1 = GenericInfomationConfiguration.GetParameter("Master1IPAddress1").GetAttributeValue("Value");
            string ib2 = GenericInfomationConfiguration.GetParameter("Master1IPAddress2").GetAttributeValue("Value");
            string ib3 = GenericInfomationConfiguration.GetParameter("Master1IPAddress3").GetAttributeValue("Value");
            string ib4 = GenericInfomationConfiguration.GetParameter("Master1IPAddress4").GetAttributeValue("Value");
            WriteParameter(xmlWriter, "IPMasteraddress1", Properties.Resources.IPMasteraddress1,String.Format("{0}.{1}.{2}.{3}",ib1,ib2,ib3,ib4));

            ib1 = GenericInfomationConfiguration.GetParameter("Master2IPAddress1").GetAttributeValue("Value");
            ib2 = GenericInfomationConfiguration.GetParameter("Master2IPAddress2").GetAttributeValue("Value");
            ib3 = GenericInfomationConfiguration.GetParameter("Master2IPAddress3").GetAttributeValue("Value");
            ib4 = GenericInfomationConfiguration.GetParameter("Master2IPAddress4").GetAttributeValue("Value");
            WriteParameter(xmlWriter, "IPMasteraddress2", Properties.Resources.IPMasteraddress2, String.Format("{0}.{1}.{2}.{3}", ib1, ib2, ib3, ib4));

            ib1 = GenericInfomationConfiguration.GetParameter("Master3IPAddress1").GetAttributeValue("Value");
            ib2 = GenericInfomationConfiguration.GetParameter("Master3IPAddress2").GetAttributeValue("Value");
            ib3 = GenericInfomationConfiguration.GetParameter("Master3IPAddress3").GetAttributeValue("Value");
            ib4 = GenericInfomationConfiguration.GetParameter("Master3IPAddress4").GetAttributeValue("Value");
            WriteParameter(xmlWriter, "IPMasteraddress3", Properties.Resources.IPMasteraddress3, String.Format("{0}.{1}.{2}.{3}", ib1, ib2, ib3, ib4));
            WriteGroupTableEnd(xmlWriter);
            WriteGroupTableEnd(xmlWriter); 
        }

        /// <summary>
        /// Writes the FDR settings as display values in a single level 0 table with no nested
        /// tables.
        /// </summary>
        private void WriteFDRInformation(XmlTextWriter xmlWriter)
        {          
            
            WriteGroupTable(xmlWriter, Properties.Resources.FDRConfiguration, 0);

            //Fast Device Replacement
            string configValue = ((IAttribute)FdrConfiguration.GetParameter("EnableFDR").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "EnableFDR", Properties.Resources.Print_Fast_drive_replacement, configValue);

            //FDR Configuration
            configValue = ((IAttribute)FdrConfiguration.GetParameter("SynchroDirection").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "SynchroDirection", Properties.Resources.Print_Control_configuration, configValue);
            configValue = ((IAttribute)FdrConfiguration.GetParameter("SynchroMode").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "syncmode", Properties.Resources.Print_Synchronization_mode, configValue);
            configValue = ((IAttribute)FdrConfiguration.GetParameter("AutomaticSynchroCycle").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "AutomaticSynchroCycle", Properties.Resources.Print_Automatic_synchro_cycle, configValue);

            WriteGroupTableEnd(xmlWriter);
        }

        /// <summary>
        /// Writes the RSTP state row, then a "Bridge" table and a ports table at level 1, all
        /// inside a level 0 table closed by the final call.
        /// </summary>
        private void WriteRstpInformation(XmlTextWriter xmlWriter)
        {
            WriteGroupTable(xmlWriter, Properties.Resources.Print_RSTP,0);   
			string configValue = ((IAttribute)RstpConfiguration.GetParameter("RSTPState").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "RSTPState", Properties.Resources.Print_Enable_RSTP, configValue);
            // The "Bridge" label is a literal rather than a resource, so it is the same in every
            // language.
            WriteGroupTable(xmlWriter, "Bridge",1);
            configValue = ((IAttribute)RstpConfiguration.GetParameter("BridgePriority").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "BridgePriority", Properties.Resources.Print_Bridge_Priority, configValue);
            configValue = ((IAttribute)RstpConfiguration.GetParameter("HelloTime").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "HelloTime", Properties.Resources.Print_Hello_Time, configValue);
            configValue = ((IAttribute)RstpConfiguration.GetParameter("MaxAgeTime").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "MaxAgeTime", Properties.Resources.Print_Max_age_time, configValue);
            WriteGroupTableEnd(xmlWriter);
            // Both ports share one table; each port contributes priority, path cost and select
            // rows.
            WriteGroupTable(xmlWriter, Properties.Resources.Prints_Ports,1);
            configValue = ((IAttribute)RstpConfiguration.GetParameter("Port1Priority").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "Port1Priority", Properties.Resources.Print_Port_1_priority, configValue);
            configValue = ((IAttribute)RstpConfiguration.GetParameter("Port1PathCost").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "Port1PathCost", Properties.Resources.Print_Port_1_path_cost, configValue);
            configValue = ((IAttribute)RstpConfiguration.GetParameter("Port1Select").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "Port1Select", Properties.Resources.Print_Port_1_select, configValue);

            configValue = ((IAttribute)RstpConfiguration.GetParameter("Port2Priority").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "Port2Priority", Properties.Resources.Print_Port_2_priority, configValue);
            configValue = ((IAttribute)RstpConfiguration.GetParameter("Port2PathCost").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "Port2PathCost", Properties.Resources.Print_Port_2_path_cost, configValue);
            configValue = ((IAttribute)RstpConfiguration.GetParameter("Port2Select").GetAttribute("Value")).AsDisplayedValue();
            WriteParameter(xmlWriter, "Port2Select", Properties.Resources.Print_Port_2_select, configValue);          
            WriteGroupTableEnd(xmlWriter);
            WriteGroupTableEnd(xmlWriter);
        }

        /// <summary>
        /// Writes the DNS mode and the preferred and alternate server addresses in one level 0
        /// table.
        /// </summary>
        private void WriteDNSInformation(XmlTextWriter xmlWriter)
        {
            WriteGroupTable(xmlWriter, Properties.Resources.DNSConfiguration, 0);
            // The raw value is printed as is under the "obtain automatically" label.
            string configValue = DnsConfiguration.GetParameter("DNSEnabled").GetAttributeValue("Value");
            WriteParameter(xmlWriter, "DNSEnabled", Properties.Resources.ObtainDNSserveraddressautomatically, configValue);

            string ib1 = DnsConfiguration.GetParameter("PreferredDNSServerIP1").GetAttributeValue("Value");
            string ib2 = DnsConfiguration.GetParameter("PreferredDNSServerIP2").GetAttributeValue("Value");
            string ib3 = DnsConfiguration.GetParameter("PreferredDNSServerIP3").GetAttributeValue("Value");
            string ib4 = DnsConfiguration.GetParameter("PreferredDNSServerIP4").GetAttributeValue("Value");
            WriteParameter(xmlWriter, "PreferredDNSServerIP", Properties.Resources.PreferredDNSServer, String.Format("{0}.{1}.{2}.{3}", ib1, ib2, ib3, ib4));



            ib1 = DnsConfiguration.GetParameter("AlternateDNSServerIP1").GetAttributeValue("Value");
            ib2 = DnsConfiguration.GetParameter("AlternateDNSServerIP2").GetAttributeValue("Value");
            ib3 = DnsConfiguration.GetParameter("AlternateDNSServerIP3").GetAttributeValue("Value");
            ib4 = DnsConfiguration.GetParameter("AlternateDNSServerIP4").GetAttributeValue("Value");
            WriteParameter(xmlWriter, "AlternateDNSServerIP", Properties.Resources.AlternateDNSServer, String.Format("{0}.{1}.{2}.{3}", ib1, ib2, ib3, ib4));
            WriteGroupTableEnd(xmlWriter);
           
        }

        /// <summary>
        /// Writes one row as a Parameter element with two Attribute cells whose colId values match
        /// the two ColumnHeader ids, both left aligned. It opens and closes its own elements, so it
        /// can be called anywhere inside a NestedTable.
        /// </summary>
        private void WriteParameter(XmlTextWriter xmlWriter, string parameterId, string longLabel, string value)
        {          
 	        xmlWriter.WriteStartElement(_XMLELEMENT_PARAMETER);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, parameterId);
            xmlWriter.WriteStartElement(_XMLELEMENT_ATTRIBUTE);
            // The label goes to the "LongLabel" column and the value to "CurrentValue"; a null
            // value is written as an empty attribute.
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_COLID, "LongLabel");
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, longLabel);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ALIGN, "left");
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement(_XMLELEMENT_ATTRIBUTE);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_COLID, "CurrentValue");
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, value);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ALIGN, "left");
            xmlWriter.WriteEndElement();
                    
            xmlWriter.WriteEndElement();        
        }

        /// <summary>
        /// Closes whichever element is open on the writer; it must be paired one to one with
        /// WriteGroupTable or later rows land in the wrong table.
        /// </summary>
        private void WriteGroupTableEnd(XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Opens a NestedTable element and leaves it open for rows and child tables; the label
        /// serves as both id and label, spanning three columns over a light gray background.
        /// </summary>
        private void WriteGroupTable(XmlWriter xmlWriter, string label, int level)
        {
            // Indents with non-breaking spaces so the printout keeps them: level 0 gives ">" plus
            // two spaces, level 1 gives six spaces, ">" and two spaces.
            string prefix = new string('\xA0', level * 6) + ">" + new string('\xA0', 2);
            // ToArgb gives AARRGGBB; dropping the first two hex digits removes alpha, so LightGray
            // (FFD3D3D3) becomes "#D3D3D3".
            string color = "#" + (((Color.LightGray).ToArgb()).ToString("X8")).Substring(2);

            // Identical labels, such as two tables titled with the same resource, produce
            // duplicate ids.
            xmlWriter.WriteStartElement(_XMLELEMENT_NESTEDTABLE);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, label);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_PREFIX, prefix);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, label);
            // Written with the invariant culture so the attribute is always the plain digits "3".
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_COLSPAN,
                                           3.ToString(CultureInfo.InvariantCulture));
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_BGCOLOR, color);
        }

        /// <summary>
        /// Builds the placeholder result: a ParameterTable with id and label "Empty" holding empty
        /// FdtDocumentVariables and TableHeader elements, matching the shape of a real table.
        /// </summary>
        private string GetXmlEmptyDataTable()
        {
            StringBuilder stringBuilder = new StringBuilder();
            using (StringWriter stringWriter = new StringWriter(stringBuilder))
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter))
                {
                    // Same root and child order as GetModbusTCPCustom, so consumers can read
                    // either result the same way.
                    xmlWriter.WriteStartElement(_XMLELEMENT_PARAMTABLE);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "Empty");
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, "Empty");
                    xmlWriter.WriteStartElement(_XMLELEMENT_FDTDOCVAR);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement(_XMLELEMENT_TABLEHEADER);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                }
            }
            return stringBuilder.ToString();
        }
        
          /// <summary>
          /// Maps a document variable to the column id that carries its data; FdtDocVar_Unit has no
          /// case and yields null, which the caller treats as unmapped.
          /// </summary>
          private string GetFdtDocumentVariableMapping(eFdtDocVariable fdtDocVariable)
        {
            string configValue = null;            
            switch (fdtDocVariable)
            {
                case eFdtDocVariable.FdtDocVar_Name:
                    configValue = "Code";
                    break;
                case eFdtDocVariable.FdtDocVar_Descriptor:
                    configValue = "LongLabel";
                    break;
                case eFdtDocVariable.FdtDocVar_Display:
                    configValue = "CurrentValue";
                    break;
                case eFdtDocVariable.FdtDocVar_LowerRange:
                    configValue = "MinValue";
                    break;
                case eFdtDocVariable.FdtDocVar_UpperRange:
                    configValue = "MaxValue";
                    break;
                case eFdtDocVariable.FdtDocVar_StatusFlag:
                    configValue = "Modified";
                    break;                
            }
            // Null for any value not listed in the switch.
            return configValue;
        }

        /// <summary>
        /// Reads the device name from the eight word parameters PAN0 to PAN7, two ASCII characters
        /// per word, so the name holds at most 16 characters.
        /// </summary>
        private string ReadDeviceName()
        {
            // A missing or non-UInt16 parameter contributes 0, which adds no characters.
            ushort[] nameArray = new ushort[8];
            for (int iDx = 0; iDx < 8; iDx++)
            {
                bool isModified;
                nameArray[iDx] = ReadUintValue("PAN" + iDx.ToString(), out isModified);
            }
            // The modified flag from each read is discarded.
            return GetUintToString(nameArray);
        }

        /// <summary>
        /// Returns the RAM configuration value of a UInt16 parameter, or 0 when the device model is
        /// missing, the parameter does not exist or its "Value" attribute is not a UInt16Attribute.
        /// </summary>
        private ushort ReadUintValue(string paramId, out bool paramModifiedFs)
        {
            // Always reported as false; nothing in this method sets it.
            paramModifiedFs = false;

            // The guard tests deviceModel, which is set in the same step as ramConfiguration in
            // the constructor.
            if (deviceModel != null)
            {
                IParameter parameter = ramConfiguration.GetParameter(paramId);
                if (parameter != null)
                {
                    // The as cast turns a wrong attribute type into the 0 fallback instead of an
                    // exception.
                    UInt16Attribute attrValue = parameter.GetAttribute("Value") as UInt16Attribute;
                    if (attrValue != null)
                    {
                        return attrValue.Value;
                    }
                }
            }
            // Zero also stands for an unset word, so it cannot be told apart from a missing
            // parameter.
            return 0;
        }

        /// <summary>
        /// Turns each word into its two bytes high byte first, drops zero bytes and decodes the
        /// rest as ASCII. For example 0x4142 gives "AB", and 0x4100 gives just "A", so zero padding
        /// disappears from the name.
        /// </summary>
        private string GetUintToString(ushort[] nameArray)
        {
            List<byte> deviceName = new List<byte>();
            for (int iDx=0; iDx<nameArray.Length; iDx++)
            {
                // The cast to short keeps the bit pattern, so words above 0x7FFF convert without
                // overflow.
                byte[] ibcByte = BitConverter.GetBytes((short)nameArray[iDx]);
                // GetBytes yields the low byte first on a little-endian machine; reversing puts
                // the high byte first so it becomes the first character.
                Array.Reverse(ibcByte);
                if (ibcByte != null)
                {
                    // Zero bytes are skipped in any position, so a zero byte in the middle of the
                    // name is removed rather than ending it.
                    if (ibcByte[0] != 0)
                        deviceName.Add(ibcByte[0]);
                    if (ibcByte[1] != 0)
                        deviceName.Add(ibcByte[1]);
                }
            }
            // Bytes above 0x7F are not valid ASCII and decode as "?".
            return System.Text.Encoding.ASCII.GetString(deviceName.ToArray());
        }
    }
}
