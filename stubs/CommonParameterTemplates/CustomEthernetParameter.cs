// Stand-in for the common parameter templates' Ethernet parameter: a parameter of the Ethernet settings, shown as its values.
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;

namespace CommonParameterTemplates
{
    /// <summary>An Ethernet setting: its values are its attributes' texts; changes are told through AttributeChanged.</summary>
    public partial class CustomEthernetParameter : CustomParameter
    {
        public CustomEthernetParameter(string id, IElement parent)
            : base(id, parent)
        {
        }
    }
}
