// Stand-in for the frame's parameters manager brick: the steps after Init that the frame runs on every brick.
namespace ParametersManager.Architecture
{
    public partial class ParametersManagerBrick
    {
        /// <summary>The frame has applied the topology to the devices; a drive's brick reacts to it.</summary>
        public virtual void TopologyApplied()
        {
        }
    }
}
