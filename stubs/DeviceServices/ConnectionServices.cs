// Stand-ins for the drive device's services that 038 starts by id and no part holds: unlock, relock, monitors, launchers.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DriveTransportServices.DriveTransportTypes;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;

namespace DeviceServices
{
    /// <summary>The drive's protection as the protection services read it: object 129 and the password parameters.</summary>
    public static class DriveProtection
    {
        public const short Unprotected = 0;
        public const short Unlocked = 1;
        public const short Locked = 2;

        /// <summary>The protection state of object 129 (bytes 6-7, high byte first); -1 when it cannot be read.</summary>
        public static short State(IProtocolsManagerPort drive)
        {
            object[] answer = drive?.ExecuteCommunicationService("ReadObjects", (ushort)129);
            ReadObjectResult[] results = answer != null && answer.Length > 1 ? answer[1] as ReadObjectResult[] : null;
            byte[] value = results != null && results.Length > 0 ? results[0].value : null;
            return value != null && value.Length >= 8 ? (short)((value[6] << 8) | value[7]) : (short)-1;
        }

        /// <summary>The password the drive holds in parameters 8051-8053 (two characters a register); "" when unread.</summary>
        public static string Password(IProtocolsManagerPort drive)
        {
            object[] answer = drive?.ExecuteCommunicationService("ReadParamsNonCons", (ushort)8051, (ushort)8052, (ushort)8053);
            ReadParamResult[] results = answer != null && answer.Length > 1 && true.Equals(answer[0]) ? answer[1] as ReadParamResult[] : null;
            if (results == null || results.Length < 3) return string.Empty;
            return Encoding.ASCII.GetString(results.SelectMany(r => BitConverter.GetBytes((ushort)r.value)).ToArray());
        }

        /// <summary>Locks an unlocked drive or unlocks a locked one with its password.</summary>
        public static bool LockUnlock(IProtocolsManagerPort drive, string password)
        {
            object[] answer = drive?.ExecuteCommunicationService("LockUnlock", password);
            return answer != null && answer.Length > 0 && true.Equals(answer[0]);
        }

        /// <summary>The text of a password handed on as a SecureString or a string.</summary>
        public static string Text(object password)
        {
            var secure = password as SecureString;
            if (secure == null) return password as string ?? string.Empty;
            IntPtr text = Marshal.SecureStringToBSTR(secure);
            try
            {
                return Marshal.PtrToStringBSTR(text);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(text);
            }
        }
    }

    /// <summary>
    /// Unlocks the protected drive for an action ({action}: 1 upload, 2 download, 3 connect, 5 and 6 upload and connect
    /// in a second session). The password is asked in a dialog that the run answers ("Cancel", or no answer, cancels);
    /// a locked drive is unlocked with it, for an unlocked one it is checked against the drive's password. Returns
    /// {unlocked, relock after the transfer (upload and download), cancelled, password}.
    /// </summary>
    public class ProtectionUnlock : SynchronousService
    {
        public ProtectionUnlock(IDeviceBrick owner) : base("ProtectionUnlock", owner) { }

        protected override object[] DoExecute(params object[] arguments)
        {
            int action = arguments.Length > 0 ? Convert.ToInt32(arguments[0]) : 0;
            string password = (kernel as Kernel)?.NextDialogAnswer();
            if (password == null || password == "Cancel")
            {
                return new object[] { false, false, true, string.Empty };
            }
            IProtocolsManagerPort drive = ((IDeviceBrick)ServiceOwner).ProtocolsManager;
            bool unlocked = DriveProtection.State(drive) == DriveProtection.Locked
                ? DriveProtection.LockUnlock(drive, password)
                : DriveProtection.Password(drive) == password.PadRight(6, '0');
            return new object[] { unlocked, unlocked && (action == 1 || action == 2), false, password };
        }
    }

    /// <summary>Locks the protected, unlocked drive again with the password given ({password}); {locked}.</summary>
    public class ProtectionRelock : SynchronousService
    {
        public ProtectionRelock(IDeviceBrick owner) : base("ProtectionRelock", owner) { }

        protected override object[] DoExecute(params object[] arguments)
        {
            IProtocolsManagerPort drive = ((IDeviceBrick)ServiceOwner).ProtocolsManager;
            string password = DriveProtection.Text(arguments.Length > 0 ? arguments[0] : null);
            bool locked = password.Length > 0 && DriveProtection.State(drive) == DriveProtection.Unlocked && DriveProtection.LockUnlock(drive, password);
            return new object[] { locked };
        }
    }

