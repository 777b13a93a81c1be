using Drive;
using Host;
using ParametersManager.Valorizations.Attributes;

namespace OpalDtm.Tests
{
    /// <summary>The example's path for the tests: the host stand-in built from data/ and a drive the test makes.</summary>
    public static class TestHost
    {
        public const string SystemExtraData = "{domain}#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|";
        public const string Synchronized = SystemExtraData + "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        public static DtmHost Start(SimulatedDrive drive = null)
        {
            return DtmHost.Start(DtmHost.DefaultDataFolder, drive ?? new SimulatedDrive());
        }

        public static IAttribute Attribute(this DtmHost host, string path)
        {
            return (IAttribute)host.Element(path);
        }

        public static object[] Run(this DtmHost host, string device, string serviceId, params object[] arguments)
        {
            return host.RunService(host.Device(device), serviceId, arguments);
        }
    }
}
