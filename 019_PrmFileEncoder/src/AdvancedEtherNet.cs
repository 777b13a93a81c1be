/*
 * Encodes and decodes a fixed-size binary EtherNet configuration image, which is stored as a
 * Base64 string in the first element of a file content. Encoding, decoding and validation each run
 * an ordered list of section objects over a shared byte buffer. Initialize builds that list lazily
 * from the device parameter model, and each public entry point calls it first. EncodeContent lets
 * the non-header sections write into the stored image, then computes a CRC32 over everything after
 * the header and has the header section write it. WriteInFile runs the sections in the decode
 * direction and stores the incoming bytes back as Base64. CanWriteData gates imports by size, and
 * ValidateFileContent combines each section's change classification.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Files;
using EtherNet;
using EtherNet.AdvancedEtherNet;
using FileHeader = EtherNet.EtherNet.FileHeader;
using PrmFileEncoder;
using System.Diagnostics;

namespace PrmFileEncoder
{
    /// <summary>
    /// The encoder for the advanced EtherNet board image; derived classes can change the expected
    /// image size and the set of sections through the virtual members.
    /// </summary>
    public class AdvancedEtherNet : FileEncoder
    {
        /// <summary>
        /// Looked up as given, without the kernel domain prefix that the environment lookup in
        /// Initialize adds.
        /// </summary>
        protected const string DeviceParametersModelPath = "OPAL#DEV#Drive#DeviceModule.CD.ParameterModel";
        protected const string ExtraDataParametersModelPath = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        /// <summary>
        /// The value at this path is read as a string and handed to the RSTP section when that
        /// section is constructed.
        /// </summary>
        private const string SupportRstpFunction = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#SupportRstpFunction|ATB#value";
        private const string EnvironmentModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Set to true in Initialize when the Environment model's IsFrameSupportsReconcile
        /// attribute is true; nothing shown here resets it to false.
        /// </summary>
        private bool IsUnity = false;

        /// <summary>
        /// The order of this list is the order in which sections encode, decode and validate, with
        /// FileHeader placed first.
        /// </summary>
        protected List<EtherNetSection> listOfEtherNetSection;
        /// <summary>
        /// Becomes true only once the section list has been built, so a failed attempt is retried
        /// on the next call.
        /// </summary>
        protected bool initialized = false;
        protected EtherNetConfConstants etherNetConfConstants;

        /// <summary>
        /// The exact byte length of a valid image: 2992 unless overridden. It sizes the encode
        /// buffer and is the reference for the import size checks.
        /// </summary>
        protected virtual int SizeOfConfig
        {
            get
            {
                return 2992;
            }
        }

        private IAttribute supportRstpPanel;

        /// <summary>
        /// Runs at the start of every public entry point, so a repeated call is cheap once
        /// initialized is true.
        /// </summary>
        protected virtual void Initialize()
        {

            // Runs on every call, outside the initialized guard, so supportRstpPanel is looked up
            // again each time. The RSTP section still keeps the string it received when the list
            // was first built.
            ParametersManagerBrick environmentPmBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + EnvironmentModuleElementId);
            supportRstpPanel = environmentPmBrick?.parameterManagerPort.GetAttribute(SupportRstpFunction);
            
            if (!initialized)
            {
                ParametersManagerBrick devicePmBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(DeviceParametersModelPath);
                ParametersManagerBrick extraDataPmBrick    =   kernel.ElementsProvider.GetElement<ParametersManagerBrick>(ExtraDataParametersModelPath);
                // If either brick or the device model is missing, the section list stays null and
                // initialization is attempted again on the next call.
                if (devicePmBrick != null && extraDataPmBrick != null)
                {
                    // Sections are built only from the "DeviceParameters" model. If that model is
                    // absent, the list stays null even when the Environment model below is read.
                    IModel devicePmBrickMainModel = devicePmBrick.GetModel("DeviceParameters");
                    if (devicePmBrickMainModel != null)
                    {
                        // One constants instance is shared by every section and by the checksum
                        // code, which reads FileHeader_DataSize from it.
                        etherNetConfConstants = new EtherNetConfConstants();
                        listOfEtherNetSection = new List<EtherNetSection>();
                        listOfEtherNetSection.Add(new FileHeader(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvancedSwitchControl(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvancedMasterIP(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        // Receives null when the environment brick or the RSTP attribute is
                        // missing.
                        listOfEtherNetSection.Add(new AdvancedRSTP(devicePmBrickMainModel, supportRstpPanel?.AsString(), etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvancedStormProtection(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new EIPQos(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvancedDNS(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvancedSNTP(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvancedIpam(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvancedInternetProtocol(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvancedDeviceName(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvancedFDR(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvancedSNMP(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new HoldupTime(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvancedIPWhiteList(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new Assem100101(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvanceIoScanning(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new AdvancedACL(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                        listOfEtherNetSection.Add(new Assem106107(devicePmBrickMainModel, etherNetConfConstants, AdvancedBoardType.Device));
                    }

                    // Read independently of the device model, so IsUnity can be set even when no
                    // sections were built.
                    IModel extraDataPmBrickMainModel = extraDataPmBrick.GetModel("Environment");
                    if (extraDataPmBrickMainModel != null)
                    {
                        var fromUnity = extraDataPmBrickMainModel.GetChild("CFG#States|CFG#ApplicativeStates|ATB#IsFrameSupportsReconcile") as IAttribute;
                        if (fromUnity != null && fromUnity.AsBoolean())
                        {
                            IsUnity = true;
                        }
                    }                    
                }
                initialized = listOfEtherNetSection != null;
            }
        }

        private const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";
        /// <summary>
        /// Returns true only when the DowngradedCom attribute exists and reads as true; a missing
        /// attribute counts as false.
        /// </summary>
        private bool DowngradedCom(ParametersManagerBrick envPm)
        {
            IAttribute descrDestAttr = null;
            IAttribute descrDestAttrTmp = envPm.GetElement(DOWNGRADEDCOMPATH) as IAttribute;
            if (descrDestAttrTmp != null)
            {
                descrDestAttr = descrDestAttrTmp;
            }
            return descrDestAttr != null && descrDestAttr.AsBoolean();
        }

        private const string DOWNGRADEDMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedMode|ATB#value";
        /// <summary>
        /// Returns string.Empty when the attribute is missing, and that value falls to the default
        /// case in CanWriteData.
        /// </summary>
        private string DowngradedMode(ParametersManagerBrick envPm)
        {
            IAttribute descrDestAttr = envPm.GetElement(DOWNGRADEDMODEPATH) as IAttribute;
            if (descrDestAttr != null)
            {
                IAttribute descrDestAttr1 = descrDestAttr;
                if (descrDestAttr1 != null)
                    return descrDestAttr1.AsString();
            }
            return string.Empty;
        }

        private const string _DRIVE_LESS_MODE = "DRIVE_LESS";
        private const string _DRIVE_SUP_MODE = "DRIVE_SUP";
        /// <summary>
        /// For example, with SizeOfConfig at 2992, a 2992-byte file is accepted. A 2000-byte file
        /// is accepted only in downgraded DRIVE_LESS mode, and a 3500-byte file only in downgraded
        /// DRIVE_SUP mode. Any other mode rejects a size mismatch.
        /// </summary>
        public override bool CanWriteData(IFileContent fileToWriteOn, byte[] fileData)
        {
            Initialize();
            
			bool bCanImportDataInDivice=false;
            if (fileData.Length == SizeOfConfig)
            {
                bCanImportDataInDivice = true;
            }
            else
            {
				// Traced whenever the size differs, even if the downgraded-mode checks below
				// accept the file.
				Trace.WriteLine("Opal::CanWriteData() FALSE");
                ParametersManagerBrick environmentPmBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(ExtraDataParametersModelPath);
                if (DowngradedCom(environmentPmBrick))
                {
                    string currentMode = DowngradedMode(environmentPmBrick);
                    switch (currentMode)
                    {
                        case _DRIVE_LESS_MODE:
							if (fileData.Length <= SizeOfConfig)
							{
								bCanImportDataInDivice = true;
							}
							break;
						case _DRIVE_SUP_MODE:
							if (fileData.Length >= SizeOfConfig)
							{
								bCanImportDataInDivice = true;
							}
							break;
						default:
							break;
                    }
                }
            }
            return bCanImportDataInDivice;
        }

        /// <summary>
        /// Returns a zero-filled SizeOfConfig buffer when there is no content, no attribute or a
        /// null string, or when the decoded image has the wrong length. Convert.FromBase64String
        /// throws on malformed Base64.
        /// </summary>
        public override byte[] EncodeContent(IFileContent fileToEncode, string confName, params object[] arguments)
        {
            Initialize();
            byte[] data = new byte[SizeOfConfig];

            IList<FileContentElement> fileContent = fileToEncode.GetContent();
            if (fileContent != null && fileContent.Count > 0)
            {
                IAttribute attribute = fileContent[0].GetAttribute();
                if (attribute != null)
                {
                    string currentFileDataBase64 = attribute.AsString();
                    if (currentFileDataBase64 != null)
                    {
                        byte[] currentFileData = Convert.FromBase64String(currentFileDataBase64);

                        if (currentFileData.Length == SizeOfConfig)
                        {
                            // From here the sections write into the decoded array itself, so each
                            // section sees the changes made by the sections before it.
                            data = currentFileData;
                            FileHeader fileHeader = null;

                            foreach (EtherNetSection etherNetSection in listOfEtherNetSection)
                            {
                                // The header is held back because its CRC depends on the bytes the
                                // other sections write; it is encoded after the loop.
                                if (etherNetSection is FileHeader)
                                {
                                    fileHeader = etherNetSection as FileHeader;
                                    continue;
                                }

                                etherNetSection.EncodeData(ref data);
                            }

                            //Calculate CheckSum
                            var dataOfSection = new byte[data.Length - etherNetConfConstants.FileHeader_DataSize];
                            // The CRC covers every byte from FileHeader_DataSize to the end of the
                            // image, so the header's own bytes are excluded.
                            Array.Copy(data, etherNetConfConstants.FileHeader_DataSize, dataOfSection, 0, dataOfSection.Length);
                            uint checksum = CRC32.CalculateCRC(dataOfSection);
                            // Without a FileHeader in the list, the checksum is computed but never
                            // written into the image.
                            if (fileHeader != null)
                            {
                                fileHeader.SetCRC(checksum);
                                fileHeader.EncodeData(ref data);
                            }
                        }
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Delegates to the params overload with an empty argument array.
        /// </summary>
        public override byte[] EncodeContent(IFileContent fileToEncode, string confName)
        {
            return EncodeContent(fileToEncode, confName, new object[] { });
        }

        /// <summary>
        /// Decodes the image bytes into the parameter model through each section and then stores
        /// the same bytes as the file's Base64 content.
        /// </summary>
        public override void WriteInFile(IFileContent fileToEncode, byte[] fileData, string confName, string currentUsecase)
        {
            Initialize();
            try
            {
                IList<FileContentElement> fileContent = fileToEncode.GetContent();
                if (fileContent != null && fileContent.Count > 0)
                {
                    IAttribute attribute = fileContent[0].GetAttribute();
                    if (attribute != null)
                    {
                        // Encoded before the sections run, so the stored value is built from the
                        // bytes as passed in.
                        string currentData = Convert.ToBase64String(fileData);

                        //add CheckSum
                        int dataOfSectionLength = fileData.Length - etherNetConfConstants.FileHeader_DataSize;
                        var dataOfSection = new byte[dataOfSectionLength];
                        Array.Copy(fileData, etherNetConfConstants.FileHeader_DataSize, dataOfSection, 0, dataOfSectionLength);
                        uint fileHeaderChecksum = CRC32.CalculateCRC(dataOfSection);

                        foreach (EtherNetSection etherNetSection in listOfEtherNetSection)
                        {
                            // FileHeader is decoded here, once; the general call below is for the
                            // other sections.
                            if (etherNetSection is FileHeader)
                            {
                                FileHeader fileHeader = etherNetSection as FileHeader;
                                fileHeader.DecodeData(ref fileData, currentUsecase);
                                continue;
                            }

                            etherNetSection.DecodeData(ref fileData, currentUsecase);
                        }
                        // In the OnlineCompare use case the sections still decode, but the file
                        // attribute keeps its previous content.
                        if (!"OnlineCompare".Equals(currentUsecase))
                        {
                            attribute.ChangeFrom(this, currentData, true);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Returns StartingParameter without touching fileData when the file content is empty.
        /// Otherwise it ORs every section's result onto StartingParameter.
        /// </summary>
        public override KernelInterfaces.Techno.TypeOfDatasetChange ValidateFileContent(IFileContent fileToEncode, byte[] fileData, string configName)
        {
            Initialize();
            KernelInterfaces.Techno.TypeOfDatasetChange validationResult = KernelInterfaces.Techno.TypeOfDatasetChange.StartingParameter;
            IList<FileContentElement> fileContent = fileToEncode.GetContent();
            if (fileContent != null && fileContent.Count > 0)
            {
                foreach (EtherNetSection etherNetSection in listOfEtherNetSection)
                {
                    // fileData is passed by reference, so if a section replaces the array, the
                    // following sections validate the new one.
                    validationResult |= etherNetSection.ValidateDecodeData(ref fileData);
                }
            }

            return validationResult;
        }
    }
}
