/*
 * Overrides the inherited SizeOfConfig property so this encoder always reports a fixed 3046.
 */
using PrmFileEncoder;

namespace OptionEthernetFileEncoder
{
    public partial class OptionEthernetEncoder : AdvancedEtherNet
    {
        protected override int SizeOfConfig
        {
            get
            {
                return 3046;
            }
        }
    }
}
