/*
 * Holds a drive's protection state as four 16-bit values, Cgty, Psst, Ulr and Dlr, filled from a
 * drive object read or from the model. The enums name the values these fields take, and
 * ProtectionManager compares Psst with 2, the ProtectedLocked value.
 */
using System;
namespace CommonDtmShared.Protection
{
    [Serializable]
    public class ProtectionOptions
    {
        public enum CurrentAction
        {
            Upload =1,
            Download =2,
            Connect=3,
            UnKnown=4,
            UploadSecondSession = 5,
            ConnectSecondSession=6
        }

        public enum DriveState
        {
            Unprotected = 0,
            ProtectedUnlocked =1,
            ProtectedLocked =2,
            Unknown=3

        }
        public enum UlrValue
        {
            Ulr0 = 0,
            Ulr1 = 1
        };

        public enum DlrValue
        {
           Dlr0=0,
           Dlr1=1,
           Dlr2=2,
           Dlr3=3
        }
        public Int16 Cgty { get; set; }
        public Int16 Psst { get; set; }
        public Int16 Ulr { get; set; }
        public Int16 Dlr { get; set; }
    }
}
