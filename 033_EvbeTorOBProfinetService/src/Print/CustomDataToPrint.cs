/*
 * Builds an XML parameter table for a report printer and returns it as a string. DoExecute checks
 * the arguments and stores them in fields. For the data source "ProfinetCustom" it calls
 * GetProfinetCustom, and every other request gets the table from GetXmlEmptyDataTable.
 * GetProfinetCustom writes the root element, the document-variable mapping and two column headers.
 * It then reads values from the RAM configuration that the constructor looked up and writes one
 * Parameter row per value inside two nested group tables, which WriteGroupTable opens and
 * WriteGroupTableEnd closes in pairs. The device name is rebuilt from eight 16-bit parameters that
 * hold two ASCII characters each.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using EvbeTor.OB.Profinet.Service.Properties;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;


namespace EvbeTor.OB.Profinet.Service.Print
{
  /// <summary>
  /// Service that provide data to print
  /// </summary>
  internal class CustomDataToPrint : SynchronousService
  {
    #region inner classes and enumerations

    /// <summary>
    /// Enumeration of FDT document variables
    /// </summary>
    protected enum eFdtDocVariable
    {
      /// <summary>
      /// Document variable "Name" (code of the parameter)
      /// </summary>
      FdtDocVar_Name,

      /// <summary>
      /// Document variable "Descriptor" 
      /// </summary>
      FdtDocVar_Descriptor,

      /// <summary>
      /// Document variable "DDS Display"
      /// </summary>
      FdtDocVar_Display,

      /// <summary>
      /// Document variable "Unit" (unit symbol of the parameter)
      /// </summary>
      FdtDocVar_Unit,

      /// <summary>
      /// Document variable "LowerRange" (lower range of the parameter)
      /// </summary>
      FdtDocVar_LowerRange,

      /// <summary>
      /// Document variable "UpperRange" (upper range of the parameter)
      /// </summary>
      FdtDocVar_UpperRange,

      /// <summary>
      /// Document variable "StatuFlag" (status flag)
      /// </summary>
      FdtDocVar_StatusFlag
    }
    #endregion

    #region Constants
    /// <summary>
    /// The constructor appends these element ids to the kernel's DomainId, so they are suffixes and
    /// not complete ids.
    /// </summary>
    private const string SystemModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
    private const string DeviceModuleElementId = "#DEV#Drive#DeviceModule.CD.ParameterModel";
    /// <summary>
    /// Name of the parameter model in the device parameters manager, used by the constructor and by
    /// each configuration property below.
    /// </summary>
    private const string DeviceParametersModel = "DeviceParameters";
    /// <summary>
    /// Tag of the root element written by both GetProfinetCustom and GetXmlEmptyDataTable.
    /// </summary>
    private const string _XMLELEMENT_PARAMTABLE = "ParameterTable";
    private const string _XMLELEMENT_FDTDOCVAR = "FdtDocumentVariables";
    private const string _XMLELEMENT_FDTMAPPING = "FdtMapping";
    private const string _XMLELEMENT_TABLEHEADER = "TableHeader";
    private const string _XMLELEMENT_COLUMNHEADER = "ColumnHeader";
    private const string _XMLELEMENT_NESTEDTABLE = "NestedTable";
    private const string _XMLELEMENT_PARAMETER = "Parameter";
    private const string _XMLELEMENT_ATTRIBUTE = "Attribute";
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
    #endregion

    #region Fields

    private const string serviceId = "CustomDataToPrint";
    /// <summary>
    /// These four fields are overwritten on each accepted DoExecute call and keep the values of the
    /// last request between calls.
    /// </summary>
    private bool online;
    private string title;
    private string representationId;
    private string dataSourceId;

    /// <summary>
    /// When the device parameters manager is not found, this field, deviceModel and
    /// ramConfiguration stay null, and GetProfinetCustom then writes only the header part of the
    /// table.
    /// </summary>
    private ParametersManagerBrick devicePm;
    private IModel deviceModel;
    /// <summary>
    /// The "RAM" configuration, from which every printed value comes, including the eight parts of
    /// the device name.
    /// </summary>
    private IConfiguration ramConfiguration;
    private IAttribute _optionBoard1NameAttr;
    private IAttribute _optionBoard2NameAttr;
    private Dictionary<string, DeviceParam> ioParameterList;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomDataToPrint"/> class.
    /// </summary>
    /// <param name="serviceOwner">The service owner.</param>
    public CustomDataToPrint(IDeviceBrick serviceOwner)
      : base(serviceId, serviceOwner)
    {
      // Each lookup may return null, and each result is checked before it is used.
      var systemPm = serviceOwner.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(serviceOwner.Kernel.DomainId + SystemModuleElementId);
      devicePm = serviceOwner.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(serviceOwner.Kernel.DomainId + DeviceModuleElementId);
      if (devicePm != null)
      {
        deviceModel = devicePm.GetModel(DeviceParametersModel);
        ramConfiguration = deviceModel.GetConfiguration("RAM");
      }

      if (systemPm != null)
      {
        // Full path into the system Topology model; the "as" cast leaves the field null when the
        // element is missing or is not an attribute.
        _optionBoard1NameAttr = systemPm.GetElement("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB1_Current|PRM#OB1_Identification|ATB#OB1_Name") as IAttribute;
        _optionBoard2NameAttr = systemPm.GetElement("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB2_Current|PRM#OB2_Identification|ATB#OB2_Name") as IAttribute;
      }
    }

    //---------------------------------------------------------------------------------------------
    private IConfiguration GenericInfomationConfiguration
    {
      // Looks up the model and the configuration again on every read; devicePm must be non-null,
      // because it is dereferenced without a check.
      get
      {
        var generalInfoConfigurationId = "GenericInformationAdvanced";

        return devicePm.GetModel(DeviceParametersModel)
                       .GetConfiguration(generalInfoConfigurationId);
      }
    }
    //---------------------------------------------------------------------------------------------
    private IConfiguration IoScanningConfiguration
    {
      get
      {
        var generalInfoConfigurationId = "IOScanningConfiguration";

        return devicePm.GetModel(DeviceParametersModel)
                       .GetConfiguration(generalInfoConfigurationId);

      }
    }
    /// <summary>
    /// Same lookup pattern as the properties above, with a different configuration id.
    /// </summary>
    private IConfiguration DnsConfiguration
    {
      get
      {
        var generalInfoConfigurationId = "AdvanceDNS";

        return devicePm.GetModel(DeviceParametersModel)
                       .GetConfiguration(generalInfoConfigurationId);
      }
    }

    private IConfiguration FdrConfiguration
    {
      get
      {
        var generalInfoConfigurationId = "AdvanceFDRConfiguration";

        return devicePm.GetModel(DeviceParametersModel)
                       .GetConfiguration(generalInfoConfigurationId);
      }
    }

    private IConfiguration RstpConfiguration
    {
      get
      {
        var generalInfoConfigurationId = "RSTP";

        return devicePm.GetModel(DeviceParametersModel)
                       .GetConfiguration(generalInfoConfigurationId);
      }
    }

    private IConfiguration SnmpConfiguration
    {
      get
      {
        var generalInfoConfigurationId = "SNMPAdvanced";

        return devicePm.GetModel(DeviceParametersModel)
                       .GetConfiguration(generalInfoConfigurationId);
      }
    }

    private IConfiguration SntpConfiguration
    {
      get
      {
        var generalInfoConfigurationId = "SNTPAdvanced";

        return devicePm.GetModel(DeviceParametersModel)
                       .GetConfiguration(generalInfoConfigurationId);
      }
    }
    #endregion
    #region Methods

    /// <summary>
    /// Implementation of the execution for the service.
    /// </summary>
    protected override object[] DoExecute(params object[] arguments)
    {
     
      // The method starts from the empty table, so a call with the wrong argument count or an
      // unknown data source still returns a well-formed ParameterTable.
      var dataToReturn = GetXmlEmptyDataTable();

      // Exactly five arguments are required. The casts below throw InvalidCastException on a wrong
      // type, and a null first argument throws NullReferenceException when it is unboxed to bool.
      if ((arguments != null) && (arguments.Length == 5))
      {
        online = (bool)arguments[0];
        title = (string)arguments[1];
        dataSourceId = (string)arguments[2];
        representationId = (string)arguments[3];

        // Ordinal, case-sensitive comparison; only this exact id produces the Profinet table.
        if (dataSourceId == "ProfinetCustom")
          dataToReturn = GetProfinetCustom(); 
      }

      // The caller always receives a one-element array that holds the XML string.
      return new object[] { dataToReturn };
    }


    /// <summary>
    /// Writes the whole table into stringBuilder through an XmlTextWriter; the output has no XML
    /// declaration because WriteStartDocument is never called.
    /// </summary>
    private string GetProfinetCustom()
    {
      var stringBuilder = new StringBuilder();

      // The nested using blocks dispose the writers before stringBuilder.ToString runs, so all
      // buffered output has been flushed into the builder by then.
      using (var stringWriter = new StringWriter(stringBuilder))
      {
        using (var xmlWriter = new XmlTextWriter(stringWriter))
        {
          // Only Descriptor and Display are listed, so at most two FdtMapping entries are written:
          // descriptor to LongLabel and display to CurrentValue.
          Dictionary<eFdtDocVariable, string> fdtDocVariables = new Dictionary<eFdtDocVariable, string>
            {   {eFdtDocVariable.FdtDocVar_Descriptor, _XMLELEMENTATTRIB_FDTDESC},
                {eFdtDocVariable.FdtDocVar_Display, _XMLELEMENTATTRIB_FDTDISP},
              };


          xmlWriter.WriteStartElement(_XMLELEMENT_PARAMTABLE);
          xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, title);
          xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, title);

          // Mapping des colonnes disponibles vers les colonnes du PdaReport.
          xmlWriter.WriteStartElement(_XMLELEMENT_FDTDOCVAR);

          foreach (var fdtDocVariableId in fdtDocVariables.Keys)
          {
            // A variable whose mapping is null or empty is skipped rather than written with an
            // empty id.
            var columnId = GetFdtDocumentVariableMapping(fdtDocVariableId);
            if (!string.IsNullOrEmpty(columnId))
            {
              xmlWriter.WriteStartElement(_XMLELEMENT_FDTMAPPING);
              xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_FDTID, fdtDocVariables[fdtDocVariableId]);
              xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, columnId);
              xmlWriter.WriteEndElement();
            }
          }

          xmlWriter.WriteEndElement();
          // WriteParameter writes the colId values "LongLabel" and "CurrentValue" to refer to the
          // two ColumnHeader ids written here.
          xmlWriter.WriteStartElement(_XMLELEMENT_TABLEHEADER);

          xmlWriter.WriteStartElement(_XMLELEMENT_COLUMNHEADER);
          xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "LongLabel");
          // The header labels come from Resources and follow the resource culture, while the
          // column ids stay fixed.
          xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, Resources.LongLabel);
          xmlWriter.WriteEndElement();

          xmlWriter.WriteStartElement(_XMLELEMENT_COLUMNHEADER);
          xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "CurrentValue");
          xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, Resources.CurrentValue);
          xmlWriter.WriteEndElement();

          xmlWriter.WriteEndElement();
              
          // With no device model, only the root, the mapping and the header are written, and there
          // are no rows.
          if (deviceModel != null)
          {
            // Nothing below checks the result of GetParameter; if it returns null for an id, the
            // chained GetAttribute call throws NullReferenceException.
            var RamConfiguration = deviceModel.GetConfiguration("RAM");

            // Table group for device address stuff to look it better
            WriteGroupTable(xmlWriter, "Profinet", 0);

            // device address
            WriteGroupTable(xmlWriter, Resources.IPAddress, 1);

            // The Profinet group (level 0) and the IP address group (level 1) stay open until the
            // two WriteGroupTableEnd calls at the end, so every row below is nested inside both.
            var deviceName = ReadDeviceName();
            WriteParameter(xmlWriter, "devicename", Resources.Devicename, deviceName);
            // Settings are printed with AsDisplayedValue, while the numeric address octets below
            // are read with AsString.
            var ipAssignment = RamConfiguration.GetParameter("IPM").GetAttribute("Value").AsDisplayedValue();
            WriteParameter(xmlWriter, "IPassignmentmode", Resources.IPassignemntmode, ipAssignment);
            var ip1 = RamConfiguration.GetParameter("IPC1").GetAttribute("Value").AsString();
            var ip2 = RamConfiguration.GetParameter("IPC2").GetAttribute("Value").AsString();
            var ip3 = RamConfiguration.GetParameter("IPC3").GetAttribute("Value").AsString();
            var ip4 = RamConfiguration.GetParameter("IPC4").GetAttribute("Value").AsString();
            WriteParameter(xmlWriter, "ipaddress", Resources.IPAddress, String.Format("{0}.{1}.{2}.{3}", ip1, ip2, ip3, ip4));

            ip1 = RamConfiguration.GetParameter("IPM1").GetAttribute("Value").AsString();
            ip2 = RamConfiguration.GetParameter("IPM2").GetAttribute("Value").AsString();
            ip3 = RamConfiguration.GetParameter("IPM3").GetAttribute("Value").AsString();
            ip4 = RamConfiguration.GetParameter("IPM4").GetAttribute("Value").AsString();
            // The subnet mask above and the gateway below follow the same four-octet pattern, with
            // the IPM and IPG parameter ids.
            WriteParameter(xmlWriter, "subnetmask", Resources.Subnetmask, String.Format("{0}.{1}.{2}.{3}", ip1, ip2, ip3, ip4));

            ip1 = RamConfiguration.GetParameter("IPG1").GetAttribute("Value").AsString();
            ip2 = RamConfiguration.GetParameter("IPG2").GetAttribute("Value").AsString();
            ip3 = RamConfiguration.GetParameter("IPG3").GetAttribute("Value").AsString();
            ip4 = RamConfiguration.GetParameter("IPG4").GetAttribute("Value").AsString();
            WriteParameter(xmlWriter, "gatewayaddress", Resources.Gatewayaddress, String.Format("{0}.{1}.{2}.{3}", ip1, ip2, ip3, ip4));

            //IPAR
            var iparWatchDogTime = RamConfiguration.GetParameter("IPAT").GetAttribute("Value").AsDisplayedValue();
            WriteParameter(xmlWriter, "IPAR Time", Resources.IPAR_Time, iparWatchDogTime);

            // The remaining settings are written one per row, each under a fixed English row id
            // and a localized label from Resources.
            var webService = RamConfiguration.GetParameter("EWE").GetAttribute("Value").AsDisplayedValue();
            WriteParameter(xmlWriter, "Enable Web Service", Resources.Enable_Web_Service, webService);

            var iparService = RamConfiguration.GetParameter("IPAV").GetAttribute("Value").AsDisplayedValue();
            WriteParameter(xmlWriter, "Enable IPAR Service", Resources.Enable_IPAR_Service, iparService);

            var autoSaveService = ramConfiguration.GetParameter("IPAS").GetAttribute("Value").AsDisplayedValue();
            WriteParameter(xmlWriter, "Enable Auto Save Service", Resources.Enable_Auto_Save_Service, autoSaveService);

            var localConfig = RamConfiguration.GetParameter("ICFG").GetAttribute("Value").AsDisplayedValue();
            WriteParameter(xmlWriter, "Enable local or server config", Resources.Enable_local_or_server_config, localConfig);

            var iparFaultMgmt = RamConfiguration.GetParameter("IPAF").GetAttribute("Value").AsDisplayedValue();
            WriteParameter(xmlWriter, "Enable IPAR fault management", Resources.Enable_IPAR_fault_management, iparFaultMgmt);

            var iparStatus = ramConfiguration.GetParameter("IPAE").GetAttribute("Value").AsDisplayedValue();
            WriteParameter(xmlWriter, "IPAR Status", Resources.IPAR_Status, iparStatus);

            var iparError = RamConfiguration.GetParameter("IPAD").GetAttribute("Value").AsDisplayedValue();
            WriteParameter(xmlWriter, "IPAR Error code", Resources.IPAR_Error_code, iparError);

            var ppoProfile = RamConfiguration.GetParameter("PRFL").GetAttribute("Value").AsDisplayedValue();
            WriteParameter(xmlWriter, "PPO Profile used", Resources.PPO_Profile_used, ppoProfile);

            var ethError = ramConfiguration.GetParameter("ERR").GetAttribute("Value").AsDisplayedValue();
            WriteParameter(xmlWriter, "Ethernet error code", Resources.Ethernet_error_code, ethError);

            // Builds a 6-byte MAC address from three parameters by taking the first two bytes of
            // each at offsets 0, 2 and 4. A null attribute leaves its two bytes at zero, and
            // AsBytes must return at least two bytes or Array.Copy throws ArgumentException.
            var mac1 = new byte[6];
            var macOctet1 = RamConfiguration.GetParameter("MAC1").GetAttribute("Value");
            if (macOctet1 != null)
              Array.Copy(macOctet1.AsBytes(), 0, mac1, 0 ,2);
            var macOctet2 = RamConfiguration.GetParameter("MAC2").GetAttribute("Value");
            if (macOctet2 != null)
              Array.Copy(macOctet2.AsBytes(), 0, mac1, 2 ,2);
            var macOctet3 = RamConfiguration.GetParameter("MAC3").GetAttribute("Value");
            if (macOctet3 != null)
              Array.Copy(macOctet3.AsBytes(), 0, mac1, 4 ,2);

            // BitConverter.ToString writes uppercase hex pairs joined by hyphens; for example,
            // bytes 00 11 22 33 44 55 give "00-11-22-33-44-55".
            var macAddr = BitConverter.ToString(mac1);
            WriteParameter(xmlWriter, "macaddress", Resources.MACAddress, String.Format("{0}", macAddr));

            // Closes the level-1 group and then the level-0 group, matching the two
            // WriteGroupTable calls above.
            WriteGroupTableEnd(xmlWriter);

            WriteGroupTableEnd(xmlWriter);
          }

          // Closes the root ParameterTable element.
          xmlWriter.WriteEndElement();
        }
      }

      return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes one Parameter row with two left-aligned Attribute cells, label and value, whose colId
    /// values tie each cell to a ColumnHeader id.
    /// </summary>
    private void WriteParameter(XmlTextWriter xmlWriter, string parameterId, string longLabel, string value)
    {
      xmlWriter.WriteStartElement(_XMLELEMENT_PARAMETER);
      // The row id is the fixed key passed by the caller and does not depend on the localized
      // label.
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
    /// Closes whatever element is innermost, so it must be paired with a preceding WriteGroupTable
    /// call; called unpaired, it closes a different open element.
    /// </summary>
    private void WriteGroupTableEnd(XmlTextWriter xmlWriter)
    {
      xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Opens a NestedTable element and leaves it open so that rows can be written inside it; the
    /// caller closes it with WriteGroupTableEnd.
    /// </summary>
    private void WriteGroupTable(XmlWriter xmlWriter, string label, int level)
    {
      // The prefix is level*6 non-breaking spaces (char 160), then ">" and two more non-breaking
      // spaces. Level 0 gives ">" plus two spaces, and level 1 gives six spaces, ">" and two
      // spaces, so deeper groups are indented further.
      var prefix = new string(Convert.ToChar(160, CultureInfo.InvariantCulture), level * 6)
                  + ">" + new string(Convert.ToChar(160, CultureInfo.InvariantCulture), 2);

      // The ARGB value of LightGray is 0xFFD3D3D3; formatting it as eight hex digits and dropping
      // the alpha pair gives "#D3D3D3".
      var color = "#" + Color.LightGray.ToArgb().ToString("X8", CultureInfo.InvariantCulture).Substring(2);

      xmlWriter.WriteStartElement(_XMLELEMENT_NESTEDTABLE);
      xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, label);
      xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_PREFIX, prefix);
      xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, label);
      xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_COLSPAN, 3.ToString(CultureInfo.InvariantCulture));
      xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_BGCOLOR, color);
    }

    /// <summary>
    /// Gets the XML empty data table.
    /// </summary>
    /// <returns></returns>
    private string GetXmlEmptyDataTable()
    {
      // Produces the fallback document: a root with id and label "Empty", an empty
      // FdtDocumentVariables element and an empty TableHeader, with no rows.
      var stringBuilder = new StringBuilder();

      using (var stringWriter = new StringWriter(stringBuilder))
      {
        using (var xmlWriter = new XmlTextWriter(stringWriter))
        {
          xmlWriter.WriteStartElement(_XMLELEMENT_PARAMTABLE);
          xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "Empty");
          xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, "Empty");

          // Empty definition of Doc. variable mapping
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
    /// Converts a Fdt document variable identifier into the equivalent report column identifier
    /// </summary>
    /// <param name="fdtDocVariable">Type of Fdt document variable</param>
    /// <returns>The column identifier, or null when there is none</returns>
    private string GetFdtDocumentVariableMapping(eFdtDocVariable fdtDocVariable)
    {
      // Starts as null, so FdtDocVar_Unit, which has no case, and any value outside the enum
      // return null, and the caller skips them.
      string equivalentPdaColumnId = null;

      switch (fdtDocVariable)
      {
        case eFdtDocVariable.FdtDocVar_Name:
          equivalentPdaColumnId = "Code";
          break;

        case eFdtDocVariable.FdtDocVar_Descriptor:
          equivalentPdaColumnId = "LongLabel";
          break;

        case eFdtDocVariable.FdtDocVar_Display:
          equivalentPdaColumnId = "CurrentValue";
          break;

        case eFdtDocVariable.FdtDocVar_LowerRange:
          equivalentPdaColumnId = "MinValue";
          break;

        case eFdtDocVariable.FdtDocVar_UpperRange:
          equivalentPdaColumnId = "MaxValue";
          break;

        case eFdtDocVariable.FdtDocVar_StatusFlag:
          equivalentPdaColumnId = "Modified";
          break;
       
      }

      return equivalentPdaColumnId;
    }


    private string ReadDeviceName()
    {
      // Reads PAN0 through PAN7 as eight 16-bit words holding up to 16 ASCII characters; a
      // parameter that cannot be read counts as 0 and adds nothing to the name.
      ushort[] fbusName = new ushort[8];
      bool isModified;

      for (var i = 0; i < 8; i++)
      {
        fbusName[i] = ReadUintValue(String.Format("PAN{0}", i), out isModified);
      }

      return GetUintToString(fbusName);
    }

    /// <summary>
    /// Reads an unsigned 16-bit parameter value.
    /// </summary>
    /// <param name="paramId">The parameter id.</param>
    /// <param name="paramModifiedFs">Always set to <c>false</c>.</param>
    private ushort ReadUintValue(string paramId, out bool paramModifiedFs)
    {
      
      // Assigned first so that the out parameter has a value on every return path.
      paramModifiedFs = false;
      
      if (deviceModel != null)
      {
        // Returns 0 when the model is null, the parameter is missing, or its Value attribute is
        // not a UInt16Attribute, so a failed read looks the same as a stored zero.
        var parameter = ramConfiguration.GetParameter(paramId);
        if (parameter != null)
        {
          var attribute = parameter.GetAttribute("Value") as UInt16Attribute;
          if (attribute != null)
          {
            return attribute.Value;  
          }
        }
      }
      return 0;
    
    }

    private string GetUintToString(ushort[] nameArray)
    {
      List<byte> chars = new List<byte>();

      for (var i = 0; i < nameArray.Length; i++)
      {
        // The cast to short keeps the same 16 bits. On a little-endian host GetBytes gives the low
        // byte first, and the reverse puts the high byte first; for 0x4142 this gives 0x41, 0x42,
        // which is "AB".
        var tmpPval = BitConverter.GetBytes((short) nameArray[i]);
        Array.Reverse(tmpPval);

        if (tmpPval != null)
        {
          // Zero bytes are dropped wherever they occur, so padding after a shorter name
          // disappears, and a zero in the middle is removed instead of ending the string.
          if (tmpPval[0] != 0)
            chars.Add(tmpPval[0]);
          if (tmpPval[1] != 0)
            chars.Add(tmpPval[1]);  
        }
      }

      // Encoding.ASCII decodes bytes above 0x7F as '?'.
      return Encoding.ASCII.GetString(chars.ToArray());
    }

    #endregion
  }

  /// <summary>
  /// Value holder for three strings: a code, a description and a logical address.
  /// </summary>
  internal struct DeviceParam
  {
    public string Code;
    public string Description;
    public string LogicalAddress;
  }
}
