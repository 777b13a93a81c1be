using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Host;
using Ionic.Zip;
using ParametersManager.Valorizations.Model;

namespace OpalDtm.Tests.Connection
{
    /// <summary>
    /// A drive's configuration package (User:/Drive/Conf/ConfPackage.cfg) as the export lays it out: a zip of Conf.pck,
    /// PrdConfigPackCompat.cfg and MANIFEST.MF; Conf.pck holds each file as a record (name length with its NUL, the
    /// name, the data length high byte first, the data), the two loose files among them under "/".
    /// </summary>
    public static class ConfPackage
    {
        public const string DrivePath = "User:/Drive/Conf/ConfPackage.cfg";
        public static readonly byte[] Compat = Encoding.ASCII.GetBytes("Compat");
        public static readonly byte[] Manifest = Encoding.ASCII.GetBytes("Manifest-Version: 1.0\n");

        /// <summary>The package of raw files and of the files (drive path, model file) that the host's model encodes through its encoders.</summary>
        public static byte[] Build(DtmHost donor, IEnumerable<KeyValuePair<string, string>> files, IDictionary<string, byte[]> rawFiles = null)
        {
            var entries = (rawFiles ?? new Dictionary<string, byte[]>())
                .Concat(Encoded(donor, files))
                .Concat(new[] { Pair("/PrdConfigPackCompat.cfg", Compat), Pair("/MANIFEST.MF", Manifest) });
            return Zip(Pair("Conf.pck", Pck(entries)), Pair("PrdConfigPackCompat.cfg", Compat), Pair("MANIFEST.MF", Manifest));
        }

        /// <summary>The files (drive path, model file) as the host's model encodes them.</summary>
        public static IEnumerable<KeyValuePair<string, byte[]>> Encoded(DtmHost donor, IEnumerable<KeyValuePair<string, string>> files)
        {
            IModel model = (IModel)donor.Element("{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters");
            return files.Select(f => Pair(f.Key, model.GetFileContent(f.Value, "V1", string.Empty))).ToList();
        }

        public static byte[] Pck(IEnumerable<KeyValuePair<string, byte[]>> entries)
        {
            var pck = new List<byte>();
            foreach (KeyValuePair<string, byte[]> entry in entries)
            {
                byte[] name = Encoding.ASCII.GetBytes(entry.Key + "\0");
                pck.Add((byte)name.Length);
                pck.AddRange(name);
                pck.AddRange(Enumerable.Reverse(BitConverter.GetBytes(entry.Value.Length)));
                pck.AddRange(entry.Value);
            }
            return pck.ToArray();
        }

        public static byte[] Zip(params KeyValuePair<string, byte[]>[] entries)
        {
            using (var zip = new ZipFile())
            using (var stream = new MemoryStream())
            {
                foreach (KeyValuePair<string, byte[]> entry in entries)
                {
                    zip.AddEntry(entry.Key, entry.Value);
                }
                zip.Save(stream);
                return stream.ToArray();
            }
        }

        public static KeyValuePair<string, byte[]> Pair(string name, byte[] data)
        {
            return new KeyValuePair<string, byte[]>(name, data);
        }
    }
}
