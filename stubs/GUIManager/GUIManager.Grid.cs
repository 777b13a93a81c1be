// Stand-in for the frame's GUI manager: a functional property set for every panel (e.g. a grid column to hide).
namespace GUIManager.Architecture
{
    public partial class GUIManagerBrick
    {
        /// <summary>The panel id under which a property set for every panel is kept.</summary>
        public const string AllPanels = "";

        /// <summary>Sets a functional property for every panel, e.g. ("HideColumn", "CompareValue").</summary>
        public void SetFunctionalProperty(string propertyId, object value)
        {
            SetFunctionalProperty(AllPanels, propertyId, value);
        }
    }
}
