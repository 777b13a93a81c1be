/*
 * Copies current parameter values into a caller-supplied table of CANopenParameter entries,
 * matched by index and sub-index against the device's inherited index.
 */
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using Tools.Collection;

namespace DefaultServiceCANopen
{
    public class GetParameters : ParametersIndex
    {
        private const string SERVICE_ID = "GetParameters";

        public GetParameters(IServiceOwner serviceOwner) : base("GetParameters", serviceOwner)
        {
        }

        protected override object[] InternalDoExecute(params object[] arguments)
        {
            // Values are written into the caller's objects in place; unmatched entries keep their
            // previous value, and the returned array is always empty.
            var dictionary = (DoubleDictionnary<uint, uint, CANopenParameter>)arguments[0];
            foreach (var parameter in dictionary.Values)
            {
                if (indexDictionary.ContainsKeys(parameter.index, parameter.subIndex))
                {
                    var valueString = indexDictionary[parameter.index, parameter.subIndex].GetAttribute("Value").AsString();
                    parameter.value = valueString;
                }
            }
            return new object[0];
        }
    }
}
