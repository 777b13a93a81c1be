using System;

namespace CommonDtmShared.PanelBuilder
{
    /// <summary>
    /// Brick reference information
    /// </summary>
    [Serializable]
    public class BrickReferenceInfo
    {
        /// <summary>
        /// Parameterless constructor kept for serializers that build the object before filling its
        /// properties.
        /// </summary>
        public BrickReferenceInfo()
        {
        }

        /// <summary>
        /// Gets or sets the drive reference.
        /// </summary>
        public string DriveReference { get; set; }

        /// <summary>
        /// Gets or sets the brick reference.
        /// </summary>
        public string BrickReference { get; set; }

        /// <summary>
        /// Gets or sets the power module reference.
        /// </summary>
        public string PowerModuleReference { get; set; }

        /// <summary>
        /// Gets or sets the NCV value.
        /// </summary>
        public string NCV { get; set; }

        /// <summary>
        /// Gets or sets the VCAL value.
        /// </summary>
        public string VCAL { get; set; }

        /// <summary>
        /// Gets or sets the WCAL value.
        /// </summary>
        public string WCAL { get; set; }
    }
}
