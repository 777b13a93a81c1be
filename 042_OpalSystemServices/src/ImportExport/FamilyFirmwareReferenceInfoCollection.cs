/*
 * Serializable containers for reference data grouped by firmware version: the root holds a list of
 * groups, and each group pairs a FirmWareVersion string with its ReferenceInfo entries.
 */
using System;
using System.Collections.Generic;
using OpalDtmKernelPanels.TopologyPanel;

namespace OpalSystemServices.ImportExport
{
    [Serializable]
    public class FamilyFirmwareReferenceInfoCollection
    {
        public FamilyFirmwareReferenceInfoCollection()
        {
            // Lists start empty, so a fresh instance can be iterated without a null check.
            FamilyFirmWareReferenceInfoCollObj = new List<FamilyFirmWareReferenceInfo>();
        }
        public List<FamilyFirmWareReferenceInfo> FamilyFirmWareReferenceInfoCollObj { get; set; }
    }

    [Serializable]
    public class FamilyFirmWareReferenceInfo
    {
        public FamilyFirmWareReferenceInfo()
        {   
            ReferenceInfoCollection=new List<ReferenceInfo>();
        }
        public List<ReferenceInfo> ReferenceInfoCollection { get; set; }
        public string FirmWareVersion { get; set; }
    }
}
