// Stand-in for the common framework's safety messages: the warnings that go with safety-related parameters.
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace CommonFmkBusinessLib.CommonHelpers
{
    /// <summary>
    /// The safety warnings of a parameters manager, by parameter code: the DeviceParameters model's configuration
    /// "SafetyMessages" holds one parameter per safety-related parameter (StatementOfHazard, StatementOfAvoidance,
    /// Category) and, in its sub-configuration "Categories", one per category (Type, Title, StatementOfConsequence).
    /// </summary>
    public partial class SafetyMessages
    {
        public Dictionary<string, SafetyParameter> SafetyParameters { get; } = new Dictionary<string, SafetyParameter>();

        public void FillSafetyDictionaries(ParametersManagerBrick parametersManager)
        {
            SafetyParameters.Clear();
            IConfiguration messages = parametersManager?.GetModel("DeviceParameters")?.GetConfiguration("SafetyMessages");
            if (messages == null) return;
            var categories = new Dictionary<string, SafetyCategory>();
            IConfiguration categoryConfiguration = messages.GetSubConfiguration("Categories");
            foreach (IParameter category in categoryConfiguration != null ? categoryConfiguration.GetParameters() : new List<IParameter>())
            {
                categories[category.Id] = new SafetyCategory
                {
                    Type = category.GetAttributeValue("Type"),
                    Title = category.GetAttributeValue("Title"),
                    StatementOfConsequence = category.GetAttributeValue("StatementOfConsequence")
                };
            }
            foreach (IParameter parameter in messages.GetParameters())
            {
                SafetyCategory category;
                categories.TryGetValue(parameter.GetAttributeValue("Category") ?? string.Empty, out category);
                SafetyParameters[parameter.Id] = new SafetyParameter
                {
                    StatementOfHazard = parameter.GetAttributeValue("StatementOfHazard"),
                    StatementOfAvoidance = parameter.GetAttributeValue("StatementOfAvoidance"),
                    Category = category
                };
            }
        }

        public partial class SafetyParameter
        {
            public string StatementOfHazard { get; set; }
            public string StatementOfAvoidance { get; set; }
            public SafetyCategory Category { get; set; }
        }

        public partial class SafetyCategory
        {
            public string Type { get; set; }
            public string Title { get; set; }
            public string StatementOfConsequence { get; set; }
        }
    }
}
