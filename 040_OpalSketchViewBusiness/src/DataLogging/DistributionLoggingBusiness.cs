using System;
using System.Collections.Generic;
using GUIDeviceLibrary.SketchView;
using UIMessagesLibrary.UISpecificMessages;
using KernelInterfaces.Techno;
using DD.FM;
using DD.FM.Architecture;
using DriveTransportServices.DriveTransportTypes;
using ParametersManager.Valorizations;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using RENLAVO.ProtMgr.Architecture;
using System.Text;
using System.IO;
using System.Linq;
using System.Diagnostics;
using CommonDtmShared;
using System.Data;
using FMP.FileTransfert;
using GUILibraryInterfaces.DialogBox;
using OpalSketchViewBusiness.Properties;
using OpalParametersManager;
using RENLAVO.SysDev.Architecture;

namespace OpalSketchViewBusiness.DataLogging
{
/// <summary>
/// Business for DistributionLogging sketchview
/// This inherites from SketchViewBasebusiness presenter
/// </summary>
 internal class DistributionLoggingBusiness : SketchViewBaseBusinessPresenter
 {
  #region "Constants"

  /// <summary>
  /// Connected attribute path
  /// </summary>
  private const string ConnectedAttPath = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
  /// <summary>
  /// Environment path
  /// </summary>
  private const string EnvironmentModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
  /// <summary>
  /// Attribute Amc Synchronized id
  /// </summary>
  private const string SynchronizedAttributeEnumYesId = "YES";
  /// <summary>
  /// File upload status index
  /// </summary>
  private const ushort FILE_UPLOAD_STATUS_INDEX = 0;
  /// <summary>
  /// File content index
  /// </summary>
  private const ushort FILE_CONTENT_INDEX = 1;
  /// <summary>
  /// File upload store to pc status index
  /// </summary>
  private const ushort FILE_STORE_TO_PC_STATUS_INDEX = 2;
  /// <summary>
  /// Length of the upload file response
  /// </summary>
  private const ushort UPLOAD_FILE_RESPONSE_LENGTH = 3;
  /// <summary>
  /// Word separator used in the upload log file
  /// </summary>
  private const char WORD_SEPARATOR = ';';

  #endregion

  #region "Fields"

  /// <summary>
  /// Whether presenter has been initialized
  /// </summary>
  private bool _isInitialized;

  /// <summary>
  /// Task port
  /// </summary>
  private IProtocolsManagerPort _protocolsManager;
  /// <summary>
  /// Connection state attribute
  /// </summary>
  private IAttribute _connectedAtt;
  /// <summary>
  /// Attribute AMC SYNCHRONIZED
  /// </summary>
  private IAttribute _synchronizedAttribute;

  /// <summary>
  /// Configuration contains semantic commands configuration
  /// </summary>
  private IConfiguration _ramConfiguration;

  /// <summary>
  /// List to hold the parameter value attributes of Label, Temperature and CurrentRMS attributes.
  /// </summary>
  private List<IAttribute> loggingParamsValueAttrs = new List<IAttribute>(4);

  /// <summary>
  /// parameters manager port
  /// </summary>
  private IParametersManagerPort parametersManagerPort;
  #endregion "Fields"

  /// <summary>
  /// Deviceconstants brick instance
  /// </summary>
  private IDeviceBrick _deviceBrick;

  #region Public

  /// <summary>
  /// True only when the connection attribute was found and reads exactly "ONLINE". A missing
  /// attribute counts as offline.
  /// </summary>
  protected bool Online
  {
   get
   {
    if (_connectedAtt != null && !_connectedAtt.AsString().Equals("ONLINE"))
    {
     return false;
    }
    return _connectedAtt != null && string.Equals(_connectedAtt.AsString(), "ONLINE");// get state
   }
  }

