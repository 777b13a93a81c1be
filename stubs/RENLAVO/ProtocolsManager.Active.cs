// Stand-in for the frame's protocols manager: the protocol that the frame activates while the DTM works online.
namespace RENLAVO.ProtMgr.Architecture
{
    public partial class ProtocolsManagerPort
    {
        /// <summary>True while the frame has chosen this device's protocol (online mode), connected or not.</summary>
        public bool Active { get; set; }
    }
}
