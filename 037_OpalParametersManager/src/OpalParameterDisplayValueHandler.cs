/*
 * Lists the enumerated parameter ids that the base display-value handler is told to show as
 * numbers rather than as names.
 */
using CommonDtmComponent.CommonDtmParameterManager;
using CommonDtmInterfaces;
using System.Collections.Generic;

namespace OpalParametersManager
{
    public class OpalParameterDisplayValueHandler : DtmParameterDisplayValueHandler
    {
        public OpalParameterDisplayValueHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
        }

        /// <summary>
        /// The same list is returned on every read, so a change made by any caller persists for
        /// later reads.
        /// </summary>
        private readonly List<string> _enumParametersWithNumericDisplay = new List<string>()
            {
                "TBR", "TBR2", "TFO", "LO1S", "TAR", "USB", "INTP", "INR", "URES", "R1S", "R2S", "R3S",
                "R4S", "R5S", "DO1S", "DO2S", "D11S", "D12S", "TRES", "INRT"
            };

        public override List<string> EnumParamtersWithNumericDisplay
        {
            get
            {
                return _enumParametersWithNumericDisplay;
            }
        }
    }
}
