/*
 * Builds an XML table of a drive's Ethernet communication settings for a print document, run as a
 * synchronous service. The constructor finds the parameter manager bricks and attributes it needs.
 * DoExecute returns an empty table skeleton unless the data source is ModbusTCPCustom, in which
 * case GetModbusTCPCustom writes the full table. Each section writer opens a NestedTable with
 * WriteGroupTable, adds rows with WriteParameter and closes the group with WriteGroupTableEnd, so
 * every open call must be matched by a close, in order. Values come from the RAM configuration,
 * from named configurations of the DeviceParameters model and from a cached map of I/O parameters
 * keyed by mbAddress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using System.IO;
using System.Globalization;
using System.Xml;
using ParametersManager.Valorizations;
using System.Drawing;
using System.Diagnostics;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Configurations;
using EvbeTor.Emb.Ethernet.Service.Properties;
using ParametersManager.Valorizations.Attributes;
using System.Net;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using DeviceParam = EvbeTor.OB.Profinet.Service.Print.DeviceParam;



namespace EvbeTor.Emb.Ethernet.Service.Print
{
    /// <summary>
    /// Holds the bricks, configuration and cached I/O map found at construction and reuses them on
    /// every DoExecute call, so one instance serves repeated print requests.
    /// </summary>
    class CustomDataToPrint : SynchronousService
    {
        #region Local Members

        /// <summary>
        /// Element ids here are appended to the kernel's DomainId to form the full key passed to
        /// the ElementsProvider.
        /// </summary>
        private const string SystemModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        /// <summary>
        /// This module may be absent, so the constructor checks for it before fetching it; when it
        /// is missing, devicePm and everything derived from it stay null.
        /// </summary>
        private const string DeviceModuleElementId = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        /// <summary>
        /// Name of the model inside devicePm from which every configuration property below, and the
        /// RAM configuration, is read.
        /// </summary>
        private const string DeviceParametersModel = "DeviceParameters";
        /// <summary>
        /// Attribute path resolved inside the environment brick; its string value decides which
        /// RSTP layout WriteRstpInformation prints.
        /// </summary>
        private const string SupportRstpFunction = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#SupportRstpFunction|ATB#value";
        /// <summary>
        /// Full element id of the brick that holds the RSTP support attribute, fetched in the
        /// constructor.
        /// </summary>
        private const string EnvironmentModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        const string environmentPM = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        /// <summary>
        /// Set from the first argument on each DoExecute call that has the expected argument count.
        /// </summary>
        private bool online;
        /// <summary>
        /// Written as both the id and the label of the root ParameterTable element.
        /// </summary>
        private string title;
        private string representationId;
        /// <summary>
        /// Compared with the literal ModbusTCPCustom to decide whether the full table or the empty
        /// skeleton is returned.
        /// </summary>
        private string dataSourceId;

        /// <summary>
        /// Null when the device module element is not registered; deviceModel and ramConfiguration
        /// are only set when this is non-null.
        /// </summary>
        private ParametersManagerBrick devicePm;
        /// <summary>
        /// Fetched without a containment check, unlike devicePm; used only for the option board
        /// name attributes.
        /// </summary>
        private ParametersManagerBrick systemDevicePm;
        /// <summary>
        /// DeviceParameters model of devicePm; GetModbusTCPCustom writes any rows only when this is
        /// non-null.
        /// </summary>
        private IModel deviceModel;
        /// <summary>
        /// RAM configuration of deviceModel, read by most of the row writers and by the I/O channel
        /// and device name lookups.
        /// </summary>
        private IConfiguration ramConfiguration;

        #region Xml constants
        /// <summary>
        /// Element and attribute names of the XML table format; the column ids LongLabel and
        /// CurrentValue used with them must match between TableHeader, WriteParameter and the
        /// FdtMapping entries.
        /// </summary>
        const string _XMLELEMENT_PARAMTABLE = "ParameterTable";
        const string _XMLELEMENT_FDTDOCVAR = "FdtDocumentVariables";
        const string _XMLELEMENT_FDTMAPPING = "FdtMapping";
        const string _XMLELEMENT_TABLEHEADER = "TableHeader";
        const string _XMLELEMENT_COLUMNHEADER = "ColumnHeader";
        const string _XMLELEMENT_NESTEDTABLE = "NestedTable";
        const string _XMLELEMENT_PARAMETER = "Parameter";
        const string _XMLELEMENT_ATTRIBUTE = "Attribute";

        const string _XMLELEMENTATTRIB_ID = "id";
        const string _XMLELEMENTATTRIB_LABEL = "label";
        const string _XMLELEMENTATTRIB_FDTID = "fdtId";
        const string _XMLELEMENTATTRIB_COLID = "colId";
        const string _XMLELEMENTATTRIB_VALUE = "value";
        const string _XMLELEMENTATTRIB_ALIGN = "align";
        const string _XMLELEMENTATTRIB_PREFIX = "prefix";
        const string _XMLELEMENTATTRIB_COLSPAN = "colspan";
        const string _XMLELEMENTATTRIB_BGCOLOR = "bgcolor";
        const string _XMLELEMENTATTRIB_FDTDESC = "descriptor";
        const string _XMLELEMENTATTRIB_FDTDISP = "display";
        #endregion
        #endregion
        #region Construtor

        /// <summary>
        /// Service id passed to the base constructor.
        /// </summary>
        const string serviceId = "CustomDataToPrint";
        private IAttribute _optionBoard1NameAttr;
        private IAttribute _optionBoard2NameAttr;
        /// <summary>
        /// Value of the RSTP support attribute that selects the layout with separate current,
        /// requested, service and request states.
        /// </summary>
        const string RstpPanelNew = "NEW";
        /// <summary>
        /// Resolved once in the constructor; stays null when the environment brick is missing or
        /// the path does not lead to an IAttribute.
        /// </summary>
        private IAttribute supportRstpPanel;
        const string SystemExtraPath = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Starts with a separator so it can be appended directly to SystemExtraPath when building
        /// the full attribute path.
        /// </summary>
        const string SynchronizedPath = "|MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        /// <summary>
        /// Only this exact string counts as synchronized; any other value, or a missing attribute,
        /// makes WriteRstpInformation print Offline for the live states.
        /// </summary>
        const string SynchronizedYes = "YES";
        const string SynchronizedNo = "NO";
        // In case of new RSTP panel, there are 3 set of configurations states as defined below.
        public const string RstpCurrentState = "ST0A";
        public const string RstpRequestStatus = "ST0V";
        public const string RstpServiceState = "ST0S";
        public const string RstpReuestedState = "ST0C";
        /// <summary>
        /// Parameter id read in the other RSTP layout, when the support attribute is absent or not
        /// NEW.
        /// </summary>
        public const string RstpStatus = "RSTPState";
        /// <summary>
        /// Attribute name read from most parameters to get their value.
        /// </summary>
        public const string Value = "Value";

        /// <summary>
        /// Initializes a new instance of CustomDataToPrint class.
        /// </summary>
        /// <param name="serviceOwner">Service owner</param>

        public CustomDataToPrint(IDeviceBrick serviceOwner)
            : base(serviceId, serviceOwner)
        {



            // Without an owner or kernel nothing is resolved, all bricks stay null and a later
            // full print writes only the header.
            if ((serviceOwner != null) && (serviceOwner.Kernel != null))
            {
                // GetElement<T> is called without first checking that the element exists, unlike
                // the device module lookup below.
                systemDevicePm = serviceOwner.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(serviceOwner.Kernel.DomainId + SystemModuleElementId);

                // Avoid the exception thrown since service is initialized for both standard and advanced device
                if (serviceOwner.Kernel.ElementsProvider.ContainsElement(serviceOwner.Kernel.DomainId + DeviceModuleElementId))
                {
                    // Only reached when the element is present, so devicePm is null for owners
                    // that lack the device module.
                    devicePm = serviceOwner.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(serviceOwner.Kernel.DomainId + DeviceModuleElementId);
                }

                const string environmentPM = EnvironmentModuleElementId;
                // The `as` cast gives null if the element is missing or is not a
                // ParametersManagerBrick, which the next check handles.
                ParametersManagerBrick environmentPMBrick = (serviceOwner.Kernel.ElementsProvider.GetElement(serviceOwner.Kernel.DomainId + environmentPM) as ParametersManagerBrick);

                if (environmentPMBrick != null)
                {
                    // Stays null if the path does not resolve to an IAttribute.
                    supportRstpPanel = environmentPMBrick.GetElement(SupportRstpFunction) as IAttribute;
                }
                // ramConfiguration depends on deviceModel, so both are set together or neither is.
                if (devicePm != null)
                {
                    deviceModel = devicePm.GetModel(DeviceParametersModel);
                    // The configuration named RAM supplies the values printed by ReadUintValue,
                    // the I/O channel loops and several single rows.
                    ramConfiguration = deviceModel.GetConfiguration("RAM");
                }
                if (systemDevicePm != null)
                {
                    const string Board1_NameAttrPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB1_Current|PRM#OB1_Identification|ATB#OB1_Name";
                    const string Board2_NameAttrPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB2_Current|PRM#OB2_Identification|ATB#OB2_Name";
                    // The `as` casts leave these null if the paths do not resolve to attributes.
                    this._optionBoard1NameAttr = systemDevicePm.GetElement(Board1_NameAttrPath) as IAttribute;
                    this._optionBoard2NameAttr = systemDevicePm.GetElement(Board2_NameAttrPath) as IAttribute;
                }
            }
        }
        #endregion

        /// <summary>
        /// Like the six properties that follow, this fetches the model and configuration again on
        /// every access and dereferences devicePm directly, so it may only be used when devicePm is
        /// non-null; GetModbusTCPCustom makes sure of that by checking deviceModel first.
        /// </summary>
        IConfiguration GenericInfomationConfiguration
        {
            get
            {
                const string genericInfoomationModuleId = "GenericInformationAdvanced";
                // Supplies the IP master enable flag and the three master addresses printed in the
                // security section.
                IConfiguration configuration = devicePm.GetModel(DeviceParametersModel).GetConfiguration(genericInfoomationModuleId);
                return configuration;
            }
        }

        IConfiguration IoScanningConfiguration
        {
            get
            {
                const string IOScanningModuleId = "IOScanningConfiguration";
                // Supplies the protocol choice, the Modbus profile, the EtherNet/IP connection
                // settings and the input and output settings.
                IConfiguration configuration = devicePm.GetModel(DeviceParametersModel).GetConfiguration(IOScanningModuleId);
                return configuration;
            }
        }

        IConfiguration DnsConfiguration
        {
            get
            {
                const string DNSConfigurationId = "AdvanceDNS";
                // Supplies the automatic DNS flag and the octets of the preferred and alternate
                // DNS servers.
                IConfiguration configuration = devicePm.GetModel(DeviceParametersModel).GetConfiguration(DNSConfigurationId);
                return configuration;
            }
        }

        IConfiguration FdrConfiguration
        {
            get
            {
                const string FdrConfiguration = "AdvanceFDRConfiguration";
                // Supplies the four FDR rows.
                IConfiguration configuration = devicePm.GetModel(DeviceParametersModel).GetConfiguration(FdrConfiguration);
                return configuration;
            }
        }

        IConfiguration RstpConfiguration
        {
            get
            {
                const string RstpConfiguration = "RSTP";
                // Returns null when the configuration is missing; only the null-conditional chains
                // in WriteRstpInformation tolerate that.
                IConfiguration configuration = devicePm.GetModel(DeviceParametersModel).GetConfiguration(RstpConfiguration);
                return configuration;
            }
        }

        IConfiguration SnmpConfiguration
        {
            get
            {
                const string snmpConfigId = "SNMPAdvanced";
                // Supplies managers, agent strings, community names and the trap enable flags.
                IConfiguration configuration = devicePm.GetModel(DeviceParametersModel).GetConfiguration(snmpConfigId);

                return configuration;
            }
        }

        IConfiguration SntpConfiguration
        {
            get
            {
                const string sntpConfigId = "SNTPAdvanced";
                // Supplies the enable flag, two server addresses and the polling interval.
                IConfiguration configuration = devicePm.GetModel(DeviceParametersModel).GetConfiguration(sntpConfigId);
                return configuration;
            }
        }

        /// <summary>
        ///  Invokes the service action.
        /// </summary>
        /// <param name="arguments">
        /// First argument is connection state, second is the title, third is the data source ID and fourth representation's ID.
        /// </param>
        /// <returns>First returned argument is a table description in XML format.</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Built first so that any request not handled below still returns a well-formed table.
            string xmlDataTable = GetXmlEmptyDataTable();

            // Exactly five arguments are required; with any other count, or null, the empty
            // skeleton is returned. The casts below throw if an argument has the wrong type.
            if (arguments != null && arguments.Length == 5)
            {
                
                // Stored in fields so every call overwrites the values left by the previous one.
                online = (bool)arguments[0];
                title = (string)arguments[1];
                dataSourceId = (string)arguments[2];
                representationId = (string)arguments[3];
                // Ordinal, case-sensitive comparison; any other data source id yields the empty
                // skeleton.
                if (dataSourceId == "ModbusTCPCustom")
                {
                    xmlDataTable = GetModbusTCPCustom();
                }
            }
            // The caller gets a single-element array holding the XML string.
            return new object[] { xmlDataTable };
        }

        /// <summary>
        /// Writes the root ParameterTable, the FdtDocumentVariables mapping, a two-column header
        /// and then the section groups in a fixed order. When deviceModel is null only the root,
        /// mapping and header are written, so the table has columns but no rows.
        /// </summary>
        private string GetModbusTCPCustom()
        {
            /*
              * For Creating Lite documentation :
              * 1. range and mapping of  data columns should be <'Code','LongLabel'and 'CurrentValue'>
              * 2. NestedTable element is required to create a group heading in document 
              *   with all paramters in that group
              * 4. 'prefix' attribute is used to creae indentation of children for each group
              * 6. 'bgcolor' attribute is used as color of 
              */

            StringBuilder stringBuilder = new StringBuilder();

            // The writer fills stringBuilder, which is read only after both using blocks have
            // disposed the writers and flushed any pending output.
            using (StringWriter textWriter = new StringWriter(stringBuilder))
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(textWriter))
                {
                    // Only these two variables are written; the other enum values are never asked
                    // for here, so their mappings do not appear in this table.
                    Dictionary<eFdtDocVariable, string> fdtDocVariableDdMapping = new Dictionary<eFdtDocVariable, string>()
                    {
                        {eFdtDocVariable.FdtDocVar_Descriptor, _XMLELEMENTATTRIB_FDTDESC},
                        {eFdtDocVariable.FdtDocVar_Display, _XMLELEMENTATTRIB_FDTDISP},
                    };
                    
                    // This root element is closed by the last WriteEndElement before the using
                    // blocks end.
                    xmlWriter.WriteStartElement(_XMLELEMENT_PARAMTABLE);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, title);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, title);

                    xmlWriter.WriteStartElement(_XMLELEMENT_FDTDOCVAR);
                    // For each key the tool chain name is looked up, e.g. FdtDocVar_Descriptor
                    // gives LongLabel and is written as fdtId descriptor with id LongLabel,
                    // matching a column id below.
                    foreach (eFdtDocVariable docVar in fdtDocVariableDdMapping.Keys)
                    {
                        // Null or empty results are skipped, so a variable with no mapping
                        // produces no FdtMapping element.
                        string expProperty = GetFdtDocumentVariableMapping(docVar);
                        if (!string.IsNullOrEmpty(expProperty))
                        {
                            xmlWriter.WriteStartElement(_XMLELEMENT_FDTMAPPING);
                            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_FDTID, fdtDocVariableDdMapping[docVar]);
                            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, expProperty);
                            xmlWriter.WriteEndElement();//FdtMapping
                        }
                    }
                    xmlWriter.WriteEndElement(); //FdtDocumentVariables

                    //Define the table columns
                    xmlWriter.WriteStartElement(_XMLELEMENT_TABLEHEADER);
                    // The ids LongLabel and CurrentValue here are the colId values WriteParameter
                    // gives each row's two cells.
                    xmlWriter.WriteStartElement(_XMLELEMENT_COLUMNHEADER);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "LongLabel");
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, Resources.LongLabel);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement(_XMLELEMENT_COLUMNHEADER);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "CurrentValue");
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, Resources.CurrentValue);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();//TableHeader

                    //Rows of the table

                    if (null != deviceModel)
                    {
                        // Used without a null check; the group and each parameter looked up in it
                        // must exist.
                        IGroup ethernetSettingGroup = deviceModel.GetGroup("EthernetParameterAdvancedGroup");
                         // Bug #39673: Writing strings as it is in resource object for removal of ":" in print Preview
                        WriteGroupTable(xmlWriter, Resources.GenericEthernetSettings, 0);//Device->Generic Ethernet Settings
                        // This group is level 1, nested inside the level 0 group opened just
                        // before it; the two WriteGroupTableEnd calls further down close them
                        // innermost first.
                        WriteGroupTable(xmlWriter, Resources.IPAddress, 1);//Device->Generic Ethernet Settings->IP Address
                        // Built from the eight PAN parameters of the RAM configuration rather than
                        // read as one string.
                        string deviceName = ReadDeviceName();                       
                        WriteParameter(xmlWriter, "devicename", Resources.Devicename, deviceName);
                        string value = "";
                        // AsDisplayedValue gives the value as shown to the user, while the address
                        // octets below use AsString.
                        value = ethernetSettingGroup.GetParameter("IM00").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "IPassignmentmode", Resources.IPassignemntmode, value);
                        // Byte order 1 (We reverse the byte order)
                        string value0 = ethernetSettingGroup.GetParameter("IC01").GetAttribute(Value).AsString();
                        string value1 = ethernetSettingGroup.GetParameter("IC02").GetAttribute(Value).AsString();
                        string value2 = ethernetSettingGroup.GetParameter("IC03").GetAttribute(Value).AsString();
                        string value3 = ethernetSettingGroup.GetParameter("IC04").GetAttribute(Value).AsString();
                        // The four octets are joined with dots in parameter order 01 to 04, e.g.
                        // 192, 168, 1 and 10 give 192.168.1.10.
                        WriteParameter(xmlWriter, "ipaddress", Resources.IPAddress, string.Format("{0}.{1}.{2}.{3}", value0, value1, value2, value3));
                        // Byte order 2 (We reverse the byte order)
                        value0 = ethernetSettingGroup.GetParameter("IM01").GetAttribute(Value).AsString();
                        value1 = ethernetSettingGroup.GetParameter("IM02").GetAttribute(Value).AsString();
                        value2 = ethernetSettingGroup.GetParameter("IM03").GetAttribute(Value).AsString();
                        value3 = ethernetSettingGroup.GetParameter("IM04").GetAttribute(Value).AsString();
                        WriteParameter(xmlWriter, "subnetmask", Resources.Subnetmask, string.Format("{0}.{1}.{2}.{3}", value0, value1, value2, value3));
                        // Byte order 3 (We reverse the byte order)
                        value0 = ethernetSettingGroup.GetParameter("IG01").GetAttribute(Value).AsString();
                        value1 = ethernetSettingGroup.GetParameter("IG02").GetAttribute(Value).AsString();
                        value2 = ethernetSettingGroup.GetParameter("IG03").GetAttribute(Value).AsString();
                        value3 = ethernetSettingGroup.GetParameter("IG04").GetAttribute(Value).AsString();
                        WriteParameter(xmlWriter, "gatewayaddress", Resources.Gatewayaddress, string.Format("{0}.{1}.{2}.{3}", value0, value1, value2, value3));
                        // Both rate rows share the id ratesettings; they are told apart only by
                        // their labels.
                        value = ethernetSettingGroup.GetParameter("RDS1").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "ratesettings", Resources.Ratesetting1, value);
                        value = ethernetSettingGroup.GetParameter("RDS2").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "ratesettings", Resources.Ratesetting2, value);
                        value = ethernetSettingGroup.GetParameter("StormProtection").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "StormProtection", Resources.Print_Storm_Protection, value);
                        // Read from the RAM configuration, unlike the rows above, which come from
                        // the Ethernet group.
                        value = ramConfiguration.GetParameter("TWOE").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "Swapwordorder", Resources.Swapwordorder, value);
                        // Closes the IP address group, then the next call closes the generic
                        // settings group; swapping or dropping either would misnest every section
                        // written after it.
                        WriteGroupTableEnd(xmlWriter);//IP Address
                        WriteGroupTableEnd(xmlWriter);//Generic Ethernet Settings
                        // Sections are written in this order; each one opens and closes its own
                        // level 0 group, so the order only changes where it appears in the
                        // document.
                        this.WriteProtocolAndProfileInformation(xmlWriter);
                        this.WriteFDRInformation(xmlWriter);
                        this.WriteRstpInformation(xmlWriter);
                        this.WriteDNSInformation(xmlWriter);
                        this.WriteSNTPInformation(xmlWriter);
                        this.WriteSNMPInformation(xmlWriter);
                        this.WriteSecurityInformation(xmlWriter);
                    }
                    // Closes the root ParameterTable element opened at the start.
                    xmlWriter.WriteEndElement();//DataTable             
                }
            }
            // Returns the whole XML document as one string.
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Maps each I/O parameter's mbAddress string to its code, label and address; built on
        /// first use and then kept for the life of the service, so both profile writers and later
        /// DoExecute calls reuse it.
        /// </summary>
        private Dictionary<string, DeviceParam> ioParameterList = null;
        /// <summary>
        /// Prints the chosen Ethernet protocol and then exactly one profile subsection, all inside
        /// one level 0 group.
        /// </summary>
        private void WriteProtocolAndProfileInformation(XmlTextWriter xmlWriter)
        {
            this.WriteGroupTable(xmlWriter, Resources.Print_Protocols_and_Drive_Profiles, 0);

            // Protocols and Drive I/O Profiles
            // Ethernet Protocol
            string ethernetProtocol = IoScanningConfiguration.GetParameter("DriveProtocol").GetAttribute(Value).AsString();
            // Modbus TCP is the default: any protocol value other than the exact string
            // EthernetIP, including null, prints the Modbus TCP profile.
            bool isModbusIOProfile = true;
            string ethernetProtocolValue = Resources.Print_Profile_Modbus_TCP;
            if ("EthernetIP".Equals(ethernetProtocol))
            {
                isModbusIOProfile = false;
                ethernetProtocolValue = Resources.Print_Profile_EtherNet_IP;
            }
            this.WriteParameter(xmlWriter, "DriveProtocol", Resources.Print_Ethernet_Protocol, ethernetProtocolValue);
            // The flag chosen above picks the profile writer, so the printed protocol row and the
            // profile section always agree.
            if(isModbusIOProfile)
            {
                this.WriteIoProfileModbus(xmlWriter);
            }
            else
            {
                this.WriteIoProfileEtherNetIp(xmlWriter);
            }
            // Closes the group opened at the top of this method, after the profile writer has
            // closed all of its own groups.
            this.WriteGroupTableEnd(xmlWriter); //Protocols and Drive I/O Profiles
        }

        /// <summary>
        /// Writes the EtherNet/IP connection settings, the input and output assembly settings and
        /// the 32 input and 32 output I/O channels. Groups are nested by call order, while the
        /// level argument only sets the indentation prefix.
        /// </summary>
        private void WriteIoProfileEtherNetIp(XmlTextWriter xmlWriter)
        {
            // Closed by the last of the three WriteGroupTableEnd calls at the end of this method.
            this.WriteGroupTable(xmlWriter, Resources.Print_Profile_EtherNet_IP, 1);
            // I/O connection profile  
            string strValue = ramConfiguration.GetParameter("CIO2").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "IOProfile", Resources.Print_IO_Connected_Profile, strValue);
            // Fallback Mode
            strValue = ramConfiguration.GetParameter("CLL").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "CLL", Resources.Print_Fallback_Mode, strValue);
            // Connection  Type
            strValue = IoScanningConfiguration.GetParameter("ConnectionType").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "ConnectionType", Resources.Print_Connection_Type, strValue);
            // Input Settings
            this.WriteGroupTable(xmlWriter, Resources.Print_Input_T_O, 1);
            //Input_RPI
            strValue = IoScanningConfiguration.GetParameter("Input_RPI").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "Input_RPI", Resources.Print_RPI, strValue);
            //InputSize
            strValue = IoScanningConfiguration.GetParameter("IoScanParameter").GetAttribute("InputSize").AsDisplayedValue();
            this.WriteParameter(xmlWriter, "InputSize", Resources.Print_Input_Size, strValue);
            //InputPriority
            strValue = IoScanningConfiguration.GetParameter("InputPriority").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "InputPriority", Resources.Print_Input_Priority, strValue);
            // Change of State to Cyclic
            strValue = IoScanningConfiguration.GetParameter("IoScanParameter").GetAttribute("InputType").AsDisplayedValue();
            this.WriteParameter(xmlWriter, "InputType", Resources.Print_Input_Type, strValue);
            // Change of State Mode
            strValue = IoScanningConfiguration.GetParameter("InputMode").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "InputMode", Resources.Print_Input_Mode, strValue);
            // Change of State Trigger
            strValue = IoScanningConfiguration.GetParameter("IoScanParameter").GetAttribute("InputTrigger").AsDisplayedValue();
            this.WriteParameter(xmlWriter, "InputTrigger", Resources.Print_Input_Trigger, strValue);
            this.WriteGroupTableEnd(xmlWriter);//Input Settings
                                               // Output Settings
            this.WriteGroupTable(xmlWriter, Resources.Print_Output_O_T, 1);
            //Output_RPI
            strValue = IoScanningConfiguration.GetParameter("Output_RPI").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "Output_RPI", Resources.Print_RPI, strValue);
            //OutputSize
            strValue = IoScanningConfiguration.GetParameter("IoScanParameter").GetAttribute("OutputSize").AsDisplayedValue();
            this.WriteParameter(xmlWriter, "OutputSize", Resources.Print_Output_Size, strValue);
            //OutputPriority
            strValue = IoScanningConfiguration.GetParameter("OutputPriority").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "OutputPriority", Resources.Print_Output_Priority, strValue);
            // Change of State to Cyclic mode
            strValue = IoScanningConfiguration.GetParameter("IoScanParameter").GetAttribute("OutputType").AsDisplayedValue();
            this.WriteParameter(xmlWriter, "OutputType", Resources.Print_Output_Type, strValue);
            // Change of State Mode
            strValue = IoScanningConfiguration.GetParameter("OutputMode").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "OutputMode", Resources.Print_Output_Mode, strValue);
            // Change of State Trigger
            strValue = IoScanningConfiguration.GetParameter("IoScanParameter").GetAttribute("OutputTrigger").AsDisplayedValue();
            this.WriteParameter(xmlWriter, "OutputTrigger", Resources.Print_Output_Trigger, strValue);
            this.WriteGroupTableEnd(xmlWriter);//Output Settings
                                               // Drive I/O profile
            this.WriteGroupTable(xmlWriter, Resources.Print_Drive_I_O_Profile, 1);
            // Lazy build shared with WriteIoProfileModbus; the map is only built once, even across
            // calls.
            if (this.ioParameterList == null)
            {
                this.ioParameterList = GetIoPrameterList();
            }
            //Inputs from drive to controller
            this.WriteGroupTable(xmlWriter, Resources.Print_Inputs_Drive_to_Controller, 1);
            // Channel numbers count loop passes, not printed rows, so a skipped slot leaves a gap:
            // if P053 is empty, Channel 3 is absent and P054 still prints as Channel 4.
            int columnindex = 1;
            // Input slots are the 32 parameters P051 to P082.
            for (int index = 51; index <= 82; index++)
            {
                strValue = string.Empty;
                // The D3 format pads to three digits, e.g. 51 gives P051 and 1 gives P001.
                string PXXX = "P" + index.ToString("000");
                // The parameter's value is an address string, which is first looked up in the I/O
                // map and otherwise resolved against the RAM configuration.
                string paraValue = ramConfiguration.GetParameter(PXXX).GetAttribute(Value).AsString();
                ushort mbAddress = 0;
                // TryParse fails on empty text, non-digits or values above 65535, leaving
                // mbAddress at 0 so the fallback branch is skipped.
                bool mbaddressConvertFlag = ushort.TryParse(paraValue, out mbAddress);

                // A map hit prints code : label : address, e.g. a parameter with code ABC, label
                // Speed and address 8501 prints as ABC : Speed : 8501.
                if (this.ioParameterList.ContainsKey(paraValue))
                {
                    strValue = string.Format("{0} : {1} : {2}", this.ioParameterList[paraValue].Code, this.ioParameterList[paraValue].Description, this.ioParameterList[paraValue].LogicalAddress);
                }
                else if (mbaddressConvertFlag && mbAddress != 0)
                {
                    // Only reached for a nonzero numeric address not in the map; it returns an
                    // empty string when no RAM parameter has that address.
                    strValue = this.GetParamFromMbaddress(paraValue);
                }
                // Slots that resolve to nothing are left out of the document.
                if (!string.IsNullOrEmpty(strValue))
                {
                    // The row id is the bare slot number, e.g. 51 rather than P051.
                    this.WriteParameter(xmlWriter, index.ToString(), string.Format(Resources.Print_Channel, columnindex), strValue);
                }
                // Incremented whether or not a row was written, keeping each slot tied to its
                // channel number.
                columnindex++;
            }
            this.WriteGroupTableEnd(xmlWriter);//Inputs from drive to controller
           //Outputs from drive to controller
            this.WriteGroupTable(xmlWriter, Resources.Print_Outputs_Controller_to_Drive, 1);
            columnindex = 1;
            // Output slots are P001 to P032, handled exactly like the input slots.
            for (int index = 1; index <= 32; index++)
            {
                strValue = string.Empty;
                string PXXX = "P" + index.ToString("000");
                string paraValue = ramConfiguration.GetParameter(PXXX).GetAttribute(Value).AsString();
                ushort mbAddress = 0;
                bool mbaddressConvertFlag = ushort.TryParse(paraValue, out mbAddress);

                if (this.ioParameterList.ContainsKey(paraValue))
                {
                    strValue = string.Format("{0} : {1} : {2}", this.ioParameterList[paraValue].Code, this.ioParameterList[paraValue].Description, this.ioParameterList[paraValue].LogicalAddress);
                }
                else if (mbaddressConvertFlag && mbAddress != 0)
                {
                    strValue = this.GetParamFromMbaddress(paraValue);
                }
                if (!string.IsNullOrEmpty(strValue))
                {
                    this.WriteParameter(xmlWriter, index.ToString(), string.Format(Resources.Print_Channel, columnindex), strValue);
                }
                columnindex++;
            }
            // The three closes end, in order, the outputs group, the Drive I/O profile group and
            // the EtherNet/IP group.
            this.WriteGroupTableEnd(xmlWriter);//Outputs from drive to controller
            this.WriteGroupTableEnd(xmlWriter);//Drive I/O profile
            this.WriteGroupTableEnd(xmlWriter);//EtherNet/IP Profile
        }

        /// <summary>
        /// writes the informations regarding io profile for modbus
        /// </summary>
        /// <param name="xmlWriter"></param>
        private void WriteIoProfileModbus(XmlTextWriter xmlWriter)
        {
            //Protocols and Drive I/O Profile->Modbus TCP
            this.WriteGroupTable(xmlWriter, Resources.Print_Profile_Modbus_TCP, 1);//Modbus TCP
            // I/O connection profile  
            string strValue = IoScanningConfiguration.GetParameter("ModbusTCPIOAdvanceProfile").GetAttribute(Value).AsDisplayedValue();
            // Reads the profile from the I/O scanning configuration, while holdup time and
            // fallback mode come from the RAM configuration.
            this.WriteParameter(xmlWriter, "IOProfile", Resources.Print_IO_Profile, strValue);
            //TMOM Modbus TCP
            strValue = ramConfiguration.GetParameter("TTOB").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "TTOB", Resources.Print_Holdup_Time, strValue);
            // Fallback Mode
            strValue = ramConfiguration.GetParameter("CLL").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "CLL", Resources.Print_Fallback_Mode, strValue);
            // Drive I/O profile
            this.WriteGroupTable(xmlWriter, Resources.Print_Drive_I_O_Profile, 1);
            // Same lazy build as in the EtherNet/IP writer; whichever runs first fills the shared
            // map.
            if (this.ioParameterList == null)
            {
                this.ioParameterList = GetIoPrameterList();
            }
            //Inputs from drive to controller
            this.WriteGroupTable(xmlWriter, Resources.Print_Inputs_Drive_to_Controller, 1);
            int columnindex = 1;
            // Same slot logic as the EtherNet/IP writer: P051 to P082 become input channels 1 to
            // 32, and unresolved slots are skipped without renumbering.
            for (int index = 51; index <= 82; index++)
            {
                strValue = string.Empty;
                string PXXX = "P" + index.ToString("000");
                string paraValue = ramConfiguration.GetParameter(PXXX).GetAttribute(Value).AsString();
                ushort mbAddress = 0;
                bool mbaddressConvertFlag = ushort.TryParse(paraValue, out mbAddress);

                if(this.ioParameterList.ContainsKey(paraValue))
                {
                    strValue = string.Format("{0} : {1} : {2}", this.ioParameterList[paraValue].Code, this.ioParameterList[paraValue].Description, this.ioParameterList[paraValue].LogicalAddress);
                }
                else if(mbaddressConvertFlag && mbAddress != 0)
                {
                    strValue = this.GetParamFromMbaddress(paraValue);
                }
                if (!string.IsNullOrEmpty(strValue))
                {
                    this.WriteParameter(xmlWriter, index.ToString(), string.Format(Resources.Print_Channel, columnindex), strValue);
                }
                columnindex++;
            }
            this.WriteGroupTableEnd(xmlWriter);//Inputs from drive to controller
           //Outputs from drive to controller
            this.WriteGroupTable(xmlWriter, Resources.Print_Outputs_Controller_to_Drive, 1);
            columnindex = 1;
            // P001 to P032 become output channels 1 to 32.
            for (int index = 1; index <= 32; index++)
            {
                strValue = string.Empty;
                string PXXX = "P" + index.ToString("000");
                string paraValue = ramConfiguration.GetParameter(PXXX).GetAttribute(Value).AsString();
                ushort mbAddress = 0;
                bool mbaddressConvertFlag = ushort.TryParse(paraValue, out mbAddress);

                if (this.ioParameterList.ContainsKey(paraValue))
                {
                    strValue = string.Format("{0} : {1} : {2}", this.ioParameterList[paraValue].Code, this.ioParameterList[paraValue].Description, this.ioParameterList[paraValue].LogicalAddress);
                }
                else if (mbaddressConvertFlag && mbAddress != 0)
                {
                    strValue = this.GetParamFromMbaddress(paraValue);
                }
                if (!string.IsNullOrEmpty(strValue))
                {
                    this.WriteParameter(xmlWriter, index.ToString(), string.Format(Resources.Print_Channel, columnindex), strValue);
                }
                columnindex++;
            }
            this.WriteGroupTableEnd(xmlWriter);//Outputs from drive to controller
            this.WriteGroupTableEnd(xmlWriter);//Drive I/O profile
            // Closes the Modbus TCP group opened at the top of this method.
            this.WriteGroupTableEnd(xmlWriter);//Modbus TCP
        }
        #region IO Parameter utility - var Ioaddress
        /// <summary>
        /// This method is used to get the parameters under 'IoScanningConfiguration' group parameter
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, DeviceParam> GetIoPrameterList()
        {
            //Get the parameters
            if (this.devicePm != null)
            {
                // Returns null when devicePm or the group is missing; callers index the result
                // without a null check.
                IGroup ioParameterGroup = this.devicePm.GetModel(DeviceParametersModel).GetGroup("IOScanParametersGroup");
                if (ioParameterGroup != null)
                {
                    // A new dictionary replaces the field on each build, and the caller then
                    // assigns the same object again.
                    this.ioParameterList = new Dictionary<string, DeviceParam>();
                    foreach (IParameter parameter in ioParameterGroup.GetParameters())
                    {
                        if (parameter != null)
                        {
                            // Parameters without an mbAddress attribute are built but not added,
                            // so they can never match a slot value.
                            DeviceParam deviceparameter = new DeviceParam();
                            deviceparameter.Code = parameter.Id;
                            IAttribute descAttr = parameter.GetAttribute("LongLabel");
                            if (descAttr != null)
                            {
                                deviceparameter.Description = descAttr.AsDisplayedValue();
                            }
                            else
                            {
                                deviceparameter.Description = string.Empty;
                            }
                            // The mbAddress string becomes the key, so a slot value must equal it
                            // character for character to match.
                            IAttribute valAttr = parameter.GetAttribute("mbAddress");
                            if (valAttr != null)
                            {
                                deviceparameter.LogicalAddress = valAttr.AsString();
                                // Dictionary.Add throws ArgumentException if two parameters in the
                                // group share the same mbAddress string.
                                this.ioParameterList.Add(deviceparameter.LogicalAddress, deviceparameter);
                            }
                        }
                    } 
                    // Returns the same dictionary that was just stored in the field.
                    return this.ioParameterList;
                }
            }

            return null;
        }

        /// <summary>
        /// To get the parameter id with mbaddress from ram configuration
        /// </summary>
        /// <param name="mbAddress"></param>
        /// <returns></returns>
        private string GetParamFromMbaddress(string mbAddress)
        {
            string strValue=string.Empty;
            //Find the par id from ram
            bool foundSame = false;
            string parId = string.Empty;
            string desc = string.Empty;
            ushort mbAddressNum = 0;

            //Validate with mbaddress dictionary
            if (ushort.TryParse(mbAddress,out mbAddressNum))
            {
                // Scans every RAM parameter linearly and stops at the first whose persisted
                // mbAddress text equals the input text exactly, so 0100 does not match 100 even
                // though both parse as numbers.
                foreach (IParameter param in this.ramConfiguration.GetParameters())
                {
                    IExtendedAttribute mbAddressAttr = param.GetAttribute("mbAddress");
                    if (mbAddressAttr != null)
                    {
                        if (mbAddressAttr.PersistedValueAsString() == mbAddress)
                        {
                            foundSame = true;
                            //Found the same
                            parId = param.Id;
                            IExtendedAttribute descAttr = param.GetAttribute("LongLabel");
                            if (descAttr != null)
                            {
                                desc = descAttr.AsString();
                            }
                            // Only the first match is used; later parameters with the same address
                            // are never looked at.
                            break;
                        }
                    }
                }
            }

            // On a match the result is id : label : address, with an empty label when the
            // parameter has no LongLabel; otherwise an empty string is returned.
            if (foundSame)
            {
                strValue = string.Format("{0} : {1} : {2}", parId, desc, mbAddress);
            }

            return strValue;
        }
        #endregion

        /// <summary>
        /// Writes managers, agent strings, community names and trap flags inside a single level 0
        /// group.
        /// </summary>
        private void WriteSNMPInformation(XmlTextWriter xmlWriter)
        {
            // Any exception from a lookup is caught and traced, so a failure here does not stop
            // the security section that follows.
            try
            {
                this.WriteGroupTable(xmlWriter, "SNMP Configuration", 0);
                //Write Manager1 and 2
                this.WriteGroupTable(xmlWriter, Resources.Print_Manager_IP_Address, 1);//SNMP->Manager IP Address
                string strValue = SnmpConfiguration.GetParameter("SnmpManager1").GetAttributeValue(Value);
                this.WriteParameter(xmlWriter, "Manager1", Resources.Print_Manager_1, strValue);
                strValue = SnmpConfiguration.GetParameter("SnmpManager2").GetAttributeValue(Value);
                this.WriteParameter(xmlWriter, "Manager2", Resources.Print_Manager_2, strValue);
                this.WriteGroupTableEnd(xmlWriter);//Manager IP Address

                //Write Agent
                this.WriteGroupTable(xmlWriter, "Agent", 1);//SNMP->Agent
                strValue = SnmpConfiguration.GetParameter("SystemName").GetAttributeValue(Value);
                // Null becomes an empty string and NUL characters at either end are trimmed, e.g.
                // a value ending in NUL padding prints without it.
                this.WriteParameter(xmlWriter, "SystemName", Resources.Print_System_Name, strValue != null ? strValue.Trim('\0') : "");
                strValue = SnmpConfiguration.GetParameter("SystemLocation").GetAttributeValue(Value);
                this.WriteParameter(xmlWriter, "SystemLocation", "System Location", strValue != null ? strValue.Trim('\0') : "");
                strValue = SnmpConfiguration.GetParameter("SystemContact").GetAttributeValue(Value);
                this.WriteParameter(xmlWriter, "SystemContact", Resources.Print_System_Contact, strValue != null ? strValue.Trim('\0') : "");
                this.WriteGroupTableEnd(xmlWriter);//Agent

                //Write Comunity names
                this.WriteGroupTable(xmlWriter, "Comunity Names", 1);//SNMP->Comunity Names
                strValue = SnmpConfiguration.GetParameter("GetCommunityName").GetAttributeValue(Value);
                this.WriteParameter(xmlWriter, "GetCommunityName", Resources.Print_Get, strValue != null ? strValue.Trim('\0') : "");
                strValue = SnmpConfiguration.GetParameter("SetCommunityName").GetAttributeValue(Value);
                this.WriteParameter(xmlWriter, "SetCommunityName", Resources.Print_Set, strValue != null ? strValue.Trim('\0') : "");
                strValue = SnmpConfiguration.GetParameter("TrapCommunityName").GetAttributeValue(Value);
                this.WriteParameter(xmlWriter, "TrapCommunityName", Resources.Print_Trap, strValue != null ? strValue.Trim('\0') : "");
                this.WriteGroupTableEnd(xmlWriter);//Comunity Names

                //Write Enabled TRAPs
                this.WriteGroupTable(xmlWriter, "Enabled Traps", 1);//SNMP->Enabled Traps
                // Trap flags are read from the TrapEnable attribute, not from Value, and printed
                // as raw strings.
                strValue = SnmpConfiguration.GetParameter("ColdStartTrap").GetAttribute("TrapEnable").AsString();
                this.WriteParameter(xmlWriter, "ColdStartTrap", Resources.Print_Cold_Start_Trap, strValue);
                strValue = SnmpConfiguration.GetParameter("LinkDownTrap").GetAttribute("TrapEnable").AsString();
                this.WriteParameter(xmlWriter, "LinkDownTrap", Resources.Print_Link_Down_Trap, strValue);
                strValue = SnmpConfiguration.GetParameter("LinkUpTrap").GetAttribute("TrapEnable").AsString();
                this.WriteParameter(xmlWriter, "LinkUpTrap", Resources.Print_Link_Up_Trap, strValue);
                strValue = SnmpConfiguration.GetParameter("AuthenticationFailureTrap").GetAttribute("TrapEnable").AsString();
                this.WriteParameter(xmlWriter, "AuthenticationFailureTrap", Resources.Print_Authentication_Failure_Trap, strValue);
                this.WriteGroupTableEnd(xmlWriter);//Enabled TRAPs
                this.WriteGroupTableEnd(xmlWriter);//SNMP
            }
            catch (Exception ex)
            {
                // Only the exception message is traced; groups opened before the failure are not
                // closed here.
                Trace.WriteLine("Print::Error in WriteSNMPInformation() Error=" + ex.Message);
            }
        }
        /// <summary>
        /// Writes the SNTP settings as four rows inside two nested groups.
        /// </summary>
        private void WriteSNTPInformation(XmlTextWriter xmlWriter)
        {
            this.WriteGroupTable(xmlWriter, Resources.Print_SNTP_Configuration, 0);//SNTP Configuration
            this.WriteGroupTable(xmlWriter, Resources.Print_SNTP_Settings, 1);//SNTP Configuration->SNTP Settings
            // GetAttributeValue is used instead of GetAttribute(...).AsDisplayedValue, so these
            // rows print the value as returned by that call.
            string strValue = SntpConfiguration.GetParameter("EnableSNTP").GetAttributeValue(Value);
            this.WriteParameter(xmlWriter, "EnableSNTP", Resources.Print_SNTP, strValue);
            strValue = SntpConfiguration.GetParameter("SntpPrimaryServer").GetAttributeValue(Value);
            this.WriteParameter(xmlWriter, "PrimaryServerIP", Resources.Print_Server_1_IP_Address, strValue);
            strValue = SntpConfiguration.GetParameter("SntpSecondaryServer").GetAttributeValue(Value);
            this.WriteParameter(xmlWriter, "SecondaryServerIP", Resources.Print_Server_2_IP_Address, strValue);
            strValue = SntpConfiguration.GetParameter("PollingInterval").GetAttributeValue(Value);
            this.WriteParameter(xmlWriter, "PollingInterval", Resources.Print_Polling_Interval, strValue);
            this.WriteGroupTableEnd(xmlWriter);//SNTP Settings
            this.WriteGroupTableEnd(xmlWriter);//SNTP Configuration
        }
        /// <summary>
        /// Writes the HTTP enable flag and the IP master settings under one level 0 group.
        /// </summary>
        private void WriteSecurityInformation(XmlTextWriter xmlWriter)
        {
            this.WriteGroupTable(xmlWriter, Resources.Print_Security, 0);
            string value =ramConfiguration.GetParameter("EWEE").GetAttribute(Value).AsString();
            // Only the exact string 1 prints Enabled; every other value, including null, prints
            // Disabled.
            this.WriteParameter(xmlWriter, "EWEE", Resources.Print_Enable_HTTP, value =="1"?Resources.Enabled:Resources.Disabled);

            this.WriteGroupTable(xmlWriter, Resources.IPMaster, 1);
            string enableIPMasterValue = GenericInfomationConfiguration.GetParameter("EnableIPMaster").GetAttributeValue(Value);
            // Exact, case-sensitive match: true prints Enabled, while True or null print Disabled.
            this.WriteParameter(xmlWriter, "EnableIPMaster", Resources.EnableIPMaster, (enableIPMasterValue == "true")? Resources.Enabled: Resources.Disabled);
            //First Master Address
            //First Byte
            string Master1IPAddress1Value = GenericInfomationConfiguration.GetParameter("Master1IPAddress1").GetAttributeValue(Value);
            string Master1IPAddress2Value = GenericInfomationConfiguration.GetParameter("Master1IPAddress2").GetAttributeValue(Value);
            string Master1IPAddress3Value = GenericInfomationConfiguration.GetParameter("Master1IPAddress3").GetAttributeValue(Value);
            string Master1IPAddress4Value = GenericInfomationConfiguration.GetParameter("Master1IPAddress4").GetAttributeValue(Value);
            // Each master address is joined from its four octet parameters in order, e.g. 10, 0, 0
            // and 5 give 10.0.0.5.
            this.WriteParameter(xmlWriter, "IPMasteraddress1", Resources.IPMasteraddress1, string.Format("{0}.{1}.{2}.{3}", Master1IPAddress1Value, Master1IPAddress2Value,
                Master1IPAddress3Value, Master1IPAddress4Value));
            //Second Master Address
            string Master2IPAddress1Value = GenericInfomationConfiguration.GetParameter("Master2IPAddress1").GetAttributeValue(Value);
            string Master2IPAddress2Value = GenericInfomationConfiguration.GetParameter("Master2IPAddress2").GetAttributeValue(Value);
            string Master2IPAddress3Value = GenericInfomationConfiguration.GetParameter("Master2IPAddress3").GetAttributeValue(Value);
            string Master2IPAddress4Value = GenericInfomationConfiguration.GetParameter("Master2IPAddress4").GetAttributeValue(Value);
            this.WriteParameter(xmlWriter, "IPMasteraddress2", Resources.IPMasteraddress2, string.Format("{0}.{1}.{2}.{3}", Master2IPAddress1Value, Master2IPAddress2Value,
                Master2IPAddress3Value, Master2IPAddress4Value));
            //Third Master Address
            string Master3IPAddress1Value = GenericInfomationConfiguration.GetParameter("Master3IPAddress1").GetAttributeValue(Value);
            string Master3IPAddress2Value = GenericInfomationConfiguration.GetParameter("Master3IPAddress2").GetAttributeValue(Value);
            string Master3IPAddress3Value = GenericInfomationConfiguration.GetParameter("Master3IPAddress3").GetAttributeValue(Value);
            string Master3IPAddress4Value = GenericInfomationConfiguration.GetParameter("Master3IPAddress4").GetAttributeValue(Value);
            this.WriteParameter(xmlWriter, "IPMasteraddress3", Resources.IPMasteraddress3, string.Format("{0}.{1}.{2}.{3}", Master3IPAddress1Value, Master3IPAddress2Value,
                Master3IPAddress3Value, Master3IPAddress4Value));
            // Closes the IP master group before the outer security group is closed below.
            this.WriteGroupTableEnd(xmlWriter);//IPmaster

            this.WriteGroupTableEnd(xmlWriter);//Security
        }

        /// <summary>
        /// Writes the FDR Configuration information in provided xml writer
        /// </summary>
        /// <param name="xmlWriter"></param>
        private void WriteFDRInformation(XmlTextWriter xmlWriter)
        {
            // All four FDR rows use AsDisplayedValue and sit directly in this level 0 group
            // without subgroups.
            this.WriteGroupTable(xmlWriter, Resources.FDRConfiguration, 0);
            string enableFDRValue = this.FdrConfiguration.GetParameter("EnableFDR").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "EnableFDR", Resources.Print_Fast_drive_replacement, enableFDRValue);

            string synchroDirValue = this.FdrConfiguration.GetParameter("SynchroDirection").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "SynchroDirection", Resources.Print_Control_configuration, synchroDirValue);

            string syncModeValue = this.FdrConfiguration.GetParameter("SynchroMode").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "syncmode", Resources.Print_Synchronization_mode, syncModeValue);

            string synchroCylValue = this.FdrConfiguration.GetParameter("AutomaticSynchroCycle").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "AutomaticSynchroCycle", Resources.Print_Automatic_synchro_cycle, synchroCylValue);
            this.WriteGroupTableEnd(xmlWriter);//FDR Configuration
        }

        /// <summary>
        /// Writes the RSTP Configuration information in provided xml writer
        /// </summary>
        /// <param name="xmlWriter"></param>
        private void WriteRstpInformation(XmlTextWriter xmlWriter)
        {
            // Writes either the four-state or the single-state RSTP rows, followed by the bridge
            // and port groups common to both layouts.
            this.WriteGroupTable(xmlWriter, Resources.Print_RSTP, 0);

            string value;
            // The full path is DomainId, then the extra data path, then the synchronized attribute
            // path, all resolved through the kernel.
            IAttribute synchronizedEntity = ElementPath.GetAttribute(this.kernel.DomainId + SystemExtraPath +
                SynchronizedPath, this.kernel);

            // The four-state rows are printed only when the support attribute exists and its value
            // is exactly NEW; otherwise only the RSTPState row is printed.
            if (null != this.supportRstpPanel && this.supportRstpPanel.AsString() == RstpPanelNew) //If the attribute exist in device and its value is "NEW", it follows new RSTP panel.
            {
                // 'RstpCurrentState' 
                value = this.RstpConfiguration?.GetParameter(RstpCurrentState)?.GetAttribute(Value)?.AsDisplayedValue();
                // When any link of the null-conditional chain is missing, value is null and the
                // row is still written.
                this.WriteParameter(xmlWriter, RstpCurrentState, Resources.Print_Rstp_current_State, value);

                // 'RstpReuestedState'
                value = this.RstpConfiguration?.GetParameter(RstpReuestedState)?.GetAttribute(Value)?.AsDisplayedValue();
                this.WriteParameter(xmlWriter, RstpReuestedState, Resources.Print_Rstp_Requested_State, value);

                //If the drive is offline, the call to the server to return the RSTP state is potentially blocking, we cannot assume that the data is always
                //valid and up to date. In this scenario we just report the drive as offline.
                if (null != synchronizedEntity && synchronizedEntity.AsString() == SynchronizedYes) 
                {
                    //'RstpServiceState'
                    value = this.RstpConfiguration?.GetParameter(RstpServiceState)?.GetAttribute(Value)?.AsDisplayedValue();
                    this.WriteParameter(xmlWriter, RstpServiceState, Resources.Print_Rstp_Service_State, value);

                    // 'RstpRequestStatus'
                    value = this.RstpConfiguration?.GetParameter(RstpRequestStatus)?.GetAttribute(Value)?.AsDisplayedValue();
                    this.WriteParameter(xmlWriter, RstpRequestStatus, Resources.Print_Rstp_Request_State, value);
                }
                else
                {
                    // Both live-state rows still appear, with the Offline text in place of values,
                    // so the row set stays the same as in the synchronized case.
                    this.WriteParameter(xmlWriter, RstpServiceState, Resources.Print_Rstp_Service_State, Resources.Offline);
                    this.WriteParameter(xmlWriter, RstpRequestStatus, Resources.Print_Rstp_Request_State, Resources.Offline);
                }
            }
            else
            {
                // Old layout: one row whose label is the RSTP enable text.
                value = this.RstpConfiguration?.GetParameter(RstpStatus)?.GetAttribute(Value)?.AsDisplayedValue();
                this.WriteParameter(xmlWriter, RstpStatus, Resources.Print_Enable_RSTP, value);
            }

            // For the rest of the RSTP parameters, this will be either from new or old panel.
            this.WriteGroupTable(xmlWriter, "Bridge", 1);//RSTP->Bridge
            // Unlike the state rows above, these lookups have no null-conditional guards, so a
            // missing configuration, parameter or attribute throws here.
            string strValue = RstpConfiguration.GetParameter("BridgePriority").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "BridgePriority", Resources.Print_Bridge_Priority, strValue);
            strValue = RstpConfiguration.GetParameter("HelloTime").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "HelloTime", Resources.Print_Hello_Time, strValue);
            strValue = RstpConfiguration.GetParameter("MaxAgeTime").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "MaxAgeTime", Resources.Print_Max_age_time, strValue);
            this.WriteGroupTableEnd(xmlWriter);//Bridge

            this.WriteGroupTable(xmlWriter, Resources.Prints_Ports, 1);//RSTP->Ports
            strValue = RstpConfiguration.GetParameter("Port1Priority").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "Port1Priority", Resources.Print_Port_1_priority, strValue);
            strValue = RstpConfiguration.GetParameter("Port1PathCost").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "Port1PathCost", Resources.Print_Port_1_path_cost, strValue);
            strValue = RstpConfiguration.GetParameter("Port1Select").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "Port1Select", Resources.Print_Port_1_select, strValue);
            strValue = RstpConfiguration.GetParameter("Port2Priority").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "Port2Priority", Resources.Print_Port_2_priority, strValue);
            strValue = RstpConfiguration.GetParameter("Port2PathCost").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "Port2PathCost", Resources.Print_Port_2_path_cost, strValue);
            strValue = RstpConfiguration.GetParameter("Port2Select").GetAttribute(Value).AsDisplayedValue();
            this.WriteParameter(xmlWriter, "Port2Select", Resources.Print_Port_2_select, strValue);
            this.WriteGroupTableEnd(xmlWriter);//Ports

            // Closes the level 0 RSTP group opened at the top of this method.
            this.WriteGroupTableEnd(xmlWriter);
        }
        /// <summary>
        /// Writes the DNS Configuration information in provided xml writer
        /// </summary>
        /// <param name="xmlWriter"></param>
        private void WriteDNSInformation(XmlTextWriter xmlWriter)
        {
            // Writes the automatic DNS flag and the two server addresses in one level 0 group.
            this.WriteGroupTable(xmlWriter, Resources.DNSConfiguration, 0);
            
            // Printed as returned, without conversion to an Enabled or Disabled text.
            string DNSEnabledValue = this.DnsConfiguration.GetParameter("DNSEnabled").GetAttributeValue(Value);
            this.WriteParameter(xmlWriter, "DNSEnabled",Resources.ObtainDNSserveraddressautomatically,  DNSEnabledValue);

            //Preferred DNS Address
            //First Byte
            string value0 = DnsConfiguration.GetParameter("PreferredDNSServerIP1").GetAttributeValue(Value);
            string value1 = DnsConfiguration.GetParameter("PreferredDNSServerIP2").GetAttributeValue(Value);
            string value2 = DnsConfiguration.GetParameter("PreferredDNSServerIP3").GetAttributeValue(Value);
            string value3 = DnsConfiguration.GetParameter("PreferredDNSServerIP4").GetAttributeValue(Value);
            // Joined from four octet parameters in order 1 to 4, e.g. 8, 8, 4 and 4 give 8.8.4.4.
            this.WriteParameter(xmlWriter, "PreferredDNSServerIP", Resources.PreferredDNSServer, string.Format("{0}.{1}.{2}.{3}",value0, value1,
                value2, value3));

            //Alternate DNS Address
            value0 = DnsConfiguration.GetParameter("AlternateDNSServerIP1").GetAttributeValue(Value);
            value1 = DnsConfiguration.GetParameter("AlternateDNSServerIP2").GetAttributeValue(Value);
            value2 = DnsConfiguration.GetParameter("AlternateDNSServerIP3").GetAttributeValue(Value);
            value3 = DnsConfiguration.GetParameter("AlternateDNSServerIP4").GetAttributeValue(Value);
            this.WriteParameter(xmlWriter,"AlternateDNSServerIP",  Resources.AlternateDNSServer, string.Format("{0}.{1}.{2}.{3}", value0, value1,
                value2, value3));

            this.WriteGroupTableEnd(xmlWriter);//DNS Common
        }

        #region XmlTable utils
        /// <summary>
        /// Write a parameter information to data table
        /// </summary>
        /// <param name="xmlWriter"></param>
        /// <param name="parameterId"></param>
        /// <param name="longLabel"></param>
        /// <param name="value"></param>
        private void WriteParameter(XmlTextWriter xmlWriter, string parameterId, string longLabel, string value)
        {
            // Writes one row as a Parameter with two Attribute cells, both left-aligned.
            xmlWriter.WriteStartElement(_XMLELEMENT_PARAMETER);                                 //<Parameter id="ParameterId">
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, parameterId);
            xmlWriter.WriteStartElement(_XMLELEMENT_ATTRIBUTE);                                 //<Attribute colId = 'LongLabel' value="Faulttype" />
            // The colId values must match the ColumnHeader ids written in GetModbusTCPCustom for
            // the cells to land in the right columns.
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_COLID, "LongLabel");
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, longLabel);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ALIGN, "left");
            xmlWriter.WriteEndElement();                                                        //</Attribute>
            xmlWriter.WriteStartElement(_XMLELEMENT_ATTRIBUTE);                                 //<Attribute colId = 'CurrentValue' value="Detected error (8)" />
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_COLID, "CurrentValue");
            // The value is written as given.
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, value);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ALIGN, "left");
            xmlWriter.WriteEndElement();                                                        //</Attribute>
            // Leaves the writer at the same depth as before the call, so rows can be added
            // anywhere between a group's open and close.
            xmlWriter.WriteEndElement();                                                        //</Parameter>
        }

        /// <summary>
        /// Closes the innermost open element; each call must pair with an earlier WriteGroupTable
        /// so the nesting stays correct.
        /// </summary>
        private void WriteGroupTableEnd(XmlTextWriter xmlWriter)
        {
            // Any open element is closed, so an extra call here would close the enclosing group or
            // even the root table.
            xmlWriter.WriteEndElement();                //</NestedTable>
        }
        /// <summary>
        /// writes the NestedTable tag which is used for showing data in document 
        /// as a group with its items indented
        /// </summary>
        /// <param name="xmlWriter"></param>
        /// <param name="label"></param>
        /// <param name="level"></param>
        private void WriteGroupTable(XmlWriter xmlWriter, string label, int level)
        {
            const char subgroupIdenationIndicationChar = '\u00A0'; //non-breaking space, kept as it is in the output
            // Each level adds six non-breaking spaces before the marker.
            const int prefixCount = 6;
            // Level 0 gives > followed by two non-breaking spaces (3 characters); level 1 gives
            // six before it, 9 characters in all.
            string prefix = new string(subgroupIdenationIndicationChar, level * prefixCount) + ">" + new string(subgroupIdenationIndicationChar, 2);
            // ToArgb formatted with X8 gives AARRGGBB; dropping the first two characters leaves
            // RRGGBB, so LightGray becomes #D3D3D3.
            string bagroundColorCode = "#" + Color.LightGray.ToArgb().ToString("X8").Substring(2);
            //<NestedTable id = "ModelWithStopMode" prefix = "##" label="Model of your drive with Stop mode management (External Location)|CFG#StoppingConfiguration|MDL#StopModeMgmt">
            xmlWriter.WriteStartElement(_XMLELEMENT_NESTEDTABLE);
            // The label is used as the id too, so groups with equal labels share an id.
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, label);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_PREFIX, prefix);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, label);
            // The group heading spans three columns, written in invariant culture.
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_COLSPAN, 3.ToString(CultureInfo.InvariantCulture));
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_BGCOLOR, bagroundColorCode);
        }
        /// <summary>
        /// Generates an Xml table that does not contain parameter description only xml structure
        /// </summary>
        /// <returns>A string that contains xml data for data table.</returns>
        private string GetXmlEmptyDataTable()
        {
            /*
            * For Creating Lite documentation :
            * 1. only <FdtDocumentVariables> is present
            * 2. <DataTable> is empty
            * 3. <TableHeader> is empty
            */
            StringBuilder stringBuilder = new StringBuilder();

            using (StringWriter textWriter = new StringWriter(stringBuilder))
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(textWriter))
                {
                    // Output is a root ParameterTable with id and label Empty, holding an empty
                    // FdtDocumentVariables and an empty TableHeader.
                    xmlWriter.WriteStartElement(_XMLELEMENT_PARAMTABLE);    //<ParameterTable>
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "Empty");  //<Representation id="Empty"
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, "Empty");    //            label="Empty">
                    xmlWriter.WriteStartElement(_XMLELEMENT_FDTDOCVAR); //<FdtDocumentVariables>
                    xmlWriter.WriteEndElement();                          //</FdtDocumentVariables>                                              
                    xmlWriter.WriteStartElement(_XMLELEMENT_TABLEHEADER); //<TableHeader>
                    xmlWriter.WriteEndElement();                       //</TableHeader></ParameterTable>
                    xmlWriter.WriteEndElement();                             //</Representation>
                }
            }
            // Returned whenever the full table is not built.
            return stringBuilder.ToString();
        }

        /// <summary>
        ///  A method to retrieve the name expected by tool chain for each FdtDocVariable members.
        /// </summary>
        /// <param name="fdtDocVariable">Enum value for FdtDocVariable.</param>
        /// <returns>Returns the TGF member name used by the tool chain.</returns>
        private string GetFdtDocumentVariableMapping(eFdtDocVariable fdtDocVariable)
        {
            // Stays null for any value without a case, e.g. FdtDocVar_Unit, which the caller
            // treats as no mapping.
            string tgfMember = null;
            switch (fdtDocVariable)
            {
                case eFdtDocVariable.FdtDocVar_Name:
                    tgfMember = "Code";
                    break;
                case eFdtDocVariable.FdtDocVar_Descriptor:
                    tgfMember = "LongLabel";
                    break;
                case eFdtDocVariable.FdtDocVar_Display:
                    tgfMember = "CurrentValue";
                    break;
                case eFdtDocVariable.FdtDocVar_LowerRange:
                    tgfMember = "MinValue";
                    break;
                case eFdtDocVariable.FdtDocVar_UpperRange:
                    tgfMember = "MaxValue";
                    break;
                    case eFdtDocVariable.FdtDocVar_StatusFlag:
                    tgfMember = "Modified";
                    break;
                default:
                    break;
            }
            // Of these names only LongLabel and CurrentValue are requested by GetModbusTCPCustom,
            // and they match its column ids.
            return tgfMember;
        }
        /// <summary>
        /// A method to read the device name stored in 8 parameters of 2 bytes (ASCII)
        /// </summary>
        /// <returns>Device name</returns>
        private string ReadDeviceName()
        {
            // Eight 16-bit words hold up to 16 characters at two per word.
            ushort[] nameArray = new ushort[8];

            //Get 8 name parameter values
            //-------------------------
            for (int index = 0; index < 8; index++)
            {
                bool paramModifiedFs;
                // Parameters PAN0 to PAN7 are read in order; each missing one reads as 0, which
                // adds no characters. The modified flag is always false and not used.
                nameArray[index] = ReadUintValue("PAN" + index.ToString(), out paramModifiedFs);
            }

            // Packs the words into bytes, dropping zero bytes.
            return GetUintToString(nameArray);
        }
        /// <summary>
        /// A method to read the uint values from the drive
        /// </summary>
        /// <param name="paramId">Paramter ID</param>
        /// <param name="paramModifiedFs">Output of the parameter modified Flag</param>
        /// <returns>Ushort Value</returns>
        private ushort ReadUintValue(string paramId, out bool paramModifiedFs)
        {
            // Zero is returned when the model, the parameter or a UInt16 value attribute is
            // missing.
            ushort uintValue = 0;
            paramModifiedFs = false;

            // Checks deviceModel but reads ramConfiguration, relying on both being set together in
            // the constructor.
            if (null != this.deviceModel)
            {
                IParameter parameter = this.ramConfiguration.GetParameter(paramId);
                if (null != parameter)
                {
                    // The `as` cast gives null for any other attribute type, which also leaves the
                    // result at 0.
                    UInt16Attribute uintPar = parameter.GetAttribute(Value) as UInt16Attribute;
                    if (null != uintPar)
                    {
                        uintValue = uintPar.Value;
                    }
                }
            }
            else
            {
                uintValue = 0;
            }
            return uintValue;
        }

        /// <summary>
        /// A method to convert each UInt16Value(2byte) into display array(1byte).
        /// The conversion type is ASCII
        /// </summary>
        /// <param name="nameArray"></param>
        /// <returns>Convert UInt8 array</returns>
        private string GetUintToString(ushort[] nameArray)
        {
            // Collects only the nonzero bytes of each word, high byte first.
            List<byte> dataArray = new List<byte>();
            byte[] b;
            // Each word adds up to two bytes in order, so word order sets character order.
            for (int index = 0; index < nameArray.Length; index++)
            {
                //Get Code
                //Get lower and high byte of the DesIndex
                //-------------------------
                b = BitConverter.GetBytes((Int16)nameArray[index]);
                // After the reversal the high byte comes first on little-endian hosts, e.g. 0x4142
                // gives bytes 0x41, 0x42 and prints AB.
                Array.Reverse(b);
                if (null != b)
                {
                    // Zero bytes are skipped in any position, so zero padding at the end is
                    // dropped and a zero in the middle does not cut the name short.
                    if (b[0] != 0)
                    {
                        dataArray.Add(b[0]);
                    }
                    if (b[1] != 0)
                    {
                        dataArray.Add(b[1]);
                    }
                }
            }
            // ASCII decoding turns any byte above 0x7F into a question mark.
            return System.Text.Encoding.ASCII.GetString(dataArray.ToArray());
        }
        #endregion

        /// <summary>
        /// Identifies the document variables for which GetFdtDocumentVariableMapping can return a
        /// tool chain column name.
        /// </summary>
        protected enum eFdtDocVariable
        {
            /// <summary>
            /// FdtDocVar_Unit has no case in the mapping switch, so it maps to null.
            /// </summary>
            FdtDocVar_Name, FdtDocVar_Descriptor, FdtDocVar_Display, FdtDocVar_Unit, FdtDocVar_LowerRange,
            FdtDocVar_UpperRange, FdtDocVar_StatusFlag
        }
    }
}
