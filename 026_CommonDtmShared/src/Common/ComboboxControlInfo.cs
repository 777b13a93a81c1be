/*
 * Extends ControlInfo with the list of strings that a combo box offers.
 */
namespace CommonDtmShared.Common
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ComboboxControlInfo : ControlInfo
    {
        public IList<string> ControlValueList { get; set; }
    }
}
