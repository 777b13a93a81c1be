/*
 * A thin subclass of the base function handler manager: the constructor forwards the brick, and
 * InitializeHandler only calls the base version.
 */
using CommonDtmComponent.DeviceFunctionHandlers;
using CommonDtmInterfaces;

namespace OpalParametersManager
{
    public class OpalFunctionsHandlerManager : BaseFunctionHandlerManager
    {
        public OpalFunctionsHandlerManager(IDtmParameterManagerBrick pmBrick)
            : base(pmBrick)
        { }

        public override void InitializeHandler()
        {
            base.InitializeHandler();
        }
    }
}
