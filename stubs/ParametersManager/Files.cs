// Stand-in for the parameters manager's file support: the files of a model (named in the model files) and their encoding and decoding through the project's encoders, created by encoder name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ArchitectureLayer.Architecture;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Model;

namespace ParametersManager.Valorizations
{
    public partial interface IElement
    {
        object GetChild(string path);
    }

    public abstract partial class Element
    {
        /// <summary>An element below this one by a relative path ("CFG#x|PRM#y|ATB#z", "ATB#CompareValue").</summary>
        public object GetChild(string path)
        {
            IElement root = this;
            while (root.Parent != null) root = root.Parent;
            Architecture.ParametersManagerBrick brick = (root as Valorizations.Model.Model)?.Brick;
            return brick?.ResolvePath(Path + "|" + path);
        }
    }
}

namespace ParametersManager.Valorizations.Files
{
    /// <summary>One line of a file: the attribute whose value it carries.</summary>
    public partial class FileContentElement
    {
        private readonly IAttribute attribute;

        public FileContentElement(IAttribute attribute)
        {
            this.attribute = attribute;
        }

        public IAttribute GetAttribute()
        {
            return attribute;
        }
    }

    public partial interface IFileContent
    {
        string GetName();
        string GetVersion();
        IList<FileContentElement> GetContent();
    }

    /// <summary>What the model asks of a file encoder.</summary>
    public partial interface IFileEncoder
    {
        void Attach(IKernel kernel);
        bool CanWriteData(IFileContent fileToWriteOn, byte[] fileData);
        byte[] EncodeContent(IFileContent fileToEncode, string confName, params object[] arguments);
        void WriteInFile(IFileContent fileToEncode, byte[] fileData, string confName, string currentUsecase);
        TypeOfDatasetChange ValidateFileContent(IFileContent fileToEncode, byte[] fileData, string configName);
    }

    /// <summary>A file of a model: its name, version, encoder name and the attributes of its lines (paths in the model).</summary>
    public partial class FileContent : IFileContent
    {
        private readonly Model.Model model;
        private readonly List<string> contentPaths;

        public FileContent(Model.Model model, string name, string version, string encoderName, IEnumerable<string> contentPaths)
        {
            this.model = model;
            Name = name;
            Version = version;
            EncoderName = encoderName;
            this.contentPaths = contentPaths.ToList();
        }

        public string Name { get; private set; }
        public string Version { get; private set; }
        public string EncoderName { get; private set; }

        public string GetName()
        {
            return Name;
        }

        public string GetVersion()
        {
            return Version;
        }

        /// <summary>The lines, resolved now (the model files add up, so a path may name a later file's parameter).</summary>
        public IList<FileContentElement> GetContent()
        {
            return contentPaths.Select(path => new FileContentElement(model.GetChild(path) as IAttribute
                ?? throw new InvalidDataException("Unknown attribute " + path + " in file " + Name))).ToList();
        }
    }
}

namespace ParametersManager.Valorizations.Model
{
    public partial interface IModel
    {
        Dictionary<string, string> GetSupportedFileDetails();
        IFileContent GetIFileContent(string fileName, string version);
        byte[] GetFileContent(string fileName, string version, string confName = "");
        bool SetFileContent(string fileName, string version, byte[] fileData, string confName, string currentUsecase);
        TypeOfDatasetChange ValidateFileContent(string fileName, string version, byte[] fileData, string confName);
    }

    /// <summary>The files of a model; each is encoded and decoded by one encoder instance, made on first use.</summary>
    public partial class Model
    {
        private readonly Dictionary<string, FileContent> files = new Dictionary<string, FileContent>();
        private readonly Dictionary<string, IFileEncoder> encoders = new Dictionary<string, IFileEncoder>();

        /// <summary>The parameters manager that holds this model (it makes the encoders).</summary>
        public Architecture.ParametersManagerBrick Brick { get; internal set; }

        public void AddFile(FileContent file)
        {
            files[file.Name] = file;
        }

        /// <summary>Each file name with its version, in a new dictionary that the caller may change.</summary>
        public Dictionary<string, string> GetSupportedFileDetails()
        {
            return files.Values.ToDictionary(f => f.Name, f => f.Version);
        }

