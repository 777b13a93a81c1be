// Stand-in for the drive: the safety module (object 0x2405) and its asynchronous requests, whose progress is
// read with GetAsyncServiceStatus.
using System;
using System.Globalization;
using System.Xml;

namespace Drive
{
    public partial class SimulatedDrive
    {
        public const ushort SafetyStatusObject = 0x2405;
        private const byte SafetyService = 0x24;

        /// <summary>Safety configuration states: 3 received and waiting for validation, 4 validated, 1 confirmed.</summary>
        public const byte SafetyReceived = 3;
        public const byte SafetyValidated = 4;
        public const byte SafetyConfirmed = 1;

        private byte safetyRequestId;
        private byte pendingCode;
        private byte pendingId;
        private int pendingPolls;
        private Action pendingEffect;

        public byte SafetyStatus { get; private set; }
        public bool SafetyLocked { get; private set; }
        public ushort SafetyCrc1 { get; private set; }
        public ushort SafetyCrc2 { get; private set; }
        public string SafetyPassword { get; private set; } = string.Empty;

        /// <summary>How many status polls an asynchronous safety request takes before it is done.</summary>
        public int SafetyPolls { get; set; } = 1;

        private void RegisterSafetyHandlers()
        {
            handlers["ConfigureSafetyPassword"] = arguments => StartSafetyRequest(0x01, Text(arguments, 1) == SafetyPassword,
                () => SafetyPassword = Text(arguments, 0));
            handlers["SafetyLockUnlock"] = arguments => StartSafetyRequest(0x02, Text(arguments, 0) == SafetyPassword,
                () => SafetyLocked = !SafetyLocked);
            handlers["SafetyValidation"] = arguments => StartSafetyRequest(0x03,
                !SafetyLocked && SafetyStatus == SafetyReceived && Word(arguments, 0) == SafetyCrc2 && Word(arguments, 1) == SafetyCrc1,
                () => SafetyStatus = SafetyValidated);
            handlers["ConfirmSafetyConfiguration"] = arguments => StartSafetyRequest(0x04, SafetyStatus == SafetyValidated && Word(arguments, 0) == SafetyCrc2,
                () => { SafetyStatus = SafetyConfirmed; SafetyLocked = true; });
            handlers["GetAsyncServiceStatus"] = GetAsyncServiceStatus;
        }

        /// <summary>&lt;Safety status crc1 crc2 locked password polls/&gt;: the safety module's state.</summary>
        private void LoadSafetyState(XmlElement root)
        {
            var safety = root.SelectSingleNode("Safety") as XmlElement;
            if (safety == null) return;
            SafetyStatus = (byte)Number(safety.GetAttribute("status"));
            SafetyCrc1 = (ushort)Number(safety.GetAttribute("crc1"));
            SafetyCrc2 = (ushort)Number(safety.GetAttribute("crc2"));
            SafetyLocked = safety.GetAttribute("locked") == "true";
            SafetyPassword = safety.GetAttribute("password");
            if (safety.HasAttribute("polls")) SafetyPolls = (int)Number(safety.GetAttribute("polls"));
            UpdateSafetyObject();
        }

        /// <summary>An accepted request gets an id (1-255) and takes effect once its polls are done: {accepted, id}.</summary>
        private object[] StartSafetyRequest(byte code, bool accepted, Action effect)
        {
            if (!accepted)
            {
                Trace(string.Format(CultureInfo.InvariantCulture, "safety request 0x{0:X2} refused", code));
                return new object[] { false, (byte)0 };
            }
            safetyRequestId = (byte)(safetyRequestId % 255 + 1);
            pendingCode = code;
            pendingId = safetyRequestId;
            pendingPolls = SafetyPolls;
            pendingEffect = effect;
            Trace(string.Format(CultureInfo.InvariantCulture, "safety request 0x{0:X2} started ({1})", code, pendingId));
            return new object[] { true, pendingId };
        }

        /// <summary>{0x24, service code, id}: {true, id} while the request runs, {true, 0} once done, {false, 0} for another request.</summary>
        private object[] GetAsyncServiceStatus(object[] arguments)
        {
            if (arguments.Length < 3 || Convert.ToByte(arguments[0]) != SafetyService || Convert.ToByte(arguments[1]) != pendingCode
                || Convert.ToByte(arguments[2]) != pendingId || pendingId == 0)
            {
                return new object[] { false, (byte)0 };
            }
            if (--pendingPolls > 0)
            {
                return new object[] { true, pendingId };
            }
            pendingEffect();
            pendingId = 0;
            UpdateSafetyObject();
            Trace(string.Format(CultureInfo.InvariantCulture, "safety request 0x{0:X2} done: status {1}, {2}", pendingCode, SafetyStatus, SafetyLocked ? "locked" : "unlocked"));
            return new object[] { true, (byte)0 };
        }

        /// <summary>Object 0x2405: status, unlocked flag, CRC2 and CRC1 (low byte first), then four spare bytes.</summary>
        private void UpdateSafetyObject()
        {
            var value = new byte[10];
            value[0] = SafetyStatus;
            value[1] = (byte)(SafetyLocked ? 0 : 1);
            BitConverter.GetBytes(SafetyCrc2).CopyTo(value, 2);
            BitConverter.GetBytes(SafetyCrc1).CopyTo(value, 4);
            Objects[SafetyStatusObject] = value;
        }

        private static string Text(object[] arguments, int index)
        {
            return arguments.Length > index ? arguments[index] as string ?? string.Empty : string.Empty;
        }

        private static ushort Word(object[] arguments, int index)
        {
            return arguments.Length > index ? Convert.ToUInt16(arguments[index], CultureInfo.InvariantCulture) : (ushort)0;
        }
    }
}
