/*
 * Resolves the EDS file path for a single device. It looks for an EDS provider configuration XML
 * in the device's data folder, checking either the zipped file store or the plain file system, as
 * the files manager reports. If the file is found, its EDSFilePath attribute is resolved against
 * the same data folder and returned as the only element. Without that file, it asks each
 * sub-device that exposes the same service and takes the first single-element answer.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using System.IO;

namespace DefaultServiceCANopen
{
    public class DeviceDefaultEDSProvider : SynchronousService
    {
        private const string CONFIG_FILE_PATH = "./EDSProviderConfiguration.xml";
        private const string SERVICE_ID = "EDSFileProvider";
        private DeviceBrick deviceOwner;

        public DeviceDefaultEDSProvider(IServiceOwner serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            // The owner must be a DeviceBrick; any other owner fails here with an
            // InvalidCastException rather than at execution.
            this.deviceOwner = (DeviceBrick)serviceOwner;
        }

        #region Overrides

        protected override object[] DoExecute(params object[] arguments)
        {
            object[] res = null;

            var xmlReader = default(System.Xml.XmlReader);
            try
            {
                var file = kernel.GetFullAbsoluteDataPath(deviceOwner, CONFIG_FILE_PATH);
                bool isPresent = false;

                if (kernel.FilesManager.DataFolderZipped)
                {
                    isPresent = kernel.FilesManager.IsFileExist(file);
                }
                else
                {
                    isPresent = File.Exists(file);
                }

                if (isPresent)
                {
                    xmlReader = Tools.Xml.Reading.CreateXmlReaderFromFile(kernel.FilesManager, file, true);
                    // Get the EDS file name from the configuration
                    xmlReader.ReadToFollowing("EDSProviderServiceConfig");
                    var edsFileName = xmlReader.GetAttribute("EDSFilePath");

                    var absoluteFile = kernel.GetFullAbsoluteDataPath(deviceOwner, edsFileName);

                    xmlReader.Close();
                    res = new object[] { absoluteFile };
                }
                else
                {
                    // Sub-devices are tried in the order SubDevices.Values yields them; if none
                    // answers with exactly one element, res stays null and null is returned.
                    foreach (var subDevice in deviceOwner.SubDevices.Values)
                    {
                        if (subDevice.SynchronousServiceExists(SERVICE_ID))
                        {
                            var subRes = subDevice.ExecuteSynchronousDeviceService(SERVICE_ID);
                            if (subRes != null && subRes.Length == 1)
                            {
                                res = subRes;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                // xmlReader is non-null only once the configuration was opened, so DisposeZipFile
                // runs only in that case, including when reading threw.
                if (xmlReader != null)
                {
                    kernel.FilesManager.DisposeZipFile();
                    xmlReader.Close();
                }
            }

            return res;
        }

        #endregion
    }
}
