/*
 * Fits the internet protocol section to the advanced board: a 182-byte buffer, advanced header and
 * data offsets, and the parameter ids and configuration the base InternetProtocol class uses for
 * the address, subnet mask, gateway and IP mode. For Option boards each id getter returns an
 * option-specific id; for other board types each one defers to the base. The configuration choice
 * is the exception, since it never defers to the base.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public class AdvancedInternetProtocol : global::EtherNet.EtherNet.InternetProtocol

    {
        #region Properties

        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated lazily once; later reads return the same array.
                    data = new byte[182];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.InternetProtocol_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.InternetProtocol_Advanced_DataIndex;
        }
        }

        #endregion Properties

        public AdvancedInternetProtocol(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }

        #region Protected methods

        protected override string GetIpAddressParameterId()
        {
            // All four id getters follow one pattern: a fixed id for Option, the base id
            // otherwise.
            if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return "IC1";
            }

            return base.GetIpAddressParameterId();
        }

        protected override string GetIpSubNetParameterId()
        {
            if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return "IM1";
            }
            return base.GetIpSubNetParameterId();
        }

        protected override string GetIpGatewayParameterId()
        {
            if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return "IG1";
            }
            return base.GetIpGatewayParameterId();
        }

        protected override string GetIpModeParameterId()
        {
            if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                // AdvancedIpam returns this same id for its address-assignment mode, so on Option
                // boards both sections refer to one parameter id.
                return "IM10";
            }
            return base.GetIpModeParameterId();
        }

        protected override IConfiguration GetEthernetConfiguration()
        {
            // Every non-Option board type gets the advanced generic information configuration, not
            // just Embedded, and the base choice is never used.
            if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return deviceParametersModel.GetConfiguration("GenericInformationOption");
            }
            else
            {
                return deviceParametersModel.GetConfiguration("GenericInformationAdvanced");
            }

        }
        

        #endregion Protected methods
    }
}
