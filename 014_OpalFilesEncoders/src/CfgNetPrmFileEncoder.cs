/*
 * Skips updates to P0-numbered parameters in the Custom/Conf0 configuration and passes all other
 * updates to the base encoder.
 */
namespace OpalFilesEncoders
{
    public class CfgNetPrmFileEncoder : OpalFilesEncoders
    {
        protected override void UpdateAttribute(ParametersManager.Valorizations.Attributes.IAttribute attribute, object attributeValue, string confName, string currentUsecase)
        {
            string[] confNameParts = confName.Split('/');
            // A null attribute, or one whose parent is not an IParameter, is dropped without
            // calling the base update.
            if (attribute != null)
            {
                var parameter = attribute?.Parent as ParametersManager.Valorizations.Parameters.IParameter;
                if (parameter!= null)
                {
                    string parameterUrl = parameter.Id;
                    bool isP0xxParameter = regularExpression.IsMatch(parameterUrl);

                    // For example, confName "Custom/Conf0/x" with id "P012" returns early, while
                    // "Custom/Conf1" or id "P112" goes to the base.
                    if ((confNameParts[0] == "Custom") &&
                    (confNameParts[1] == "Conf0") &&
                    isP0xxParameter)
                    {
                        return;
                    }
                    else
                    {
                        base.UpdateAttribute(attribute, attributeValue, confName, currentUsecase);
                    }
                }
            }
        }
        /// <summary>
        /// The pattern is unanchored, so it matches anywhere in the id, e.g. "AP015".
        /// </summary>
        System.Text.RegularExpressions.Regex regularExpression = new System.Text.RegularExpressions.Regex("[P][0][0-9][0-9]");
    }
}
