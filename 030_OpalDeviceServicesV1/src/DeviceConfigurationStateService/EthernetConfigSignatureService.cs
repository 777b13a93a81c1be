/*
 * Runs as a background service that uploads the Ethernet configuration signature files from the
 * drive and flags whether they differ from the signatures stored in the project. BeforeRun
 * resolves the stored-state parameter and the attributes once, keeping them across runs, and works
 * out each run whether an embedded Ethernet interface and an option communication card are
 * present. DoOneStep does nothing on its first call after construction or after AfterRun, and
 * checks on each later call. The check uploads the signature file for each present interface,
 * compares it ignoring case with the stored value, and writes the combined result to the
 * IsEthSignatureDifferent attribute, which DeviceConfigurationStateService reads to force
 * "NOSYNC".
 */
using System;
using ArchitectureLayer.Services;
using CommonDtmServices;
using CommonDtmShared;
using CommonDtmShared.Ethernet;
using CommonParameterTemplates;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;


namespace OpalDeviceServicesV1.DeviceConfigurationStateService
{
    /// <summary>
    /// In charge of checking if the Embedded Ethernet Signature and Option Ethernet Signature are different
    /// when compared with values stored in Ethernet Object Parameters Config
    /// </summary>
    public class EthernetConfigSignatureService : AsynchronousServiceLoop
    {
        private const string SERVICE_ID = "EthernetConfigSignatureService";
        /// <summary>
        /// Drive-side path of the embedded Ethernet signature file.
        /// </summary>
        private const string SIGNATURE_FILE_PATH = "Proc:/Mod/Conf/1/ADV/IPCL/Config.sig";
        /// <summary>
        /// Drive-side path of the option board's signature file.
        /// </summary>
        private const string DPAC_SIGNATURE_FILE_PATH = "Proc:/Mod/Conf/A/ADV/UAP0/Config.sig";
        private const string DeviceStateManagementConfiguration = "DeviceConfigStateManagement";
        private const string EXTRADATA_PARAMETERMODEL_PATH = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Passed to ChangeWaitTime in the constructor to set the loop's wait time.
        /// </summary>
        private const int TIME = 12500;
        /// <summary>
        /// Same path that DeviceConfigurationStateService reads as its Ethernet-difference flag.
        /// </summary>
        private const string ETHSIG_DIFF_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsEthSignatureDifferent";
        private const string ETHERNET_TYPE_PATH = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";

        #region Members

        /// <summary>
        /// False after construction and after AfterRun. The first DoOneStep only sets it, so the
        /// first signature check happens on the second step of each run.
        /// </summary>
        private bool allowedToRead = false;

        private readonly IDeviceBrick deviceBrick;
        private ParametersManagerBrick envirParametersManagerBrick;
        private readonly IProtocolsManagerPort protocolsManager;

        private CommonParameterTemplates.DeviceConfigStateParameters deviceConfigStateParameter;

        private IAttribute isEthSignatureDifferent;
        private IAttribute ethernetTypeAttribute;
        /// <summary>
        /// Both presence flags are decided in BeforeRun. When both are false, the check writes
        /// false and clears any earlier difference.
        /// </summary>
        private bool communicationCardExists = false;
        private bool embeddedEthernetExists = false;
        #endregion

        #region Overriden

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner"></param>
        public EthernetConfigSignatureService(IServiceOwner serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            // deviceBrick is null if the owner is not an IDeviceBrick, and protocolsManager then
            // stays null.
            deviceBrick = serviceOwner as IDeviceBrick;
            if (deviceBrick != null)
            {
                protocolsManager = deviceBrick.ProtocolsManager;
            }
            ChangeWaitTime(TIME);
        }