  /// <summary>
  /// Initialize the business for distribution logging sketchview
  /// </summary>
  /// <param name="id">sketchview id</param>
  /// <returns>true/false</returns>
  public override bool InitializePresenter(string id)
  {
   panelId = id;
   string domainId = kernel.DomainId;

   // Device brick that supplies both the protocols manager and the parameters manager used by
   // every drive read below.
   _deviceBrick = kernel.ElementsProvider.GetElement<DeviceBrick>(domainId + "#DEV#Drive#DeviceModule.DD.Device");  // brick of elements of view

   ParametersManagerBrick environmentBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + EnvironmentModuleElementId);

   _protocolsManager = _deviceBrick.ProtocolsManager;
   parametersManagerPort = _deviceBrick.ParametersManager;
   if (parametersManagerPort != null)
   {
    IModel deviceParameters = parametersManagerPort.GetModel("DeviceParameters");
    if (deviceParameters != null)
    {
     _ramConfiguration = deviceParameters.GetConfiguration("RAM");
    }
   }


   // The connection attribute is subscribed so the view gets "IsOnline" pushed whenever the link
   // state changes, not only when it asks.
   IAttribute att = environmentBrick.GetElement(ConnectedAttPath) as IAttribute;// get attribute
   if (att != null)
   {
    _connectedAtt = att;
    if (_connectedAtt != null)
    {
     _connectedAtt.ValueChanged += OnSynchronizedAttribute_ValueChanged;
    }
   }

   _isInitialized = true;

   // Non-short-circuit '&', so base.InitializePresenter always runs, whatever _isInitialized
   // holds.
   return _isInitialized & base.InitializePresenter(panelId);
  }

  /// <summary>
  /// Release the business for distribution logging sketchview
  /// </summary>
  /// <returns>true/false</returns>
  public override bool ReleasePresenter()
  {
   // Detach the same handler from both attributes so a released presenter no longer notifies the
   // view.
   if (_synchronizedAttribute != null)
   {
    _synchronizedAttribute.ValueChanged -= OnSynchronizedAttribute_ValueChanged;
   }

   if (_connectedAtt != null)
   {
    _connectedAtt.ValueChanged -= OnSynchronizedAttribute_ValueChanged;
   }

   _protocolsManager = null;
   _ramConfiguration = null;
   return base.ReleasePresenter();
  }

  /// <summary>
  /// Treat ihmRequest received from ihm
  /// </summary>
  /// <param name="request">request</param>
  /// <returns>response to ihmRequest</returns>
  public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
  {
   UiResponseMessage toBeReturned = null;

   if (request != null)
   {
    GetInfoRqst getInfoRequest;

    if ((getInfoRequest = request as GetInfoRqst) != null)
    {
     // "IsPS3FDT" goes straight to the base implementation, skipping the switch in this class's
     // override.
     if (getInfoRequest.InfoId != null && getInfoRequest.InfoId == "IsPS3FDT")
     {
      toBeReturned = base.GetInfoIdValue(getInfoRequest.InfoId);
     }
     else if (getInfoRequest.InfoId != null)
     {
      toBeReturned = GetInfoIdValue(getInfoRequest.InfoId);
     }
    }
   }

   return toBeReturned;
  }

  /// <summary>
  /// Retrieve the Data based on the InfoId
  /// </summary>
  /// <param name="infoId">Info Id</param>
  /// <returns>Response message</returns>
  protected override UiResponseMessage GetInfoIdValue(string infoId)
  {
   GetInfoRsp infoResponse = new GetInfoRsp(panelId) { InfoId = infoId };

   switch (infoId)
   {
    case "LoadDistributionDataLogging":
     infoResponse.Value = LoadDistributionDataLogData(false);
     break;
    case "ImportDistributionDataLogging":
     infoResponse.Value = LoadDistributionDataLogData(true);
     break;
    case "IsOnline":
     infoResponse.Value = Online;
     break;
    default:
     return base.GetInfoIdValue(infoId);
   }

   return infoResponse;
  }

