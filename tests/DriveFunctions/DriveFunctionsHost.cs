using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Services;
using Host;
using ParametersManager.Valorizations.Model;
using Xunit;
using static OpalDtm.Tests.Connection.ConfPackage;

namespace OpalDtm.Tests.DriveFunctions
{
    /// <summary>The drive's functions (031) as the example runs them: by id on the drive device, each on its own thread.</summary>
    public static class DriveFunctionsHost
    {
        public const string Model = "{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters";
        public const string Ram = Model + "|CFG#RAM|PRM#";

        /// <summary>Starts the function and waits for its end, the thread's messages handled meanwhile (the message boxes are answered so).</summary>
        public static void RunFunction(this DtmHost host, string functionId, params object[] arguments)
        {
            Assert.Equal(new object[] { true }, host.Run("Drive", functionId, arguments));
            var function = (AsynchronousService)host.Device("Drive").GetService(functionId);
            for (int wait = 0; wait < 3000 && function.IsRunning; wait++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.False(function.IsRunning);
        }

        /// <summary>The texts of the message boxes shown so far.</summary>
        public static List<string> MessageBoxes(this DtmHost host)
        {
            lock (host.Kernel.ServicesManager.Events)
            {
                return host.Kernel.ServicesManager.Events.Where(e => e.Key == "MessageBox").Select(e => e.Value).ToList();
            }
        }

        /// <summary>A configuration package of the donor's files (package path, model file), its compatibility file and manifest.</summary>
        public static byte[] Package(DtmHost donor, params string[] files)
        {
            IModel model = (IModel)donor.Element(Model);
            byte[] compat = model.GetFileContent("PrdConfigPackCompat", "V1", string.Empty);
            var entries = files.Select(f => Pair(f, model.GetFileContent(f.Split('/').Last().Split('.')[0], "V1", string.Empty)))
                .Concat(new[] { Pair("/PrdConfigPackCompat.cfg", compat), Pair("/MANIFEST.MF", Manifest) });
            return Zip(Pair("Conf.pck", Pck(entries)), Pair("PrdConfigPackCompat.cfg", compat), Pair("MANIFEST.MF", Manifest));
        }
    }
}
