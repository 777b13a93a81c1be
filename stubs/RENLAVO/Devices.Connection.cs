// Stand-in for the frame's device bricks: the functions manager as the protocol services name it, and the kind of FDT host.
using DD.FM.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.Architecture
{
    public partial class DeviceBrick
    {
        /// <summary>The functions manager that shows this device's dialogs and message boxes.</summary>
        public FunctionsManagerBrick functionManager
        {
            get { return FunctionManager; }
        }
    }

    public partial class SystemDeviceBrick
    {
        private const string IsPS3FdtPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";

        /// <summary>Whether the FDT host is the PS3 one, as the environment states tell (false when they do not).</summary>
        public bool IsPS3FDT()
        {
            IAttribute isPS3Fdt = ExtraDataParametersManager?.GetAttribute(IsPS3FdtPath);
            return isPS3Fdt != null && isPS3Fdt.AsBoolean();
        }
    }
}
