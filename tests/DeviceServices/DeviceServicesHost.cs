using ArchitectureLayer.Services;
using Drive;
using Host;

namespace OpalDtm.Tests.DeviceServices
{
    /// <summary>Paths and calls the tests of 030's device services share.</summary>
    public static class DeviceServicesHost
    {
        public const string DriveModel = "{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|";
        public const string Ram = DriveModel + "CFG#RAM|";
        public const string States = TestHost.SystemExtraData + "MDL#Environment|CFG#States|CFG#ApplicativeStates|";
        public const string Topology = "{domain}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|";

        /// <summary>Runs a loop service of the drive device by its id for the given number of steps, on this thread.</summary>
        public static object[] Step(this DtmHost host, string serviceId, int steps = 1)
        {
            return ((AsynchronousServiceLoop)host.Device("Drive").GetService(serviceId)).RunSteps(steps);
        }

        public static string Text(this DtmHost host, string path)
        {
            return host.Attribute(path).AsString();
        }

        public static void Set(this DtmHost host, string path, object value)
        {
            host.Attribute(path).ChangeFrom(null, value);
        }

        /// <summary>Bytes from hex text ("01 0A").</summary>
        public static byte[] Bytes(string hex)
        {
            return SimulatedDrive.Hex(hex);
        }
    }
}
