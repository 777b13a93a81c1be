/*
 * Fits the SNMP section to the advanced board with a 326-byte buffer, the advanced header and data
 * offsets and a configuration chosen by board type. Encoding and decoding are left to the base
 * SNMP class.
 */
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public class AdvancedSNMP : global::EtherNet.EtherNet.SNMP
    {

        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated once on first access and kept.
                    data = new byte[326];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.SNMP_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.SNMP_Advanced_DataIndex;
        }
        }

		public AdvancedSNMP(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
		{
		}

		protected override IConfiguration GetConfiguration()
        {
            // Embedded and Option boards each have their own SNMP configuration; other board types
            // fall back to the base choice.
            if (AdvancedBoardType == AdvancedBoardType.Embedded)
            {
                return deviceParametersModel.GetConfiguration("SNMPAdvanced");
            }
            else if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return deviceParametersModel.GetConfiguration("SNMPOption");
            }
            else
            {
                return base.GetConfiguration();
            }

        } 
    }
}
