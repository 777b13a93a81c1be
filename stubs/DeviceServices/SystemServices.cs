// Stand-ins for the services that the system services (042) and the unit customization (032) run by id and that no part holds: the download of the project to the drive, the import of a spreadsheet's configuration text, the secure connection manager, the write of synchronized parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ArchitectureLayer.Services;
using CommonDtmServices.ImportExport;
using FMP.FileTransfert;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace DeviceServices
{
    /// <summary>
    /// Downloads the project to the drive: the files of the drive's model (DeviceParameters) that have an encoder, each as
    /// the encoder writes it, in one configuration package (with the project's compatibility file and the manifest) written
    /// to User:/Drive/Conf/ConfPackage.cfg. The result is [true] once the drive took it.
    /// </summary>
    public class DownloadDevice : SynchronousService
    {
        public const string PackagePath = "User:/Drive/Conf/ConfPackage.cfg";

        public DownloadDevice(IDeviceBrick owner) : base("DownloadDevice", owner) { }

        protected override object[] DoExecute(params object[] arguments)
        {
            var device = (IDeviceBrick)ServiceOwner;
            IModel model = device.ParametersManager?.GetModel("DeviceParameters");
            if (model == null || device.ProtocolsManager == null) return new object[] { false };
            var files = new Dictionary<string, byte[]>();
            foreach (KeyValuePair<string, string> file in model.GetSupportedFileDetails())
            {
                if (string.IsNullOrEmpty((model.GetIFileContent(file.Key, file.Value) as FileContent)?.EncoderName)) continue;
                string path = file.Key + ".cfg" == ConfPackage.CompatibilityFile ? ConfPackage.CompatibilityFile : "/Custom/Conf0/" + file.Key + ".cfg";
                byte[] content = model.GetFileContent(file.Key, file.Value, string.Empty);
                if (content != null) files[path] = content;
            }
            files[ConfPackage.CompatibilityFile] = CompatibilityData(device.ParentDevice);
            files[ConfPackage.ManifestFile] = CommonDtmServices.Properties.Resources.MANIFEST;
            var transfer = new FileTransferArgs { FilePath = PackagePath, FileOpenMode = "w", DataToTransfer = ConfPackage.Build(files) };
            object[] result = device.ProtocolsManager.ExecuteCommunicationService("DownloadFile", new object[] { transfer });
            bool done = result != null && result.Length > 0 && result[0] is bool && (bool)result[0];
            if (!done) kernel.ServicesManager.NotifyError(ErrorLevel.Error, "The drive refused the configuration package");
            return new object[] { done };
        }

        private static readonly string[] CompatibilityWords = { "PN0", "PN1", "SPN", "SFE1", "SFE2", "SFE3", "SFE4", "VGP", "VFDC", "C1CT", "CTVU",
            "NCV", "VCAL", "PWVU", "PWT", "O1CT", "O1CG", "O2CT", "O2CG", "CODA", "CODB", "CODC", "OCCT", "CRC1", "CRC2", "O3CT", "O3CG" };

        /// <summary>
        /// The project's compatibility file: an 8-byte header, the words of the drive's current identification (big-endian,
        /// in the order the importer parses them) and a 4-byte check.
        /// </summary>
        private static byte[] CompatibilityData(IDeviceBrick system)
        {
            var data = new byte[8 + CompatibilityWords.Length * 2 + 4];
            for (int index = 0; index < CompatibilityWords.Length; index++)
            {
                var word = system?.ParametersManager?.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_" + CompatibilityWords[index]);
                ushort value = word == null ? (ushort)0 : Convert.ToUInt16(word.AsString(), CultureInfo.InvariantCulture);
                data[8 + index * 2] = (byte)(value >> 8);
                data[9 + index * 2] = (byte)value;
            }
            return data;
        }
    }

    /// <summary>
    /// Imports a configuration given as text, as a spreadsheet exports it: one parameter a line, its id then its value
    /// (separated by ';', a tab or '='), set in the drive's RAM configuration. The result is [true] when every line named a
    /// parameter that took its value.
    /// </summary>
    public class ImportDataFromExcelService : SynchronousService
    {
        public ImportDataFromExcelService(IDeviceBrick owner) : base("ImportDataFromExcelService", owner) { }

        protected override object[] DoExecute(params object[] arguments)
        {
            string text = arguments != null && arguments.Length > 0 ? arguments[0] as string : null;
            IConfiguration ram = ((IDeviceBrick)ServiceOwner).ParametersManager?.GetModel("DeviceParameters")?.GetConfiguration("RAM");
            if (text == null || ram == null) return new object[] { false };
            bool allSet = true;
            foreach (string line in text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] cells = line.Split(new[] { ';', '\t', '=' }, 2);
                if (cells.Length < 2 || cells[0].Trim().Length == 0) continue;
                var value = ram.GetParameter(cells[0].Trim())?.GetAttribute("Value");
                allSet &= value != null && value.ChangeFromDisplayedString(this, cells[1].Trim(), true);
            }
            return new object[] { allSet };
        }
    }

    /// <summary>
    /// The secure connection manager (an internal service): its requests ("IsCALSupportedInDrive",
    /// "SetSecureChannelPolicy" with the enabled flag and the slot, "SetSecureUserPolicy" with the rules and the slot) go
    /// to the drive; the result is the drive's answer.
    /// </summary>
    public class SecureConnectManagerService : SynchronousService
    {
        public SecureConnectManagerService(IDeviceBrick owner) : base("SecureConnectManagerService", owner) { }

        protected override object[] DoExecute(params object[] arguments)
        {
            string request = arguments != null && arguments.Length > 0 ? Convert.ToString(arguments[0], CultureInfo.InvariantCulture) : null;
            object[] requestArguments = new object[Math.Max(0, (arguments?.Length ?? 0) - 1)];
            if (arguments != null && arguments.Length > 1) Array.Copy(arguments, 1, requestArguments, 0, requestArguments.Length);
            return request == null ? null : ((IDeviceBrick)ServiceOwner).ProtocolsManager?.ExecuteCommunicationService(request, requestArguments);
        }
    }

    /// <summary>
    /// The framework's internal service "WriteSynchronizedParameters": the parameters given (a list, the last argument's
    /// first item) have their values written to the drive, each at its address. The result is [true] when the drive took
    /// them all, [false] when one has no address or was refused.
    /// </summary>
    public class WriteSynchronizedParameters : SynchronousService
    {
        public WriteSynchronizedParameters(IDeviceBrick owner) : base("WriteSynchronizedParameters", owner) { }

        protected override object[] DoExecute(params object[] arguments)
        {
            var parameters = ((arguments?.LastOrDefault() as object[])?.FirstOrDefault() as IEnumerable<IParameter>)?.ToList();
            bool written = parameters != null;
            foreach (IParameter parameter in parameters ?? new List<IParameter>())
            {
                IAttribute value = parameter.GetAttribute("Value");
                written &= value != null && ParametersManager.Services.ParametersManagerServices.WriteToDrive((IDeviceBrick)ServiceOwner, value);
            }
            return new object[] { written };
        }
    }
}
