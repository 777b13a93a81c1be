/*
 * Lets a user choose which device parameters make up the diagnostic current-alarm group. Each
 * ExecuteFunction run rebuilds two lists from the device model. The first is a tree of every
 * full-menu subgroup and its parameters. The second is the present selection, which falls back to
 * at most 15 entries of a default group when the configured group is empty. Both lists go to a
 * complex dialog shown through the functions manager brick. On an "OK" result the configured group
 * is emptied and refilled from the returned keys, each resolved through the model's RAM
 * configuration. The device brick, manager brick and model are fetched once in the constructor and
 * shared by all methods.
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
    //**************************************************************************
    public class ConfigureAlarmParameterService : FunctionService
    {
        #region Constants
        private const string ConfigureFunctionModelId = "ConfigureAlarmParameterService";
        /// <summary>
        /// Passed as both of the first two base constructor arguments.
        /// </summary>
        private const string ServiceId = "ConfigureAlarmParameterService";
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
        private const string ConfiguredParamGroup = "DiagnosticCurrentAlarmParameters";
        /// <summary>
        /// Dialog used to select the alarm parameters.
        /// </summary>
        private const string ConfigureAlarmParametersDialog = "ConfigureAlarmParametersDialog";
        /// <summary>
        /// Name of the container element of device parameters.
        /// </summary>
        private const string DeviceParameters = "DeviceParameters";
        #endregion

        #region Private Fields
        /// <summary>
        /// Null when the owner is not a DeviceBrick; the manager brick and model then stay null
        /// too, so ExecuteFunction shows no dialog.
        /// </summary>
        private readonly DeviceBrick _systemDevice;
        /// <summary>
        /// Resolved by path through the kernel's element provider; ExecuteFunction opens the dialog
        /// only when this is non-null.
        /// </summary>
        private readonly FunctionsManagerBrick _functionsManagerBrick;
        /// <summary>
        /// Model of the "DeviceParameters" container; it supplies the groups read by both list
        /// builders and the group rewritten after the dialog.
        /// </summary>
        private readonly IModel _deviceModel;
        /// <summary>
        /// Rebuilt on each run: PopulateAllParameters clears it first.
        /// </summary>
        readonly List<ConfigureParams> _allParameters = new List<ConfigureParams>();
        /// <summary>
        /// Present selection, sent to the dialog as its second argument; cleared and refilled by
        /// GetConfiguredParameters only when the model exists.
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
      public ConfigureAlarmParameterService(IArchitectureElement serviceOwner)
          : base(ServiceId, ServiceId, serviceOwner)
      {
          // An owner of another type is accepted but leaves the service without device, model or
          // dialog.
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
      /// Builds a two-level tree from the full menu group: one entry per subgroup, labelled by its
      /// "GroupName" attribute, with one child per DeviceParameter inside it. A missing model or
      /// group leaves the list empty.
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
                  // A subgroup without parameters is still added, with IsParentNode at its default
                  // and ChileNodes unset.
                  foreach (var subGroup in parentGroup.GetSubgroups())
                  {
                      var param = new ConfigureParams();
                      langText = subGroup.GetAttribute("GroupName").AsString();
                      param.Node = langText != string.Empty ? langText : string.Empty;
                      // Each top-level entry receives the id of the full-menu group itself, so all
                      // of them carry the same id.
                      param.ParamId = parentGroup.Id;
                      langText = string.Empty;                     
                      if (subGroup.GetParameters().Count > 0)
                      {
                          param.IsParentNode = true;
                          param.ChileNodes = new List<ConfigureParams>();
                          foreach (var parameter in subGroup.GetParameters())
                          {
                              // Parameters that are not DeviceParameter instances are skipped.
                              var parRef = parameter as DeviceParameter;
                              if (parRef != null)
                              {
                                  var childParam = new ConfigureParams();
                                  childParam.IsParentNode = false;
                                  childParam.ParamId = parameter.Id;
                                  string label = string.Empty;
                                  langText = parRef.Mnemo;
                                  label = parRef.LongLabel;
                                  // With mnemonic "M1" and long label "Speed" the text becomes "M1
                                  // : Speed"; with an empty long label it stays "M1".
                                  langText = !string.IsNullOrEmpty(label) ? langText + " : " + label : langText;
                                  // Children whose text is empty are not added, so a parent entry
                                  // can end with an empty ChileNodes list.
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
      /// Fills the selection with the id and mnemonic of each DeviceParameter in the configured
      /// group. The default group is used only when the configured group exists but holds no
      /// parameters; a missing configured group leaves the list empty.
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
                              // Only added DeviceParameters count toward the cap, and the loop
                              // keeps running but adds nothing once 15 are taken; a default group
                              // of 20 yields its first 15.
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
          // Both lists must be rebuilt before they are packed into the dialog arguments; the two
          // calls read separate groups.
          PopulateAllParameters();
          GetConfiguredParameters();

          var arguments = new object[] { _allParameters, _configureParameters };
          // We display the dialog to select a parameter
          if (_functionsManagerBrick != null)
          {
              // The first element of the dialog's returned array is read as an object array
              // holding a status string and the updated selection.
              var configurationResult =
                  _functionsManagerBrick.DisplayComplexDialogBox(ConfigureAlarmParametersDialog, arguments)[0] as object[];

              // A missing or shorter result, or any status other than "OK", leaves the stored
              // group unchanged.
              if (configurationResult != null && configurationResult.Length >= 2)
              {
                  if (configurationResult[0] as string == "OK")
                  {
                      // Only the dictionary keys are used below, as identifiers looked up in the
                      // RAM configuration; the values are ignored.
                      var updatedParameters = configurationResult[1] as Dictionary<string, string>;
                      if (updatedParameters != null)
                      {
                          var configuredGroup = _deviceModel.GetGroup(ConfiguredParamGroup);
                          if (configuredGroup != null)
                          {
                              // Emptying first makes the dialog's selection replace the stored one
                              // rather than merge with it; if no key resolves, the group ends up
                              // empty.
                              configuredGroup.Clear();
                              foreach (var parameter in updatedParameters.Keys)
                              {
                                  // The RAM configuration is fetched again for each key; when it
                                  // is absent nothing is added and the group stays empty.
                                  if (_deviceModel.GetConfiguration("RAM") != null)
                                  {
                                      var par = _deviceModel.GetConfiguration("RAM").GetParameter(parameter);
                                      if (par != null)
                                      {
                                          // Keys that resolve to an already added parameter are
                                          // skipped, so each parameter appears once, stored under
                                          // its own Id.
                                          if (configuredGroup.GetParameter(par.Id) == null)
                                              configuredGroup.AddParameter(par, par.Id);
                                      }
                                  }
                              }
                          }
                      }
                  }
              }
          }
          // True is returned on every path, including when no dialog is shown or the result is not
          // "OK".
          return true;
      }
      #endregion

    }
    //**************************************************************************
}
