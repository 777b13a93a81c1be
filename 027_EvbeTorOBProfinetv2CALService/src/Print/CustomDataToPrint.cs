/*
 * Builds an XML parameter table of a Profinet option board's network settings for a printing
 * service. The constructor looks up the device and system parameter managers once. DoExecute
 * stores its arguments in fields and calls GetProfinetCustom only for the "ProfinetCustom" data
 * source; otherwise it returns a table with no rows. GetProfinetCustom writes the root, the FDT
 * mappings and the column headers itself. It then opens nested groups with WriteGroupTable, adds
 * one row per setting with WriteParameter and closes the groups with WriteGroupTableEnd. Each
 * row's colId values must match the ColumnHeader ids written in the header.
 */
namespace EvbeTor.OB.Profinet.v2.CAL.Service.Print
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;

    using ArchitectureLayer.Services;

    using RENLAVO.SysDev.Architecture;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Parameters;
    
    #endregion

    /// <summary>
    /// Synchronous service registered under serviceId; DoExecute returns a one-element array
    /// holding a single XML string.
    /// </summary>
    internal class CustomDataToPrint : SynchronousService
    {
        // ----------------------------------------------------------------------------------------------------------------------------
        #region Service constructor
        
        private const string SystemModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";

        /// <summary>
        /// Like SystemModuleElementId above, this id is appended to the kernel's DomainId to form
        /// the key passed to GetElement; it locates the device parameter manager that supplies
        /// every printed value.
        /// </summary>
        private const string DeviceModuleElementId = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        /// <summary>
        /// Name of the model fetched from devicePm, both in the constructor and in each
        /// configuration property.
        /// </summary>
        private const string DeviceParametersModel = "DeviceParameters";

        // XML Element
        private const string _XMLELEMENT_PARAMTABLE = "ParameterTable";
        /// <summary>
        /// FdtDocumentVariables and TableHeader are written even in the table built by
        /// GetXmlEmptyDataTable, as that method's comment requires.
        /// </summary>
        private const string _XMLELEMENT_FDTDOCVAR = "FdtDocumentVariables";
        private const string _XMLELEMENT_FDTMAPPING = "FdtMapping";
        private const string _XMLELEMENT_TABLEHEADER = "TableHeader";
        private const string _XMLELEMENT_COLUMNHEADER = "ColumnHeader";
        private const string _XMLELEMENT_NESTEDTABLE = "NestedTable";
        private const string _XMLELEMENT_PARAMETER = "Parameter";
        private const string _XMLELEMENT_ATTRIBUTE = "Attribute";

        // XML Attribute
        private const string _XMLELEMENTATTRIB_ID = "id";
        private const string _XMLELEMENTATTRIB_LABEL = "label";
        private const string _XMLELEMENTATTRIB_FDTID = "fdtId";
        /// <summary>
        /// WriteParameter sets colId to the same ids the header's ColumnHeader elements carry,
        /// "LongLabel" and "CurrentValue".
        /// </summary>
        private const string _XMLELEMENTATTRIB_COLID = "colId";
        private const string _XMLELEMENTATTRIB_VALUE = "value";
        private const string _XMLELEMENTATTRIB_ALIGN = "align";
        private const string _XMLELEMENTATTRIB_PREFIX = "prefix";
        /// <summary>
        /// WriteGroupTable always writes this attribute as "3", formatted with the invariant
        /// culture.
        /// </summary>
        private const string _XMLELEMENTATTRIB_COLSPAN = "colspan";
        private const string _XMLELEMENTATTRIB_BGCOLOR = "bgcolor";

        // VALUES
        private const string Value = "Value";
        /// <summary>
        /// These are not element names but values written into an FdtMapping's fdtId attribute,
        /// paired in GetProfinetCustom with the Descriptor and Display enum members.
        /// </summary>
        private const string _XMLELEMENTATTRIB_FDTDESC = "descriptor";
        private const string _XMLELEMENTATTRIB_FDTDISP = "display";

        /// <summary>
        /// Service id passed to the base constructor.
        /// </summary>
        private const string serviceId = "CustomDataToPrint";

        /// <summary>
        /// Indicate True if the session is On Line
        /// </summary>
        private bool online;

        /// <summary>
        /// Title of the report
        /// </summary>
        private string title;

        /// <summary>
        /// Set from arguments[3] in DoExecute.
        /// </summary>
        private string representationId;

        /// <summary>
        /// Set from arguments[2] in DoExecute; only the exact value "ProfinetCustom" makes
        /// DoExecute produce rows.
        /// </summary>
        private string dataSourceId;

        /// <summary>
        /// Option board name attributes looked up in the constructor through the system parameter
        /// manager; they stay null if that manager is not found or the element returned is not an
        /// IAttribute.
        /// </summary>
        private IAttribute _optionBoard1NameAttr;
        private IAttribute _optionBoard2NameAttr;

        /// <summary>
        /// Device parameter manager; null when the lookup in the constructor finds nothing, and
        /// then deviceModel and ramConfiguration stay null too.
        /// </summary>
        private ParametersManagerBrick devicePm;
        /// <summary>
        /// GetProfinetCustom writes the Profinet rows only when this is non-null.
        /// </summary>
        private IModel deviceModel;
        /// <summary>
        /// "RAM" configuration taken at construction; GetProfinetCustom also calls
        /// GetConfiguration("RAM") on deviceModel into a local, and the two are read in different
        /// branches and rows.
        /// </summary>
        private IConfiguration ramConfiguration;

        /// <summary>
        /// List of parameters associated to an IO Variable Name
        /// </summary>
        private Dictionary<string, DeviceParam> ioParameterList;

        public CustomDataToPrint(IDeviceBrick serviceOwner)
            : base(serviceId, serviceOwner)
        {
            // pm is used only here, to look up the two option board name attributes; it is not
            // kept in a field.
            var pm = serviceOwner.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(serviceOwner.Kernel.DomainId + SystemModuleElementId);
            devicePm = serviceOwner.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(serviceOwner.Kernel.DomainId + DeviceModuleElementId);
            if (devicePm != null)
            {
                // GetConfiguration is called on the returned model without a null check, so the
                // model name must exist whenever the device manager is found.
                deviceModel = devicePm.GetModel(DeviceParametersModel);
                ramConfiguration = deviceModel.GetConfiguration("RAM");
            }


            if (pm != null)
            {
                // The as cast leaves the field null instead of throwing when GetElement returns
                // something that is not an IAttribute.
                _optionBoard1NameAttr = pm.GetElement("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB1_Current|PRM#OB1_Identification|ATB#OB1_Name") as IAttribute;
                _optionBoard2NameAttr = pm.GetElement("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB2_Current|PRM#OB2_Identification|ATB#OB2_Name") as IAttribute;
            }
        }

        #region Configuration get
        /// <summary>
        /// Each configuration property below looks the model up by name again on every read, with
        /// no caching, and needs devicePm to be non-null, which the constructor does not guarantee.
        /// </summary>
        private IConfiguration GenericInfomationConfiguration
        {
            get
            {
                string configurationName = "GenericInformationAdvanced";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationName);
            }
        }

        private IConfiguration IoScanningConfiguration
        {
            get
            {
                string configurationName = "IOScanningConfiguration";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationName);
            }
        }


        private IConfiguration DnsConfiguration
        {
            get
            {
                string configurationName = "AdvanceDNS";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationName);
            }
        }


        private IConfiguration FdrConfiguration
        {
            get
            {
                string configurationName = "AdvanceFDRConfiguration";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationName);
            }
        }

        private IConfiguration RstpConfiguration
        {
            get
            {
                string configurationName = "RSTP";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationName);
            }
        }

        private IConfiguration SnmpConfiguration
        {
            get
            {
                string configurationName = "SNMPAdvanced";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationName);
            }
        }

        private IConfiguration SntpConfiguration
        {
            get
            {
                string configurationName = "SNTPAdvanced";
                return devicePm.GetModel(DeviceParametersModel).GetConfiguration(configurationName);
            }
        }

        #endregion

        #endregion
        // ----------------------------------------------------------------------------------------------------------------------------
        // Implements IService
        // ----------------------------------------------------------------------------------------------------------------------------
        #region Implements IService

        #region Execute

        /// <summary>
        /// Executes the service.
        /// </summary>
        /// <param name="arguments">The arguments of the service.</param>
        /// <returns>
        /// The result or status of the service.
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Fill empty data table as default
            string fillTable = GetXmlEmptyDataTable();

            // Exactly five arguments are needed; a null array or any other count keeps the empty
            // table as the result. The fifth argument is not read.
            if (arguments != null && arguments.Length == 5)
            {
                // Each cast throws if its argument has a different type, for example a string
                // where a bool is expected.
                this.online = (bool)arguments[0];
                this.title = (string)arguments[1];
                this.dataSourceId = (string)arguments[2];
                this.representationId = (string)arguments[3];

                // String == is ordinal and case-sensitive, so "profinetcustom" still gives the
                // empty table.
                if (this.dataSourceId == "ProfinetCustom")
                {
                    fillTable = this.GetProfinetCustom();
                }
            }

            // The XML string is wrapped in a one-element array, the result shape of this service.
            return new object[] { fillTable };
        }

        /// <summary>
        /// preparing the network settings of the option board for Printing
        /// </summary>
        /// <returns>Xml string</returns>
        private string GetProfinetCustom()
        {
            // The writers fill this builder; it is read only after both using blocks end, when
            // disposing the XmlTextWriter has flushed all output into it.
            StringBuilder stringBuilder = new StringBuilder();
            using (StringWriter stringWriter = new StringWriter(stringBuilder))
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter))
                {
                    // Only Descriptor and Display are listed, so FdtDocumentVariables gets at most
                    // two FdtMapping entries, although GetFdtDocumentVariableMapping maps more
                    // members.
                    Dictionary<eFdtDocVariable, string> fdtAttributeMapping = new Dictionary<eFdtDocVariable, string>
                    {
                        { eFdtDocVariable.FdtDocVar_Descriptor, _XMLELEMENTATTRIB_FDTDESC },
                        { eFdtDocVariable.FdtDocVar_Display, _XMLELEMENTATTRIB_FDTDISP }
                    };

                    // Start Datable element
                    xmlWriter.WriteStartElement(_XMLELEMENT_PARAMTABLE);
                    // The caller's title is used as both the id and the label of the table.
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, this.title);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, this.title);

                    // Fdt Document variable: Fdt mapping (attribute name)
                    xmlWriter.WriteStartElement(_XMLELEMENT_FDTDOCVAR);
                    foreach (eFdtDocVariable fdtId in fdtAttributeMapping.Keys)
                    {
                        // For example, Descriptor maps to "LongLabel" and is written as
                        // fdtId="descriptor" id="LongLabel"; a null or empty mapping skips the
                        // entry.
                        string attributeId = this.GetFdtDocumentVariableMapping(fdtId);
                        if (!string.IsNullOrEmpty(attributeId))
                        {
                            xmlWriter.WriteStartElement(_XMLELEMENT_FDTMAPPING);
                            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_FDTID, fdtAttributeMapping[fdtId]);
                            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, attributeId);
                            xmlWriter.WriteEndElement();
                        }
                    }

                    // Closes FdtDocumentVariables before the header is started.
                    xmlWriter.WriteEndElement();

                    // Table header
                    xmlWriter.WriteStartElement(_XMLELEMENT_TABLEHEADER);
                    xmlWriter.WriteStartElement(_XMLELEMENT_COLUMNHEADER);
                    // These two header ids are the colId values WriteParameter writes for every
                    // row; renaming one here needs the same change there.
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "LongLabel");
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, Properties.Resources.LongLabel);
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement(_XMLELEMENT_COLUMNHEADER);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "CurrentValue");
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, Properties.Resources.CurrentValue);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
	                                   
	                // Without the device model only the root, the mappings and the headers are
	                // written, giving a table with no rows.
	                if (deviceModel != null)
	                {
                        IConfiguration ram = deviceModel.GetConfiguration("RAM");

                        // Opens two nested groups, "Profinet" at level 0 and the IP address group
                        // at level 1. Both stay open until the two WriteGroupTableEnd calls at the
                        // end, so every row below sits inside the level 1 group.
                        WriteGroupTable(xmlWriter, "Profinet", 0);

                        WriteGroupTable(xmlWriter, Properties.Resources.IPAddress, 1);
                        // The displayed form of IPM is printed, while its raw value, read next,
                        // decides which set of addresses follows.
                        string ipa = ram.GetParameter("IPM").GetAttribute(Value).AsDisplayedValue();
                        object supportedValue = ramConfiguration.GetParameter("IPM").GetAttribute(Value).AsObject();
                        WriteParameter(xmlWriter, "IPassignmentmode", Properties.Resources.IPassignemntmode, ipa);

                        // A raw IPM value of "0" selects the IPC, IPM and IPG parameters from ram.
                        // Any other value selects IPA, IPS and IPT from ramConfiguration, printed
                        // under the DHCP labels.
                        if (supportedValue.ToString().Equals("0"))
                        {
                            string ip1 = ram.GetParameter("IPC1").GetAttribute(Value).AsString();
                            string ip2 = ram.GetParameter("IPC2").GetAttribute(Value).AsString();
                            string ip3 = ram.GetParameter("IPC3").GetAttribute(Value).AsString();
                            string ip4 = ram.GetParameter("IPC4").GetAttribute(Value).AsString();
                            WriteParameter(xmlWriter, "ipaddress", Properties.Resources.IPAddress, string.Format("{0}.{1}.{2}.{3}", ip1, ip2, ip3, ip4));

                            ip1 = ram.GetParameter("IPM1").GetAttribute(Value).AsString();
                            ip2 = ram.GetParameter("IPM2").GetAttribute(Value).AsString();
                            ip3 = ram.GetParameter("IPM3").GetAttribute(Value).AsString();
                            ip4 = ram.GetParameter("IPM4").GetAttribute(Value).AsString();
                            WriteParameter(xmlWriter, "subnetmask", Properties.Resources.Subnetmask, string.Format("{0}.{1}.{2}.{3}", ip1, ip2, ip3, ip4));

                            ip1 = ram.GetParameter("IPG1").GetAttribute(Value).AsString();
                            ip2 = ram.GetParameter("IPG2").GetAttribute(Value).AsString();
                            ip3 = ram.GetParameter("IPG3").GetAttribute(Value).AsString();
                            ip4 = ram.GetParameter("IPG4").GetAttribute(Value).AsString();
                            WriteParameter(xmlWriter, "gatewayaddress", Properties.Resources.Gatewayaddress, string.Format("{0}.{1}.{2}.{3}", ip1, ip2, ip3, ip4));
                        }
                        else
                        { 
                            // This branch reads from the configuration taken in the constructor
                            // rather than from the local ram.
                            string ip1 = ramConfiguration.GetParameter("IPA1").GetAttribute(Value).AsString();
                            string ip2 = ramConfiguration.GetParameter("IPA2").GetAttribute(Value).AsString();
                            string ip3 = ramConfiguration.GetParameter("IPA3").GetAttribute(Value).AsString();
                            string ip4 = ramConfiguration.GetParameter("IPA4").GetAttribute(Value).AsString();
                            WriteParameter(xmlWriter, "ipaddress", Properties.Resources.IPAddressDHCP, string.Format("{0}.{1}.{2}.{3}", ip1, ip2, ip3, ip4));

                            ip1 = ramConfiguration.GetParameter("IPS1").GetAttribute(Value).AsString();
                            ip2 = ramConfiguration.GetParameter("IPS2").GetAttribute(Value).AsString();
                            ip3 = ramConfiguration.GetParameter("IPS3").GetAttribute(Value).AsString();
                            ip4 = ramConfiguration.GetParameter("IPS4").GetAttribute(Value).AsString();
                            WriteParameter(xmlWriter, "subnetmask", Properties.Resources.IPMaskDHCP, string.Format("{0}.{1}.{2}.{3}", ip1, ip2, ip3, ip4));

                            ip1 = ramConfiguration.GetParameter("IPT1").GetAttribute(Value).AsString();
                            ip2 = ramConfiguration.GetParameter("IPT2").GetAttribute(Value).AsString();
                            ip3 = ramConfiguration.GetParameter("IPT3").GetAttribute(Value).AsString();
                            ip4 = ramConfiguration.GetParameter("IPT4").GetAttribute(Value).AsString();
                            WriteParameter(xmlWriter, "gatewayaddress", Properties.Resources.IPGateDHCP, string.Format("{0}.{1}.{2}.{3}", ip1, ip2, ip3, ip4));                        
                        }
                        

                        // Each remaining setting is printed in its displayed form as one row. The
                        // row id is the fixed string passed first, and the label is a localized
                        // resource.
                        string iparTime = ram.GetParameter("IPAT").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "IPAR Time", Properties.Resources.IPAR_Time, iparTime);


                        string iparEnable = ram.GetParameter("IPAV").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "Enable IPAR Service", Properties.Resources.Enable_IPAR_Service, iparEnable);


                        string iparAutoSave = ramConfiguration.GetParameter("IPAS").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "Enable Auto Save Service", Properties.Resources.Enable_Auto_Save_Service, iparAutoSave);

                        string iparLocalorServer = ram.GetParameter("ICFG").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "Enable local or server config", Properties.Resources.Enable_local_or_server_config, iparLocalorServer);


                        string iparFaultEnable = ram.GetParameter("IPAF").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "Enable IPAR fault management", Properties.Resources.Enable_IPAR_fault_management, iparFaultEnable);

                        string iparStatus = ramConfiguration.GetParameter("IPAE").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "IPAR Status", Properties.Resources.IPAR_Status, iparStatus);

                        string iparErrorCode = ram.GetParameter("IPAD").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "IPAR Error code", Properties.Resources.IPAR_Error_code, iparErrorCode);

                        string twoBytesParam = ramConfiguration.GetParameter("TWOP").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "modbusWordorder", Properties.Resources.ModbusWordOrder, twoBytesParam);

                        string ipaMode = ramConfiguration.GetParameter("IPAM").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "ipamConfiguration", Properties.Resources.IpamConfiguration, ipaMode);

                        string ppo = ram.GetParameter("PRFL").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "PPO Profile used", Properties.Resources.PPO_Profile_used, ppo);

                        string ethernetErrorCode = ramConfiguration.GetParameter("ERR").GetAttribute(Value).AsDisplayedValue();
                        WriteParameter(xmlWriter, "Ethernet error code", Properties.Resources.Ethernet_error_code, ethernetErrorCode);

                        // The MAC is built from three parameters. Each supplies the first two
                        // bytes of its raw value, at offsets 0, 2 and 4. A null attribute leaves
                        // its two bytes at zero, and each AsBytes result must hold at least two
                        // bytes or Array.Copy throws.
                        int macSize = 6;
                        byte[] byteMac = new byte[macSize];
                        IExtendedAttribute mac1 = ram.GetParameter("MAC1").GetAttribute(Value);
                        if (mac1 != null)
                        {
                            Array.Copy(mac1.AsBytes(), 0, byteMac, 0, 2);
                        }

                        IExtendedAttribute mac2 = ram.GetParameter("MAC2").GetAttribute(Value);
                        if (mac2 != null)
                        {
                            Array.Copy(mac2.AsBytes(), 0, byteMac, 2, 2);
                        }

                        IExtendedAttribute mac3 = ram.GetParameter("MAC3").GetAttribute(Value);
                        if (mac3 != null)
                        {
                            Array.Copy(mac3.AsBytes(), 0, byteMac, 4, 2);
                        }

                        // BitConverter writes the six bytes as uppercase hex pairs joined by
                        // hyphens; for example 0x00, 0x80, 0xF4, 0x12, 0x34, 0x56 gives
                        // "00-80-F4-12-34-56".
                        string macAddress = BitConverter.ToString(byteMac);
                        WriteParameter(xmlWriter, "macaddress", Properties.Resources.MACAddress, string.Format("{0}", macAddress));

                        // Closes the IP address group and then the Profinet group, the reverse of
                        // the order in which the two WriteGroupTable calls opened them.
                        WriteGroupTableEnd(xmlWriter);
                        WriteGroupTableEnd(xmlWriter);
	                }

                    // Closes ParameterTable, which is written whether or not the device model
                    // exists.
                    xmlWriter.WriteEndElement();
                }
            }

            string svgData = stringBuilder.ToString();

            return svgData;
        }

        /// <summary>
        /// Writes one table row: a Parameter element whose two Attribute children fill the
        /// LongLabel and CurrentValue columns, both left-aligned.
        /// </summary>
        private void WriteParameter(XmlTextWriter xmlWriter, string parameterId, string longLabel, string value)
        {
            xmlWriter.WriteStartElement(_XMLELEMENT_PARAMETER);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, parameterId);

            xmlWriter.WriteStartElement(_XMLELEMENT_ATTRIBUTE);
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
        /// Closes whichever element is open. This is correct only when the innermost open element
        /// is a NestedTable from WriteGroupTable whose rows are all closed.
        /// </summary>
        private void WriteGroupTableEnd(XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Opens a NestedTable and leaves it open, so the rows written next become its children;
        /// the caller must close it with WriteGroupTableEnd.
        /// </summary>
        private void WriteGroupTable(XmlWriter xmlWriter, string label, int level)
        {
            const char NonBreakingSpaceCharacter = '\u00A0';
            // The indent grows by six non-breaking spaces per level before the ">" marker,
            // followed by two more after it; level 0 gives 3 characters and level 1 gives 9.
            string prefix = new string(NonBreakingSpaceCharacter, level * 6) + ">" + new string(NonBreakingSpaceCharacter, 2);
            // ToArgb formatted as X8 gives AARRGGBB; Substring(2) drops the alpha pair, so
            // LightGray (211, 211, 211) yields "#D3D3D3".
            string bgColor = "#" + Color.LightGray.ToArgb().ToString("X8").Substring(2);

            xmlWriter.WriteStartElement(_XMLELEMENT_NESTEDTABLE);
            // The label also serves as the id, so the IP address group's id is the localized
            // resource text.
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, label);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_PREFIX, prefix);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, label);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_COLSPAN, 3.ToString(CultureInfo.InvariantCulture));
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_BGCOLOR, bgColor);
        }

        /// <summary>
        /// Function for preparing empty Data Table
        /// </summary>
        /// <returns>Xml string</returns>
        private string GetXmlEmptyDataTable()
        {
            // Writes the same root and sections as GetProfinetCustom, but with the fixed id and
            // label "Empty", no mappings, no column headers and no rows. It is DoExecute's default
            // result.
            StringBuilder stringBuilder = new StringBuilder();
            using (StringWriter stringWrite = new StringWriter(stringBuilder))
            {
                using (XmlTextWriter xmlWrite = new XmlTextWriter(stringWrite))
                {
                    // Start paramatertable element
                    xmlWrite.WriteStartElement(_XMLELEMENT_PARAMTABLE);
                    xmlWrite.WriteAttributeString(_XMLELEMENTATTRIB_ID, "Empty");
                    xmlWrite.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, "Empty");

                    // Write empty FdtDocumentVariables as required by the printing service
                    xmlWrite.WriteStartElement(_XMLELEMENT_FDTDOCVAR);
                    xmlWrite.WriteEndElement();
                    xmlWrite.WriteStartElement(_XMLELEMENT_TABLEHEADER);
                    xmlWrite.WriteEndElement();
                    xmlWrite.WriteEndElement();
                }
            }

            string svgData = stringBuilder.ToString();
            return svgData;
        }

        /// <summary>
        /// Function for Attribute Id of FDT documentation variable
        /// </summary>
        /// <param name="fdtDocVariable">Fdt Document Variable</param>
        /// <returns>Attribute ID</returns>
        private string GetFdtDocumentVariableMapping(eFdtDocVariable fdtDocVariable)
        {
            // Returns null for FdtDocVar_Unit and for any value not listed, which
            // GetProfinetCustom treats as no mapping.
            string attributeId = null;
            switch (fdtDocVariable)
            {
                case eFdtDocVariable.FdtDocVar_Name:
                    attributeId = "Code";
                    break;
                case eFdtDocVariable.FdtDocVar_Descriptor:
                    attributeId = "LongLabel";
                    break;
                case eFdtDocVariable.FdtDocVar_Display:
                    attributeId = "CurrentValue";
                    break;
                case eFdtDocVariable.FdtDocVar_LowerRange:
                    attributeId = "MinValue";
                    break;
                case eFdtDocVariable.FdtDocVar_UpperRange:
                    attributeId = "MaxValue";
                    break;
                case eFdtDocVariable.FdtDocVar_StatusFlag:
                    attributeId = "Modified";
                    break;
            }

            return attributeId;
        }
        #endregion

        /// <summary>
        /// Enum for FDT Document Variables
        /// </summary>
        protected enum eFdtDocVariable
        {
            /// <summary>
            /// Members take the default values 0 to 6 in declaration order; GetProfinetCustom uses
            /// only Descriptor and Display.
            /// </summary>
            FdtDocVar_Name,
            FdtDocVar_Descriptor,
            FdtDocVar_Display,
            FdtDocVar_Unit,
            FdtDocVar_LowerRange,
            FdtDocVar_UpperRange,
            FdtDocVar_StatusFlag
        }

        #endregion
    }

    /// <summary>
    /// Value type with three public string fields, used as the value type of ioParameterList.
    /// </summary>
    struct DeviceParam
    {
        public string Code;
        public string Description;
        public string LogicalAddress;
    }
}
