/*
 * Adds no behaviour of its own; the constructor passes the handler manager straight to the
 * inherited gating-off status handler.
 */
using CommonDtmComponent.DtmOperations;
using CommonDtmInterfaces;

namespace OpalParametersManager
{
    internal class OpalDtmGatingOffStatusHandler : DtmGatingOffStatusHandler
    {
        public OpalDtmGatingOffStatusHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager) { }
    }
}
