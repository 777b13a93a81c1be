/*
 * Carries three settable boolean results of a topology check, with no logic of its own.
 */
namespace RENLAVO.SysDev.System
{
    public class CheckTopologyResponse
    {
        public bool TopologyMatch { get; set; }
        public bool TopologySupported { get; set; }
        public bool DynamicTopologyUpdateRequired { get; set; }
        /// <summary>
        /// All three flags start false until a caller sets them.
        /// </summary>
        public CheckTopologyResponse()
        {
        }
    }
}
