/*
 * Sections of the Ethernet configuration file that carry no decoded parameters. Each subclass only
 * names its slice, and RawSection looks that name up in the layout object to find where its 2-byte
 * header and 32 data bytes sit. Decoding copies the file's bytes into a buffer that lives as long
 * as the section, and encoding writes that same buffer back. So an upload followed by a download
 * returns the slice unchanged, while a section that was never decoded writes 32 zero bytes.
 */
using ParametersManager.Valorizations.Model;

namespace EtherNet.AdvancedEtherNet
{
    /// <summary>
    /// A section that the encoders list and whose content no code describes: it owns a 32-byte slice of the file,
    /// named in the layout of EtherNetConfConstants, and copies it as it is (as HoldupTime and LLDP do).
    /// </summary>
    public abstract class RawSection : EtherNetSection
    {
        /// <summary>
        /// The section's name in the layout; it must be a key that the layout constructor
        /// registered, or HeaderIndexOf throws KeyNotFoundException on the first encode or decode.
        /// </summary>
        private readonly string slice;

        protected RawSection(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType, string slice)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
            this.slice = slice;
        }

        /// <summary>
        /// Fixed at 32 bytes, matching the size each of these slices has in both layouts; if a
        /// layout gave one of them another size, encoding would spill into the next section's
        /// header or leave bytes unwritten. The base encode writes this length as header bytes
        /// 0x00, 0x20.
        /// </summary>
        protected override byte[] Data { get { return data ?? (data = new byte[32]); } }
        protected override ushort HeaderIndex { get { return EtherNetConfConstants.HeaderIndexOf(slice); } }
        /// <summary>
        /// Header index plus 2: StormProtection in the default layout follows the file header (8),
        /// SwitchControl (2+32), MasterIP (2+20) and RSTP (2+30), so its header is at 96 and its
        /// data at 98.
        /// </summary>
        protected override ushort DataIndex { get { return EtherNetConfConstants.DataIndexOf(slice); } }
    }

    public class AdvancedSwitchControl : RawSection
    {
        public AdvancedSwitchControl(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType, "SwitchControl") { }
    }

    public class AdvancedStormProtection : RawSection
    {
        public AdvancedStormProtection(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType, "StormProtection") { }
    }

    public class AdvancedSNTP : RawSection
    {
        public AdvancedSNTP(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType, "SNTP") { }
    }

    public class Assem100101 : RawSection
    {
        public Assem100101(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType, "Assem100101") { }
    }

    public class Assem106107 : RawSection
    {
        public Assem106107(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType, "Assem106107") { }
    }

    public class DeviceControl : RawSection
    {
        public DeviceControl(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType, "DeviceControl") { }
    }

    /// <summary>
    /// Like the other subclasses here, it holds no parameter values; only the slice name passed to
    /// the base sets it apart.
    /// </summary>
    public class TCPUDP : RawSection
    {
        public TCPUDP(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType, "TCPUDP") { }
    }

    /// <summary>The access-control section of the first-generation file: the service-enable bits of Security.</summary>
    public class AdvancedACL : Security
    {
        public AdvancedACL(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }
    }

    /// <summary>The FDR section of the second-generation file, in the FDR slot of its layout.</summary>
    public class AdvancedFDRV2 : AdvancedFDR
    {
        public AdvancedFDRV2(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }
    }
}
