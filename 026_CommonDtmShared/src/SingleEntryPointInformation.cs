using System.Collections.Generic;
using ArchitectureLayer.Architecture;

namespace CommonDtmShared
{
    /// <summary>
    /// The single entry point: a host that runs the DTM through its control interface. It tells whether its
    /// information is to be shown, and holds the control parameters such a host hands over, by group.
    /// </summary>
    public class SingleEntryPointInformation
    {
        private readonly IKernel kernel;

        public SingleEntryPointInformation(IKernel kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>
        /// True when the DTM runs under a single entry point, i.e. through its control interface.
        /// </summary>
        public bool DisplaySingleEntryPointInformation()
        {
            return kernel != null && kernel.IsControlInterface;
        }

        /// <summary>
        /// One control parameter: its id and value, and whether the user may change it. Two parameters of the
        /// same id are the same parameter.
        /// </summary>
        public class ControlParameter
        {
            public string Id { get; set; }

            public string Value { get; set; }

            public bool LockedForUiChanges { get; set; }

            public override bool Equals(object obj)
            {
                return obj is ControlParameter other && string.Equals(Id, other.Id);
            }

            public override int GetHashCode()
            {
                return Id != null ? Id.GetHashCode() : 0;
            }
        }

        /// <summary>
        /// A group of control parameters (topology, Ethernet …). Two groups of the same id are the same group.
        /// </summary>
        public class ControlParameterGroup
        {
            public string Id { get; set; }

            public List<ControlParameter> ControlParameters { get; set; }

            public bool LockedForUiChanges { get; set; }

            public override bool Equals(object obj)
            {
                return obj is ControlParameterGroup other && string.Equals(Id, other.Id);
            }

            public override int GetHashCode()
            {
                return Id != null ? Id.GetHashCode() : 0;
            }
        }
    }
}
