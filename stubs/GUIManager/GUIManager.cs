// Stand-in for the frame's GUI manager: the functional properties that the parts set on panels, and the device view's tabs.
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

namespace GUIManager.Architecture
{
    using System.Linq;
    using ArchitectureLayer.Services;

    /// <summary>
    /// The device view's tabs panel (internal services "DeviceView.TabsPanel.EnableTab" with device, tab and enabled,
    /// and "DeviceView.TabsPanel.ActivateTab" with device and tab): the GUI manager keeps each tab's "Enabled" and
    /// each device's "ActiveTab" as functional properties of the panel "&lt;device&gt;|&lt;tab&gt;" and "&lt;device&gt;".
    /// </summary>
    public class DeviceViewTabsService : SynchronousService
    {
        public DeviceViewTabsService(string serviceId, IServiceOwner serviceOwner)
            : base(serviceId, serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            GUIManagerBrick guiManager = kernel.ElementsProvider.GetElements<GUIManagerBrick>().FirstOrDefault();
            if (guiManager == null || arguments.Length < 2) return null;
            if (ServiceId.EndsWith("EnableTab") && arguments.Length > 2)
            {
                guiManager.SetFunctionalProperty(arguments[0] + "|" + arguments[1], "Enabled", arguments[2]);
            }
            else if (ServiceId.EndsWith("ActivateTab"))
            {
                guiManager.SetFunctionalProperty(arguments[0].ToString(), "ActiveTab", arguments[1]);
            }
            return null;
        }
    }
}
