using ParametersManager.Valorizations.Model;

namespace EtherNet.AdvancedEtherNet
{
    // Sections that the encoders list and whose content no code describes: each owns a 32-byte slice of the file,
    // copied as it is (as HoldupTime and LLDP do).

    public class AdvancedSwitchControl : EtherNetSection
    {
        public AdvancedSwitchControl(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }

        protected override byte[] Data { get { return data ?? (data = new byte[32]); } }
        protected override ushort HeaderIndex { get { return EtherNetConfConstants.SwitchControl_Advanced_HeaderIndex; } }
        protected override ushort DataIndex { get { return EtherNetConfConstants.SwitchControl_Advanced_DataIndex; } }
    }

    public class AdvancedStormProtection : EtherNetSection
    {
        public AdvancedStormProtection(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }

        protected override byte[] Data { get { return data ?? (data = new byte[32]); } }
        protected override ushort HeaderIndex { get { return EtherNetConfConstants.StormProtection_Advanced_HeaderIndex; } }
        protected override ushort DataIndex { get { return EtherNetConfConstants.StormProtection_Advanced_DataIndex; } }
    }

    public class AdvancedSNTP : EtherNetSection
    {
        public AdvancedSNTP(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }

        protected override byte[] Data { get { return data ?? (data = new byte[32]); } }
        protected override ushort HeaderIndex { get { return EtherNetConfConstants.SNTP_Advanced_HeaderIndex; } }
        protected override ushort DataIndex { get { return EtherNetConfConstants.SNTP_Advanced_DataIndex; } }
    }

    public class Assem100101 : EtherNetSection
    {
        public Assem100101(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }

        protected override byte[] Data { get { return data ?? (data = new byte[32]); } }
        protected override ushort HeaderIndex { get { return EtherNetConfConstants.Assem100101_Advanced_HeaderIndex; } }
        protected override ushort DataIndex { get { return EtherNetConfConstants.Assem100101_Advanced_DataIndex; } }
    }

    public class Assem106107 : EtherNetSection
    {
        public Assem106107(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }

        protected override byte[] Data { get { return data ?? (data = new byte[32]); } }
        protected override ushort HeaderIndex { get { return EtherNetConfConstants.Assem106107_Advanced_HeaderIndex; } }
        protected override ushort DataIndex { get { return EtherNetConfConstants.Assem106107_Advanced_DataIndex; } }
    }

    public class DeviceControl : EtherNetSection
    {
        public DeviceControl(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }

        protected override byte[] Data { get { return data ?? (data = new byte[32]); } }
        protected override ushort HeaderIndex { get { return EtherNetConfConstants.DeviceControl_Advanced_HeaderIndex; } }
        protected override ushort DataIndex { get { return EtherNetConfConstants.DeviceControl_Advanced_DataIndex; } }
    }

    public class TCPUDP : EtherNetSection
    {
        public TCPUDP(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }

        protected override byte[] Data { get { return data ?? (data = new byte[32]); } }
        protected override ushort HeaderIndex { get { return EtherNetConfConstants.TCPUDP_Advanced_HeaderIndex; } }
        protected override ushort DataIndex { get { return EtherNetConfConstants.TCPUDP_Advanced_DataIndex; } }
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
