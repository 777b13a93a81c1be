/*
 * Looks up drive references in an XML file that is read once per instance into
 * FamilyFirmWareReferenceInfoMapping. Whichever public method runs first resolves the file through
 * the kernel, extracting it when the data folder is zipped, and deserializes it. allReferences
 * doubles as the loaded-once flag, so a failed load is not retried. PopulateReferences filters
 * entries by four identification fields, and PopulateValueByRef finds one entry by its reference
 * name.
 */
using ArchitectureLayer.Architecture;
using OpalDtmKernelPanels.TopologyPanel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System;
using OpalSystemServices.ImportExport;

namespace OpalSystemServices.src.ImportExport
{
    internal class ReferenceInfoCollectionSearch
    {
        private const string _ReferenceFilterConfigurationFilePath =
            @"data\TopologyFiles\ReferenceFilterConfiguration.xml";

        private IKernel kernel;

        /// <summary>
        /// Stays null if nothing was deserialized; both lookups then return nothing.
        /// </summary>
        public FamilyFirmwareReferenceInfoCollection FamilyFirmWareReferenceInfoMapping { get; set; }

        private Dictionary<string, List<ReferenceInfo>> firmwareAndReferences;

        private ReferenceInfo selectedReference;

        /// <summary>
        /// RefVsReferenceInfoObj
        /// </summary>
        private Dictionary<string, ReferenceInfo> allReferences;

        /// <summary>
        /// Rebuilds firmwareAndReferences on each call, merging the lists of groups that share a
        /// firmware version. Each reference is cached in allReferences by its Reference name, and
        /// the first occurrence wins. A match needs exact, case-sensitive equality of NCV, VCAL,
        /// Family and CTVU. The result is empty when no file was loaded. A null outkernel keeps any
        /// kernel from an earlier call.
        /// </summary>
        public Dictionary<string, ReferenceInfo> PopulateReferences(IKernel outkernel, string sourceNcv, string sourceFamily,
            string sourceVcal, string sourceCtvu)
        {
            firmwareAndReferences = new Dictionary<string, List<ReferenceInfo>>();
            Dictionary<string, ReferenceInfo> references;

            references = new Dictionary<string, ReferenceInfo>();

            if (allReferences == null)
            {
                allReferences = new Dictionary<string, ReferenceInfo>();

                if (outkernel != null)
                    kernel = outkernel;

                string filePath = LoadReferenceInformation();

                LoadReferences(filePath);
            }

            if (FamilyFirmWareReferenceInfoMapping != null)
            {
                foreach (FamilyFirmWareReferenceInfo familyFirmWareReferenceInfo in FamilyFirmWareReferenceInfoMapping
                    .FamilyFirmWareReferenceInfoCollObj)
                {
                    if (!firmwareAndReferences.ContainsKey(familyFirmWareReferenceInfo.FirmWareVersion))
                        firmwareAndReferences.Add(familyFirmWareReferenceInfo.FirmWareVersion,
                            new List<ReferenceInfo>());

                    firmwareAndReferences[familyFirmWareReferenceInfo.FirmWareVersion].AddRange(
                        familyFirmWareReferenceInfo.ReferenceInfoCollection);

                    foreach (ReferenceInfo referenceInfo in familyFirmWareReferenceInfo.ReferenceInfoCollection)
                    {
                        if (!allReferences.ContainsKey(referenceInfo.Reference))
                            allReferences.Add(referenceInfo.Reference, referenceInfo);
                    }

                    // The whole cache is rescanned for each group, so earlier matches come up
                    // again; ContainsKey keeps each reference once.
                    foreach (KeyValuePair<string, ReferenceInfo> keyValuePair in allReferences)
                    {
                        if ((keyValuePair.Value.NCV == sourceNcv) && (keyValuePair.Value.VCAL == sourceVcal) 
                            && (keyValuePair.Value.Family == sourceFamily) && (keyValuePair.Value.CTVU == sourceCtvu))
                        {
                            if (!references.ContainsKey(keyValuePair.Key))
                                references.Add(keyValuePair.Key, keyValuePair.Value);
                        }
                    }
                }
            }

            return references;
        }


        /// <summary>
        /// Resolves the relative path against the kernel's data folder, and when that folder is
        /// zipped uses the first path returned by extraction to isolated storage. A missing kernel
        /// or any exception yields an empty string.
        /// </summary>
        private string LoadReferenceInformation()
        {
            string filePath = string.Empty;
            try
            {
                if (kernel != null)
                {
                    filePath =
                        kernel.GetFullAbsoluteDataPath(null, _ReferenceFilterConfigurationFilePath);

                    if (kernel!= null && kernel.FilesManager.DataFolderZipped)
                    {
                        filePath = kernel.FilesManager.ExtractFileToIsoLatedStorage(filePath)[0];
                    }
                }
            }
            catch (Exception)
            {
            }

            return filePath;
        }

        /// <summary>
        /// An empty path loads nothing and leaves the mapping unchanged. DTD processing is
        /// prohibited and no resolver is set, so the XML cannot bring in external content.
        /// </summary>
        private void LoadReferences(string filePath)
        {
            if (filePath != string.Empty)
            {
                XmlSerializer serializer =
                    new XmlSerializer(typeof(FamilyFirmwareReferenceInfoCollection));
                TextReader textReader = new StreamReader(filePath, Encoding.UTF8);
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    XmlResolver = null
                };
                using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
                {
                    FamilyFirmWareReferenceInfoMapping = serializer.Deserialize(xmlReader) as FamilyFirmwareReferenceInfoCollection;
                }

                textReader.Close();
            }
        }

        /// <summary>
        /// Returns null without a kernel. Searches groups in file order and returns the first entry
        /// whose Reference equals the name, or null. It reads the mapping directly, because only
        /// PopulateReferences fills allReferences.
        /// </summary>
        public ReferenceInfo PopulateValueByRef(IKernel outKernel, string reference)
        {
            if (outKernel == null) 
                return null;
            
            kernel = outKernel;

            if (allReferences == null)
            {
                allReferences = new Dictionary<string, ReferenceInfo>();

                string filePath = LoadReferenceInformation();

                LoadReferences(filePath);
            }

            if (FamilyFirmWareReferenceInfoMapping != null)
            {
                foreach (FamilyFirmWareReferenceInfo familyFirmWareReferenceInfo in FamilyFirmWareReferenceInfoMapping
                    .FamilyFirmWareReferenceInfoCollObj)
                {
                    ReferenceInfo selectedRefInfo = familyFirmWareReferenceInfo.ReferenceInfoCollection.FirstOrDefault(x =>
                        x.Reference == reference);

                    if (selectedRefInfo != null)
                        return selectedRefInfo;
                }
            }

            return null;
        }
    }
}
