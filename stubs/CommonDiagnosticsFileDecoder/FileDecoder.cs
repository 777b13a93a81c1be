// Stand-in for the common diagnostics file decoder: decodes the drive's diagnostic files by a field list kept in XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using ParametersManager.Valorizations.Attributes.Enum;
using RENLAVO.SysDev.Architecture;

namespace CommonDiagnosticsFileDecoder
{
    /// <summary>One field of a diagnostic file: its name, its type, its length in bytes and, for a code, the drive
    /// parameter whose labels name it.</summary>
    public class DiagFileField
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public int Length { get; set; }

        public string Parameter { get; set; }
    }

    /// <summary>The layout of a diagnostic file, read from its structure file.</summary>
    public class EthernetDiagFileTemplate
    {
        private static readonly Dictionary<string, int> FixedLengths = new Dictionary<string, int>
        {
            { "UInt16", 2 }, { "UInt32", 4 }, { "IPAddress", 4 }, { "MACAddress", 6 }
        };

        private readonly List<DiagFileField> fields = new List<DiagFileField>();

        /// <summary>
        /// Reads &lt;FileStructure&gt; with one &lt;Field name type [length] [parameter]/&gt; per field, in the order of the
        /// file: UInt16 and UInt32 (high byte first), IPAddress, MACAddress, String (ASCII) or Reserved (skipped).
        /// </summary>
        public void CreateFileStructureTemplate(string xmlFileStructureFile)
        {
            var document = new XmlDocument { XmlResolver = null };
            document.Load(xmlFileStructureFile);
            fields.Clear();
            foreach (XmlElement element in document.DocumentElement.SelectNodes("Field"))
            {
                string type = element.GetAttribute("type");
                int length;
                if (!FixedLengths.TryGetValue(type, out length))
                {
                    length = int.Parse(element.GetAttribute("length"), CultureInfo.InvariantCulture);
                }
                fields.Add(new DiagFileField { Name = element.GetAttribute("name"), Type = type, Length = length, Parameter = element.GetAttribute("parameter") });
            }
        }

        public List<DiagFileField> GetFileTemplate()
        {
            return fields.ToList();
        }
    }

    /// <summary>Decodes the fields of a diagnostic file; the file ends where its data end.</summary>
    public class FileDecoder
    {
        private readonly List<DiagFileField> template;
        private readonly byte[] fileData;

        public FileDecoder(List<DiagFileField> template, byte[] fileData)
        {
            this.template = template ?? new List<DiagFileField>();
            this.fileData = fileData ?? new byte[0];
        }

        /// <summary>The value of each named field that the data hold: ushort, uint or text.</summary>
        public Dictionary<string, object> DecodeFileData()
        {
            var values = new Dictionary<string, object>();
            int offset = 0;
            foreach (DiagFileField field in template)
            {
                if (offset + field.Length > fileData.Length)
                {
                    break;
                }
                byte[] bytes = new byte[field.Length];
                Array.Copy(fileData, offset, bytes, 0, field.Length);
                offset += field.Length;
                object value = Decode(field, bytes);
                if (!string.IsNullOrEmpty(field.Name) && value != null)
                {
                    values[field.Name] = value;
                }
            }
            return values;
        }

        protected virtual object Decode(DiagFileField field, byte[] bytes)
        {
            switch (field.Type)
            {
                case "UInt16": return (ushort)((bytes[0] << 8) | bytes[1]);
                case "UInt32": return (uint)((bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3]);
                case "IPAddress": return string.Join(".", bytes.Select(b => b.ToString(CultureInfo.InvariantCulture)));
                case "MACAddress": return BitConverter.ToString(bytes);
                case "String": return Encoding.ASCII.GetString(bytes).TrimEnd('\0');
                default: return null;
            }
        }
    }

    /// <summary>Decodes an FDR client file: a field that names a drive parameter gives that parameter's label for its code.</summary>
    public class FdrFileDecoder : FileDecoder
    {
        private readonly IDeviceBrick device;

        public FdrFileDecoder(List<DiagFileField> template, byte[] fileData, IDeviceBrick device)
            : base(template, fileData)
        {
            this.device = device;
        }

        protected override object Decode(DiagFileField field, byte[] bytes)
        {
            object value = base.Decode(field, bytes);
            if (value == null || string.IsNullOrEmpty(field.Parameter))
            {
                return value;
            }
            var codes = device?.ParametersManager?.GetModel("DeviceParameters")?.GetConfiguration("RAM")?.GetParameter(field.Parameter)?.GetAttribute("Value") as IEnumerableAttribute;
            return codes?.GetDisplayedValueFromCode(Convert.ToString(value, CultureInfo.InvariantCulture)) ?? value;
        }
    }
}
