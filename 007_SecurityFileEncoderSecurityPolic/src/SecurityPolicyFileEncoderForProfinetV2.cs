/*
 * Encodes security policy settings for a Profinet V2 device by overriding the base encoder's
 * parameter path and slot, and by adjusting the custom parameters the base class returns before
 * they are applied.
 */
using CommonParameterTemplates;
using SecurityFileEncoder.SecurityPolicyFileEncoder;

namespace SecurityFileEncoder.SecurityPolicyFileEncoderForProfinetV2
{
    public class SecurityPolicyFileEncoderForProfinetV2 : SecurityEncoderBase
    {
        protected override string SecurityPolicyParameterPath
        {
            // The path is a chain of segments separated by '|', each with a prefix and a name.
            get { return @"MDL#DeviceParameters|CFG#SecurityPolicyConfiguration|PRM#SecurityPolicyPrmOption"; }
        }

        protected override SlotId SlotId
        {
            get { return SlotId.SLOT_1_6; }
        }

        /// <summary>
        /// Any null result from the base class is returned as is, without adjustment.
        /// </summary>
        protected override CALSecurityPolicyParameters GetSecurityPolicyCustomParameter()
        {
            CALSecurityPolicyParameters genericParameterValues = base.GetSecurityPolicyCustomParameter();
            if (genericParameterValues != null)
            {
                if (genericParameterValues.PasswordHistory == CALSecurityPolicyParameters.Password_History_Max_Entries.Entries_zero)
                {
                    //For Opal G1-RE, the minimum password history settings available on the CDV is 1.
                    genericParameterValues.SetAttributeValue("PasswordHistory", ((int)CALSecurityPolicyParameters.Password_History_Max_Entries.Entries_one).ToString());
                }
            }

            if (genericParameterValues != null)
            {
                // Commits the edit made by SetAttributeValue above, and any other pending changes.
                genericParameterValues.ApplyAttributeChanges();
            }

            return genericParameterValues;
        }
    }
}
