/*
 * Serializable top-level container that holds one FamilyFirmWareReferenceInfo per family/firmware
 * pair, plus the name of the family to select by default.
 */
using System;
using System.Collections.Generic;

namespace OpalDtmKernelPanels.TopologyPanel
{
    /// <summary>
    /// Collection of family and firmware reference information
    /// </summary>
    [Serializable]
    public class FamilyFirmwareReferenceInfoCollection
    {
        public FamilyFirmwareReferenceInfoCollection()
        {
            // The list starts empty, not null, so a new instance can be filled directly.
            FamilyFirmWareReferenceInfoCollObj = new List<FamilyFirmWareReferenceInfo>();
        }

        public List<FamilyFirmWareReferenceInfo> FamilyFirmWareReferenceInfoCollObj { get; set; }

        public string DefaultSelectedFamily { get; set; }
    }
}
