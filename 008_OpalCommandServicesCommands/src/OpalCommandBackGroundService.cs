/*
 * Polls the drive once per call: it reads a status word, publishes whether local forcing is active
 * to the Environment model, and then writes the current run, reset and reverse orders together
 * with the command value. The orders come from the OpalCommandServiceTool held by the kernel. The
 * run, stop, reverse, forward and reset services set those orders there, and the connect and
 * disconnect services set its command-active flag. This service is the one that sends the orders
 * to the device. Reset is cleared once it has been written, while run and reverse stay as they
 * were set.
 */
using System;
using System.Collections;
using System.Globalization;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using DriveTransportServices.DriveTransportTypes;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// Service for update command for Nera device.
    /// </summary>
    public class OpalCommandBackGroundService : OpalCommandBaseService
    {
        // Constants
        /// <summary>
        /// The service key.
        /// Should be used in ArchitectureLayer.Services.IServicesManager.GetService.
        /// </summary>
        public const string ServiceId = "CommandBackgroundService";
        /// <summary>
        /// Attribute whose displayed text is parsed into the signed 16-bit command value sent with
        /// each write.
        /// </summary>
        private IAttribute commandValue;
        /// <summary>
        /// Object identifier passed as the only argument of the ReadObjects request.
        /// </summary>
        private const UInt16 UpdateStatusAndVelocity = 0x0101;
        /// <summary>
        /// Positions in the ReadObjects reply: a global success flag, then the array of per-object
        /// results.
        /// </summary>
        private const ushort StatusIndex = 0;
        private const ushort ResultIndex = 1;
        private const string ReadObjectsActionID = "ReadObjects";
        /// <summary>
        /// Index in the status bytes that holds the active command channel; the value 2 marks
        /// network control.
        /// </summary>
        private const ushort ActiveCmdChannelBytePosition = 1;
        /// <summary>
        /// Expected reply shape: two top-level entries and one object result, since only one object
        /// is requested.
        /// </summary>
        private const ushort UpdateStatusAndVelocityResLength = 2;
        private const ushort UpdateStatusAndVelocityReadObjectResLength = 1;
        /// <summary>
        /// Bit indexes in the 32-bit array built from the first four status bytes: 7 is the top bit
        /// of byte 0, and 8 and 9 are the two low bits of byte 1.
        /// </summary>
        private const byte ControlledByACommToolBitPosition = 7;
        private const byte ControlledByMyCommToolBitPosition = 8;
        private const byte ForcedLocalBitPosition = 9;
        /// <summary>
        /// Attribute that receives the computed forced-local state.
        /// </summary>
        private IAttribute forcedLocalAttrib;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public OpalCommandBackGroundService(IArchitectureElement serviceOwner)
            : base(ServiceId, serviceOwner)
        {
            // Both attributes are looked up once here; when the parent device has no extra data
            // parameters manager, they stay null.
            var portEnvi = DeviceBrick.ParentDevice.ExtraDataParametersManager;

            if (portEnvi != null)
            {
                var environmentModel = portEnvi.GetModel("Environment");
                commandValue = environmentModel.GetConfiguration("ATVCommandState").GetParameter("Command_Value").GetAttribute("command.value");
                forcedLocalAttrib = environmentModel.GetConfiguration("ATVCommandState").GetParameter("State_LocalForcingActive").GetAttribute("command.state");
            }
        }

        /// <summary>
        /// Execute service.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Stays true unless the protocols manager cannot be obtained, so a missing service
            // tool, a timeout or a failed read still report true.
            bool result = true;

            if (ServiceTool != null)
            {
                // The orders are copied before any communication, so the write below sends the
                // values seen at this point and the reset check can tell whether this call sent
                // the reset.
                bool runOrder = ServiceTool.RunOrder;
                bool resetOrder = ServiceTool.ResetOrder;
                bool reverseOrder = ServiceTool.ReverseOrder;

                short value = 0;
                // TryParse leaves 0 when the displayed text is not a number or lies outside -32768
                // to 32767, so a bad entry sends a zero target.
                Int16.TryParse(commandValue.AsDisplayedValue(), out value);
                // Get the ProtocolManager which is linked to the OpalCommandServiceTool
                // Note that ServiceTool is the CommandState of the current distant device !!!!!
                IProtocolsManagerPort protocolsManager = ServiceTool.GetProtocolsManager(kernel);
                // Valid the protocol manager parameter since this service do not depend on IMJComandLauncher
                if (protocolsManager != null)
                {
                    // While the link is in timeout, neither the status read nor the command write
                    // is attempted.
                    if (!protocolsManager.IsInTimeout())
                    {
                        // Read Status and
                        object[] cParameters = new object[] { UpdateStatusAndVelocity };
                        // The reply is expected as a bool success flag followed by a
                        // ReadObjectResult array; any other length skips the status update but not
                        // the write.
                        var results = protocolsManager.ExecuteCommunicationService(ReadObjectsActionID, cParameters);
                        if (results != null && results.Length == UpdateStatusAndVelocityResLength)
                        {
                            bool globalResult = (bool)results[StatusIndex];
                            if (globalResult)
                            {
                                ReadObjectResult[] readObjectsResults = (ReadObjectResult[])results[ResultIndex];
                                // Exactly one object result is expected for the single requested
                                // identifier.
                                if (readObjectsResults != null && readObjectsResults.Length == UpdateStatusAndVelocityReadObjectResLength)
                                {
                                        // Read Status

                                        byte[] value_stat = readObjectsResults[0].value;
                                        // The string comparison is true only when the byte equals
                                        // 2.
                                        byte Activecmd = value_stat[ActiveCmdChannelBytePosition];
                                        bool isControledByNetwork = Activecmd.ToString(System.Globalization.CultureInfo.InvariantCulture) == "2";

                                        // Unpacks bytes 0 to 3 least significant bit first, so
                                        // index n is bit n mod 8 of byte n div 8, and the status
                                        // value must hold at least four bytes. Example: byte 1 =
                                        // 0x02 sets index 9 only.
                                        BitArray bitArrayStat = new BitArray(8 * 4);
                                        bitArrayStat[0] = (0x1 & value_stat[0]) == 0x1;
                                        bitArrayStat[1] = (0x2 & value_stat[0]) == 0x2;
                                        bitArrayStat[2] = (0x4 & value_stat[0]) == 0x4;
                                        bitArrayStat[3] = (0x8 & value_stat[0]) == 0x8;
                                        bitArrayStat[4] = (0x10 & value_stat[0]) == 0x10;
                                        bitArrayStat[5] = (0x20 & value_stat[0]) == 0x20;
                                        bitArrayStat[6] = (0x40 & value_stat[0]) == 0x40;
                                        bitArrayStat[7] = (0x80 & value_stat[0]) == 0x80;

                                        // Byte 1 feeds both these indexes and the active channel
                                        // read above.
                                        bitArrayStat[8] = (0x1 & value_stat[1]) == 0x1;
                                        bitArrayStat[9] = (0x2 & value_stat[1]) == 0x2;
                                        bitArrayStat[10] = (0x4 & value_stat[1]) == 0x4;
                                        bitArrayStat[11] = (0x8 & value_stat[1]) == 0x8;
                                        bitArrayStat[12] = (0x10 & value_stat[1]) == 0x10;
                                        bitArrayStat[13] = (0x20 & value_stat[1]) == 0x20;
                                        bitArrayStat[14] = (0x40 & value_stat[1]) == 0x40;
                                        bitArrayStat[15] = (0x80 & value_stat[1]) == 0x80;

                                        bitArrayStat[16] = (0x1 & value_stat[2]) == 0x1;
                                        bitArrayStat[17] = (0x2 & value_stat[2]) == 0x2;
                                        bitArrayStat[18] = (0x4 & value_stat[2]) == 0x4;
                                        bitArrayStat[19] = (0x8 & value_stat[2]) == 0x8;
                                        bitArrayStat[20] = (0x10 & value_stat[2]) == 0x10;
                                        bitArrayStat[21] = (0x20 & value_stat[2]) == 0x20;
                                        bitArrayStat[22] = (0x40 & value_stat[2]) == 0x40;
                                        bitArrayStat[23] = (0x80 & value_stat[2]) == 0x80;
                                         
                                        bitArrayStat[24] = (0x1 & value_stat[3]) == 0x1;
                                        bitArrayStat[25] = (0x2 & value_stat[3]) == 0x2;
                                        bitArrayStat[26] = (0x4 & value_stat[3]) == 0x4;
                                        bitArrayStat[27] = (0x8 & value_stat[3]) == 0x8;
                                        bitArrayStat[28] = (0x10 & value_stat[3]) == 0x10;
                                        bitArrayStat[29] = (0x20 & value_stat[3]) == 0x20;
                                        bitArrayStat[30] = (0x40 & value_stat[3]) == 0x40;
                                        bitArrayStat[31] = (0x80 & value_stat[3]) == 0x80;

                                        // The good state needs both comm-tool bits clear. Example:
                                        // status bytes 0x00 and 0x02 give channel 2 and bit 9 set
                                        // with bits 7 and 8 clear, so forcedLocalTemp is true;
                                        // setting 0x80 in byte 0 makes it false whatever the other
                                        // bits are.
                                        bool stateControlledByCmmToolGood = !bitArrayStat[(int)ControlledByACommToolBitPosition];
                                        stateControlledByCmmToolGood = stateControlledByCmmToolGood && !bitArrayStat[(int)ControlledByMyCommToolBitPosition];
                                        bool forcedLocalTemp = (bitArrayStat[(int)ForcedLocalBitPosition] || isControledByNetwork) && stateControlledByCmmToolGood;
                                        
                                        // IsCommandActive is set by the connect service after a
                                        // successful lock and cleared by the disconnect service;
                                        // while it is false, forced-local is reported false
                                        // regardless of the status read.
                                        if (ServiceTool.IsCommandActive)
                                        {
                                        
                                            forcedLocalAttrib.ChangeFrom(this, forcedLocalTemp, true);
                                        }
                                        else
                                        {
                                            forcedLocalAttrib.ChangeFrom(this, false, true);
                                        }

                                }

                        }

                        }
                        // Write cmd and target Ref
                        var result1 = protocolsManager.ExecuteCommunicationService("WriteCmdAndTarget", new object[] { runOrder, resetOrder, reverseOrder, value });
                        // The write above runs after every poll that is not in timeout, even when
                        // the status read failed. Reset is cleared only if it was set both when
                        // copied and now, so a reset requested after the copy is kept for the next
                        // poll.
                        if (ServiceTool.ResetOrder && resetOrder)//3307 Reset Command require
                        {
                            ServiceTool.ResetOrder = false;
                        }
                    }
                }
                else
                {
                    // The only path that reports failure.
                    result = false;
                    string.Format(CultureInfo.InvariantCulture,
                                  "{0}-{1} : can not get protocol manager.",
                                  GetType().FullName,
                                  _FunctionNameDoExecute);
                }
            }
            // Single-element result that is false only when no protocols manager was found.
            return new object[] { result };
        }
    }
}
