// Stand-in for the common parameter template of a security policy: the user password policy's settings and their modification.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ParametersManager.Valorizations.Attributes;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace CommonParameterTemplates
{
    public partial class CALSecurityPolicyParameters
    {
        private static readonly string[] PolicyAttributes = { "PolicyMode", "PasswordHistory", "SpecialCharacter", "NumericCharacters", "AlphaCharacters", "MinimumLength" };
        private readonly Dictionary<string, object> appliedValues = new Dictionary<string, object>();

        /// <summary>Whether the channel is secured, from the attribute "SecurityEnabled".</summary>
        public bool SecurityEnabled
        {
            get { return GetAttribute("SecurityEnabled")?.AsBoolean() ?? false; }
        }

        public int MinimumLength
        {
            get { return Number("MinimumLength"); }
        }

        public int SpecialCharacter
        {
            get { return Number("SpecialCharacter"); }
        }

        public int NumericCharacters
        {
            get { return Number("NumericCharacters"); }
        }

        public int AlphaCharacters
        {
            get { return Number("AlphaCharacters"); }
        }

        public int PolicyMode
        {
            get { return Number("PolicyMode"); }
        }

        private int Number(string attributeId)
        {
            int number;
            return int.TryParse(GetAttributeValue(attributeId), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        /// <summary>True when a setting of the user policy (not the channel's security) is modified.</summary>
        public bool HasPolicyModified()
        {
            return PolicyAttributes.Any(IsAttributeModified);
        }

        public bool IsAttributeModified(string attributeId)
        {
            IAttribute attribute = GetAttribute(attributeId);
            return attribute != null && attribute.Modified;
        }

        public bool HasModifiedAttributes()
        {
            return GetAttributes().Any(attribute => attribute.Modified);
        }

        /// <summary>A modified setting gets back the value it had when the policy was last applied (or loaded).</summary>
        public void CancelAttributeChanges(string attributeId)
        {
            IAttribute attribute = GetAttribute(attributeId);
            object applied;
            if (attribute != null && attribute.Modified && appliedValues.TryGetValue(attributeId, out applied))
            {
                attribute.ChangeFrom(this, applied, false);
            }
            attribute?.ApplyChanges();
        }

        /// <summary>A setting's value as loaded is its applied one until the policy is applied again.</summary>
        protected override void OnAttributeAdded(Attribute attribute)
        {
            base.OnAttributeAdded(attribute);
            appliedValues[attribute.Id] = attribute.AsObject();
        }
    }
}
