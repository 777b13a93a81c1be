// Stand-in for the parameters manager's custom parameter: a parameter that tells which of its attributes changed.
using System;
using System.Collections.Generic;
using CommonParameterTemplates;
using ParametersManager.Valorizations.Attributes;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Valorizations.Parameters
{
    /// <summary>A parameter whose attribute changes are told through AttributeChanged (with the attribute's id).</summary>
    public partial class CustomParameter : Parameter, ICustomParameter
    {
        private readonly HashSet<IAttribute> followed = new HashSet<IAttribute>();
        private EventHandler<AttributeChangedEventArgs> attributeChanged;

        public CustomParameter(string id, IElement parent)
            : base(id, parent)
        {
        }

        public event EventHandler<AttributeChangedEventArgs> AttributeChanged
        {
            add
            {
                attributeChanged += value;
                GetAttributes().ForEach(Follow);
            }
            remove
            {
                attributeChanged -= value;
            }
        }

        protected override void OnAttributeAdded(Attribute attribute)
        {
            base.OnAttributeAdded(attribute);
            if (attributeChanged != null) Follow(attribute);
        }

        private void Follow(IAttribute attribute)
        {
            lock (followed)
            {
                if (!followed.Add(attribute)) return;
            }
            attribute.ValueChanged += (sender, changed) => attributeChanged?.Invoke(this, new AttributeChangedEventArgs(changed.Id));
        }
    }
}
