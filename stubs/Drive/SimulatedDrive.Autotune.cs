// Stand-in for the drive: autotune requests.
namespace Drive
{
    public partial class SimulatedDrive
    {
        /// <summary>True once an autotune has run and until it is cleared.</summary>
        public bool Autotuned { get; private set; }

        private void RegisterAutotuneHandlers()
        {
            handlers["Autotune"] = arguments => SetAutotune(true);
            handlers["ClearAutotune"] = arguments => SetAutotune(false);
        }

        private object[] SetAutotune(bool done)
        {
            Autotuned = done;
            Trace(done ? "autotune done" : "autotune cleared");
            return new object[] { true };
        }
    }
}
