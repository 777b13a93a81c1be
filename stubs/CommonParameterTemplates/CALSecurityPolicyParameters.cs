// Stand-in for the common parameter template of a security policy: a parameter whose attributes are the policy's settings.
using System.Globalization;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace CommonParameterTemplates
{
    /// <summary>
    /// A security policy: its settings are attributes (PasswordHistory…), changed with SetAttributeValue and then
    /// applied together; it knows the slot it is meant for.
    /// </summary>
    public partial class CALSecurityPolicyParameters : Parameter
    {
        public CALSecurityPolicyParameters(string id, IElement parent) : base(id, parent) { }

        public enum Password_History_Max_Entries
        {
            Entries_zero = 0,
            Entries_one = 1,
            Entries_two = 2,
            Entries_three = 3,
            Entries_four = 4,
            Entries_five = 5
        }

        public SlotId SlotId { get; set; }

        /// <summary>How many former passwords are refused, from the attribute "PasswordHistory".</summary>
        public Password_History_Max_Entries PasswordHistory
        {
            get
            {
                string value = GetAttributeValue("PasswordHistory");
                return (Password_History_Max_Entries)int.Parse(string.IsNullOrEmpty(value) ? "0" : value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The current values become the applied ones: the attributes are no longer modified.</summary>
        public void ApplyAttributeChanges()
        {
            foreach (IAttribute attribute in GetAttributes())
            {
                attribute.Modified = false;
                appliedValues[attribute.Id] = attribute.AsObject();
            }
        }
    }
}
