/*
 * Serializable holders for white list, ACL attribute and ACL enable entries, where each value has
 * its own modified flag or flags.
 */
namespace CommonDtmShared.Ethernet
{
    using System;

    [Serializable]
    public class WhiteListControlInfo
    {
        public string IPAddress { get; set; }
        
        public string AccessLevel { get; set; }

        public bool DirectMode { get; set; }
        
        public bool IPModified { get; set; }

        public bool IPModifiedCv { get; set; }

        public bool AccessLevelModified { get; set; }

        public bool AccessLevelModifiedCv { get; set; }

        /// <summary>
        /// Uses Ethernet.ValueControlTypes (IPV4 or IPV6), not the similarly named
        /// Common.ValueControlType enum.
        /// </summary>
        public ValueControlTypes ValueControlType { get; set; }
    }

    /// <summary>
    /// Does not derive from WhiteListControlInfo and shares no members with it. Its values are all
    /// strings, each with one modified flag and no Cv flag.
    /// </summary>
    [Serializable]
    public class WhiteListControlInfo1
    {
        public string AclParameterId { get; set; }

        public string IpAddress { get; set; }

        public bool IpModified { get; set; }

        public string SubnetMask { get; set; }

        public bool SubnetMaskModified { get; set; }

        public string ConfigFlag { get; set; }

        public bool ConfigFlagModified { get; set; }

        public string ServicesValue { get; set; }

        public bool ServicesValueModified { get; set; }

    }

    [Serializable]
    public class WhiteListAttributeInfo
    {
        public string ID { get; set; }
        public string Label { get; set; }
        public bool Modified { get; set; }
        public bool ModifiedCv { get; set; }

    }
    /// <summary>
    /// Has the same members as WhiteListAttributeInfo but is a separate type, so an instance of one
    /// cannot be passed as the other.
    /// </summary>
    [Serializable]
    public class EnableAclInfo
    {
        public string ID { get; set; }
        public string Label { get; set; }
        public bool Modified { get; set; }
        public bool ModifiedCv { get; set; }

    }
}
