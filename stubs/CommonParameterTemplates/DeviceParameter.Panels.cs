// Stand-in for the common parameter templates' device parameter as panels show it: whether it is hidden.
namespace CommonParameterTemplates
{
    public partial class DeviceParameter
    {
        /// <summary>The parameter is not shown (its attribute "Hidden"); a change is told as the attribute "Hidden".</summary>
        public bool Hidden
        {
            get { return GetAttribute("Hidden")?.AsBoolean() ?? false; }
        }
    }
}
