// Stand-in for the frame's GUI manager: the functional properties that the parts set on panels.
using System.Collections.Generic;
using ArchitectureLayer.Architecture;

namespace GUIManager.Architecture
{
    /// <summary>The GUI manager: it keeps, per panel, the functional properties set on it (e.g. a column header).</summary>
    public partial class GUIManagerBrick : IAccessible
    {
        private readonly Dictionary<string, Dictionary<string, object>> functionalProperties = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>The properties set so far, by panel id and property id.</summary>
        public IReadOnlyDictionary<string, Dictionary<string, object>> FunctionalProperties
        {
            get { return functionalProperties; }
        }

        public void SetFunctionalProperty(string panelId, string propertyId, object value)
        {
            lock (functionalProperties)
            {
                Dictionary<string, object> properties;
                if (!functionalProperties.TryGetValue(panelId, out properties))
                {
                    properties = new Dictionary<string, object>();
                    functionalProperties[panelId] = properties;
                }
                properties[propertyId] = value;
            }
        }
    }
}
