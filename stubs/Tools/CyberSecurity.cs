// Stand-in for the cyber-security tools: the rules a user's password must follow.
using CommonParameterTemplates;

namespace Tools.CyberSecurity
{
    /// <summary>A user password policy: length, history and the kinds of characters it must hold.</summary>
    public class CredentialRules
    {
        public int MinimumLength { get; set; }
        public CALSecurityPolicyParameters.Password_History_Max_Entries PasswordHistory { get; set; }
        public int SpecialCharacter { get; set; }
        public int NumericCharacters { get; set; }
        public int AlphaCharacters { get; set; }
        public int PolicyMode { get; set; }
    }
}
