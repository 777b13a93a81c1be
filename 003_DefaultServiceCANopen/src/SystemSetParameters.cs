/*
 * Forwards a system-level write request. It parses the XML Param elements into a table of index,
 * sub-index and value. It then hands that same table to every sub-device that exposes
 * SetParameters, and each applies only the keys it indexes.
 */
using ArchitectureLayer.Services;
using Tools.Collection;

namespace DefaultServiceCANopen
{
    public class SystemSetParameters : ParametersIndex
    {
        public SystemSetParameters(IServiceOwner serviceOwner) : base("SystemSetParameters", serviceOwner)
        {
        }

        #region Overrides

        protected override object[] InternalDoExecute(params object[] arguments)
        {
            uint index;
            uint subIndex;
            string value;

            var parametersIndex = new DoubleDictionnary<uint, uint, CANopenParameter>();

            var reader = Tools.Xml.Reading.CreateXmlReader((string)arguments[0], true);
            while (reader.ReadToFollowing("Param"))
            {
                index = uint.Parse(reader.GetAttribute("index"));
                subIndex = uint.Parse(reader.GetAttribute("subIndex"));
                // A missing value attribute leaves value null, which is forwarded as is; index and
                // subIndex must parse as decimal uint or the call throws.
                value = reader.GetAttribute("value");
                var parameter = new CANopenParameter(index, subIndex, value);
                parametersIndex.Add(index, subIndex, parameter);
            }

            reader.Close();

            foreach (var subDevice in deviceOwner.SubDevices.Values)
            {
                if (subDevice.SynchronousServiceExists("SetParameters"))
                {
                    var subRes = subDevice.ExecuteSynchronousDeviceService("SetParameters", parametersIndex);
                }
            }

            // Sub-device results are not collected; the reply is always an empty array.
            return new object[0];
        }

        #endregion
    }
}
