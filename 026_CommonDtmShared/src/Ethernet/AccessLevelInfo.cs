/*
 * Serializable holders for access level entries and for ACL parameter state with its modification
 * flags and counter.
 */
namespace CommonDtmShared.Ethernet
{
    using System;

    [Serializable]
    public class AccessLevelInfo
    {
        public string Index { get; set; }

        public string AccessLevel { get; set; }
    }

    [Serializable]
    public class AclInfo
    {
        public string Id { get; set; }

        public object Value { get; set; }

        public bool IsModified { get; set; }

        public bool IsModifiedCv { get; set; }

        public bool IsDirectMode { get; set; }

        public int ModifiedCount { get; set; }

        /// <summary>
        /// This Index is an int, while AccessLevelInfo.Index is a string, so the two cannot be
        /// compared directly.
        /// </summary>
        public int Index { get; set; }
    }
}
