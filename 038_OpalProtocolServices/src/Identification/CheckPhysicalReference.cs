/*
 * Runs as a synchronous service under a fixed identifier, and every execution reports a single
 * true result.
 */
namespace OpalProtocolServices.Identification
{
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;

    [DefaultService(true)]
    internal class CheckPhysicalReference : SynchronousService
    {
        private const string SERVICE_ID = "CheckPhysicalReference";

        /// <summary>
        /// The owner is cast to IServiceOwner for the base constructor, so a non-null owner that
        /// doesn't implement it throws here.
        /// </summary>
        public CheckPhysicalReference(IDeviceBrick serviceOwner) 
            : base(SERVICE_ID, (IServiceOwner)serviceOwner)
        {
        }

        /// <summary>
        /// Checks the reference.
        /// </summary>
        /// <param name="arguments">The arguments. (Empty)</param>
        /// <returns>(True)</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // The arguments are never read, so any input, even null, gives this result.
            return new object[] { true };
        }
    }
}
