using System;
using System.Collections.Generic;

namespace CommonDtmShared.UnitCustomization
{
    /// <summary>
    /// One row of the unit customization dialog: the parameter it sets (UiControl), the values it offers, the value
    /// chosen, the factory value, and whether it may be changed.
    /// </summary>
    [Serializable]
    public class UnitCustomizationData
    {
        public string UiControl { get; set; }

        public List<string> UiValue { get; set; }

        public string SelectedValue { get; set; }

        public string DefaultValue { get; set; }

        public bool ReadOnly { get; set; }
    }
}