  /// <summary>
  /// Upload distribution log data from the drive
  /// </summary>
  /// <returns>Distribution log data</returns>
  private LoggingData LoadDistributionDataLogData(bool storeToPc)
  {
   // The dialog returns null on cancel. The upload still runs; only the save step is skipped.
   string saveFilePath = string.Empty;
   if (storeToPc)
   {
    saveFilePath = this.ShowSaveFileDialog();
   }

   object[] result = this.UploadFile("User:/Drive/Log/Distribution.csv", storeToPc, saveFilePath);

   // UploadFile always returns three slots, so only slot 0 (upload status) decides success here.
   if (result != null && result.Length == UPLOAD_FILE_RESPONSE_LENGTH && (bool)result[FILE_UPLOAD_STATUS_INDEX])
   {
    string fileContent = result[FILE_CONTENT_INDEX] as string;
    LoggingData loggingData = this.DecodeFileContent(fileContent);

    // Save only with a chosen path. A failed decode (null data) is reported as a failed save.
    if (storeToPc && saveFilePath != null && !saveFilePath.Equals(string.Empty))
    {
     bool fileSaveStatus = false;
     fileSaveStatus = loggingData != null ? this.SaveToFile(loggingData, saveFilePath) : false;
     this.DisplayResultMessage(fileSaveStatus, saveFilePath);
    }

    return loggingData;
   }

   return null;
  }

  /// <summary>
  /// Saves the log data to the specified file in CSV format
  /// </summary>
  /// <param name="logData">Logging data</param>
  /// <param name="saveFilePath">File path to save</param>
  /// <returns>true if saved, false otherwise</returns>
  private bool SaveToFile(LoggingData logData, string saveFilePath)
  {
   bool saveFileStatus = false;
   StringBuilder stringBuilder = new StringBuilder();
   // Output layout: two date rows, a header row of column names, then one row per log line. It is
   // comma separated, unlike the ';' used in the drive file.
   string startDate = string.Join(",", new string[] { "Start date", logData.LoggingStartDate });
   string stopDate = string.Join(",", new string[] { "Stop date", logData.LoggingStopDate });

   stringBuilder.AppendLine(startDate);
   stringBuilder.AppendLine(stopDate);

   string[] headerColumns = logData.LogData.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToArray();
   stringBuilder.AppendLine(string.Join(",", headerColumns));

   foreach (DataRow row in logData.LogData.Rows)
   {
    // Every space is stripped from each cell, so a displayed "12.5 A" is written as "12.5A".
    string[] fields = row.ItemArray.Select(field => field.ToString().Replace(" ", "")).ToArray();
    stringBuilder.AppendLine(string.Join(",", fields));
   }

   // Any write error is swallowed; the caller only sees false and shows the failure message.
   try
   {
    System.IO.File.WriteAllText(saveFilePath, stringBuilder.ToString());
    saveFileStatus = true;
   }
   catch (Exception)
   {
    // Error while writing data to the file
   }

   return saveFileStatus;

  }

  /// <summary>
  /// Upload a file from the drive
  /// </summary>
  /// <returns>Upload file result</returns>
  private object[] UploadFile(string filePath, bool storeToPc, string saveFilePath)
  {
   // Slot 0 is the status (false by default) and slot 1 the text content (null until a successful
   // upload).
   object[] readFileResult = new object[3];
   readFileResult[0] = false;
   readFileResult[1] = null;

   if (_protocolsManager != null && !_protocolsManager.IsInTimeout())
   {
    // create the service arguments to be passed
    string showMessage = null;
    FileTransferArgs uploadArgs = new FileTransferArgs()
    {
     FileOpenMode = "r",
     FilePath = filePath,
     OperationAborted = true
    };

    // execute the service.
    object[] serviceResult = _protocolsManager.ExecuteCommunicationService("UploadFile", new object[] { uploadArgs });

    if (serviceResult != null && serviceResult.Length > 0)
    {
     bool status;
     // Any slot-0 text other than a bool string parses as false and is treated as a failed upload.
     bool.TryParse(serviceResult[0].ToString(), out status);

     // Check if service execution is successfull.
     if (status)
     {
      // Get the file content
      byte[] fileContent = serviceResult[1] as byte[];

      if (fileContent == null)
      {
       status = false;
       showMessage = serviceResult[2] as string;
      }
      else
      {
       // Encode to string.
       string fileString = System.Text.Encoding.ASCII.GetString(fileContent);

       readFileResult[0] = status;
       readFileResult[1] = fileString;
      }
     }

     if (!status && !string.IsNullOrEmpty(showMessage))
     {
      Trace.WriteLine("DistributionLoggingBusiness: UploadFile : " + filePath + " status : " + showMessage);
     }

    }
   }
   return readFileResult;
  }

