using System;
using System.Linq;
using System.Text;
using CommonParameterTemplates;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Files;
using PrmFileEncoder;

namespace SecurityFileEncoder.SecurityPolicyFileEncoder
{
    /// <summary>
    /// Encoder of a security policy file: the policy parameter (a CALSecurityPolicyParameters of the drive's model,
    /// at SecurityPolicyParameterPath) written as text lines "SlotId=…" then "attribute=value" for each of its
    /// attributes; decoding sets those attributes and applies them.
    /// </summary>
    public abstract class SecurityEncoderBase : FileEncoder
    {
        private const string DeviceParametersModelId = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string SlotIdKey = "SlotId";

        /// <summary>The path of the policy parameter inside the drive's parameters manager.</summary>
        protected abstract string SecurityPolicyParameterPath { get; }

        /// <summary>The slot the policy is meant for.</summary>
        protected abstract SlotId SlotId { get; }

        /// <summary>The policy parameter, or null when the drive's model has none at the path.</summary>
        protected virtual CALSecurityPolicyParameters GetSecurityPolicyCustomParameter()
        {
            ParametersManagerBrick deviceParameters = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + DeviceParametersModelId);
            return deviceParameters?.GetElement(SecurityPolicyParameterPath) as CALSecurityPolicyParameters;
        }

        public override byte[] EncodeContent(IFileContent fileToEncode, string confName, params object[] arguments)
        {
            CALSecurityPolicyParameters policy = GetSecurityPolicyCustomParameter();
            if (policy == null)
            {
                return new byte[0];
            }
            var text = new StringBuilder(SlotIdKey + "=" + SlotId + "\n");
            foreach (IAttribute attribute in policy.GetAttributes())
            {
                text.Append(attribute.Id + "=" + attribute.AsString() + "\n");
            }
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        public override void WriteInFile(IFileContent fileToEncode, byte[] fileData, string confName, string currentUsecase)
        {
            CALSecurityPolicyParameters policy = GetSecurityPolicyCustomParameter();
            if (policy == null)
            {
                return;
            }
            foreach (string line in Encoding.UTF8.GetString(fileData).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equal = line.IndexOf('=');
                string key = equal > 0 ? line.Substring(0, equal) : null;
                if (key != null && key != SlotIdKey && policy.GetAttributes().Any(a => a.Id == key))
                {
                    policy.SetAttributeValue(key, line.Substring(equal + 1));
                }
            }
            policy.ApplyAttributeChanges();
        }
    }
}
