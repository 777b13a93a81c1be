// Stand-in for the drive: password protection (parameters 8051-8053, lock state) and the configuration info
// object 129 that reports CGTY, the protection state and the transfer rights.
using System;
using System.Linq;
using System.Text;
using System.Xml;
using DriveTransportServices.DriveTransportTypes;

namespace Drive
{
    public partial class SimulatedDrive
    {
        public const ushort PasswordAddress = 8051;
        public const ushort DlrAddress = 8118;
        public const ushort UlrAddress = 8119;
        public const ushort ConfigurationInfoObject = 129;

        private bool hasProtection;

        /// <summary>True while a set password locks the drive: parameter writes are then refused.</summary>
        public bool Locked { get; set; }

        /// <summary>The configuration type the drive reports in object 129 (0 standard, 10 OEM).</summary>
        public short Cgty { get; set; }

        /// <summary>
        /// The password held in parameters 8051-8053, six characters (two a register, padded with '0'), or "" when none
        /// is set; setting it gives the drive its protection (object 129).
        /// </summary>
        public string Password
        {
            get
            {
                var bytes = Enumerable.Range(0, 3).SelectMany(i => BitConverter.GetBytes((ushort)ParameterValue((ushort)(PasswordAddress + i)))).ToArray();
                return bytes.All(b => b == 0) ? string.Empty : Encoding.ASCII.GetString(bytes);
            }
            set
            {
                hasProtection = true;
                byte[] bytes = new byte[6];
                if (!string.IsNullOrEmpty(value))
                {
                    Encoding.ASCII.GetBytes(value.PadRight(6, '0').Substring(0, 6)).CopyTo(bytes, 0);
                }
                for (int i = 0; i < 3; i++)
                {
                    Parameters[(ushort)(PasswordAddress + i)] = BitConverter.ToUInt16(bytes, 2 * i);
                }
            }
        }

        /// <summary>The protection state of object 129: 0 unprotected, 1 protected and unlocked, 2 protected and locked.</summary>
        public short ProtectionState
        {
            get { return (short)(Password.Length == 0 ? 0 : Locked ? 2 : 1); }
        }

        private void RegisterProtectionHandlers()
        {
            handlers["ConfigurePassword"] = ConfigurePassword;
            handlers["LockUnlock"] = LockUnlock;
            // Object 129 follows the protection state and the ULR/DLR parameters; a locked drive refuses writes.
            var readObjects = handlers["ReadObjects"];
            handlers["ReadObjects"] = arguments =>
            {
                if (hasProtection) Objects[ConfigurationInfoObject] = ConfigurationInfo();
                return readObjects(arguments);
            };
            var writeParams = handlers["WriteParamsNonCons"];
            handlers["WriteParamsNonCons"] = arguments =>
            {
                if (hasProtection && Locked)
                {
                    Trace("write refused: drive locked");
                    return new object[] { false, new[] { eReadWriteParam.Error } };
                }
                return writeParams(arguments);
            };
        }

        /// <summary>&lt;Protection password="…" locked="true|false" cgty="…"/&gt;: the drive's password, lock and configuration type.</summary>
        private void LoadProtectionState(XmlElement root)
        {
            var protection = root.SelectSingleNode("Protection") as XmlElement;
            if (protection == null) return;
            Password = protection.GetAttribute("password");
            Locked = protection.GetAttribute("locked") == "true";
            Cgty = (short)Number(protection.HasAttribute("cgty") ? protection.GetAttribute("cgty") : "0");
        }

        /// <summary>{new password, current password}: accepted when the current one matches the drive's (or none is set).</summary>
        private object[] ConfigurePassword(object[] arguments)
        {
            string newPassword = arguments.Length > 0 ? arguments[0] as string : null;
            string currentPassword = arguments.Length > 1 ? arguments[1] as string : null;
            if (Password.Length > 0 && Password != (currentPassword ?? string.Empty).PadRight(6, '0'))
            {
                Trace("password refused");
                return new object[] { false };
            }
            Password = newPassword;
            if (Password.Length == 0) Locked = false;
            Trace(Password.Length == 0 ? "password removed" : "password set");
            return new object[] { true };
        }

        /// <summary>{password}: with the drive's password, a locked drive is unlocked and an unlocked one locked.</summary>
        private object[] LockUnlock(object[] arguments)
        {
            string password = arguments.Length > 0 ? arguments[0] as string : null;
            if (Password.Length == 0 || Password != (password ?? string.Empty).PadRight(6, '0'))
            {
                Trace("lock/unlock refused");
                return new object[] { false };
            }
            Locked = !Locked;
            Trace(Locked ? "drive locked" : "drive unlocked");
            return new object[] { true };
        }

        /// <summary>Object 129: bytes 4-5 CGTY, 6-7 protection state, 8-9 ULR, 10-11 DLR, each high byte first.</summary>
        private byte[] ConfigurationInfo()
        {
            var value = new byte[12];
            short[] words = { Cgty, ProtectionState, (short)ParameterValue(UlrAddress), (short)ParameterValue(DlrAddress) };
            for (int i = 0; i < words.Length; i++)
            {
                value[4 + 2 * i] = (byte)(words[i] >> 8);
                value[5 + 2 * i] = (byte)words[i];
            }
            return value;
        }

        private uint ParameterValue(ushort address)
        {
            uint value;
            return Parameters.TryGetValue(address, out value) ? value : 0;
        }
    }
}
