using System;
using System.Collections.Generic;
using System.Linq;
using CommonDtmShared.Ethernet;
using DriveTransportServices.DriveTransportTypes;
using EtherNet;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace OpalSystemServices.ServiceHelper
{
    /// <summary>
    /// Reads from the drive, at their addresses (mbAddress), the parameters that the configuration files do not carry,
    /// and gives the Ethernet settings of the project or of the drive.
    /// </summary>
    public class ReadParamsUtility
    {
        private const string DeviceParametersModel = "DeviceParameters";
        private const string OnlineCompareUseCase = "OnlineCompare";
        private const string ValueAttribute = "Value";
        private const string AddressAttribute = "mbAddress";

        /// <summary>
        /// After an upload, the parameters of the group (model DeviceParameters) take the values the drive holds; in an
        /// online compare the project keeps its values and each parameter is told the drive's (CompareValue,
        /// IsDifferentFromValue).
        /// </summary>
        public void PostUpload(IDeviceBrick deviceBrick, string groupId, string useCase)
        {
            IGroup group = deviceBrick?.ParametersManager?.GetModel(DeviceParametersModel)?.GetGroup(groupId);
            List<IParameter> parameters = group?.GetParameters().Where(p => p.GetAttribute(AddressAttribute) != null && p.GetAttribute(ValueAttribute) != null).ToList();
            if (parameters == null || parameters.Count == 0)
            {
                return;
            }
            ReadParamResult[] results = ReadFromDrive(deviceBrick, parameters);
            for (int index = 0; results != null && index < results.Length && index < parameters.Count; index++)
            {
                if (results[index].result != eReadWriteParam.Read_OK)
                {
                    continue;
                }
                IAttribute value = parameters[index].GetAttribute(ValueAttribute);
                object driveValue = FromRegister(value, results[index].value);
                if (OnlineCompareUseCase.Equals(useCase))
                {
                    EtherNetSection.CompareValue(this, value, driveValue);
                }
                else
                {
                    value.ChangeFrom(this, driveValue, true);
                }
            }
        }

        /// <summary>The embedded Ethernet settings of the project (IM00, IC0x, IM0x, IG0x of the RAM configuration).</summary>
        public static EthernetInfo GetEmbeddedEthernetInfoFromProject(IConfiguration ramConfiguration)
        {
            return FromProject(ramConfiguration, EmbeddedIds);
        }

        /// <summary>The option board's Ethernet settings of the project (IM10, IC1x, IM1x, IG1x).</summary>
        public static EthernetInfo GetOptionEthernetInfoFromProject(IConfiguration ramConfiguration)
        {
            return FromProject(ramConfiguration, OptionIds);
        }

        /// <summary>The embedded Ethernet settings that the drive holds, read at the addresses of the RAM parameters.</summary>
        public static EthernetInfo GetEmbeddedEthernetInfoFromDevice(IDeviceBrick deviceBrick, IConfiguration ramConfiguration)
        {
            return FromDevice(deviceBrick, ramConfiguration, EmbeddedIds);
        }

        /// <summary>The option board's Ethernet settings that the drive holds.</summary>
        public static EthernetInfo GetOptionEthernetInfoFromDevice(IDeviceBrick deviceBrick, IConfiguration ramConfiguration)
        {
            return FromDevice(deviceBrick, ramConfiguration, OptionIds);
        }

        /// <summary>The mode, then the address, mask and gateway bytes.</summary>
        private static readonly string[] EmbeddedIds =
        {
            EmbeddedEthernetParameters.IPMode,
            EmbeddedEthernetParameters.IPAddressA, EmbeddedEthernetParameters.IPAddressB, EmbeddedEthernetParameters.IPAddressC, EmbeddedEthernetParameters.IPAddressD,
            EmbeddedEthernetParameters.IPMaskA, EmbeddedEthernetParameters.IPMaskB, EmbeddedEthernetParameters.IPMaskC, EmbeddedEthernetParameters.IPMaskD,
            EmbeddedEthernetParameters.IPGatewayA, EmbeddedEthernetParameters.IPGatewayB, EmbeddedEthernetParameters.IPGatewayC, EmbeddedEthernetParameters.IPGatewayD
        };

        private static readonly string[] OptionIds =
        {
            OptionBoardEthernetParameters.IPMode,
            OptionBoardEthernetParameters.IPAddressA, OptionBoardEthernetParameters.IPAddressB, OptionBoardEthernetParameters.IPAddressC, OptionBoardEthernetParameters.IPAddressD,
            OptionBoardEthernetParameters.IPMaskA, OptionBoardEthernetParameters.IPMaskB, OptionBoardEthernetParameters.IPMaskC, OptionBoardEthernetParameters.IPMaskD,
            OptionBoardEthernetParameters.IPGatewayA, OptionBoardEthernetParameters.IPGatewayB, OptionBoardEthernetParameters.IPGatewayC, OptionBoardEthernetParameters.IPGatewayD
        };

        private static EthernetInfo FromProject(IConfiguration ramConfiguration, string[] ids)
        {
            IAttribute[] values = ids.Select(id => (IAttribute)ramConfiguration?.GetParameter(id)?.GetAttribute(ValueAttribute)).ToArray();
            return ToEthernetInfo(values.Select(v => v?.AsObject()).ToArray(), values[0]?.AsDisplayedValue());
        }

        /// <summary>A setting that the drive does not give (no address, refused read) stays null.</summary>
        private static EthernetInfo FromDevice(IDeviceBrick deviceBrick, IConfiguration ramConfiguration, string[] ids)
        {
            List<IParameter> parameters = ids.Select(id => ramConfiguration?.GetParameter(id)).ToList();
            var values = new object[ids.Length];
            if (parameters.All(p => p?.GetAttribute(AddressAttribute) != null && p.GetAttribute(ValueAttribute) != null))
            {
                ReadParamResult[] results = ReadFromDrive(deviceBrick, parameters);
                for (int index = 0; results != null && index < results.Length && index < values.Length; index++)
                {
                    if (results[index].result == eReadWriteParam.Read_OK)
                    {
                        values[index] = FromRegister(parameters[index].GetAttribute(ValueAttribute), results[index].value);
                    }
                }
            }
            return ToEthernetInfo(values, null);
        }

        private static EthernetInfo ToEthernetInfo(object[] values, string modeLabel)
        {
            return new EthernetInfo
            {
                IPMode = values[0] == null ? 0 : Convert.ToInt32(values[0]),
                IPModeLabel = modeLabel,
                IPAddess = Address(values, 1),
                SubnetMask = Address(values, 5),
                Gateway = Address(values, 9)
            };
        }

        /// <summary>Four bytes from the given index as "a.b.c.d"; null when one of them is missing.</summary>
        private static string Address(object[] values, int first)
        {
            object[] bytes = values.Skip(first).Take(4).ToArray();
            return bytes.Any(b => b == null) ? null : string.Join(".", bytes.Select(b => Convert.ToInt32(b).ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        private static ReadParamResult[] ReadFromDrive(IDeviceBrick deviceBrick, List<IParameter> parameters)
        {
            if (deviceBrick?.ProtocolsManager == null || deviceBrick.ProtocolsManager.IsInTimeout())
            {
                return null;
            }
            object[] addresses = parameters.Select(p => (object)Convert.ToUInt16(p.GetAttribute(AddressAttribute).AsObject())).ToArray();
            object[] answer = deviceBrick.ProtocolsManager.ExecuteCommunicationService("ReadParamsNonCons", addresses);
            return answer != null && answer.Length > 1 ? answer[1] as ReadParamResult[] : null;
        }

        /// <summary>A 16-bit register's value in the type of the attribute (a signed one keeps its sign).</summary>
        private static object FromRegister(IAttribute attribute, uint register)
        {
            return attribute.AsObject() is short ? (object)(short)(ushort)register : register;
        }
    }
}
