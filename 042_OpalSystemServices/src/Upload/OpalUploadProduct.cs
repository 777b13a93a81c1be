/*
 * Runs a system upload as an asynchronous service by handing the work to the first sub-device that
 * offers a synchronous "UploadDevice" service. BeforeRun may warn the user, OnRun performs the
 * transfer, and AfterRun ends the device service and reports the outcome. The phases share the
 * success flag, the chosen device and the cast system brick through fields.
 */
using System;
using System.Collections.Generic;

using ArchitectureLayer.Services;
using TIDM = ParametersManager.Valorizations.Attributes;


namespace OpalSystemServices.Upload
{
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    public class OpalUploadProduct : AsynchronousService
    {

        OpalSystemServices.Identification.IdentificationTools identificationTools;

        /// <summary>
        /// Upload device service id
        /// </summary>
        private readonly string UploadDriveServiceId = "UploadDevice";
        private readonly string UploadSystemServiceId = "UploadSystem";

        /// <summary>
        /// Attribute path read in BeforeRun to get the name of the FDT tool hosting the system.
        /// </summary>
        private const string FdtToolIdentificationPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name";
        private const string DYNAMICTOPOLOGYSUPPORTED = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#DynamicTopologySupported";
        private const string ForwardCompatibility = "MDL#Environment|CFG#DeviceStates|PRM#ForwardCompatibility|ATB#value";
        private const string SUPPORTED_VGP = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_VGP|PPT#SupportedValues";
        private const string DTM_VGP = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_VGP";

        /// <summary>
        /// Operation result
        /// </summary>
        protected bool TranferSuceeded = false;
        /// <summary>
        /// System device
        /// </summary>
        protected RENLAVO.SysDev.Architecture.IDeviceBrick SystemDevice;

        private TIDM.IAttribute isPs3Attribute;

        /// <summary>
        /// Constructor
        /// </summary>
        public OpalUploadProduct(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner) : base("UploadSystem", serviceOwner)
        {
            this.SystemDevice = serviceOwner;
            this.identificationTools = new OpalSystemServices.Identification.IdentificationTools(this.SystemDevice);
        }


        public override bool BeforeRun(params object[] arguments)
        {
            try
            {
                // The cast yields null when the owner is not a SystemDeviceBrick, and then no
                // warning is raised at all.
                systemDeviceBrick = this.SystemDevice as RENLAVO.SysDev.Architecture.SystemDeviceBrick;

                if (systemDeviceBrick != null && systemDeviceBrick.IsPS3FDT() == false)
                {
                    TIDM.IAttribute identification = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(FdtToolIdentificationPath);
                    // The check is case-sensitive, and a missing attribute falls to the else
                    // branch, so only a named tool without "Unity" gets the dialog box.
                    if (identification != null && identification.AsString().Contains("Unity") == false)
                    {

                        DD.FM.MsgConf config = new DD.FM.MsgConf(DD.FM.MsgIco.Information, DD.FM.MsgStyle.Warning, DD.FM.MsgBt.Ok, OpalSystemServices.Properties.Resources.Message_Title_Upload_Status);
                        List<string> message = new List<string>();
                        message.Add(OpalSystemServices.Properties.Resources.Message_Upload_Warning);
                        systemDeviceBrick.FunctionManager.DisplayMessageDialogBox(config, message);
                    }
                    else
                    {
                        // Reached when the tool name contains "Unity" or the attribute is absent,
                        // and the warning is reported as an error instead of a dialog.
                        this.kernel.ServicesManager.NotifyError(ErrorLevel.MayHaveImpact, OpalSystemServices.Properties.Resources.Message_Upload_Warning);
                    }
                }

            }
            catch (Exception)
            {

            }

            // Exceptions are swallowed and true is always returned, so the warnings never stop the
            // run.
            return true;
        }


        protected override void OnRun(params object[] arguments)
        {
            this.LaunchTransfer();
        }


        /// <summary>
        /// Launch upload
        /// </summary>
        private void LaunchTransfer()
        {
            // Reset so a success from an earlier run is not reported if no device completes the
            // upload.
            this.TranferSuceeded = false;

            if (this.SystemDevice != null && this.SystemDevice.SubDevices != null && this.SystemDevice.SubDevices.Count > 0)
            {
                foreach (RENLAVO.SysDev.Architecture.IDeviceBrick device in this.SystemDevice.SubDevices.Values)
                {
                    // Assigned before the service check so AfterRun knows which device to end the
                    // service on.
                    currentDevice = device;

                    if (device.SynchronousServiceExists(this.UploadDriveServiceId) && device.InitSynchronousDeviceService(this.UploadDriveServiceId, null))
                    {
                        object[] result = (object[])device.ExecuteSynchronousDeviceService(this.UploadDriveServiceId, null);

                        // A null or empty result stops the search with the flag still false, and
                        // no later sub-device is tried.
                        if (result == null || result.Length == 0)
                            break;

                        // Only the first element is read, and the loop returns after the first
                        // device that ran the service.
                        this.TranferSuceeded = (bool)result[0];
                        return;

                    }
                }
            }

        }


        private RENLAVO.SysDev.Architecture.IDeviceBrick currentDevice;

        private RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDeviceBrick;

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Null when the owner had no sub-devices, in which case no device service is ended.
            if (this.currentDevice != null)
            {
                this.currentDevice.EndSynchronousDeviceService(this.UploadDriveServiceId, null);
            }

            // The caller gets a one-element array holding the success flag, and the interrupted
            // argument does not change it.
            object[] result = new object[1];

            result[0] = this.TranferSuceeded;

            return result;
        }
    }
}
