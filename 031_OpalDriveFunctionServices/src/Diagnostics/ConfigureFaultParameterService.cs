/*
 * Lets a user choose which device parameters make up the diagnostic current-fault group.
 * ExecuteFunction first rebuilds the full menu tree and the present selection from the device
 * model. The selection falls back to at most 15 entries of a default group when the configured
 * group is empty. It then passes both lists to a dialog through the functions manager brick. When
 * the dialog answers "OK", the configured group is cleared and refilled with the parameters named
 * by the returned keys, looked up in the model's RAM configuration. The device brick, manager
 * brick and model are resolved once in the constructor and reused by every run.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using UIMessagesLibrary;
using CommonParameterTemplates;

namespace OpalDriveFunctionServices.Diagnostics
{
    public class ConfigureFaultParameterService : FunctionService
    {
        #region Constants
        /// <summary>
        /// Public, unlike the path constants below, so these identifiers are reachable without an
        /// instance.
        /// </summary>
        public const string ConfigureFunctionModelId = "ConfigureFaultParameterService";
        public const string ServiceId = "ConfigureFaultParameterService";

        /// <summary>
        /// Path of the functions manager brick.
        /// </summary>
        private const string CFunctionManagerBrickPath = "OPAL#FunctionModule#FunctionModule.DD.UserFunctions";
        /// <summary>
        /// Path of the group of parameters defining the whole menu list.
        /// </summary>
        private const string FullMenuParamGroup = "ParametersListDataSources.TVMenu.Full";
        /// <summary>
        /// Path of the group of parameters defining the default configuration of HMI tree view.
        /// </summary>
        private const string DefaultConfiguredParamGroup =
            "ParametersListDataSources.TVMenu.V0_MenuSimplyStart";
        /// <summary>
        /// Path of the group of parameters from configured HMI tree view.
        /// </summary>
        private const string ConfiguredParamGroup = "DiagnosticCurrentFaultParameters";
        /// <summary>
        /// Dialog used to select the fault parameters.
        /// </summary>
        private const string ConfigureParametersDialog = "ConfigureParametersDialog";
        /// <summary>
        /// Name of the container element of device parameters.
        /// </summary>
        private const string DeviceParameters = "DeviceParameters";
        #endregion       

        #region Private Fields
        /// <summary>
        /// Stays null when the owner is not a DeviceBrick, which also leaves the manager brick and
        /// model null and turns ExecuteFunction into a no-op returning true.
        /// </summary>
        private readonly DeviceBrick _systemDevice;
        /// <summary>
        /// Located by path through the kernel's element provider; no dialog is shown while this is
        /// null.
        /// </summary>
        private readonly FunctionsManagerBrick _functionsManagerBrick;
        /// <summary>
        /// Model of the "DeviceParameters" container, read by both list builders and written after
        /// a confirmed dialog.
        /// </summary>
        private readonly IModel _deviceModel;
        /// <summary>
        /// Rebuilt on each run: PopulateAllParameters clears it first.
        /// </summary>
        readonly List<ConfigureParams> _allParameters = new List<ConfigureParams>();
        /// <summary>
        /// Selection handed to the dialog as its second argument; rebuilt by
        /// GetConfiguredParameters whenever the model exists.
        /// </summary>
        readonly List<ConfigureParams> _configureParameters = new List<ConfigureParams>();
        #endregion
      #region Constructors
      //*******************************************************************
      /// <summary>
      /// Constructor of the class
      /// </summary>
      /// <param name="serviceOwner">Element using the service (system device)</param>
      //===================================================================
      public ConfigureFaultParameterService(IArchitectureElement serviceOwner)
          : base(ServiceId, ServiceId, serviceOwner)
      {
          var device = serviceOwner as DeviceBrick;
          if (device != null)
              _systemDevice = device;

          functionModelId = ConfigureFunctionModelId;

          // Initializes the reference to "Function Manager" brick, if "System Device" brick exists
          if (_systemDevice != null)
          {
              _functionsManagerBrick = _systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(CFunctionManagerBrickPath);

              // Get the model of the device from DeviceParameters
              _deviceModel = _systemDevice.ParametersManager.GetModel(DeviceParameters);
          }

      }

      /// <summary>
      /// Creates one entry per subgroup of the full menu group, named by its "GroupName" attribute,
      /// with a child for each DeviceParameter it holds. The list stays empty when the model or the
      /// group is missing.
      /// </summary>
      private void PopulateAllParameters()
      {
          _allParameters.Clear();
          if (_deviceModel != null)
          {
              var parentGroup = _deviceModel.GetGroup(FullMenuParamGroup);
              string langText = string.Empty;
              if (parentGroup != null)
              {
                  foreach (var subGroup in parentGroup.GetSubgroups())
                  {
                      // Top-level entries get no ParamId here; only children carry parameter ids.
                      var param = new ConfigureParams();
                      langText = subGroup.GetAttribute("GroupName").AsString();
                      param.Node = langText != string.Empty ? langText : string.Empty;
                      langText = string.Empty;
                      // Empty subgroups are still listed, but without children and with
                      // IsParentNode at its default.
                      if (subGroup.GetParameters().Count > 0)
                      {
                          param.IsParentNode = true;
                          param.ChileNodes = new List<ConfigureParams>();
                          foreach (var parameter in subGroup.GetParameters())
                          {
                              var parRef = parameter as DeviceParameter;
                              if (parRef != null)
                              {
                                  var childParam = new ConfigureParams();
                                  childParam.IsParentNode = false;
                                  childParam.ParamId = parameter.Id;
                                  string label = string.Empty;
                                  langText = parRef.Mnemo;
                                  label = parRef.LongLabel;
                                  // Joins mnemonic and long label with " : ", so "M1" and "Speed"
                                  // give "M1 : Speed"; an empty long label leaves just "M1".
                                  langText = !string.IsNullOrEmpty(label) ? langText + " : " + label : langText;
                                  // Children with empty text are dropped, which can leave a parent
                                  // with an empty ChileNodes list.
                                  if (langText != string.Empty)
                                  {
                                      childParam.Node = langText;
                                      param.ChileNodes.Add(childParam);
                                  }
                              }
                          }
                      }
                      _allParameters.Add(param);
                  }
              }
          }
      }

      /// <summary>
      /// Reads the configured group's DeviceParameters as id and mnemonic pairs. Only an existing
      /// but empty configured group triggers the default group, so a missing configured group
      /// yields an empty selection.
      /// </summary>
      private void GetConfiguredParameters()
      {
          if (_deviceModel != null)
          {
              _configureParameters.Clear();
              var configuredGroup = _deviceModel.GetGroup(ConfiguredParamGroup);
              if (configuredGroup != null)
              {
                  if (configuredGroup.GetParameters().Count > 0)
                  {
                      foreach (var parameter in configuredGroup.GetParameters())
                      {
                          var parRef = parameter as DeviceParameter;
                          if (parRef != null)
                          {
                              var param = new ConfigureParams();
                              param.ParamId = parRef.Id;
                              param.Node = parRef.Mnemo;
                              _configureParameters.Add(param);
                          }
                      }
                  }
                  else
                  {
                      configuredGroup = _deviceModel.GetGroup(DefaultConfiguredParamGroup);
                      if (configuredGroup != null)
                      {
                          int nbItems = 0;
                          foreach (var parameter in configuredGroup.GetParameters())
                          {
                              // The counter grows only for added DeviceParameters; after 15 the
                              // loop continues without adding, so a default group of 40
                              // contributes its first 15.
                              if (nbItems < 15)
                              {
                                  var parRef = parameter as DeviceParameter;
                                  if (parRef != null)
                                  {
                                      var param = new ConfigureParams();
                                      param.ParamId = parRef.Id;
                                      param.Node = parRef.Mnemo;
                                      _configureParameters.Add(param);
                                      nbItems++;
                                  }
                              }
                          }
                      }
                  }
              }
          }
      }
      #endregion

      #region Protected Methods
      //*******************************************************************
      /// <summary>
      /// Displays the parameter selection dialog and stores the selected parameters.
      /// </summary>
      /// <returns>False only if a error occurs</returns>
      //===================================================================
      protected override bool ExecuteFunction()
      {
          // Both lists are rebuilt on each run so the dialog reflects the model's current groups.
          PopulateAllParameters();
          GetConfiguredParameters();          

          // Argument order matters to the dialog: full tree first, present selection second.
          var arguments = new object[] {_allParameters, _configureParameters};
          // We display the dialog to select a parameter
          if (_functionsManagerBrick != null)
          {
              // Element 0 of the dialog's returned array is expected to be an object array of
              // status and selection.
              var configurationResult =
                  _functionsManagerBrick.DisplayComplexDialogBox(ConfigureParametersDialog, arguments)[0] as
                  object[];

              // The result holds a status and the selected parameters; anything shorter leaves the
              // stored group unchanged.
              if ((configurationResult != null) && (configurationResult.Length >= 2))
              {
                  // Any status other than "OK" leaves the stored group as it was.
                  if (configurationResult[0] as string == "OK")
                  {
                      // Only the keys matter: each is looked up as a parameter identifier in the
                      // RAM configuration, and the values go unused.
                      var updatedParameters = configurationResult[1] as Dictionary<string, string>;
                      if (updatedParameters != null)
                      {                         
                            // Update the configured parameter list
                            var configuredGroup = _deviceModel.GetGroup(ConfiguredParamGroup);
                            // Clearing makes the returned selection replace the stored one; when
                            // the group is missing, the loop below still runs but adds nothing.
                            if (configuredGroup != null)
                            {                                
                                configuredGroup.Clear(); 
                            }

                            foreach (var parameter in updatedParameters.Keys)
                            {
                                // Fetched per key; without a RAM configuration no parameter is
                                // resolved and a cleared group stays empty.
                                if (_deviceModel.GetConfiguration("RAM") != null)
                                {
                                    var par = _deviceModel.GetConfiguration("RAM").GetParameter(parameter);
                                    if (par != null)
                                    {
                                        // The existence check keeps duplicates out when several
                                        // keys resolve to the same parameter, which is stored
                                        // under its own Id.
                                        if ((configuredGroup != null) && (configuredGroup.GetParameter(par.Id) == null))
                                            configuredGroup.AddParameter(par, par.Id);
                                    }
                                }
                            }                         
                      }
                  }
              }
          }
          // Every path returns true, whether or not the dialog was shown or confirmed.
          return true;
      }
      #endregion

    }
    //**************************************************************************
}