        /// <summary>
        /// Initialize the service
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // Any exception during setup is caught and BeforeRun still returns true, leaving
            // unresolved members null and the presence flags as they were.
            try
            {
                // Each lookup runs only while its member is still null, so later runs reuse the
                // resolved objects.
                if (envirParametersManagerBrick == null)
                {
                    envirParametersManagerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATA_PARAMETERMODEL_PATH);
                }
                if (deviceBrick != null)
                {
                    if (deviceConfigStateParameter == null)
                    {
                        if (deviceBrick.ParametersManager != null)
                        {
                            IConfiguration deviceStateConfiguration = deviceBrick.ParametersManager.GetModel("DeviceParameters").GetConfiguration(DeviceStateManagementConfiguration);
                            // Null if the parameter is not a DeviceConfigStateParameters.
                            // CheckEthernetSignature dereferences it whenever either presence flag
                            // is true.
                            deviceConfigStateParameter = deviceStateConfiguration.GetParameter("DeviceConfigStatePrm") as CommonParameterTemplates.DeviceConfigStateParameters;
                        }
                    }
                    if (envirParametersManagerBrick != null)
                    {
                        if (isEthSignatureDifferent == null)
                        {
                            isEthSignatureDifferent = envirParametersManagerBrick.GetElement(ETHSIG_DIFF_PATH) as IAttribute;
                        }
                        if (ethernetTypeAttribute == null)
                        {
                            ethernetTypeAttribute = envirParametersManagerBrick.GetElement(ETHERNET_TYPE_PATH) as IAttribute;
                        }
                    }

                    if (ethernetTypeAttribute != null)
                    {
                        // The Ethernet type is compared with "Embeded" ignoring case.
                        embeddedEthernetExists = string.Equals(ethernetTypeAttribute.AsString(), "Embeded", StringComparison.InvariantCultureIgnoreCase);
                    }

                    // Re-read on every BeforeRun, so a change in the card type takes effect on the
                    // next run.
                    IConfiguration genConf = deviceBrick.ParametersManager.GetModel("DeviceParameters").GetConfiguration("RAM");
                    if (genConf != null)
                    {
                        IParameter ecomParam = genConf.GetParameter("O1CT");
                        if (ecomParam != null)
                        {
                            string value = ecomParam.GetAttribute("Value").AsString();
                            if (value != null)
                            {
                                // This is an exact, case-sensitive comparison with "ADV".
                                communicationCardExists = value.Equals("ADV");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return true;
        }
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Resetting the flag makes the next run also skip its first step.
            allowedToRead = false;
            return new object[] { };
        }

        /// <summary>
        /// check the Embedded Ethernet Signature and Option Ethernet Signature are different
        /// </summary>
        protected override void DoOneStep()
        {
            if (!allowedToRead)
            {
                allowedToRead = true;
                return;
            }
            CheckEthernetSignature();
        }

        #endregion

        #region Methods

        /// <summary>
        /// check the Embedded Ethernet Signature and Option Ethernet Signature are different
        /// </summary>
        private void CheckEthernetSignature()
        {
            // For example, with only the embedded interface present, stored "AA-BB" and uploaded
            // "aa-bb" are equal ignoring case, so false is written. If the embedded signature
            // matches but the option signature does not, |= makes the result true.
            bool isSigDifferent = false;

            if (embeddedEthernetExists)
            {
                string embdedSig = GetEmbeddedEthernetSignature();
                // A failed upload gives an empty string, which counts as different from any
                // non-empty stored signature.
                isSigDifferent = !string.Equals(deviceConfigStateParameter.EmbeddedEthSignature, embdedSig, StringComparison.InvariantCultureIgnoreCase);
            }
            if (communicationCardExists)
            {
                string ethOption = GetOptionEthernetSignature();
                isSigDifferent |= !string.Equals(deviceConfigStateParameter.OptionEthSignature, ethOption, StringComparison.InvariantCultureIgnoreCase);
            }

            if (isEthSignatureDifferent != null)
            {
                isEthSignatureDifferent.ChangeFrom(this, isSigDifferent, true);
            }
        }

        private string GetEmbeddedEthernetSignature()
        {
            string embdedSig = string.Empty;
            // A new upload utility is created for each call on the shared protocols manager. A
            // null upload result yields an empty string.
            CommonDtmShared.UploadFileUtility upUtils = new CommonDtmShared.UploadFileUtility(protocolsManager);
            byte[] fileBytes = upUtils.UploadConfPackageFile(SIGNATURE_FILE_PATH);
            if (fileBytes != null)
            {
                embdedSig = BitConverter.ToString(fileBytes);
            }
            return embdedSig;
        }

        private string GetOptionEthernetSignature()
        {
            string ethOption = string.Empty;
            CommonDtmShared.UploadFileUtility upUtils = new CommonDtmShared.UploadFileUtility(protocolsManager);
            byte[] fileBytes = upUtils.UploadConfPackageFile(DPAC_SIGNATURE_FILE_PATH);
            if (fileBytes != null)
            {
                ethOption = BitConverter.ToString(fileBytes);
            }
            return ethOption;
        }
        #endregion
    }
}