  /// <summary>
  /// Displays file save dialog to select a file
  /// </summary>
  /// <returns>FolderBrowserDialog aith user selected configuration file</returns>
  private string ShowSaveFileDialog()
  {

   FunctionsManagerBrick functionBrick;
   string selectedFilePath = string.Empty;

   functionBrick = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(kernel.DomainId + "#FunctionModule#FunctionModule.DD.UserFunctions");

   FileDialogSettings settings = new FileDialogSettings("SaveFileDialog", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), selectedFilePath, Resource.SAVE_DATA_LOGGING_FILE_FILTER, false);

   if (functionBrick != null)
   {
    object[] result = functionBrick.DisplayFileDialogBox(settings);

    if (result != null && (int)result[0] == (int)FileDialogResult.OK)
    {
     return ((FileDialogSettings)result[1]).SelectedFile;
    }
   }

   return null;
  }

  /// <summary>
  /// Decodes the logging data file content
  /// </summary>
  /// <param name="logData">string of data uploaded from the drive</param>
  /// <returns>Logging data</returns>
  private LoggingData DecodeFileContent(string logData)
  {
   if (string.IsNullOrEmpty(logData))
   {
    return null;
   }

   LoggingData retLogData = new LoggingData();
   List<int> hideDataTableColumns = new List<int>();
   string[] units = new string[0];
   DataTable loggingDataTable = new DataTable();

   // Lines are processed in file order. The Label line must come before the data lines because it
   // creates the table columns. The Unit line must also come before them, since each data line
   // uses the current units array.
   string[] uploadFile = logData.Split('\n');
   foreach (string uploadFileLine in uploadFile)
   {
    // Start date
    if (uploadFileLine.StartsWith("Start Date"))
    {
     string[] temp = uploadFileLine.Split(WORD_SEPARATOR);
     // Accepted if it has 2 fields: 
     // CurrDriveStatisticsThresholdAlarmWordsFields_CurrentTime ; date 
     if (temp.Length == 2)
     {
      retLogData.LoggingStartDate = temp[1];
     }
    }
    // Stop date
    else if (uploadFileLine.StartsWith("Stop Date"))
    {
     string[] temp = uploadFileLine.Split(WORD_SEPARATOR);
     // Accepted if it has 2 fields: 
     // CurrDriveStatisticsThresholdAlarmWordsFields_CurrentTime ; date 
     if (temp.Length == 2)
     {
      retLogData.LoggingStopDate = temp[1];
     }
    }
    // Header labels
    else if (uploadFileLine.StartsWith("Label"))
    {
     // Values of the log parameters
     string[] headerValues = uploadFileLine.Split(WORD_SEPARATOR);
     // A header with no usable parameter stops parsing at once. The result then has IsValidLogData
     // false and a table without columns.
     retLogData.IsValidLogData = IsValidLogData(headerValues);

     if (!retLogData.IsValidLogData)
     {
      break;
     }

     // Header of the log parameters
     this.AddLoggingDataColumnHeaders(loggingDataTable);

     // Change first field
     headerValues[0] = Resource.PARAMETER;
     loggingDataTable.Rows.Add(headerValues);

     // hide columns
     hideDataTableColumns = this.DataTableColumnsToHide(uploadFileLine);

     // get all Labels parameters attributeValues for Parameters LDD1, LDD2, LDD3, LDD4  
     GetParameterValueAttributes();
    }
    // Units
    else if (uploadFileLine.StartsWith("Unit"))
    {
     // String array for each unit is prepared
     units = uploadFileLine.Split(WORD_SEPARATOR);
    }
    // Line contains SEP for each line because of format. Not to be read
    else if (uploadFileLine.Contains("SEP"))
    {
     // Do not read line
    }
    // Read Logging param values
    else
    {
     // Any other line is a data row: the time label in field 0, then one value per LDD column.
     string[] loggingLineData = uploadFileLine.Split(WORD_SEPARATOR);

     // Add units to the logging values
     loggingLineData = AppendValuesWithUnits(loggingLineData, units);

     // Add to data table
     loggingDataTable.Rows.Add(loggingLineData);
    }
   }

   // Hide un-readable (invalid) parameter columns
   foreach (int toHideCol in hideDataTableColumns)
   {
    // Indexes come from the header split, and column 0 is "Label", so header field i maps to table
    // column i.
    loggingDataTable.Columns[toHideCol].ColumnMapping = MappingType.Hidden;
   }

   retLogData.LogData = loggingDataTable;
   return retLogData;
  }

  /// <summary>
  /// Update Distrilution file parameters, by reading Address on mbAddress attribute
  /// and Get value using modBus address info.
  /// </summary>
  private void UpdateLoggingDataParameters()
  {
   // The order must match both the address order in the read request and the index order of
   // readResult.
   List<string> paramLoggingLabels = new List<string>() {"LDD1", "LDD2", "LDD3", "LDD4"};// order is important

   string ldd1mbAddress = ((IAttribute)_ramConfiguration.GetParameter("LDD1").GetAttribute("mbAddress")).AsString();
   string ldd2mbAddress = ((IAttribute)_ramConfiguration.GetParameter("LDD2").GetAttribute("mbAddress")).AsString();
   string ldd3mbAddress = ((IAttribute)_ramConfiguration.GetParameter("LDD3").GetAttribute("mbAddress")).AsString();
   string ldd4mbAddress = ((IAttribute)_ramConfiguration.GetParameter("LDD4").GetAttribute("mbAddress")).AsString();

   ushort ldd1ModbusAdd;
   ushort ldd2ModbusAdd;
   ushort ldd3ModbusAdd;
   ushort ldd4ModbusAdd;

   // An unparsable address leaves the value as 0, and that 0 is still sent in the read request.
   ushort.TryParse(ldd1mbAddress, out ldd1ModbusAdd);
   ushort.TryParse(ldd2mbAddress, out ldd2ModbusAdd);
   ushort.TryParse(ldd3mbAddress, out ldd3ModbusAdd);
   ushort.TryParse(ldd4mbAddress, out ldd4ModbusAdd);
   if (_deviceBrick != null && !_deviceBrick.ProtocolsManager.IsInTimeout())
   {
    object[] readMultipleValueFormatted = null;
    // The four addresses are read in a single request. On success the reply is [true,
    // ReadParamResult[]].
    readMultipleValueFormatted = _deviceBrick.ProtocolsManager.ExecuteCommunicationService("ReadParamsNonCons", new object[] { ldd1ModbusAdd, ldd2ModbusAdd, ldd3ModbusAdd, ldd4ModbusAdd });
    if (readMultipleValueFormatted != null && readMultipleValueFormatted.Length == 2 && (readMultipleValueFormatted[0] is bool && (bool)readMultipleValueFormatted[0] == true))
    {
     // After read operation is successful update all the LDD parameters.
     ReadParamResult[] readResult = (ReadParamResult[])readMultipleValueFormatted[1];
     if (readResult != null)
     {
      // The result array is indexed 0..3 and expects at least four entries in readResult, in
      // request order.
      object[] actualValueSet = new object[4];
      for (int index = 0; index < actualValueSet.Length; index++)
      {
       actualValueSet[index] = readResult[index].value;

       // FDT2.0 
       IParameter parameter = _ramConfiguration.GetParameter(paramLoggingLabels[index]);
       if (parameter != null)
       {
        IExtendedAttribute attribute = parameter.GetAttribute("Value");
        if (attribute != null)
        {
         ((IAttribute)attribute).ChangeFrom(this, readResult[index].value);
        }
       }

      }
     }
    }
   }
  }

  /// <summary>
  /// Get the parameter value attributes of Label, Temperature and CurrentRMS parameters
  /// </summary>
  private void GetParameterValueAttributes()
  {
   loggingParamsValueAttrs.Clear();
   if (_ramConfiguration != null)
   {
    // RC file is read only if NVM values are different.
    UpdateLoggingDataParameters();

    // Each LDD value holds the mnemonic of the parameter logged in that column. That parameter's
    // Value attribute is then looked up and used to format the column's values.
    string ldd1 = ((IAttribute)_ramConfiguration.GetParameter("LDD1").GetAttribute("Value")).AsString();// read meaninful value
    string ldd2 = ((IAttribute)_ramConfiguration.GetParameter("LDD2").GetAttribute("Value")).AsString();// read meaninful value
    string ldd3 = ((IAttribute)_ramConfiguration.GetParameter("LDD3").GetAttribute("Value")).AsString();// read meaninful value
    string ldd4 = ((IAttribute)_ramConfiguration.GetParameter("LDD4").GetAttribute("Value")).AsString();// read meaninful value

    // An empty or unknown mnemonic adds a null entry, so the list keeps one slot per column, four
    // in all.
    loggingParamsValueAttrs.Add(GetValueAttribute(ldd1) ?? null);
    loggingParamsValueAttrs.Add(GetValueAttribute(ldd2) ?? null);
    loggingParamsValueAttrs.Add(GetValueAttribute(ldd3) ?? null);
    loggingParamsValueAttrs.Add(GetValueAttribute(ldd4) ?? null);
   }
  }

  /// <summary>
  /// Get the Value attribute of the provided parameter
  /// </summary>
  /// <param name="mnemo">Mnemonic of the parameter</param>
  /// <returns>Value attribute</returns>
  private IAttribute GetValueAttribute(string mnemo)
  {
   if (string.IsNullOrEmpty(mnemo))
   {
    return null;
   }

   if (_ramConfiguration != null)
   {
    IParameter paramConf =
     _ramConfiguration.GetParameter(mnemo);
    if (paramConf != null)
    {
     return paramConf.GetAttribute("Value");
    }
   }

   return null;
  }

  /// <summary>
  /// Appends the value of the attributes with the unit
  /// </summary>
  /// <param name="values">array of values with the first time label</param>
  /// <param name="units">array of units corresponding to the parameters</param>
  /// <returns>array of values with unit appended</returns>
  private string[] AppendValuesWithUnits(string[] values, string[] units)
  {
   // Starts at 1 to skip the time label. A unit of "XXX" leaves the raw value untouched. Example:
   // value "125" with unit "A" becomes the displayed value of "125", followed by " A".
   for (int i = 1; i < values.Length; i++)
   {
    if (!units[i].Equals("XXX"))
    {
     // loggingParamsValueAttrs[i - 1] pairs field i with LDD i, so column 1 uses LDD1.
     string parameterValue = ((OpalParametersManagerPort)parametersManagerPort).TransformRealValueToDisplayedValue(loggingParamsValueAttrs[i - 1], values[i]);
     values[i] = parameterValue + " " + units[i];
    }
   }
   return values;
  }

  /// <summary>
  /// Checks if the parameter is valid
  /// </summary>
  /// <param name="parameter">parameter to be checked</param>
  /// <returns>true if parameter is valid</returns>
  private bool IsValidParameter(string parameter)
  {
   // An empty field and "XXX" both mark an unconfigured logging slot.
   if (!parameter.Equals("") && !parameter.Equals("XXX"))
   {
    return true;
   }
   return false;
  }

  /// <summary>
  /// Number of columns to be hidden in the datatable
  /// </summary>
  /// <param name="logFileLineWithParameters">title line of the log file</param>
  /// <returns>collection of index to be hidden in the log data table</returns>
  private List<int> DataTableColumnsToHide(string logFileLineWithParameters)
  {
   string[] paramConfigured = logFileLineWithParameters.Split(WORD_SEPARATOR);
   List<int> columnIndexToHide = new List<int>();

   // Starts at 1 because field 0 is the "Label" tag.
   for (int i = 1; i < paramConfigured.Length; i++)
   {
    if (!this.IsValidParameter(paramConfigured[i]))
    {
     columnIndexToHide.Add(i);
    }
   }
   return columnIndexToHide;
  }

  /// <summary>
  /// Checks whether the logging parameters contains any valid data
  /// </summary>
  /// <param name="paramsConfigured">logging parameters to be checked</param>
  /// <returns>true if valid data exists</returns>
  private bool IsValidLogData(string[] paramsConfigured)
  {
   // The log is valid when at least one header field names a real parameter. A header holding only
   // "Label", empty fields and "XXX" is rejected.
   bool isValid = true;
   List<string> validParams = new List<string>();
   foreach (string parameter in paramsConfigured)
   {
    if (!parameter.Equals("Label") && !string.IsNullOrEmpty(parameter) && this.IsValidParameter(parameter))
    {
     validParams.Add(parameter);
    }
   }

   if (validParams != null && validParams.Count == 0)
   {
    isValid = false;
   }

   return isValid;
  }

  /// <summary>
  /// Add Logging data headers
  /// </summary>
  /// <param name="dataTable">table receiving the columns</param>
  private void AddLoggingDataColumnHeaders(DataTable dataTable)
  {
   if (_ramConfiguration != null)
   {
    // Five columns: the row label plus LDD1..LDD4, named by their long labels. Rows added later
    // must have at most five fields.
    dataTable.Columns.Add("Label");
    dataTable.Columns.Add(((IAttribute)_ramConfiguration.GetParameter("LDD1").GetAttribute("LongLabel")).AsDisplayedValue());
    dataTable.Columns.Add(((IAttribute)_ramConfiguration.GetParameter("LDD2").GetAttribute("LongLabel")).AsDisplayedValue());
    dataTable.Columns.Add(((IAttribute)_ramConfiguration.GetParameter("LDD3").GetAttribute("LongLabel")).AsDisplayedValue());
    dataTable.Columns.Add(((IAttribute)_ramConfiguration.GetParameter("LDD4").GetAttribute("LongLabel")).AsDisplayedValue());
   }
  }

  /// <summary>
  /// Displays message box for save file dialog result
  /// </summary>
  /// <param name="execResult">result to be displayed</param>
  /// <param name="filePath">File path to where results are saved</param>
  /// <returns>true if yes got selected</returns>
  private bool DisplayResultMessage(bool execResult, string filePath)
  {
   // Message box
   List<string> messageToShow = new List<string>();
   if (execResult)
   {
    messageToShow.Add(Resource.DATALOGGING_STORE_TO_PC_SUCCESS + " " + filePath);
   }
   else
   {
    messageToShow.Add(Resource.DATALOGGING_STORE_TO_PC_FAIL);
   }

   MsgConf msgConf = new MsgConf();
   msgConf.buttonsList = MsgStyle.btOK;
   msgConf.iconType = MsgIco.Information;
   msgConf.title = Resource.DATALOGGING_STORE_TO_PC_MSG_HEADER;
   msgConf.defaultResultButton = MsgBt.BTOk_Ok;
   return this.kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("OPAL#FunctionModule#FunctionModule.DD.UserFunctions").DisplayMessageDialogBox(msgConf, messageToShow) == MsgBt.btCancel;
  }
 #endregion

  /// <summary>
  /// Listener for connection state attribute value changed, that sends connection status to View
  /// </summary>
  /// <param name="sender">sender</param>
  /// <param name="attribute">attribute</param>
  private void OnSynchronizedAttribute_ValueChanged(object sender, IAttribute attribute)
  {
   // Reads the sender attribute's current state; a null attribute is reported as offline.
   bool isConnected = attribute != null &&  attribute.AsString() == "ONLINE";
   EventInfo info = new EventInfo(panelId) { InfoId = "IsOnline", Value = isConnected };
   NotifyHMIEventOccured(new UiEventMessage[] { info });
  }
 }
}
