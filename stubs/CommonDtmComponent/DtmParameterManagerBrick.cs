// Stand-in for the common DTM component's parameters manager brick: lifecycle, handlers and access to its model.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CommonDtmInterfaces;
using ParametersManager.Architecture;
using ParametersManager.Tools;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace CommonDtmComponent.CommonDtmParameterManager
{
    /// <summary>Ids in the drive identification configuration.</summary>
    public static class DriveIdentificationConf
    {
        public const string ActiveConfig = "ActiveConfig";
    }

    /// <summary>Ids of a parameter's attributes.</summary>
    public static class AttributeNameData
    {
        public const string BaseValue = "Value";
    }

    /// <summary>
    /// A drive's parameters manager. After the host's LoadConfiguration and Init, the project load (LoadData)
    /// creates the handler manager, instantiates the interpreter
    /// (InstantiateGp with the engine file of &lt;Ps3PamDll file&gt;), initializes the parameters, the device's
    /// function handlers and the device-specific handlers; TopologyApplied runs the topology handler.
    /// </summary>
    public abstract partial class DtmParameterManagerBrick : ParametersManagerBrick, IDtmParameterManagerBrick
    {
        private const string GpDllNode = "Ps3PamDll";

        protected List<string> configSchemas = new List<string>();
        protected bool deviceParameterModel;
        protected int transactionalParameterModelLevel;
        private string gpDllPath;

        /// <summary>The model whose configurations the user edits (the "RAM" configuration and its copies).</summary>
        public string TransactionalParameterModelId { get; protected set; }

        /// <summary>True while stored values are put back into the model (the parts' own changes are then not handled).</summary>
        public bool ModelLoadingInProgress { get; protected set; }

        public abstract IBaseHandlerManager BaseHandlerManager { get; }

        public abstract IBaseFunctionHandlerManager DeviceFunctionHandlerManager { get; }

        /// <summary>The configurations of the transactional model, in the order their values count.</summary>
        protected List<IConfiguration> priority
        {
            get { return GetModel(TransactionalParameterModelId)?.GetConfigurations() ?? new List<IConfiguration>(); }
        }

        protected override void DoLoadConfiguration(XmlDocument configDocument)
        {
            base.DoLoadConfiguration(configDocument);
            gpDllPath = (configDocument.DocumentElement?.SelectSingleNode(GpDllNode) as XmlElement)?.GetAttribute("file");
        }

        /// <summary>A project is opened: the handlers are set up on the model as the project holds it.</summary>
        protected override void LoadingData(XmlElement dataElement)
        {
            IBaseHandlerManager handlerManager = BaseHandlerManager;
            handlerManager.DtmParameterHandler.InstantiateGp(gpDllPath);
            handlerManager.DtmParameterHandler.InitializeParameters();
            DeviceFunctionHandlerManager.InitializeHandler();
            InitializeDtmSpecificHandlers();
        }

        /// <summary>The frame has applied the topology to the devices.</summary>
        public override void TopologyApplied()
        {
            BaseHandlerManager.DtmTopologyHandler.OnTopologyApplied();
        }

        public virtual void InitializeDtmSpecificHandlers()
        {
        }

        public virtual void ReleaseDtmSpecificHandlers()
        {
        }

        public void ResetToFactorySettings()
        {
            BaseHandlerManager.DtmFactorySettingHandler.ResetToFactorySettings();
        }

        public void ExecuteAdvancedEthernetFCS()
        {
            BaseHandlerManager.DtmFactorySettingHandler.ExecuteAdvancedEthernetFCS();
        }

        /// <summary>Makes every value of the transactional model read-only.</summary>
        protected virtual void DisableModelAccess()
        {
            foreach (IConfiguration configuration in priority)
            {
                foreach (IParameter parameter in configuration.GetParameters())
                {
                    parameter.GetAttribute(AttributeNameData.BaseValue)?.SetProperty("ReadOnly", "true");
                }
            }
        }

        /// <summary>Access levels of the HMI are not modelled here: the parameters keep their access.</summary>
        protected void UnlockConfig2ParameterFromHmiPresenceAccessLevel()
        {
        }

        /// <summary>The provider of a configuration of the transactional model (or of any model when none is set).</summary>
        protected bool TryGetConfigurationModelProvider(string configurationId, bool active, out IConfigurationModelProvider provider)
        {
            IEnumerable<IModel> models = TransactionalParameterModelId != null ? new[] { GetModel(TransactionalParameterModelId) } : GetModels().AsEnumerable();
            IConfiguration configuration = models.Where(m => m != null).Select(m => m.GetConfiguration(configurationId)).FirstOrDefault(c => c != null);
            provider = configuration?.GetActiveConfigurationModelProvider();
            return provider != null;
        }

        protected bool TryGetParameter(IModel model, string parameterId, out IParameter parameter)
        {
            parameter = model == null ? null : model.GetConfigurations().Select(c => Find(c, parameterId)).FirstOrDefault(p => p != null);
            return parameter != null;
        }

        protected bool TryGetPrmAttribute(IModel model, string parameterId, string attributeId, out string value)
        {
            IParameter parameter;
            IAttribute attribute = TryGetParameter(model, parameterId, out parameter) ? parameter.GetAttribute(attributeId) : null;
            value = attribute?.AsString() ?? string.Empty;
            return attribute != null;
        }

        /// <summary>A property of the parameter's value, e.g. ReadOnly.</summary>
        protected bool TryGetProperty(IParameter parameter, string propertyId, out DataVariant property)
        {
            IAttribute found = parameter?.GetAttribute(AttributeNameData.BaseValue)?.GetProperty(propertyId);
            property = found != null ? new DataVariant(found) : null;
            return property != null;
        }

        private static IParameter Find(IConfiguration configuration, string parameterId)
        {
            return configuration.GetParameter(parameterId) ?? configuration.GetSubConfigurations().Select(c => Find(c, parameterId)).FirstOrDefault(p => p != null);
        }
    }

    /// <summary>The second version of the brick: its handler manager has the second monitoring handler.</summary>
    public abstract partial class DtmParameterManagerBrickV2 : DtmParameterManagerBrick
    {
    }
}
