// Stand-in for the drive: parameters by logical address, objects by id, files by drive path, lock and
// command state, loaded from an XML file; it answers the communication requests the parts send.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using DriveTransportServices.DriveTransportTypes;

namespace Drive
{
    public partial class SimulatedDrive
    {
        private readonly Dictionary<string, Func<object[], object[]>> handlers = new Dictionary<string, Func<object[], object[]>>();

        public SimulatedDrive()
        {
            handlers["ReadObjects"] = ReadObjects;
            handlers["ReadParamsNonCons"] = ReadParams;
            handlers["WriteParamsNonCons"] = WriteParams;
            handlers["UploadFile"] = UploadFile;
            handlers["DownloadFile"] = DownloadFile;
            handlers["DeleteFile"] = DeleteFile;
            handlers["GetCommandStatus"] = GetCommandStatus;
            handlers["LockDevice"] = LockDevice;
            handlers["UnlockDevice"] = UnlockDevice;
            handlers["WriteCmdAndTarget"] = WriteCmdAndTarget;
            handlers["DeviceVisualLocalization"] = DeviceVisualLocalization;
            // Each other part of this class adds its request group in a method Register…Handlers().
            foreach (var method in GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
            {
                if (method.Name.StartsWith("Register") && method.Name.EndsWith("Handlers") && method.GetParameters().Length == 0)
                {
                    method.Invoke(this, null);
                }
            }
        }

        public Dictionary<ushort, uint> Parameters { get; } = new Dictionary<ushort, uint>();
        public Dictionary<ushort, byte[]> Objects { get; } = new Dictionary<ushort, byte[]>();
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>True while the link is down: every request then fails.</summary>
        public bool InTimeout { get; set; }

        /// <summary>True while the drive's command is held by another tool or forced local.</summary>
        public bool CommandRefused { get; set; }

        /// <summary>True while this tool holds the drive's command (LockDevice … UnlockDevice).</summary>
        public bool CommandLocked { get; private set; }

        public bool Running { get; private set; }
        public bool Reverse { get; private set; }
        public short Speed { get; private set; }
        public int Resets { get; private set; }
        public int Localizations { get; private set; }

        /// <summary>Every request and state change, for the host to print.</summary>
        public event Action<string> Log;

        public void Trace(string text)
        {
            Log?.Invoke(text);
        }

        /// <summary>Answers a request from the drive's state; null when the link is down or the request is unknown.</summary>
        public object[] Execute(string request, object[] arguments)
        {
            Func<object[], object[]> handler;
            if (InTimeout || request == null || !handlers.TryGetValue(request, out handler))
            {
                Trace(request + (InTimeout ? ": timeout" : ": unknown request"));
                return null;
            }
            lock (this)
            {
                return handler(arguments ?? new object[0]);
            }
        }

        /// <summary>The addresses or ids of a request: ushorts given one by one, in arrays or in lists.</summary>
        public static List<ushort> Ids(object[] arguments)
        {
            var ids = new List<ushort>();
            foreach (object argument in arguments)
            {
                if (argument is System.Collections.IEnumerable list && !(argument is string))
                {
                    foreach (object item in list) ids.Add(System.Convert.ToUInt16(item, CultureInfo.InvariantCulture));
                }
                else if (argument != null)
                {
                    ids.Add(System.Convert.ToUInt16(argument, CultureInfo.InvariantCulture));
                }
            }
            return ids;
        }

        private object[] ReadObjects(object[] arguments)
        {
            var results = Ids(arguments).Select(id =>
            {
                byte[] value;
                bool found = Objects.TryGetValue(id, out value);
                return new ReadObjectResult
                {
                    value = found ? (byte[])value.Clone() : new byte[0],
                    length = found ? value.Length : 0,
                    result = found ? eReadWriteObj.OK : eReadWriteObj.Error
                };
            }).ToArray();
            return new object[] { results.All(r => r.result == eReadWriteObj.OK), results };
        }

        private object[] ReadParams(object[] arguments)
        {
            var results = Ids(arguments).Select(address =>
            {
                uint value;
                bool found = Parameters.TryGetValue(address, out value);
                return new ReadParamResult { value = value, result = found ? eReadWriteParam.Read_OK : eReadWriteParam.Error };
            }).ToArray();
            return new object[] { results.All(r => r.result == eReadWriteParam.Read_OK), results };
        }

        private object[] WriteParams(object[] arguments)
        {
            var written = new List<eReadWriteParam>();
            foreach (object argument in arguments)
            {
                if (argument is IDictionary<ushort, WriteParamArgs> values)
                {
                    foreach (var pair in values)
                    {
                        bool known = Parameters.ContainsKey(pair.Key);
                        if (known)
                        {
                            Parameters[pair.Key] = pair.Value.value;
                            Trace(string.Format(CultureInfo.InvariantCulture, "parameter {0} = {1}", pair.Key, pair.Value.value));
                        }
                        written.Add(known ? eReadWriteParam.RW_SUCCESS : eReadWriteParam.Error);
                    }
                }
            }
            return new object[] { written.All(w => w == eReadWriteParam.RW_SUCCESS), written.ToArray() };
        }

        private object[] GetCommandStatus(object[] arguments)
        {
            return new object[] { !CommandRefused };
        }

        private object[] LockDevice(object[] arguments)
        {
            if (CommandRefused) return new object[] { false };
            CommandLocked = true;
            Trace("command taken");
            return new object[] { true };
        }

        private object[] UnlockDevice(object[] arguments)
        {
            bool wasLocked = CommandLocked;
            CommandLocked = false;
            Running = false;
            Trace("command released");
            return new object[] { wasLocked };
        }

        /// <summary>{run, reset, reverse, speed}: accepted only while this tool holds the command.</summary>
        private object[] WriteCmdAndTarget(object[] arguments)
        {
            if (!CommandLocked || arguments.Length < 4) return new object[] { false };
            Running = (bool)arguments[0];
            if ((bool)arguments[1]) Resets++;
            Reverse = (bool)arguments[2];
            Speed = System.Convert.ToInt16(arguments[3], CultureInfo.InvariantCulture);
            Trace(string.Format(CultureInfo.InvariantCulture, "run={0} reverse={1} speed={2} resets={3}", Running, Reverse, Speed, Resets));
            return new object[] { true };
        }

        private object[] DeviceVisualLocalization(object[] arguments)
        {
            Localizations++;
            Trace("blinking (" + Localizations + ")");
            return new object[] { true };
        }

        /// <summary>Args[0] is a FileTransferArgs-like object (FilePath) or the path: {true, bytes, null} or {false, null, message}.</summary>
        private object[] UploadFile(object[] arguments)
        {
            string path = FilePath(arguments);
            byte[] data;
            bool found = path != null && Files.TryGetValue(path, out data);
            Trace("upload " + path + (found ? "" : ": no such file"));
            return found ? new object[] { true, (byte[])Files[path].Clone(), null } : new object[] { false, null, "No such file: " + path };
        }

        /// <summary>Args: the path then the bytes, or transfer args (FilePath, DataToTransfer); the file is stored: {true, null} or {false, message}.</summary>
        private object[] DownloadFile(object[] arguments)
        {
            string path = FilePath(arguments);
            byte[] data = arguments.OfType<byte[]>().FirstOrDefault() ?? TransferData(arguments);
            if (path == null || data == null) return new object[] { false, "No file or no data to download" };
            Files[path] = (byte[])data.Clone();
            Trace("download " + path + " (" + data.Length + " bytes)");
            return new object[] { true, null };
        }

        private object[] DeleteFile(object[] arguments)
        {
            string path = FilePath(arguments);
            bool removed = path != null && Files.Remove(path);
            Trace("delete " + path);
            return new object[] { removed, removed ? string.Empty : "No file " + path };
        }

        /// <summary>The drive path of a file request: a string, or the FilePath member of a transfer argument.</summary>
        public static string FilePath(object[] arguments)
        {
            foreach (object argument in arguments)
            {
                if (argument is string text) return text;
                var property = argument?.GetType().GetProperty("FilePath");
                if (property != null) return property.GetValue(argument) as string;
                var field = argument?.GetType().GetField("FilePath");
                if (field != null) return field.GetValue(argument) as string;
            }
            return null;
        }

        /// <summary>
        /// Loads a drive file: &lt;Drive&gt; with &lt;Parameter address value/&gt;, &lt;Object id value="hex bytes"/&gt;,
        /// &lt;File path source="file beside the drive file"/&gt; or &lt;File path base64/&gt;, and the state attributes
        /// timeout and commandRefused.
        /// </summary>
        public static SimulatedDrive Load(string path)
        {
            var drive = new SimulatedDrive();
            var document = new XmlDocument();
            document.Load(path);
            XmlElement root = document.DocumentElement;
            drive.InTimeout = root.GetAttribute("timeout") == "true";
            drive.CommandRefused = root.GetAttribute("commandRefused") == "true";
            foreach (XmlElement element in root.SelectNodes("Parameter"))
            {
                drive.Parameters[Number16(element.GetAttribute("address"))] = (uint)Number(element.GetAttribute("value"));
            }
            foreach (XmlElement element in root.SelectNodes("Object"))
            {
                drive.Objects[Number16(element.GetAttribute("id"))] = Hex(element.GetAttribute("value"));
            }
            foreach (XmlElement element in root.SelectNodes("File"))
            {
                string source = element.GetAttribute("source");
                drive.Files[element.GetAttribute("path")] = source.Length > 0
                    ? File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), source))
                    : Convert.FromBase64String(element.GetAttribute("base64"));
            }
            // Each other part of this class reads its own state from the drive file in a method Load…State(root).
            foreach (var method in typeof(SimulatedDrive).GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
            {
                if (method.Name.StartsWith("Load") && method.Name.EndsWith("State") && method.GetParameters().Length == 1)
                {
                    method.Invoke(drive, new object[] { root });
                }
            }
            return drive;
        }

        public static long Number(string text)
        {
            text = (text ?? "0").Trim();
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? long.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : long.Parse(text, CultureInfo.InvariantCulture);
        }

        private static ushort Number16(string text)
        {
            return (ushort)Number(text);
        }

        public static byte[] Hex(string text)
        {
            string hex = new string((text ?? string.Empty).Where(Uri.IsHexDigit).ToArray());
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }
    }
}
