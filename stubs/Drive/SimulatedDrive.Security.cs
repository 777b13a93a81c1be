// Stand-in for the drive: the data of a file transfer, and the secure connection's requests (CAL support, channel and user policies).
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Drive
{
    public partial class SimulatedDrive
    {
        /// <summary>Whether the drive supports the CAL security policies (drive file: &lt;Drive cal="true"&gt;).</summary>
        public bool CalSupported { get; set; }

        /// <summary>The secure channel policy set for each slot: whether security is enabled.</summary>
        public Dictionary<string, bool> ChannelPolicies { get; } = new Dictionary<string, bool>();

        /// <summary>The user policy (password rules) set for each slot.</summary>
        public Dictionary<string, object> UserPolicies { get; } = new Dictionary<string, object>();

        /// <summary>The bytes of a transfer argument (its DataToTransfer), or null.</summary>
        public static byte[] TransferData(object[] arguments)
        {
            return arguments.Select(argument => argument?.GetType().GetProperty("DataToTransfer")?.GetValue(argument) as byte[])
                            .FirstOrDefault(data => data != null);
        }

        private void RegisterSecurityHandlers()
        {
            handlers["IsCALSupportedInDrive"] = arguments => new object[] { CalSupported };
            handlers["SetSecureChannelPolicy"] = SetSecureChannelPolicy;
            handlers["SetSecureUserPolicy"] = SetSecureUserPolicy;
        }

        private void LoadSecurityState(XmlElement root)
        {
            CalSupported = root.GetAttribute("cal") == "true";
        }

        /// <summary>{enabled, slot}: refused by a drive without CAL.</summary>
        private object[] SetSecureChannelPolicy(object[] arguments)
        {
            if (!CalSupported || arguments.Length < 2 || !(arguments[0] is bool)) return new object[] { false };
            ChannelPolicies[arguments[1].ToString()] = (bool)arguments[0];
            Trace("secure channel " + arguments[1] + (((bool)arguments[0]) ? " enabled" : " disabled"));
            return new object[] { true };
        }

        /// <summary>{rules, slot}: accepted for a slot whose channel is secured.</summary>
        private object[] SetSecureUserPolicy(object[] arguments)
        {
            bool enabled;
            if (arguments.Length < 2 || !ChannelPolicies.TryGetValue(arguments[1].ToString(), out enabled) || !enabled) return new object[] { false };
            UserPolicies[arguments[1].ToString()] = arguments[0];
            Trace("user policy " + arguments[1]);
            return new object[] { true };
        }
    }
}