    /// <summary>A synchronous device service that starts an asynchronous service of its device and stops it at its end.</summary>
    public abstract class ServiceLauncher : SynchronousService, IAsynchronousServiceLauncher
    {
        private readonly string launchedServiceId;

        protected ServiceLauncher(string serviceId, IDeviceBrick owner, string launchedServiceId)
            : base(serviceId, owner)
        {
            this.launchedServiceId = launchedServiceId;
        }

        /// <summary>{started}: false when the device has no such service or it runs already.</summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            var device = (IDeviceBrick)ServiceOwner;
            return new object[] { device.AsynchronousServiceExists(launchedServiceId) && device.ExecuteAsynchronousDeviceService(launchedServiceId, this, arguments) };
        }

        public override void EndExecute()
        {
            ((IDeviceBrick)ServiceOwner).StopAsynchronousDeviceService(launchedServiceId);
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner serviceOwner, object[] result)
        {
        }
    }

    public class GetSessionInfoServiceManager : ServiceLauncher
    {
        public GetSessionInfoServiceManager(IDeviceBrick owner) : base("GetSessionInfoServiceManager", owner, "SessionInfoService") { }
    }

    public class DiagnosticServiceLauncher : ServiceLauncher
    {
        public DiagnosticServiceLauncher(IDeviceBrick owner) : base("DiagnosticServiceLauncher", owner, "DiagnosticService") { }
    }

    /// <summary>Starts the configuration-state loop (030's DeviceConfigurationStateService).</summary>
    public class DeviceConfigStateServiceLauncher : ServiceLauncher
    {
        public DeviceConfigStateServiceLauncher(IDeviceBrick owner) : base("DeviceConfigStateServiceLauncher", owner, "DeviceConfigurationStateService") { }
    }

    /// <summary>Asks the drive for its session info every step; TransferRightsEmpty is the last answer.</summary>
    public class SessionInfoService : AsynchronousServiceLoop
    {
        public SessionInfoService(IDeviceBrick owner) : base("SessionInfoService", owner) { }

        public bool? TransferRightsEmpty { get; private set; }

        protected override void DoOneStep()
        {
            object[] answer = ((IDeviceBrick)ServiceOwner).ProtocolsManager?.ExecuteCommunicationService("GetSessionInfo");
            TransferRightsEmpty = answer != null && answer.Length > 1 && answer[1] is bool empty ? empty : (bool?)null;
        }
    }

    /// <summary>Reads the drive's status object (0x0101) every step; Status is the last one read.</summary>
    public class DiagnosticService : AsynchronousServiceLoop
    {
        public DiagnosticService(IDeviceBrick owner) : base("DiagnosticService", owner) { }

        public byte[] Status { get; private set; }

        protected override void DoOneStep()
        {
            object[] answer = ((IDeviceBrick)ServiceOwner).ProtocolsManager?.ExecuteCommunicationService("ReadObjects", (ushort)0x0101);
            ReadObjectResult[] results = answer != null && answer.Length > 1 ? answer[1] as ReadObjectResult[] : null;
            Status = results != null && results.Length > 0 && results[0].result == eReadWriteObj.OK ? results[0].value : null;
        }
    }

    /// <summary>
    /// {"DisableDependency" | "EnableDependency"}: switches off or on the system's dependency rules of the safety module
    /// (group "Safety") while its values are set one by one; {done}.
    /// </summary>
    public class DisableEnableDependencyRules : SynchronousService
    {
        public const string Group = "Safety";

        public DisableEnableDependencyRules(IDeviceBrick owner) : base("DisableEnableDependencyRules", owner) { }

        protected override object[] DoExecute(params object[] arguments)
        {
            IDeviceBrick root = (IDeviceBrick)ServiceOwner;
            while (root.ParentDevice != null) root = root.ParentDevice;
            DependenciesEngine engine = (root as SystemDeviceBrick)?.dependenciesEngine;
            string useCase = arguments.Length > 0 ? arguments[0] as string : null;
            if (engine == null || !engine.GroupExists(Group)) return new object[] { false };
            if (useCase == "DisableDependency") engine.DisableDependencies(Group);
            else if (useCase == "EnableDependency") engine.EnableDependencies(Group);
            else return new object[] { false };
            return new object[] { true };
        }
    }
}