        /// <summary>The file of that name, or null when there is none or its version differs.</summary>
        public IFileContent GetIFileContent(string fileName, string version)
        {
            FileContent file;
            return fileName != null && files.TryGetValue(fileName, out file) && (version == null || version == file.Version) ? file : null;
        }

        /// <summary>The file's bytes as its encoder makes them from the model's values; null for an unknown file.</summary>
        public byte[] GetFileContent(string fileName, string version, string confName = "")
        {
            IFileContent file = GetIFileContent(fileName, version);
            return file == null ? null : Encoder(file).EncodeContent(file, confName ?? string.Empty);
        }

        /// <summary>Decodes the bytes into the model; false when the file is unknown or its encoder refuses the bytes.</summary>
        public bool SetFileContent(string fileName, string version, byte[] fileData, string confName, string currentUsecase)
        {
            IFileContent file = GetIFileContent(fileName, version);
            if (file == null || fileData == null) return false;
            IFileEncoder encoder = Encoder(file);
            if (!encoder.CanWriteData(file, fileData)) return false;
            encoder.WriteInFile(file, fileData, confName ?? string.Empty, currentUsecase);
            return true;
        }

        /// <summary>
        /// What the bytes would change; bytes that the encoder refuses (CanWriteData false, e.g. a wrong size) are
        /// reported as ConfigurationModified without being decoded.
        /// </summary>
        public TypeOfDatasetChange ValidateFileContent(string fileName, string version, byte[] fileData, string confName)
        {
            IFileContent file = GetIFileContent(fileName, version);
            if (file == null) throw new ArgumentException("No file " + fileName + " " + version + " in model " + Id);
            IFileEncoder encoder = Encoder(file);
            if (fileData == null || !encoder.CanWriteData(file, fileData)) return TypeOfDatasetChange.ConfigurationModified;
            return encoder.ValidateFileContent(file, fileData, confName ?? string.Empty);
        }

        private IFileEncoder Encoder(IFileContent file)
        {
            string name = ((FileContent)file).EncoderName;
            lock (encoders)
            {
                IFileEncoder encoder;
                if (!encoders.TryGetValue(name, out encoder))
                {
                    encoder = Brick.CreateFileEncoder(name);
                    encoders[name] = encoder;
                }
                return encoder;
            }
        }
    }
}

namespace ParametersManager.Architecture
{
    using Model = ParametersManager.Valorizations.Model.Model;

    public partial class ParametersManagerBrick
    {
        private readonly Dictionary<string, string> fileEncoderClasses = new Dictionary<string, string>();

        /// <summary>
        /// The files of a model: &lt;File id version encoder content="paths"/&gt; under &lt;Model&gt;, the content being
        /// the attribute paths of its lines inside the model; and the encoder classes by name,
        /// &lt;FileEncoder name class/&gt; under the root of any model file.
        /// </summary>
        private void LoadFiles(Model model, XmlElement modelElement)
        {
            model.Brick = this;
            foreach (XmlElement encoder in modelElement.OwnerDocument.DocumentElement.SelectNodes("FileEncoder"))
            {
                fileEncoderClasses[encoder.GetAttribute("name")] = encoder.GetAttribute("class");
            }
            foreach (XmlElement file in modelElement.SelectNodes("File"))
            {
                model.AddFile(new FileContent(model, file.GetAttribute("id"), file.GetAttribute("version"), file.GetAttribute("encoder"),
                    file.GetAttribute("content").Split((char[])null, StringSplitOptions.RemoveEmptyEntries)));
            }
        }

        /// <summary>A new encoder of the class registered under that name, joined to the kernel.</summary>
        public IFileEncoder CreateFileEncoder(string encoderName)
        {
            string className;
            if (encoderName == null || !fileEncoderClasses.TryGetValue(encoderName, out className))
            {
                throw new InvalidDataException("No file encoder " + encoderName);
            }
            var encoder = (IFileEncoder)Activator.CreateInstance(Host.DtmHost.FindType(className));
            encoder.Attach(kernel);
            return encoder;
        }
    }
}
