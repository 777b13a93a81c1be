/*
 * Board-independent bases of sections whose values live in the parameter model. ParameterSection
 * keeps the model and a virtual hook that picks which configuration to read, and each class here
 * only passes its constructor arguments down. None of them overrides Data, HeaderIndex or
 * DataIndex, so with the EtherNetSection defaults the buffer is empty and both indexes are 0. The
 * base encode then skips the header, because the gap between the indexes is below 2, and both
 * encoding and decoding copy zero bytes.
 */
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;

namespace EtherNet.EtherNet
{
    /// <summary>
    /// A section whose parameters lie in a configuration that its board-specific subclass chooses; the base reads
    /// the "RAM" configuration, as InternetProtocol and IPAM do. Its bytes are copied as they are.
    /// </summary>
    public abstract class ParameterSection : EtherNetSection
    {
        protected ParameterSection(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }

        /// <summary>
        /// Subclasses override this to pick a board-specific configuration; the base asks the model
        /// given at construction for its configuration named "RAM".
        /// </summary>
        protected virtual IConfiguration GetConfiguration()
        {
            return deviceParametersModel.GetConfiguration("RAM");
        }
    }

    public class FDR : ParameterSection
    {
        public FDR(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }
    }

    public class MasterIP : ParameterSection
    {
        public MasterIP(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }
    }

    /// <summary>The RSTP section; it keeps whether the environment supports the RSTP panel ("SupportRstpFunction").</summary>
    public class RSTP : ParameterSection
    {
        public RSTP(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }

        /// <summary>
        /// Nothing in these classes assigns it, so it stays null until a subclass does.
        /// </summary>
        protected string RstpSupportedPanel { get; set; }
    }

    public class DNS : ParameterSection
    {
        public DNS(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }
    }

    public class DeviceName : ParameterSection
    {
        public DeviceName(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }
    }

    public class IPWhiteList : ParameterSection
    {
        public IPWhiteList(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }
    }

    public class SNMP : ParameterSection
    {
        public SNMP(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType) { }
    }
}
