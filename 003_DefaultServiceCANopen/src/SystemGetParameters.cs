/*
 * Answers a system-level read request. The XML request lists Param elements by index and subIndex,
 * and each becomes a CANopenParameter defaulting to "0". The table is passed to every sub-device
 * that exposes GetParameters. The filled values come back as a GetParametersRet XML string in a
 * one-element array.
 */
using ArchitectureLayer.Services;
using Tools.Collection;
using System.Collections.Generic;

namespace DefaultServiceCANopen
{
    public class SystemGetParameters : ParametersIndex
    {
        public SystemGetParameters(IServiceOwner owner) : base("SystemGetParameters", owner)
        {
        }

        protected override object[] InternalDoExecute(params object[] arguments)
        {
            object[] res = null;
            // Re-targets the inherited deviceOwner to this system brick; the base class has
            // already built its index before this runs.
            deviceOwner = (RENLAVO.SysDev.Architecture.SystemDeviceBrick)owner;

            if (deviceOwner.SubDevices == null || deviceOwner.SubDevices.Count == 0)
            {
                // Without sub-devices, the result holds a single null element instead of an XML
                // string.
                res = new object[1];
            }
            else
            {
                var subDevice = new DoubleDictionnary<uint, uint, CANopenParameter>();
                var reader = Tools.Xml.Reading.CreateXmlReader((string)(arguments[0]), true);
                while (reader.ReadToFollowing("Param"))
                {
                    // Attributes are parsed as decimal uint; a missing attribute or non-numeric
                    // text throws.
                    var index = uint.Parse(reader.GetAttribute("index"));
                    var subIndex = uint.Parse(reader.GetAttribute("subIndex"));
                    subDevice.Add(index, subIndex, new CANopenParameter(index, subIndex, "0"));
                }
                reader.Close();

                foreach (var subDevice2 in deviceOwner.SubDevices.Values)
                {
                    if (subDevice2.SynchronousServiceExists("GetParameters"))
                    {
                        // All sub-devices share one table, so a key matched by several
                        // GetParameters services ends with the value from the last one visited.
                        // For example, a request with index="4096" subIndex="0" that no sub-device
                        // matches returns value="0".
                        var subRes = subDevice2.ExecuteSynchronousDeviceService("GetParameters", subDevice);
                    }
                }
                var xmlString = GenerateOutputBuffer(subDevice.Values);
                res = new object[1];
                res[0] = xmlString;
            }

            return res;
        }

        private string GenerateOutputBuffer(IEnumerable<CANopenParameter> parameters)
        {
            var sb = new System.Text.StringBuilder();
            using (var writer = Tools.Xml.Writing.CreateXmlWriter(true, true, sb))
            {
                Tools.Xml.Writing.StartBuffer(writer, "GetParametersRet");
                foreach (var parameter in parameters)
                {
                    writer.WriteStartElement("Param");
                    writer.WriteAttributeString("index", parameter.index.ToString());
                    writer.WriteAttributeString("subIndex", parameter.subIndex.ToString());
                    writer.WriteAttributeString("value", parameter.value);
                    writer.WriteEndElement();
                }
                Tools.Xml.Writing.CloseBuffer(writer);
            }
            return sb.ToString();
        }
    }
}
