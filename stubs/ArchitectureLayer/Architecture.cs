// Stand-in for the DTM kernel's architecture layer: elements, the kernel and its providers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ArchitectureLayer.Services;
using KernelInterfaces.Architecture;

namespace ArchitectureLayer.Architecture
{
    /// <summary>An element of the architecture: it knows the kernel that holds it.</summary>
    public interface IArchitectureElement
    {
        IKernel Kernel { get; }
    }

    /// <summary>An element that the elements provider can hand out.</summary>
    public interface IAccessible
    {
    }

    public partial interface IKernel
    {
        string DomainId { get; }
        DtmMode DtmMode { get; set; }
        UserLevel UserLevel { get; set; }
        bool IsControlInterfacePlus { get; set; }
        bool IsControlInterface { get; set; }
        ElementsProvider ElementsProvider { get; }
        ServicesManager ServicesManager { get; }
        FilesManager FilesManager { get; }
        string GetFullAbsoluteDataPath(string relativePath);
        string GetFullAbsoluteBinPath(string relativePath);
    }

    /// <summary>The kernel: domain, mode, the elements by id, the internal services and the data files.</summary>
    public partial class Kernel : IKernel
    {
        public Kernel(string domainId, string dataFolder)
        {
            DomainId = domainId;
            DtmMode = DtmMode.Default;
            ElementsProvider = new ElementsProvider();
            ServicesManager = new ServicesManager(this);
            FilesManager = new FilesManager(dataFolder);
        }

        public string DomainId { get; private set; }
        public DtmMode DtmMode { get; set; }
        public UserLevel UserLevel { get; set; }
        public bool IsControlInterfacePlus { get; set; }
        public bool IsControlInterface { get; set; }
        public ElementsProvider ElementsProvider { get; private set; }
        public ServicesManager ServicesManager { get; private set; }
        public FilesManager FilesManager { get; private set; }

        /// <summary>Answers that the run gives to dialogs and message boxes, taken in order.</summary>
        public Queue<string> DialogAnswers { get; } = new Queue<string>();

        /// <summary>Takes the next queued dialog answer, or null when the run gave none (default button).</summary>
        public string NextDialogAnswer()
        {
            lock (DialogAnswers)
            {
                return DialogAnswers.Count > 0 ? DialogAnswers.Dequeue() : null;
            }
        }

        public string GetFullAbsoluteDataPath(string relativePath)
        {
            return Path.Combine(FilesManager.DataFolder, Relative(relativePath, "data"));
        }

        public string GetFullAbsoluteBinPath(string relativePath)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Relative(relativePath, null));
        }

        private static string Relative(string path, string dropPrefix)
        {
            path = (path ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar).TrimStart('.', Path.DirectorySeparatorChar);
            if (dropPrefix != null && path.StartsWith(dropPrefix + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(dropPrefix.Length + 1);
            }
            return path;
        }
    }

    /// <summary>Elements (bricks, ports, tools) by id; a path "brickId|MDL#…" is resolved inside the brick.</summary>
    public partial class ElementsProvider
    {
        private readonly Dictionary<string, object> elements = new Dictionary<string, object>();

        public bool ContainsElement(string id)
        {
            lock (elements) return id != null && elements.ContainsKey(id);
        }

        public void RegisterElement(string id, object element)
        {
            lock (elements) elements[id] = element;
        }

        public object GetElement(string id)
        {
            if (id == null) return null;
            object element;
            lock (elements)
            {
                if (elements.TryGetValue(id, out element)) return element;
            }
            int bar = id.IndexOf('|');
            if (bar > 0 && GetElement(id.Substring(0, bar)) is IPathResolver resolver)
            {
                return resolver.ResolvePath(id.Substring(bar + 1));
            }
            return null;
        }

        public T GetElement<T>(string id) where T : class
        {
            return GetElement(id) as T;
        }

        /// <summary>All elements of a type whose id ends with the given text (all of them for null or "").</summary>
        public List<T> GetElements<T>(string idEnd) where T : class
        {
            lock (elements)
            {
                return elements.Where(e => string.IsNullOrEmpty(idEnd) || e.Key.EndsWith(idEnd, StringComparison.Ordinal))
                               .Select(e => e.Value as T).Where(e => e != null).ToList();
            }
        }

        public List<T> GetElements<T>() where T : class
        {
            return GetElements<T>(null);
        }
    }

    /// <summary>An element that resolves the rest of an element path itself (a parameters manager).</summary>
    public interface IPathResolver
    {
        object ResolvePath(string path);
    }

    /// <summary>Data files of the DTM: the data/ folder.</summary>
    public partial class FilesManager
    {
        public FilesManager(string dataFolder)
        {
            DataFolder = dataFolder;
        }

        public string DataFolder { get; private set; }

        /// <summary>The data folder is plain here, never a zip.</summary>
        public bool DataFolderZipped { get { return false; } }

        public bool IsFileExist(string path)
        {
            return File.Exists(Resolve(path));
        }

        /// <summary>With a plain data folder the file is used in place: [0] is its full path.</summary>
        public string[] ExtractFileToIsoLatedStorage(string path)
        {
            return new[] { Resolve(path) };
        }

        public void DeleteIsolatedStorageFile(string path)
        {
        }

        public void DisposeZipFile()
        {
        }

        private string Resolve(string path)
        {
            if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path)) return path;
            string relative = path.Replace('\\', Path.DirectorySeparatorChar).TrimStart('.', Path.DirectorySeparatorChar);
            if (relative.StartsWith("data" + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                relative = relative.Substring(5);
            }
            return Path.Combine(DataFolder, relative);
        }
    }
}

namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>Marks the service that serves an id by default when two classes claim it.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultServiceAttribute : Attribute
    {
        public DefaultServiceAttribute(bool isDefault)
        {
            IsDefault = isDefault;
        }

        public bool IsDefault { get; private set; }
    }
}
