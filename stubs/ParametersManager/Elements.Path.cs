// Stand-in for the frame's parameters manager: a parameter's path in its model.
namespace ParametersManager.Valorizations.Parameters
{
    public partial interface IParameter
    {
        /// <summary>The path of the parameter inside its parameters manager, e.g. "MDL#DeviceParameters|CFG#RAM|PRM#ACC".</summary>
        string Path { get; }
    }
}
