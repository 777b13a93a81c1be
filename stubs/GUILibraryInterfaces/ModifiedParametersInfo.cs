// Stand-in for the GUI library's data objects: one modified parameter as the list of modifications shows it.
namespace GUILibraryInterfaces.DataObjects.Common
{
    /// <summary>A modified parameter: its code, label, current value and the value kept with the project.</summary>
    public class ModifiedParametersInfo
    {
        public string Code { get; set; }
        public string LongLabel { get; set; }
        public string CurrentValue { get; set; }
        public string PersistedValue { get; set; }
    }
}
