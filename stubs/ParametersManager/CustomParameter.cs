// Stand-in for the parameters manager's custom parameter: a parameter that tells which of its attributes changed.
using System;
using CommonParameterTemplates;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Valorizations.Parameters
{
    /// <summary>A parameter whose attribute changes are told through AttributeChanged (with the attribute's id).</summary>
    public partial class CustomParameter : Parameter, ICustomParameter
    {
        public CustomParameter(string id, IElement parent)
            : base(id, parent)
        {
        }

        /// <summary>Raised when an attribute of the parameter changes, before the attribute's own listeners hear it.</summary>
        public event EventHandler<AttributeChangedEventArgs> AttributeChanged;

        protected override void OnAttributeValueChanged(object sender, Attribute attribute)
        {
            base.OnAttributeValueChanged(sender, attribute);
            AttributeChanged?.Invoke(this, new AttributeChangedEventArgs(attribute.Id));
        }
    }
}
