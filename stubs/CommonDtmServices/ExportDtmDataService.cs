// Stand-in for the common DTM services' export of the DTM data: the files of the drive's configurations packed into one package.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using RENLAVO.SysDev.Architecture;

namespace CommonDtmServices.ImportExport
{
    /// <summary>
    /// Exports the DTM's data: a derived service maps each file of the drive's model to its drive path
    /// (EncodeTheDataToDownload, BuildConfigDependantFiles); they make one configuration package (ConfPackage).
    /// </summary>
    public abstract class ExportDtmDataService : SynchronousService
    {
        public const string serviceId = "ExportDtmDataService";
        private const string DowngradedComPath = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";
        private const string DowngradedModePath = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedMode|ATB#value";

        protected IDeviceBrick systemDeviceBrick;
        protected IModel deviceParameterModel;
        protected Dictionary<string, string> dictionaryOfFileNamesAndTheirVersion;
        protected Dictionary<string, byte[]> dictionaryOfFileNameAndData;
        protected List<string> confCommonFiles;
        protected bool communicationCardExists;
        protected bool IsOemMode;
        protected bool IsCustomConf1Exists;
        protected bool IsCustomConf2Exists;
        protected bool IsCustomConf3Exists;

        protected ExportDtmDataService(IArchitectureElement serviceOwner)
            : base(serviceId, serviceOwner as IServiceOwner)
        {
        }

        /// <summary>Maps the files of one further configuration (its folder, e.g. "/Custom/Conf1/") into the package.</summary>
        protected abstract void BuildConfigDependantFiles(string confName);

        /// <summary>Fills dictionaryOfFileNameAndData with the package's files by drive path.</summary>
        protected abstract void EncodeTheDataToDownload();

        /// <summary>The package of the files gathered so far.</summary>
        protected byte[] PrePareConfPackageFile()
        {
            return ConfPackage.Build(dictionaryOfFileNameAndData);
        }

        /// <summary>True while the drive is reached in a downgraded communication.</summary>
        protected bool DowngradedCom()
        {
            IAttribute downgraded = systemDeviceBrick?.ExtraDataParametersManager?.GetAttribute(DowngradedComPath);
            return downgraded != null && downgraded.AsBoolean();
        }

        /// <summary>The downgraded mode (DRIVE_LESS, DRIVE_SUP…), empty when unknown.</summary>
        protected string DowngradedMode()
        {
            return systemDeviceBrick?.ExtraDataParametersManager?.GetAttribute(DowngradedModePath)?.AsString() ?? string.Empty;
        }
    }
}

namespace CommonDtmServices.ImportExport
{
    /// <summary>
    /// A drive's configuration package: a zip of Conf.pck (each file as a 1-byte name length, the name, a 4-byte
    /// big-endian length and the data), PrdConfigPackCompat.cfg and MANIFEST.MF.
    /// </summary>
    public static class ConfPackage
    {
        public const string CompatibilityFile = "PrdConfigPackCompat.cfg";
        public const string ManifestFile = "MANIFEST.MF";

        /// <summary>The package of the files by drive path (the compatibility file and the manifest by name).</summary>
        public static byte[] Build(IDictionary<string, byte[]> files)
        {
            var confPack = new MemoryStream();
            foreach (KeyValuePair<string, byte[]> file in files.Where(f => f.Key != CompatibilityFile && f.Key != ManifestFile))
            {
                byte[] name = Encoding.ASCII.GetBytes(file.Key);
                confPack.WriteByte((byte)name.Length);
                confPack.Write(name, 0, name.Length);
                confPack.Write(new[] { (byte)(file.Value.Length >> 24), (byte)(file.Value.Length >> 16), (byte)(file.Value.Length >> 8), (byte)file.Value.Length }, 0, 4);
                confPack.Write(file.Value, 0, file.Value.Length);
            }
            var package = new MemoryStream();
            using (var zip = new ZipArchive(package, ZipArchiveMode.Create, true))
            {
                AddEntry(zip, "Conf.pck", confPack.ToArray());
                byte[] data;
                if (files.TryGetValue(CompatibilityFile, out data)) AddEntry(zip, CompatibilityFile, data);
                if (files.TryGetValue(ManifestFile, out data)) AddEntry(zip, ManifestFile, data);
            }
            return package.ToArray();
        }

        private static void AddEntry(ZipArchive zip, string name, byte[] data)
        {
            using (Stream entry = zip.CreateEntry(name).Open())
            {
                entry.Write(data, 0, data.Length);
            }
        }
    }
}

namespace CommonDtmServices.Properties
{
    /// <summary>The common DTM services' resources: the manifest written into an exported package.</summary>
    public static class Resources
    {
        public static byte[] MANIFEST
        {
            get { return Encoding.ASCII.GetBytes("Manifest-Version: 1.0\r\nContent: Conf.pck PrdConfigPackCompat.cfg\r\n"); }
        }
    }
}
