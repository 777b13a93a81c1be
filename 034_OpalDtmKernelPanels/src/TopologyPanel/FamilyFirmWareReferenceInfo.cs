/*
 * Serializable record that pairs a family name and a firmware version string with the list of
 * ReferenceInfo entries available for that pair.
 */
using System;
using System.Collections.Generic;

namespace OpalDtmKernelPanels.TopologyPanel
{
    /// <summary>
    /// References available for one family and firmware version
    /// </summary>
    [Serializable]
    public class FamilyFirmWareReferenceInfo
    {
        public FamilyFirmWareReferenceInfo()
        {
            // The list starts empty rather than null, so entries can be added at once; the setter
            // can still replace it.
            ReferenceInfoCollection = new List<ReferenceInfo>();
        }

        public List<ReferenceInfo> ReferenceInfoCollection { get; set; }

        public string FirmWareVersion { get; set; }

        public string Family { get; set; }
    }
}
