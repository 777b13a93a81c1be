// Stand-in for the functions manager's function services: a user function run on its own thread.
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

namespace DD.FM.Architecture
{
    /// <summary>A function of the functions model: BeforeRun, ExecuteFunction, then AfterRun, whose result says whether it ran.</summary>
    public abstract partial class FunctionService : AsynchronousService
    {
        protected string functionModelId;
        private bool executed;

        protected FunctionService(string functionModelId, string serviceId, IArchitectureElement serviceOwner)
            : base(serviceId, serviceOwner as IServiceOwner)
        {
            this.functionModelId = functionModelId;
        }

        protected abstract bool ExecuteFunction();

        protected override void OnRun(params object[] arguments)
        {
            executed = ExecuteFunction();
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { executed };
        }
    }
}
