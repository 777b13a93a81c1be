// Stand-in for the frame's protocols manager: the port through which the parts reach the drive.
using System;
using System.Threading;
using Drive;

namespace RENLAVO.ProtMgr.Architecture
{
    public partial interface IProtocolsManagerPort
    {
        bool IsInTimeout();
        object[] ExecuteCommunicationService(string serviceName, params object[] arguments);
        object[] Connect(params object[] arguments);
        object[] Disconnect(params object[] arguments);
        string GetActiveProtocol();
        bool LockProtocol();
        void ReleaseProtocolLock();
    }

    /// <summary>Sends every request to the simulated drive; connected between Connect and Disconnect.</summary>
    public partial class ProtocolsManagerPort : IProtocolsManagerPort
    {
        private readonly object protocolLock = new object();

        public ProtocolsManagerPort(SimulatedDrive drive, string protocolName)
        {
            Drive = drive;
            ProtocolName = protocolName;
        }

        public SimulatedDrive Drive { get; set; }

        public string ProtocolName { get; private set; }

        public bool Connected { get; private set; }

        public bool IsInTimeout()
        {
            return Drive == null || Drive.InTimeout;
        }

        public object[] ExecuteCommunicationService(string serviceName, params object[] arguments)
        {
            return Drive?.Execute(serviceName, arguments);
        }

        public object[] Connect(params object[] arguments)
        {
            Connected = Drive != null && !Drive.InTimeout;
            Drive?.Trace(Connected ? "connected" : "connect failed");
            return new object[] { Connected };
        }

        public object[] Disconnect(params object[] arguments)
        {
            if (Connected) Drive?.Trace("disconnected");
            Connected = false;
            return new object[] { true };
        }

        /// <summary>The protocol in use while connected or activated by the frame (Active), else null.</summary>
        public string GetActiveProtocol()
        {
            return Connected || Active ? ProtocolName : null;
        }

        public bool LockProtocol()
        {
            return Monitor.TryEnter(protocolLock, 10000);
        }

        public void ReleaseProtocolLock()
        {
            if (Monitor.IsEntered(protocolLock)) Monitor.Exit(protocolLock);
        }
    }
}
