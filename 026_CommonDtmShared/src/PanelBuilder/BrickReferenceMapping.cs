using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CommonDtmShared.PanelBuilder
{
    /// <summary>
    /// Brick reference mapping
    /// </summary>
    [Serializable]
    public class BrickReferenceMapping
    {
        /// <summary>
        /// Parameterless constructor kept so XML and binary serializers can create the mapping
        /// before setting BrickReferenceInfo, which stays null until assigned.
        /// </summary>
        public BrickReferenceMapping()
        {
        }

        /// <summary>
        /// Gets or sets the brick reference information.
        /// </summary>
        /// <value>
        /// The brick reference information.
        /// </value>
        public BrickReferenceInfo BrickReferenceInfo { get; set; }
    }

    /// <summary>
    /// Brick reference mapping info collection
    /// </summary>
    [Serializable]
    public class BrickReferenceMappingInfoCollection
    {
        /// <summary>
        /// Gets or sets the brick reference mappings.
        /// </summary>
        /// <value>
        /// The brick reference mappings.
        /// </value>
        [XmlArray("BrickReferenceMappings"), XmlArrayItem("BrickReferenceMapping")]
        public List<BrickReferenceMapping> BrickReferenceMappings { get; set; }

        /// <summary>
        /// The list starts empty, not null, so callers can add mappings at once and an empty
        /// collection serializes as an empty BrickReferenceMappings element.
        /// </summary>
        public BrickReferenceMappingInfoCollection()
        {
            BrickReferenceMappings = new List<BrickReferenceMapping>();
        }
    }
}
