// Stand-in for the operate monitoring library: the base of a device's operate monitoring loop and its I/O entries.
using System.Collections.Generic;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace Operate.MonitoringServices
{
    /// <summary>The loop that keeps the operate screen's values up to date while the device is connected.</summary>
    public abstract partial class OperateMonitoringService : AsynchronousServiceLoop
    {
        public const string OperateMonitoringServiceId = "OperateMonitoringService";

        protected OperateMonitoringService(IDeviceBrick serviceOwner)
            : base(OperateMonitoringServiceId, serviceOwner)
        {
        }

        /// <summary>The parameters each step reads from the device; null when there are none.</summary>
        protected abstract IList<IParameter> GetUploadParameters();
    }

    /// <summary>An input or output of the drive: the id of its parameter and that parameter's path in the model.</summary>
    public partial class OperateIO
    {
        public OperateIO(string id, string path)
        {
            ID = id;
            Path = path;
        }

        public string ID { get; private set; }

        public string Path { get; private set; }
    }

    /// <summary>
    /// The active level of an output: the parameter that sets it, that parameter's address on the device, and whether
    /// the output is active at the high level.
    /// </summary>
    public partial class IOActiveLevel
    {
        public IOActiveLevel(string id, bool activeLevel)
        {
            ID = id;
            ActiveLevel = activeLevel;
        }

        public string ID { get; private set; }

        public short Address { get; set; }

        public bool ActiveLevel { get; set; }
    }
}
