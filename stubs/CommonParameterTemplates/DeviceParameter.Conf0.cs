// Stand-in for the common parameter templates: the displayed text of a device parameter's configuration 0 value.
namespace CommonParameterTemplates
{
    public partial class DeviceParameter
    {
        /// <summary>The configuration 0 value as shown (with its unit), kept for the GUI.</summary>
        public string DisplayedConf0Value
        {
            get { return GetAttributeValue("DisplayedConf0Value"); }
            set { SetText("DisplayedConf0Value", value); }
        }
    }
}
