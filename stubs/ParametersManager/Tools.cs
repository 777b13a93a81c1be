// Stand-in for the parameters manager's tools: attribute copier, parameter of an attribute, model providers.
using System.Collections.Generic;
using System.Linq;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Tools
{
    /// <summary>
    /// Copies, for each parameter, the value of a source attribute into a target attribute (e.g. Value into
    /// CusConf1Value), from one configuration or parameter to the one of the same id; parameters of the excluded
    /// group are left as they are.
    /// </summary>
    public class ParametersManagerElementCopier
    {
        private readonly List<KeyValuePair<string, string>> attributesToCopy = new List<KeyValuePair<string, string>>();

        public IGroup groupToExclude;

        /// <summary>Forgets the attribute pairs and the excluded group.</summary>
        public void Reset()
        {
            attributesToCopy.Clear();
            groupToExclude = null;
        }

        public void AddAttributeToCopy(string sourceAttributeId, string targetAttributeId)
        {
            attributesToCopy.Add(new KeyValuePair<string, string>(sourceAttributeId, targetAttributeId));
        }

        public void CopyConfiguration(IConfiguration source, IConfiguration target)
        {
            CopyConfiguration(source, target, false);
        }

        /// <summary>Copies every parameter of the source configuration (and, when asked, of its sub-configurations).</summary>
        public void CopyConfiguration(IConfiguration source, IConfiguration target, bool withSubConfigurations)
        {
            if (source == null || target == null) return;
            foreach (IParameter parameter in source.GetParameters())
            {
                if (groupToExclude != null && groupToExclude.Contains(parameter)) continue;
                CopyParameter(parameter, target.GetParameter(parameter.Id));
            }
            if (!withSubConfigurations) return;
            foreach (IConfiguration subConfiguration in source.GetSubConfigurations())
            {
                CopyConfiguration(subConfiguration, target.GetSubConfiguration(subConfiguration.Id), true);
            }
        }

        public void CopyParameter(IParameter source, IParameter target)
        {
            CopyParameter(source, target, true);
        }

        /// <summary>Copies the attribute pairs of one parameter; a pair whose attributes are missing is skipped.</summary>
        public void CopyParameter(IParameter source, IParameter target, bool notify)
        {
            if (source == null || target == null) return;
            foreach (KeyValuePair<string, string> pair in attributesToCopy.ToList())
            {
                IAttribute from = source.GetAttribute(pair.Key);
                IAttribute to = target.GetAttribute(pair.Value);
                if (from != null && to != null)
                {
                    to.ChangeFromString(this, from.AsString(), notify);
                }
            }
        }
    }

    public static class ParametersHelper
    {
        /// <summary>The parameter that holds an attribute (or whose attribute holds this property).</summary>
        public static IParameter GetRelatedParameterByAttribute(this IAttribute attribute)
        {
            IElement element = attribute?.Parent;
            while (element != null && !(element is IParameter))
            {
                element = element.Parent;
            }
            return element as IParameter;
        }
    }

    /// <summary>A handle on a property of a parameter's value (e.g. ReadOnly).</summary>
    public class DataVariant
    {
        private readonly IAttribute property;

        public DataVariant(IAttribute property)
        {
            this.property = property;
        }

        public void SetBooleanValue(bool value)
        {
            property.ChangeFrom(this, value);
        }
    }
}

namespace ParametersManager.Architecture
{
    /// <summary>What provides the values of a configuration: the RAM (the model itself), a file or the device.</summary>
    public interface IConfigurationModelProvider
    {
        string Id { get; }
        IModel Model { get; }
    }

    /// <summary>The provider of a configuration of a model held in memory.</summary>
    public class ConfigurationModelProvider : IConfigurationModelProvider
    {
        public ConfigurationModelProvider(string id, IModel model)
        {
            Id = id;
            Model = model;
        }

        public string Id { get; private set; }

        public IModel Model { get; private set; }
    }

    public static class ConfigurationModelProviders
    {
        /// <summary>The configuration's values come from the model that holds it, under the configuration's id.</summary>
        public static IConfigurationModelProvider GetActiveConfigurationModelProvider(this IConfiguration configuration)
        {
            IElement element = configuration;
            while (element != null && !(element is IModel))
            {
                element = element.Parent;
            }
            return new ConfigurationModelProvider(configuration.Id, element as IModel);
        }
    }
}
