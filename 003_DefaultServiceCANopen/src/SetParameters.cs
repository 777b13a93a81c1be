/*
 * Writes values from a caller-supplied table of CANopenParameter entries into the device
 * parameters that share their index and sub-index.
 */
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using Tools.Collection;

namespace DefaultServiceCANopen
{
    public class SetParameters : ParametersIndex
    {
        private const string SERVICE_ID = "SetParameters";

        public SetParameters(IServiceOwner serviceOwner) : base("SetParameters", serviceOwner)
        {
        }

        #region Private

        protected override object[] InternalDoExecute(params object[] arguments)
        {
            var dictionary = (DoubleDictionnary<uint, uint, CANopenParameter>)arguments[0];
            uint index;
            uint subIndex;
            foreach (var parameter in dictionary.Values)
            {
                index = parameter.index;
                subIndex = parameter.subIndex;
                if (indexDictionary.ContainsKeys(index, subIndex))
                {
                    // The attribute converts the text itself, with this service as sender, which
                    // can trigger the OnParameterChanged subscription from ParametersIndex; keys
                    // the device lacks are skipped silently.
                    indexDictionary[index, subIndex].GetAttribute("Value").ChangeFromString(this, parameter.value);
                }
            }
            return new object[0];
        }

        #endregion
    }
}
