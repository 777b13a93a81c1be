/*
 * Serializable holder for a key event: a panel name, a row of string data and a parameter object.
 */
namespace CommonDtmShared.Ethernet
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class KeyEventInfo
    {
        public string Panel { get; set; }

        public IList<string> RowData { get; set; }

        public RAMParameters Parameter { get; set; }
    }
}
