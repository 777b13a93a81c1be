/*
 * Resolves the EDS file path for a system device. It first reads the system's own EDS provider
 * configuration. It then looks only at the first sub-device, and if that sub-device has its own
 * configuration, its path replaces the system's. The result is always a one-element array whose
 * element is null when neither configuration exists.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using System.IO;

namespace DefaultServiceCANopen
{
    public class SystemDefaultEDSProvider : SynchronousService
    {
        private SystemDeviceBrick deviceOwner;

        public SystemDefaultEDSProvider(IServiceOwner serviceOwner)
            : base("SystemEDSFileProvider", serviceOwner)
        {
        }

        #region Overrides

        protected override object[] DoExecute(params object[] arguments)
        {
            object[] res = null;
            var xmlReader = default(System.Xml.XmlReader);

            try {

            // The owner is cast on each call; a non-SystemDeviceBrick owner throws
            // InvalidCastException here, inside the try.
            deviceOwner = (SystemDeviceBrick)owner;

            var file = kernel.GetFullAbsoluteDataPath(deviceOwner, "./EDSProviderConfiguration.xml");
            bool isPresent;
            string absoluteFile = null;

            if (kernel.FilesManager.DataFolderZipped)
            {
                isPresent = kernel.FilesManager.IsFileExist(file);
            }
            else
            {
                isPresent = File.Exists(file);
            }

            // Presence is checked in the zipped store or on disk, matching how the files manager
            // holds the data folder.
            if (isPresent)
            {
            xmlReader = Tools.Xml.Reading.CreateXmlReaderFromFile(kernel.FilesManager, file, true);
            // Get the EDS file name from the configuration
            xmlReader.ReadToFollowing("EDSProviderServiceConfig");
            var edsFileName = xmlReader.GetAttribute("EDSFilePath");
            xmlReader.Close();
            absoluteFile = kernel.GetFullAbsoluteDataPath(deviceOwner, edsFileName);
            }


            if (deviceOwner != null)
            {
                if (deviceOwner.SubDevices.Count > 0)
                {
                    foreach (var subDevice in deviceOwner.SubDevices.Values)
                    {
                        var su = (DeviceBrick)subDevice;

                        file = kernel.GetFullAbsoluteDataPath(su, "./EDSProviderConfiguration.xml");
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
                        xmlReader.Close();
                        absoluteFile = kernel.GetFullAbsoluteDataPath(su, edsFileName);
                        }

                        // This break is unconditional, so only the first sub-device in
                        // SubDevices.Values is consulted. For example, if the system config and
                        // the first sub-device's config are both present, the sub-device's path is
                        // returned; if the first sub-device has no config, the system's path is
                        // kept.
                        break;
                    }
                }
            }

            res = new object[] { absoluteFile };

            } finally
            {
                // xmlReader holds only the last reader created; non-null means at least one
                // configuration was opened, so DisposeZipFile runs once in that case.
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
