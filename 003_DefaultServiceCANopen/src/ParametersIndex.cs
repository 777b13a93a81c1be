/*
 * Base for the parameter services. On first execution it walks every model and root configuration
 * of the owning device and indexes each parameter carrying COIndex and COSubIndex attributes by
 * those two numbers. It also subscribes to that parameter's Value attribute. Subclasses then read
 * or write through indexDictionary inside InternalDoExecute, and any subscribed Value change
 * raises the OnParameterChanged service event.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using Tools.Collection;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;

namespace DefaultServiceCANopen
{
    public abstract class ParametersIndex : SynchronousService
    {
        protected DoubleDictionnary<uint, uint, IParameter> indexDictionary;
        /// <summary>
        /// True until the first DoExecute; the index is built once and not refreshed afterwards.
        /// </summary>
        private bool firstExecution;
        protected DeviceBrick deviceOwner;

        protected ParametersIndex(string serviceId, IServiceOwner serviceOwner) : base(serviceId, serviceOwner)
        {
            firstExecution = true;
            this.deviceOwner = (DeviceBrick)serviceOwner;
        }

        #region Private

        protected abstract object[] InternalDoExecute(params object[] arguments);

        private void BuildDictionary()
        {
            indexDictionary = new DoubleDictionnary<uint, uint, IParameter>();

            //build indexDictionnary
            foreach (var model in deviceOwner.ParametersManager.GetModels())
            {
                foreach (var config in model.GetRootConfigurations())
                {
                    BuildDictionary(config);
                }
            }
        }

        private void BuildDictionary(IConfiguration config)
        {
            uint index;
            uint subIndex;
            // Parameters of a configuration are visited before its sub-configurations, depth
            // first, so on a duplicate key the one met first wins.
            foreach (var parameter in config.GetParameters())
            {
                var indexAtt = parameter.GetAttribute("COIndex");
                if (indexAtt == null) continue;

                var subindexAtt = parameter.GetAttribute("COSubIndex");
                if (subindexAtt == null) continue;

                var changedAtt = parameter.GetAttribute("Value");
                // Subscribed even when the key turns out to be a duplicate, so such parameters
                // still raise change notifications.
                changedAtt.ValueChanged += OnAttributeChanged;

                // uint.Parse expects decimal text: "4096" gives 4096, while hex text such as
                // "0x1000" or a negative number throws.
                index = uint.Parse(indexAtt.AsString());
                subIndex = uint.Parse(subindexAtt.AsString());

                if (!indexDictionary.ContainsKeys(index, subIndex))
                {
                    indexDictionary.Add(index, subIndex, parameter);
                }

            }

            foreach (var subConfig in config.GetSubConfigurations())
            {
                BuildDictionary(subConfig);
            }
        }

        private void OnAttributeChanged(object sender, IAttribute attribute)
        {
            // Every subscribed Value change raises this event with an empty payload, whichever
            // service made the change.
            kernel.ServicesManager.NotifyEvent("OnParameterChanged", "");
        }

        #endregion

        #region Overrides

        protected override object[] DoExecute(params object[] arguments)
        {
            if (firstExecution)
            {
                BuildDictionary();
                firstExecution = false;
            }

            return InternalDoExecute(arguments);
        }

        #endregion
    }
}
