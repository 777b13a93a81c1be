/*
 * Reads identification data from a connected drive over the active protocol and writes it into the
 * project's topology parameters. When the topology does not match, the values go to the temporary
 * drive identification; when it does, they go to the current one. UpdateTopologyData runs a fixed
 * sequence of reads, most of them gated on the previous one succeeding: identity objects, serial
 * numbers, firmware and VGP versions, control, power and option boards, reference characteristics,
 * device name, Ethernet type, fieldbus addresses and cabinet data. The steps share state through
 * fields: the drive reference, the three option-board types, the RSTP version strings and the
 * currentValues map. Later steps read what earlier ones stored, so that order must be kept, and
 * every write goes through UpdateInformationToProject to the identification parameter chosen for
 * the call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using DD.FM;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using DriveTransportServices.DriveTransportTypes;
using OpalDtmKernelPanels.TopologyPanel;
using OpalSystemServices.Identification;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace OpalSystemServices.Identification
{
/// <summary>
/// This is the overriden implementation of UpdateTopologyFromPhysical service for OpalSystemServices.
/// </summary>
[DefaultServiceAttribute(true)]
public class OpalUpdateTopologyFromPhysical : UpdateTopologyFromPhysical
{
#region Private NestedTypes

// PARAMETERS IDENTIFIER CONSTANTS
// -------------------------------
private const string PATH_CURRENT_DRIVE_IDENTIFICATION = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification";
/// <summary>
/// UpdateTopologyData selects this path instead of PATH_CURRENT_DRIVE_IDENTIFICATION when
/// IsTopologyMatch is false, so the reads refresh the temporary configuration and leave the current
/// one untouched.
/// </summary>
private const string PATH_TEMP_DRIVE_IDENTIFICATION = "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification";
private const string ATTRIBUTE_DRIVE_VERSION = "Drive_Firmware Version";
private const string ATTRIBUTE_DRIVE_REFERENCE = "Drive_Reference";
private const string ATTRIBUTE_DRIVE_DISPLAYED_REFERENCE = "Drive_Displayed Reference";
private const string ATTRIBUTE_DRIVE_VENDOR_NAME = "Drive_VendorName";
private const string ATTRIBUTE_DRIVE_SERIAL_NUMBER = "Drive_Product serial number";
private const string ATTRIBUTE_POWER_BOARD_SERIAL_NUMBER = "Drive_Internal Card 2 Info.SerialNumber";
private const string ATTRIBUTE_POWER_BOARD_VERSION = "Drive_Internal Card 2 Info.Version";
private const string ATTRIBUTE_CONTROL_BOARD_SERIAL_NUMBER = "Drive_Internal Card 1 Info.SerialNumber";
private const string ATTRIBUTE_CONTROL_BOARD_VERSION = "Drive_Internal Card 1 Info.Version";
private const string ATTRIBUTE_OPTION_BOARD_1_SERIAL_NUMBER = "Drive_Option Board 1 Info.SerialNumber";
private const string ATTRIBUTE_OPTION_BOARD_1_VERSION = "Drive_Option Board 1 Info.Version";
private const string ATTRIBUTE_OPTION_BOARD_O1CT = "Drive_O1CT";
private const string ATTRIBUTE_OPTION_BOARD_2_SERIAL_NUMBER = "Drive_Option Board 2 Info.SerialNumber";
private const string ATTRIBUTE_OPTION_BOARD_2_VERSION = "Drive_Option Board 2 Info.Version";
private const string ATTRIBUTE_OPTION_BOARD_O2CT = "Drive_O2CT";
private const string ATTRIBUTE_OPTION_BOARD_3_SERIAL_NUMBER = "Drive_Option Board 3 Info.SerialNumber";
private const string ATTRIBUTE_OPTION_BOARD_3_VERSION = "Drive_Option Board 3 Info.Version";
private const string ATTRIBUTE_OPTION_BOARD_O3CT = "Drive_O3CT";
private const string ATTRIBUTE_DRIVE_VGP = "Drive_VGP";
private const string ATTRIBUTE_DRIVE_SUPPLY_VOLTAGE = "Drive_Supply Voltage";
private const string ATTRIBUTE_DRIVE_NOMINAL_POWER = "Drive_Nominal Power";
private const string ATTRIBUTE_DRIVE_NOMINAL_CURRENT = "Drive_Nominal Current";
private const string ATTRIBUTE_HARDWARE_TYPE = "Drive_HardwareType";
/// <summary>
/// IsDriveFirmwareIsnPlusOne reads this attribute's object value as a List&lt;string&gt; of
/// supported VGP numbers; a value of any other type makes that check return false.
/// </summary>
private const string SUPPORTED_VGP = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_VGP|PPT#SupportedValues";
private const string ATTRIBUTE_SIZE45_TYPE = "Drive_IsSize45Device";
private const string ATTRIBUTE_FAMILY = "Drive_Family";
/// <summary>
/// UpdatePanIdToModel fills this pattern with kernel.DomainId to locate the device parameter model
/// that holds the PAN0 to PAN7 parameters.
/// </summary>
private const string MODEL_PATH = "{0}#DEV#Drive#DeviceModule.CD.ParameterModel";
private const string DEVICE_PARAMETERS = "DeviceParameters";
private const string RAM_CONFIGURATION = "RAM";
private const string VALUE_ATTRIBUTE = "Value";
private const string SUPPORTED_FIRMWARE = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Version|PPT#SupportedValues";
// Forward compatibility status
private const string ForwardCompatibility = "MDL#Environment|CFG#DeviceStates|PRM#ForwardCompatibility|ATB#value";
/// <summary>
/// Read only in the downgraded-communication branch of GetDeviceVGPInformation, where its string
/// decides whether the VGP may be written.
/// </summary>
private const string COMPATIBILITYMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#CompatibilityMode|ATB#value";
private const string _DEVICE_INCONST_CMPT_MODE = "DEVICE_INCONSISTENT";
private const string _DRIVE_SUPR_CMPT_MODE = "DRIVE_SUP";


private const string ATTRIBUTE_DRIVE_EFW1 = "Drive_EFW1";
/// <summary>
/// Identifies the ethernet connection type.
/// </summary>
private const ushort ISOS_VALUE_EMBEDDED_1 = 36877;

/// <summary>
/// UpdateEthernetType compares this value and ISOS_VALUE_EMBEDDED_1 with the IOSO parameter value;
/// a reference ending in S accepts only ISOS_VALUE_EMBEDDED_1.
/// </summary>
private const ushort ISOS_VALUE_EMBEDDED_2 = 36864;

private const ushort ISOS_VALUE_NONE = 0;
private const string ATTRIBUTE_DRIVE_FIELDBUS = "Drive_Fieldbus";
private const string ATTRIBUTE_DRIVE_FIELDBUS_ADDRESS = "Drive_FieldbusAddress";
private const string ATTRIBUTE_DRIVE_EMBEDDED_COMM_FIELDBUS = "Drive_Embedded Card Fieldbus";
private const string ATTRIBUTE_DRIVE_EMBEDDED_COMM_FIELDBUS_ADDRESS = "Drive_Embedded Card Fieldbus Address";
private const string ATTRIBUTE_OB1_FIELDBUS_ADDRESS = "Drive_Option Board 1 Fieldbus Address";
private const string ATTRIBUTE_OB1_FIELDBUS = "Drive_Option Board 1 Fieldbus";
private const string ATTRIBUTE_OB2_FIELDBUS_ADDRESS = "Drive_Option Board 2 Fieldbus Address";
private const string ATTRIBUTE_OB2_FIELDBUS = "Drive_Option Board 2 Fieldbus";
private const string ATTRIBUTE_OB3_FIELDBUS_ADDRESS = "Drive_Option Board 3 Fieldbus Address";
private const string ATTRIBUTE_OB3_FIELDBUS = "Drive_Option Board 3 Fieldbus";
private const string ATTRIBUTE_ETHERNET_BOARD_VERSION = "Drive_Internal Card 6 Info.Version";
private const string ATTRIBUTE_ETHERNET_BOARD_SERIAL_NUMBER = "Drive_Internal Card 6 Info.SerialNumber";
private const string ATTRIBUTE_DRIVE_OCCT = "Drive_OCCT";
private const string ATTRIBUTE_DRIVE_DRIVEFIRMWARE = "Drive_DriveFirmware";
/// <summary>
/// GetCommunicationDetails reads these addresses in non-consecutive mode. ADD_PARAMETER_ADD is
/// always read, ADCO_PARAMETER_ADD only for CANopen boards, and ADRC_PARAMETER_ADD for Profibus and
/// DeviceNet boards and for a Powerlink board in slot 1.
/// </summary>
private const ushort ADD_PARAMETER_ADD = 6001;
private const ushort ADRC_PARAMETER_ADD = 6601;
private const ushort ADCO_PARAMETER_ADD = 6051;

// Parameter addresses
private const ushort IOSO_PARAMETER_ADD = 2207;
/// <summary>
/// ReadEthernetIdenParam reads this together with IOSO_PARAMETER_ADD, and UpdateEthernetType
/// inspects its two lowest bits.
/// </summary>
private const ushort CTVU_PARAMETER_ADD = 2034;

//Option Board Types
private const ushort OB_CANOPEN_DAISY_CHAIN = 130;
/// <summary>
/// These type codes are compared with the first two bytes of each option board response.
/// OB_CANOPEN_DAISY_CHAIN, OB_CANOPEN_OPEN_TERMINAL and OB_ETHERNETIP_MODBUSTCP are also passed as
/// object ids, to read the control board, the power board and the Ethernet card.
/// </summary>
private const ushort OB_CANOPEN_OPEN_TERMINAL = 131;
private const ushort OB_CANOPEN_SUBD9 = 17;
private const ushort OB_DEVICENET = 18;
private const ushort OB_PROFIBUS_DPV1 = 15;
private const ushort OB_PROFIBUS_STRAIGHT_CONNECTOR = 52;
private const ushort OB_ETHERNETIP_MODBUSTCP = 135;
private const ushort OB_PROFINET = 37;
private const ushort OB_PROFINETV2 = 40;
private const ushort OB_POWERLINK = 34;

private const string DEVICE_NAME_PATH = "MDL#Environment|CFG#ProjectInformation|ATB#DeviceName";
private const string ETHERNET_TYPE_PATH = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";
private const string EXTRADATAPM = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
private const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";
private const string DYNAMICTOPOLOGYSUPPORTED = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#DynamicTopologySupported";
/// <summary>
/// FormatFirmwareVersionToString sets this to the Ethernet card's decimal "major.minor". Together
/// with vgpVersionForRstp it is passed to EthernetRstpSupportService at the end of
/// UpdateTopologyData. Neither field is reset between calls, so a read that does not run leaves the
/// earlier value, or null, in place.
/// </summary>
private string ethernetCardVersionForRstp;
private string vgpVersionForRstp;
/// <summary>
/// Target of every UpdateInformationToProject write. It is reassigned at the start of each
/// UpdateTopologyData call to the temporary or the current identification parameter; when it is
/// null, all writes are skipped without error.
/// </summary>
private IParameter identificationParamter;
/// <summary>
/// UpdateReference sets this from the ASCII product reference. GetDeviceCharacteristics,
/// UpdateEthernetType and UpdateMCEName read it later, so GetDeviceInfo must run before them.
/// </summary>
private string driveReference;
private IDeviceBrick deviceBrick;
private IdentificationTools identificationTools;
/// <summary>
/// TestType uses this unanchored pattern, so IsMatch succeeds when the decoded reference contains
/// the pattern anywhere, not only at its start.
/// </summary>
private Regex regularExpForDeviceType;
/// <summary>
/// GetOptionBoardInformation sets the slot 1 board type from object 138; O2ctType and O3ctType come
/// from objects 139 and 140. These fields decide which address parameters are read and which
/// protocol names and IP addresses are stored. A board read that returns an empty value leaves the
/// field unchanged.
/// </summary>
private short O1ctType;

private short O2ctType;

private short O3ctType;
/// <summary>
/// UpdateCurrentParamValues, ReadIpAddress and UpdateCommunicationProtocolInfo fill this map in
/// that order. UpdateCommunicationDetailsToTopologyModel then copies it into the identification
/// attributes.
/// </summary>
private Dictionary<string, string> currentValues = new Dictionary<string, string>();
/// <summary>
/// GetDriveCompatData replaces this array wholesale with the array returned by the identification
/// tools, so its initial size of 25 is not kept. IsDriveFirmwareIsnPlusOne compares word 7 against
/// the supported VGP list.
/// </summary>
private ushort[] driveCompatData = new ushort[25];
const string _ReferenceFilterConfigurationFilePath = @"data\TopologyFiles\ReferenceFilterConfiguration";
private const string ReadObjectsActionID = "ReadObjects";
const string ReadParamsNonConsService = "ReadParamsNonCons";
const string CalSupportPath = "Drive_IsCALPolicySupported";
const string SecureConnectManagerServiceId = "SecureConnectManagerService";
const string IsCalSupportedInDrive = "IsCALSupportedInDrive";
const string STANDARD = "Standard";
private const string ON_PARAMETER_CHANGED_ROOT = "<OnParameterChanged/>";
ushort ADD_PARAMETER_INDEX;

/// <summary>
/// The constructor reads this recovery-mode flag once from the extra data manager. When it is set,
/// TestType accepts unreadable or non-matching references, and GetReferenceDetails always writes
/// the Standard family.
/// </summary>
private bool _isDtrModeEnabled;
#endregion

/// <summary>
/// Service parametered constructor.
/// This service allows the drive device to update the current topology model with
/// drive properties read through communication interface
/// </summary>
/// <param name="serviceOwner">It is the device types IDeviceBrick interface/dispatcher</param>
public OpalUpdateTopologyFromPhysical(IDeviceBrick serviceOwner)
: base("UpdateTopologyFromPhysical", (IServiceOwner)serviceOwner)
{
// The owner is kept both as the base service owner and as deviceBrick. deviceBrick is used for
// synchronous service calls, for supported-firmware attributes and by the identification tools.
deviceBrick = serviceOwner;
regularExpForDeviceType = new Regex("ATV3.*");
identificationTools = new IdentificationTools(deviceBrick);
// Recovery mode is read only here. If systemDevice or its extra data manager is unavailable at
// construction, the flag stays false for the lifetime of the service.
if (systemDevice?.ExtraDataParametersManager != null)
{
_isDtrModeEnabled =systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#DeviceRecoveryMode").AsBoolean();
}

}

/// <summary>
/// Expects updateTopoArguments[0] to be an object[] whose element 1 is a CheckTopologyResponse; any
/// other shape leaves the response null and the dynamic-topology flag false. Returns true only when
/// every gated step succeeded. Any exception turns the result false, and the finally block still
/// disconnects.
/// </summary>
public override bool UpdateTopologyData(object[] updateTopoArguments)
  {
bool isOperationOk = false;
CheckTopologyResponse response = null;
bool isDynamicTopologyRequired =false;
if(null!=updateTopoArguments && updateTopoArguments.Length >=1 )
{
	object[] checkTopologyResponseArguments = updateTopoArguments[0] as object[];
	if (null!=checkTopologyResponseArguments && checkTopologyResponseArguments.Length >= 2)
	{
		if(checkTopologyResponseArguments[1] is CheckTopologyResponse)
		{
		response = checkTopologyResponseArguments[1] as CheckTopologyResponse;
		}
	}
}
if (null!=response)
{
isDynamicTopologyRequired = response.DynamicTopologyUpdateRequired;
}
(((Service)this).kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATAPM).GetElement(DYNAMICTOPOLOGYSUPPORTED) as IAttribute).ChangeFrom(this, isDynamicTopologyRequired, true);

// TestType connects, reads and disconnects on its own, and runs only when the topology does not
// already match. If it fails, a critical error is raised and the method returns before any
// identification value is written.
if(!IsTopologyMatch && !TestType()){
((Service)this).kernel.ServicesManager.NotifyError(ErrorLevel.Critical, OpalSystemServices.Properties.Resources.DTM_DEVICE_TYPE_MISMATCH);
return false;
}
// The same flag is passed to GetDeviceVGPInformation below.
bool refreshTopologyData = ! IsTopologyMatch;
if(refreshTopologyData){//if Topology is not following the TopologyFile, then refresh temp paramter
identificationParamter = parametersManager.GetElement(PATH_TEMP_DRIVE_IDENTIFICATION) as IParameter;
}else { // identification parameter
identificationParamter = parametersManager.GetElement(PATH_CURRENT_DRIVE_IDENTIFICATION) as IParameter;
}

// The connection opened here spans all the reads below. The helpers call protocolsManager without
// reconnecting, and the finally block disconnects even when a helper throws.
try{
	if (null != protocolsManager && null != protocolsManager.GetActiveProtocol()){
		protocolsManager.Connect();
	}
// Updating Device Info information
isOperationOk = GetDeviceInfo();

// Updating Drive product identification information
if(isOperationOk){
	// Must run before GetDeviceVGPInformation. When the firmware is not in the supported list,
	// this call sets the DowngradedCom attribute, and that attribute selects the VGP branch taken
	// next.
	isOperationOk = GetDriveProductIdentification(isDynamicTopologyRequired);
}

//Update Drive VGP information
if(isOperationOk){
	// This call returns nothing, so a missing or unparsable VGP never stops the sequence.
	GetDeviceVGPInformation(refreshTopologyData, isDynamicTopologyRequired);
}

// Update Cal support status
if (isOperationOk){
// Its outcome only decides whether YES or NO is written; it does not affect isOperationOk.
UpdateCalSupportedStatus();
}

//Updating control board information
if(isOperationOk){ isOperationOk = GetControlBoardInformation();}
//Updating power board information
if(isOperationOk){ isOperationOk = GetPowerBoardInformation();}
//Updating option board 1 information
if(isOperationOk){ isOperationOk = GetOptionBoardInformation(138);}

if(null != identificationParamter){
// Runs after option board 1 because it depends on O1ctType. It runs whenever an identification
// parameter exists, even if an earlier step failed.
GetDeviceEthernetTypeFunctionActivatorInformation();
}
//Updating option board 2 information
if(isOperationOk){ isOperationOk = GetOptionBoardInformation(139);}
//Updating option board 3 information
if(isOperationOk){ isOperationOk = GetOptionBoardInformation(140);}
//Updating reference information
if(isOperationOk){ isOperationOk = GetDeviceCharacteristics();}
//Updating device name
if(isOperationOk){ isOperationOk = GetDeviceName();}
// Runs regardless of isOperationOk. UpdateEthernetType needs driveReference from GetDeviceInfo and
// O1ctType from option board 1. The Sercos flag it writes is read later by GetFieldBusName during
// GetCommunicationDetails, so this must come before that call.
var ethType = ReadEthernetIdenParam();
UpdateEthernetType(driveReference, O1ctType, ethType);
//Updating device communication details
if(isOperationOk){ isOperationOk = GetCommunicationDetails();} 
//Updating MCE Name if Occt=MCE
if(isOperationOk){isOperationOk = GetCabinetIdentification();}
// The RSTP service receives the two version strings captured during the Ethernet card and VGP
// reads; either can still be null if the read that sets it never ran.
if (deviceBrick != null && deviceBrick.SynchronousServiceExists("EthernetRstpSupportService"))
{
	deviceBrick.ExecuteSynchronousDeviceService("EthernetRstpSupportService", new object[] { this.ethernetCardVersionForRstp, this.vgpVersionForRstp } );
}
}
catch(Exception) {
// An exception from any step, including a cast or indexing failure inside a helper, ends the whole
// sequence here with a false result.
isOperationOk = false;
}
finally {
	if (null != protocolsManager && null != protocolsManager.GetActiveProtocol()){
		protocolsManager.Disconnect();
	}
}
return isOperationOk;
}

/// <summary>
/// Only when option board 1 is OB_ETHERNETIP_MODBUSTCP does this read the EFW1 value through the
/// identification tools and store it as an invariant-culture decimal string. It always returns
/// true.
/// </summary>
private bool GetDeviceEthernetTypeFunctionActivatorInformation()
{
if (this.O1ctType== OB_ETHERNETIP_MODBUSTCP)
{
	ushort EFW1Value =  identificationTools.GetEFW1ValueFromDrive();
	UpdateInformationToProject(ATTRIBUTE_DRIVE_EFW1, EFW1Value.ToString(CultureInfo.InvariantCulture));
}
return true;
}

    /// <summary>
    /// Checks that the connected drive is of the expected type before anything is written. It
    /// decodes a reference from the first two compatibility words, requires it to match
    /// regularExpForDeviceType, and requires word 9 to hold one of two accepted values. The user
    /// can reject the second value through a Yes/No dialog, which makes the test fail. Recovery
    /// mode lets the test pass when the reference cannot be decoded or does not match.
    /// </summary>
    private bool TestType()
    {
        string sReference = string.Empty;
        ushort[] deviceCompatData = null;

        bool isEC1Supported = false;
        try
        {
            if (null != protocolsManager && null != protocolsManager.GetActiveProtocol())
            {
                protocolsManager.Connect();
                deviceCompatData = identificationTools.GetDriveCompatibilityDatas();
            }

            if (deviceCompatData != null)
            {
                if (deviceCompatData != null && deviceCompatData.Length > 3)
                {
                    try
                    {
                        // Each of the first two words is formatted as uppercase hex without zero
                        // padding and decoded two digits per character. For example, 0x4142 gives
                        // "4142" and then "AB". A word whose hex form has an odd number of digits
                        // makes ConvertHexStringToString throw, which lands in the catch below.
                        for (ushort byteLoopCounter = 0; byteLoopCounter < 2; byteLoopCounter++)
                        {
                            sReference += ConvertHexStringToString(deviceCompatData[byteLoopCounter].ToString("X"));
                        }
                    }
                    catch (Exception)
                    {
                        // In recovery mode an undecodable reference is accepted. Otherwise it is
                        // reported as critical and the type test fails.
                        if (!_isDtrModeEnabled)
                        {
                            ((Service)this).kernel.ServicesManager.NotifyError(ErrorLevel.Critical, OpalSystemServices.Properties.Resources.REF_UNREADABLE);
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }

                    // Only arrays longer than nine words can set isEC1Supported. A word 9 of 70 is
                    // accepted outright, while 26950 is accepted unless the user answers Yes to
                    // the dialog below.
                    isEC1Supported = deviceCompatData.Length > 9 && (deviceCompatData[9] == 70 || deviceCompatData[9] == 26950);
                    if (deviceCompatData[9] == 26950 && ((Service)this).kernel != null)
                    {
                        // The UI culture is copied into the resource culture so the dialog title
                        // and message are localized before the dialog is shown.
                        var culture = ((Service)this).kernel.ServicesManager.GetUICulture();
                        if (culture != null)
                        {
                            OpalSystemServices.Properties.Resources.Culture = culture;
                        }
                        if (systemDevice.FunctionManager.DisplayMessageDialogBox(new MsgConf(MsgIco.Question, MsgStyle.Default, MsgBt.Yes | MsgBt.No, OpalSystemServices.Properties.Resources.COMMAND_DISCONNECT_SAFETY_DIALOGBOX_TITLE), new System.Collections.Generic.List<string> { OpalSystemServices.Properties.Resources.Message_C1CTMismatch }) == MsgBt.Yes)
                        {
                            isEC1Supported = false;
                        }
                    }
                }
            }
            // In recovery mode, a reference that does not match the pattern passes, including the
            // empty reference left when no data was read. A matching reference still needs
            // isEC1Supported at the final return.
            if (_isDtrModeEnabled && !regularExpForDeviceType.IsMatch(sReference))
            {
                return true;
            }
        }
        catch
        {
            ((Service)this).kernel?.ServicesManager.NotifyError(ErrorLevel.Critical, OpalSystemServices.Properties.Resources.REF_UNREADABLE);
        }
        finally
        {
            // Disconnects even after the early returns above, so UpdateTopologyData has to open
            // its own connection for the reads that follow.
            if (null != protocolsManager && null != protocolsManager.GetActiveProtocol())
            {
                protocolsManager.Disconnect();
            }
        }

        // Test ref and C1CT
        return regularExpForDeviceType.IsMatch(sReference) && isEC1Supported;
    }

/// <summary>
/// Turns each pair of hex digits into one character, left to right; "414243" yields 'A', 'B' and
/// 'C'. An empty input returns an empty string, and an odd number of digits makes Substring throw
/// on the final single digit.
/// </summary>
public string ConvertHexStringToString(string hexStr)
{
    StringBuilder sb = new StringBuilder();
    sb.Append(string.Empty);
    while (hexStr.Length > 0)
    {
        sb.Append(Convert.ToChar(Convert.ToUInt32(hexStr.Substring(0, 2), 16)).ToString());
        hexStr = hexStr.Substring(2, hexStr.Length - 2);
    }
    return sb.ToString();
}

/// <summary>
/// Reads the IOSO and CTVU parameters in one non-consecutive request and returns them as an
/// object[] of two ushorts for UpdateEthernetType. Returns null when the protocol manager is
/// missing or in timeout, the status is false, or the result count differs from two. The unboxing
/// casts require both values to be boxed ushorts.
/// </summary>
private object ReadEthernetIdenParam()
{
object ethernetType = null;
object[] identificationParamsToRead = new object[] { IOSO_PARAMETER_ADD, CTVU_PARAMETER_ADD };
				//Read parameters in non-consecutive mode
				if (null != protocolsManager && !protocolsManager.IsInTimeout())
				{
                    object[] retVal = protocolsManager.ExecuteCommunicationService(ReadParamsNonConsService, identificationParamsToRead);
					if (null != retVal && retVal.Length == 2 && retVal[0] is bool && (bool)retVal[0])
					{
						ReadParamResult[] nonConsecutiveParameterValues = (ReadParamResult[])retVal[1];
						if (null != nonConsecutiveParameterValues && nonConsecutiveParameterValues.Length == identificationParamsToRead.Length)
						{
							ushort IOSOValue = (ushort)nonConsecutiveParameterValues[0].value;
							ushort CTVUValue = (ushort)nonConsecutiveParameterValues[1].value;
							ethernetType = new object[]{IOSOValue, CTVUValue};
						} 
					}
				}
return ethernetType;

}

/// <summary>
/// Returns the 16 bits of value least significant first, as '0' and '1' characters padded with '0'.
/// For 6, Convert gives "110", which is reversed to "011", so bits[0] is '0' and bits[1] and
/// bits[2] are '1'.
/// </summary>
private char[] GetBits(ushort value) {
    char[] bits = new char[16];
    char[] numberInBits = Convert.ToString(value,2).ToCharArray();
    Array.Reverse(numberInBits);
    for(int i =0; i <16; i++){
        if(i < numberInBits.Length)
            bits[i] = (numberInBits[i]);
        else 
            bits[i] = '0';
    }
    return bits;
}

/// <summary>
/// Classifies the Ethernet interface as Embeded, Option or None and writes the matching
/// embedded-Ethernet and Sercos support flags. The branches are tried in order and the first that
/// fits wins: an E reference with either embedded IOSO value and CTVU bits 0 and 1 clear; an E
/// reference with IOSO 0 and bit 0 clear; an S reference with ISOS_VALUE_EMBEDDED_1, bit 0 clear
/// and bit 1 set; then board 1 being OB_ETHERNETIP_MODBUSTCP. Nothing happens when the extra data
/// manager is missing.
/// </summary>
private void UpdateEthernetType(string m_driveReference,  short m_O1ctType,object value) {
if(null != systemDevice.extraDataParametersManager)
{
ushort ETHType = 0;
ushort CTVU = 0;
IAttribute ethType = (systemDevice.extraDataParametersManager.GetElement(ETHERNET_TYPE_PATH) as IAttribute);
IAttribute embeddedSupported =
                systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#Ethernet_Temp|PRM#Ethernet_Identification|ATB#Ethernet_EmbededSupported");
IAttribute sercosSupported =
                    systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#Sercos_Temp|PRM#Sercos_Identification|ATB#Sercos_SercosSupported");
    
// When the read failed, ETHType and CTVU stay 0 and every CTVU bit is '0'. An E reference then
// still reaches the second branch as Embeded, while other references fall to the Option or None
// branch.
if(value != null && value is object[]){
    object[] identificationParameters = value as object[];
    if(identificationParameters != null && identificationParameters.Length >1){
        ETHType = (ushort)identificationParameters[0];
        CTVU = (ushort)identificationParameters[1];
    }
}
char[] bits = GetBits(CTVU);
// For example, an E reference with IOSO equal to ISOS_VALUE_EMBEDDED_2 and CTVU 4 has bits 0 and 1
// at '0' and bit 2 set. It takes this branch: Embeded, embedded support YES, Sercos NO.
if(!string.IsNullOrEmpty(m_driveReference) && m_driveReference.EndsWith("E")
    && (ETHType == ISOS_VALUE_EMBEDDED_1 || ETHType == ISOS_VALUE_EMBEDDED_2) && bits[0].ToString().Equals("0") && bits[1].ToString().Equals("0")){
if(null != ethType) ethType.ChangeFromString(this, "Embeded", true);
if(null != embeddedSupported) embeddedSupported.ChangeFrom(this, "YES", true);
if(null != sercosSupported) sercosSupported.ChangeFrom(this, "NO", true);
} else if(!string.IsNullOrEmpty(m_driveReference) && m_driveReference.EndsWith("E")
    && ETHType ==0 && bits[0].ToString().Equals("0")){
    if(null != ethType) ethType.ChangeFromString(this, "Embeded", true);
    if(null != embeddedSupported) embeddedSupported.ChangeFrom(this, "YES", true);
    if(null != sercosSupported) sercosSupported.ChangeFrom(this, "NO", true);
} else if(!string.IsNullOrEmpty(m_driveReference) && m_driveReference.EndsWith("S")
              && ETHType == ISOS_VALUE_EMBEDDED_1 
              && bits[0].ToString().Equals("0") && bits[1].ToString().Equals("1")){
    // For example, an S reference with IOSO equal to ISOS_VALUE_EMBEDDED_1 and CTVU 2 has bit 0
    // '0' and bit 1 '1'. The interface is still Embeded, but the flags become Sercos YES and
    // embedded Ethernet NO.
    if(null != ethType) ethType.ChangeFromString(this, "Embeded", true);
    if(null != embeddedSupported) embeddedSupported.ChangeFrom(this, "NO", true);
    if(null != sercosSupported) sercosSupported.ChangeFrom(this, "YES", true);
} else if(m_O1ctType == OB_ETHERNETIP_MODBUSTCP)
{
    if(null != ethType) ethType.ChangeFromString(this, "Option", true);
    if(null != embeddedSupported) embeddedSupported.ChangeFrom(this, "NO", true);
    if(null != sercosSupported) sercosSupported.ChangeFrom(this, "NO", true);
} else {
     if(null != ethType) ethType.ChangeFromString(this, "None", true);
     if(null != embeddedSupported) embeddedSupported.ChangeFrom(this, "NO", true);
     if(null != sercosSupported) sercosSupported.ChangeFrom(this, "NO", true);
}
}
}

/// <summary>
/// Reads a single parameter in non-consecutive mode through deviceBrick's protocol manager and
/// converts it with Convert.ToUInt16. Returns 0 when the reply is not a one-element ReadParamResult
/// array. Element 0 is checked only for being a bool, not for its value.
/// </summary>
private ushort GetParameterValue(ushort ParamAddress)
{
ushort ParameterValue = 0;
//Read parameters in non-consecutive mode
			object[] identificationParamsToRead = new object[] { ParamAddress };

object[] ConsecutiveObject = deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadParamsNonConsService, identificationParamsToRead);
if (null != ConsecutiveObject && ConsecutiveObject.Length != 0 && ConsecutiveObject[0] is bool && ConsecutiveObject[1] is ReadParamResult[])
{
ReadParamResult[]  ConsecutiveParamValue = (ReadParamResult[]) ConsecutiveObject[1];
if (null != ConsecutiveParamValue && ConsecutiveParamValue.Length == 1)
{
	
	ParameterValue=System.Convert.ToUInt16(ConsecutiveParamValue[0].value);

}
}
return ParameterValue;
}

/// <summary>
/// Reads object 129 and takes its first two bytes, most significant first, as the VGP number; bytes
/// 0x01 and 0x02 give 258. Nothing is read unless the DowngradedCom attribute exists. Without
/// downgraded communication, the VGP is kept for RSTP and written only for a static topology that
/// is not forward compatible. With downgraded communication, it is written only for a dynamic
/// topology that is not forward compatible and whose compatibility mode is neither
/// _DEVICE_INCONST_CMPT_MODE nor _DRIVE_SUPR_CMPT_MODE.
/// </summary>
private void GetDeviceVGPInformation(bool refreshTopologyData, bool dynamicTopologyRequired)
{
IAttribute communicationMode;
var moduleParamManager = (((Service)this).kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATAPM));
IAttribute downgradeCommunication = moduleParamManager?.GetElement(DOWNGRADEDCOMPATH) as IAttribute;
if (null != downgradeCommunication){
	bool isDownGradedSupported;
	isDownGradedSupported = downgradeCommunication.AsBoolean();
	communicationMode = moduleParamManager?.GetElement(COMPATIBILITYMODEPATH) as IAttribute; 
		object[] identificationParamsToRead =new object[]{ (ushort)129 }; 

		object[] retVal = protocolsManager.ExecuteCommunicationService(ReadObjectsActionID , identificationParamsToRead);//itf

		if (null != retVal && retVal.Length == 2 && retVal[0] is bool && retVal[1] is ReadObjectResult[])
		{
			ReadObjectResult[] vgpValue = (ReadObjectResult[]) retVal[1];
			if (null != vgpValue && vgpValue.Length == 1){
				//Update firmware version & References topology model parameters
				byte[] vgpversion = vgpValue[0].value;
                short supportedVGP;
                // ConvertToInt yields 0 to 65535, but short.TryParse fails above 32767. For
                // example, bytes 0x80 and 0x00 give 32768, and the failed parse means no VGP is
                // written in either branch.
                bool parserSuccess = short.TryParse(ConvertToInt(new byte[] { vgpversion[0], vgpversion[1] }).ToString(), out supportedVGP);
                if (!isDownGradedSupported)
                {
                    if (parserSuccess)
                    {
							  // vgpVersionForRstp is set only in this non-downgraded branch; in
							  // downgraded mode it keeps whatever an earlier call stored.
							  vgpVersionForRstp = supportedVGP.ToString();
                        if (!dynamicTopologyRequired && !CheckForwardCompatibility())
                        {
                            UpdateInformationToProject(ATTRIBUTE_DRIVE_VGP, supportedVGP);
                        }

                    }
                }
                else
                {
                    string sCommunicationMode = communicationMode?.AsString();
                    if (parserSuccess && dynamicTopologyRequired && !CheckForwardCompatibility() && sCommunicationMode != _DEVICE_INCONST_CMPT_MODE && sCommunicationMode != _DRIVE_SUPR_CMPT_MODE)
                    {
                        UpdateInformationToProject(ATTRIBUTE_DRIVE_VGP, supportedVGP);
                    }
                }
            }
        }
	}
}

/// <summary>
/// True only when the ForwardCompatibility device-state attribute exists and reads as true; a null
/// systemDevice gives false.
/// </summary>
private bool CheckForwardCompatibility()
{
    var fwcompatible = systemDevice?.ExtraDataParametersManager.GetAttribute(ForwardCompatibility);
    return fwcompatible != null && fwcompatible.AsBoolean();
}

/// <summary>
/// Combines the first two bytes big-endian: {0x12, 0x34} gives 0x1234, which is 4660. Bytes after
/// the second are ignored, and fewer than two bytes throw.
/// </summary>
public int ConvertToInt(byte[] inTwoBytePassword)
{
    byte firstByte = inTwoBytePassword[0];
    int secondByte = (int)inTwoBytePassword[1];
    return (firstByte << 8) + secondByte;
}

/// <summary>
/// Locates the reference filter configuration and hands it, with driveReference, to
/// GetReferenceDetails. When the data folder is zipped, the file is first extracted to isolated
/// storage and the first extracted path is used. Returns true whenever a kernel exists, whether or
/// not the reference was found. File and deserialization errors propagate to the catch in
/// UpdateTopologyData.
/// </summary>
private bool GetDeviceCharacteristics()
{
bool isCharacteristicsUpdated = false;
string referenceFilterConfigurationFilePath = string.Empty;
if (null != ((Service)this).kernel)
{
//Get the reference filter configuration file from the data folder
if (((Service)this).kernel.FilesManager.DataFolderZipped)
{
referenceFilterConfigurationFilePath = ((Service)this).kernel.FilesManager.ExtractFileToIsoLatedStorage(_ReferenceFilterConfigurationFilePath)[0];
}
else
{
referenceFilterConfigurationFilePath = ((Service)this).kernel.GetFullAbsoluteDataPath(null, _ReferenceFilterConfigurationFilePath);
}
GetReferenceDetails(driveReference, referenceFilterConfigurationFilePath);
isCharacteristicsUpdated = true;
}
return isCharacteristicsUpdated;
}

    /// <summary>
    /// Deserializes the file with BinaryFormatter as a FamilyFirmwareReferenceInfoCollection. It
    /// then looks, family by family, for a ReferenceInfo whose Reference equals the drive reference
    /// exactly and case-sensitively.
    /// </summary>
    private void GetReferenceDetails(string reference, string binaryConfigFilePath)
    {
        bool isReferenceSupported = false;
        if (reference != null)
        {
            using (Stream openFileStream = File.Open(binaryConfigFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                BinaryFormatter binaryFormatterObj = new BinaryFormatter();
                FamilyFirmwareReferenceInfoCollection familyFirmwareReferenceInfoCollection = binaryFormatterObj.Deserialize(openFileStream) as FamilyFirmwareReferenceInfoCollection;
                if (familyFirmwareReferenceInfoCollection != null)
                {
                    //Read the family from Reference filterconfiguration and update drive characterstics 
                    foreach (FamilyFirmWareReferenceInfo familyFirmWareReferenceInfoObj in familyFirmwareReferenceInfoCollection.FamilyFirmWareReferenceInfoCollObj)
                    {
                        if (familyFirmWareReferenceInfoObj != null)
                        {
                            foreach (ReferenceInfo referenceInfoObj in familyFirmWareReferenceInfoObj.ReferenceInfoCollection)
                            {
                                if (referenceInfoObj != null && referenceInfoObj.Reference == reference)
                                {
                                    UpdateRefernceDetails(referenceInfoObj);
                                    isReferenceSupported = true;
                                    // The break leaves only the inner loop, so later families are
                                    // still scanned. A reference listed in several families is
                                    // applied once per family, and the last family wins.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        // A null reference, a reference missing from the file, or recovery mode sets the family to
        // Standard. In recovery mode this overwrites a family already written by
        // UpdateRefernceDetails.
        if (_isDtrModeEnabled || !isReferenceSupported)
        {
            if (identificationParamter != null)
            {
                identificationParamter.GetAttribute(ATTRIBUTE_FAMILY)?.ChangeFrom(this, STANDARD, true);
            }
        }
    }

/// <summary>
/// Writes supply voltage, nominal power and current, hardware type, size 4-5 flag and family from
/// the matched entry. The single-phase value is preferred, so "230" becomes "230/SinglePhase"; only
/// an empty single-phase value falls back to the three-phase one with "/ThreePhase". For the
/// Standard family, power is written as Power/HP, so "0.75" and "1" give "0.75/1"; other families
/// write Power alone.
/// </summary>
private void UpdateRefernceDetails(ReferenceInfo referenceInfo)
{
if (null != referenceInfo)
{
//Updating supply voltage details to topology model
if (string.IsNullOrEmpty(referenceInfo.SinglePhase))
{
UpdateInformationToProject(ATTRIBUTE_DRIVE_SUPPLY_VOLTAGE, referenceInfo.ThreePhase + "/ThreePhase");
}
else
{
UpdateInformationToProject(ATTRIBUTE_DRIVE_SUPPLY_VOLTAGE, referenceInfo.SinglePhase + "/SinglePhase");
}

//Updating Power details to topology model

if(referenceInfo.Family == STANDARD)
	{
	UpdateInformationToProject(ATTRIBUTE_DRIVE_NOMINAL_POWER, referenceInfo.Power + "/" + referenceInfo.HP);
	} else { 
UpdateInformationToProject(ATTRIBUTE_DRIVE_NOMINAL_POWER, referenceInfo.Power);
	}

//Updating Current details to topology model
UpdateInformationToProject(ATTRIBUTE_DRIVE_NOMINAL_CURRENT, referenceInfo.Current);

//updating hardware
string hardwareType = "";
// Only the Standard family is split by reference suffix into sizes 1-3 Ethernet (E), Sercos (S) or
// I/O. Every other family is recorded as size 4-5 Ethernet, with the size 4-5 flag set to YES.
if(referenceInfo.Family == STANDARD)
{
if(referenceInfo.Reference.EndsWith("E"))
	{
	hardwareType = "Size 1-3 : Ethernet";
	}else if(referenceInfo.Reference.EndsWith("S"))
	{
	hardwareType = "Size 1-3 : Sercos";
	} else
	{
	hardwareType = "Size 1-3 : I/O";
	}
UpdateInformationToProject(ATTRIBUTE_SIZE45_TYPE, "NO");

}
else
{
UpdateInformationToProject(ATTRIBUTE_SIZE45_TYPE, "YES");
hardwareType = "Size 4-5: Ethernet";
}
UpdateInformationToProject(ATTRIBUTE_HARDWARE_TYPE, hardwareType);
UpdateInformationToProject(ATTRIBUTE_FAMILY, referenceInfo.Family);
}
}

/// <summary>
/// Reads identification object 0x0006 and passes the single result to UpdateDeviceName. Returns
/// true once a one-element result arrives, even if UpdateDeviceName then returns without updating
/// anything.
/// </summary>
private bool GetDeviceName()
{
bool isGetDeviceNameCalled = false;

//Get device name for identification objects
object[] deviceNameObjectIds = new object[] {(ushort)0x0006}; 

object[] retVal = protocolsManager.ExecuteCommunicationService(ReadObjectsActionID , deviceNameObjectIds);//itf
if (null != retVal && retVal.Length == 2 && retVal[0] is bool && retVal[1] is ReadObjectResult[])
{
ReadObjectResult[] deviceNameValue = (ReadObjectResult[]) retVal[1];
if (null != deviceNameValue && deviceNameValue.Length == 1)
{
//Update device name
UpdateDeviceName(deviceNameValue[0]);
isGetDeviceNameCalled = true;
}
}
return isGetDeviceNameCalled;
}

/// <summary>
/// Reads identification objects 0x0000 and 0x0001 in one request: the first result becomes the
/// vendor name and the second the product reference. It runs first because it sets driveReference,
/// and because a false result stops every later gated step.
/// </summary>
private bool GetDeviceInfo(){
bool isGetDeviceInfoCalled = false;

//Get vendorNamen and product code for identification objects
object[] identityObjectIds = new object[] {(ushort)0x0000, (ushort)0x0001}; 

object[] retVal = protocolsManager.ExecuteCommunicationService(ReadObjectsActionID , identityObjectIds);//itf
if (null != retVal && retVal.Length == 2 && retVal[0] is bool && retVal[1] is ReadObjectResult[])
{
Trace.WriteLine("jdoe :identityobjectIds result is ok");
ReadObjectResult[] identityValue = (ReadObjectResult[]) retVal[1];
if (null != identityValue && identityValue.Length == 2)
{
//Update vendor name
UpdateVendorName(identityValue[0]);

//Update product code
UpdateReference(identityValue[1]);
isGetDeviceInfoCalled = true;
}
}
           Trace.WriteLine("jdoe :identityobjectIds result is nok");
return isGetDeviceInfoCalled;
}

/// <summary>
/// A null or empty value writes nothing and leaves driveReference as it was from an earlier call.
/// Otherwise the same ASCII string is written as both the reference and the displayed reference.
/// </summary>
private void UpdateReference(ReadObjectResult productCodeResult){
if (null != productCodeResult.value && productCodeResult.value.Length != 0)
{
string reference = Encoding.ASCII.GetString(productCodeResult.value);
driveReference = reference;
UpdateInformationToProject(ATTRIBUTE_DRIVE_REFERENCE, reference);
UpdateInformationToProject(ATTRIBUTE_DRIVE_DISPLAYED_REFERENCE, driveReference);
}
}

private void UpdateVendorName(ReadObjectResult vendorNameResult){
if (null != vendorNameResult.value && vendorNameResult.value.Length != 0)
{
string vendorName = Encoding.ASCII.GetString(vendorNameResult.value);
UpdateInformationToProject(ATTRIBUTE_DRIVE_VENDOR_NAME, vendorName);
}
}

/// <summary>
/// Returns at once when the kernel runs in IsControlInterfacePlus mode. Otherwise, once the
/// topology is initialized, the first 16 bytes are split into eight PAN values, and the ASCII name
/// is written to the DeviceName attribute. OnParameterChanged is raised only when a PAN value or
/// the name reports a change.
/// </summary>
private void UpdateDeviceName(ReadObjectResult deviceNameResult)
{
if (null != ((Service)this).kernel && ((Service)this).kernel.IsControlInterfacePlus)
{
return;
}
if (null != deviceNameResult.value)
{
bool isFireEvent = false;
bool isNameChanged = false;
if (systemDevice.IsTopologyInitialized)
{
ushort[] panData = new ushort[8];
byte[] panReceivedData = new byte[16];
// The number of bytes copied comes from the result's length field, capped at 16. Shorter data
// leaves the remaining bytes, and therefore the later PAN values, at zero.
Array.Copy(deviceNameResult.value, panReceivedData, Math.Min(deviceNameResult.length, panReceivedData.Length));

int index = 0;
for (int loopCounter = 0; loopCounter < 8; loopCounter++)
{
byte[] byteArray = new byte[2];

// The bytes are placed in reverse order so that BitConverter, on a little-endian host, reads each
// pair most significant first. Bytes 0x12 and 0x34 give the PAN value 0x1234.
for (int byteLoop = 1; byteLoop >= 0; byteLoop--)
{
byteArray[byteLoop] = panReceivedData[index];
index++;
}

ushort value = BitConverter.ToUInt16(byteArray, 0);
panData[loopCounter] = value;
// The eight values go to PAN0 through PAN7 in order, and isFireEvent stays true once any one of
// them reports a change.
bool isUpdated = UpdatePanIdToModel("PAN" + loopCounter.ToString(CultureInfo.InvariantCulture), value);
isFireEvent |= isUpdated;
}
}
string name = Encoding.ASCII.GetString(deviceNameResult.value);
if (null != systemDevice.extraDataParametersManager)
{
IAttribute deviceNameAttribute = systemDevice.extraDataParametersManager.GetElement(DEVICE_NAME_PATH) as IAttribute;
if (null != deviceNameAttribute)
{
isNameChanged = deviceNameAttribute.ChangeFrom(this, name, true);
}
}
if (isFireEvent || isNameChanged)
{
NotifyToFDTOnParameterChanged();
}
}
}

/// <summary>
/// Writes a PAN value into the Value attribute of the named parameter in the RAM configuration of
/// the device parameter model found through MODEL_PATH and the domain id. Returns false when the
/// model element, the configuration, the parameter or the attribute is missing; otherwise it
/// returns what ChangeFrom reports.
/// </summary>
private bool UpdatePanIdToModel(string paramId, ushort paramValue)
 {
bool isValueChanged = false;
ParametersManagerBrick parametersManager = null;
if (null != ((Service)this).kernel && ((Service)this).kernel.ElementsProvider.ContainsElement(string.Format(MODEL_PATH, ((Service)this).kernel.DomainId)))
{
parametersManager = ((Service)this).kernel.ElementsProvider.GetElement<ParametersManagerBrick>(string.Format(MODEL_PATH, ((Service)this).kernel.DomainId));
}
if (null != parametersManager)
{
IConfiguration ramConfig = parametersManager.GetModel(DEVICE_PARAMETERS).GetConfiguration(RAM_CONFIGURATION);
if (null != ramConfig)
{
IParameter panIdParam = ramConfig.GetParameter(paramId);
if (null != panIdParam && null != panIdParam.GetAttribute(VALUE_ATTRIBUTE))
{
isValueChanged = panIdParam.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, paramValue, true);
}
}
}
return isValueChanged;
}

/// <summary>
/// Called only from UpdateDeviceName, after a PAN value or the device name reported a change, and
/// it sends ON_PARAMETER_CHANGED_ROOT as the event payload.
/// </summary>
private void NotifyToFDTOnParameterChanged()
{
        ((Service)this).kernel.ServicesManager.NotifyEvent("OnParameterChanged", ON_PARAMETER_CHANGED_ROOT);
}

/// <summary>
/// Takes exactly 18 ASCII bytes starting at productSerialNumberIndex, so the value must be at least
/// index + 18 bytes long (32 bytes for index 14). The pattern then accepts the text only if all 18
/// characters are letters or digits. A space, padding byte or symbol returns an empty string, and
/// so does a value that is too short.
/// </summary>
private string GetSerialNumber(ReadObjectResult readObjectResult, int productSerialNumberIndex)
{
if (readObjectResult.value.Length >= (productSerialNumberIndex + 18))
{
string value = Encoding.ASCII.GetString(readObjectResult.value, productSerialNumberIndex, 18);
Regex regExp = new Regex("^[a-zA-Z0-9]{0,18}$");
if (regExp.Match(value).Success)
{
return value;
}
}
return string.Empty;
}

/// <summary>
/// Formats a four-character version as V&lt;major&gt;.&lt;minor&gt;IEXX, dropping a leading '0'
/// from each two-digit part. "0123" gives "V1.23IEXX" and "1203" gives "V12.3IEXX". Characters
/// after the fourth are ignored, and fewer than four throw.
/// </summary>
private string BuildFirmwareVersion(string version)
{
StringBuilder tempVersion = new StringBuilder("V");

//Build Major version
if ('0' != version[0])
{
tempVersion.Append(version[0]);
}
tempVersion.Append(version[1])
	  .Append(".");

//Build minor version
if ('0' != version[2])
{
tempVersion.Append(version[2]);
}
tempVersion.Append(version[3]);

//Append IEXX text 
tempVersion.Append("IEXX");
return tempVersion.ToString();
}

/// <summary>
/// Issues three separate object reads before checking any result: 128 for the product serial
/// number, the Ethernet card object, and 2 for the application firmware. Each well-formed response
/// writes its own values even if another read failed. The method returns true only when all three
/// responses were well formed.
/// </summary>
private bool GetDriveProductIdentification(bool dynamicTopologyRequired)
{
bool isProductIdentificationInfoGot = false;
bool isEthernetCardInformationGot = false;
bool isApplicationFirmwareVersionGot = false;

//Get product serial number parameters
object[] productSerialNumberParameter = new object[] {(ushort)128};

//Get Ethernet card parameters 
object[] ethernetCardParameter = new object[]{OB_ETHERNETIP_MODBUSTCP};

//Get Application firmware version parameter 
object[] applicationFirmwareVersionParameter = new object[]{(ushort)2};

//Read parameters in non-consecutive mode
object[] serialNumberRetVal = protocolsManager.ExecuteCommunicationService(ReadObjectsActionID , productSerialNumberParameter);//itf
object[] ethernetCardRetVal = protocolsManager.ExecuteCommunicationService(ReadObjectsActionID , ethernetCardParameter);//itf
object[] applicationFirmwareVersionRetVal = protocolsManager.ExecuteCommunicationService(ReadObjectsActionID , applicationFirmwareVersionParameter);//itf

if (null != serialNumberRetVal && serialNumberRetVal.Length == 2 && serialNumberRetVal[0] is bool && serialNumberRetVal[1] is ReadObjectResult[])
{
ReadObjectResult[] productSerialNumberValue = (ReadObjectResult[]) serialNumberRetVal[1];
if (null != productSerialNumberValue && productSerialNumberValue.Length == 1)
{
//Update serial number of the drive
string serialNumberText = GetSerialNumber(productSerialNumberValue[0], 14);
if (string.IsNullOrEmpty(serialNumberText))
{
serialNumberText = "";
}
UpdateInformationToProject(ATTRIBUTE_DRIVE_SERIAL_NUMBER, serialNumberText);
isProductIdentificationInfoGot = true;
}
}

if (null != ethernetCardRetVal && ethernetCardRetVal.Length == 2 && ethernetCardRetVal[0] is bool && ethernetCardRetVal[1] is ReadObjectResult[])
{
ReadObjectResult[] ethernetCardValue = (ReadObjectResult[]) ethernetCardRetVal[1];
if (null != ethernetCardValue && ethernetCardValue.Length == 1)
		{
// FormatFirmwareVersionToString also stores ethernetCardVersionForRstp as a side effect. Here it
// reads the version byte at offset 4, while the serial number below starts at offset 30.
string version = FormatFirmwareVersionToString(ethernetCardValue[0], 4);
if (string.IsNullOrEmpty(version))
{
version = "";
}
//Update ethernet card version
UpdateInformationToProject(ATTRIBUTE_ETHERNET_BOARD_VERSION, version);
string serialNumberText = GetSerialNumber(ethernetCardValue[0], 30);
if (string.IsNullOrEmpty(serialNumberText))
{
serialNumberText = "";
}
//Update ethernet card serial number
UpdateInformationToProject(ATTRIBUTE_ETHERNET_BOARD_SERIAL_NUMBER, serialNumberText);
isEthernetCardInformationGot = true;
}
}

if (null != applicationFirmwareVersionRetVal && applicationFirmwareVersionRetVal.Length == 2 && applicationFirmwareVersionRetVal[0] is bool && applicationFirmwareVersionRetVal[1] is ReadObjectResult[])
{
ReadObjectResult[] applicationFirmwareVersionValue = (ReadObjectResult[]) applicationFirmwareVersionRetVal[1];
if (null != applicationFirmwareVersionValue && applicationFirmwareVersionValue.Length == 1)
{
//Building the Firmware version string
string version = Encoding.ASCII.GetString(applicationFirmwareVersionValue[0].value);
string firmwareVersion =
BuildFirmwareVersion(version);
if (string.IsNullOrEmpty(firmwareVersion))
{
firmwareVersion = "";
}
//Update firmware version & References topology model parameters
IAttribute supportedFirmware = deviceBrick.ParametersManager.GetAttribute(SUPPORTED_FIRMWARE);
if (null != supportedFirmware)
{
List<string> firmwareSupportedList = identificationTools.GetSupportedFirmwareList();
// An unsupported firmware is replaced by the last entry after a string sort, which is the greatest
// in string order rather than numeric order. For "V2.1IEXX" and "V10.0IEXX", the last entry is
// "V2.1IEXX". The DowngradedCom flag is then set to true, and GetDeviceVGPInformation reads it
// next.
if (!firmwareSupportedList.Contains(firmwareVersion))
{
firmwareSupportedList.Sort();
firmwareVersion = firmwareSupportedList[firmwareSupportedList.Count - 1];
if (((Service)this).kernel.ElementsProvider.ContainsElement(EXTRADATAPM))
{
ParametersManagerBrick moduleParamManager = ((Service)this).kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATAPM);

if (null != moduleParamManager)
{

IAttribute downgradeCommunication = moduleParamManager.GetElement(DOWNGRADEDCOMPATH) as IAttribute;
if (null != downgradeCommunication)
{
downgradeCommunication.ChangeFrom(this, true, true);
}
}
}

}
}

// The version is written for a static topology that is not forward compatible, or, under forward
// compatibility, only when the drive's word 7 exceeds every supported VGP. A dynamic topology
// without forward compatibility writes no version.
if (!dynamicTopologyRequired && !CheckForwardCompatibility())
{
UpdateInformationToProject(ATTRIBUTE_DRIVE_VERSION, firmwareVersion);
}
else if (CheckForwardCompatibility() && IsDriveFirmwareIsnPlusOne())
{
	UpdateInformationToProject(ATTRIBUTE_DRIVE_VERSION, firmwareVersion);
}
isApplicationFirmwareVersionGot = true;
}
}
return isProductIdentificationInfoGot && isEthernetCardInformationGot && isApplicationFirmwareVersionGot;
}

/// <summary>
/// Refreshes driveCompatData and compares word 7 with the greatest supported VGP; entries that do
/// not parse count as 0. With supported {"3", "5"}, a word 7 of 6 returns true and a word 7 of 5
/// returns false. A null compatibility array makes the lifted comparison false.
/// </summary>
private bool IsDriveFirmwareIsnPlusOne()
{
    if (deviceBrick?.ParametersManager?.GetAttribute(SUPPORTED_VGP)?.AsObject() is List<string> supportedVGP)
    {
        GetDriveCompatData(ref driveCompatData);
        var maxVGP = 0;
        foreach (var vgp in supportedVGP)
        {
            ushort.TryParse(vgp, out var sVGP);
            if (sVGP > maxVGP)
            {
                maxVGP = sVGP;
            }
        }
        return maxVGP < driveCompatData?[7]; // drive minimal vgp
    }
    return false;
}

/// <summary>
/// Replaces the caller's array with the tools' result every time, even when that result is null or
/// short. The return value only reports whether at least 22 words arrived.
/// </summary>
private bool GetDriveCompatData(ref ushort[] deviceCompatData)
{
    bool isReferenceReadCorrectly = false;
    deviceCompatData = identificationTools.GetDriveCompatibilityDatas();
    if (deviceCompatData != null)
    {
        if (deviceCompatData.Length >= 22)
        {
            isReferenceReadCorrectly = true;
        }
    }
    return isReferenceReadCorrectly;
}

/// <summary>
/// Reads the control board object and writes its version and its serial number from offset 30. A
/// version whose characters 1 to 3 appear in no supported firmware entry is replaced by the
/// greatest supported entry in string order; for "V3.2IE05" the list is searched for "3.2".
/// </summary>
private bool GetControlBoardInformation(){
bool isInformationGot = false;
object[] controlBoardParameter = new object[] {OB_CANOPEN_DAISY_CHAIN};
//Read parameters in non-consecutive mode
object[] retVal = protocolsManager.ExecuteCommunicationService(ReadObjectsActionID , controlBoardParameter);//itf
if (null != retVal && retVal.Length == 2 && retVal[0] is bool && retVal[1] is ReadObjectResult[])
{
ReadObjectResult[] controlBoardValue = (ReadObjectResult[]) retVal[1];
if (null != controlBoardValue && controlBoardValue.Length == 1)
		{
		//Update control board version
string controlBoardVersion = FormatVersionToString(controlBoardValue[0], 4);
        if (string.IsNullOrEmpty(controlBoardVersion))
        {
            controlBoardVersion = "";
        }
        
        IAttribute supportedFirmware = deviceBrick.ParametersManager.GetAttribute(SUPPORTED_FIRMWARE);
        if (null != supportedFirmware)
        {
            var firmwareSupportedList = identificationTools.GetSupportedFirmwareList();
            if (!string.IsNullOrEmpty(controlBoardVersion) && controlBoardVersion.Length >= 4 && !firmwareSupportedList.Any(x =>x.Contains(controlBoardVersion.Substring(1, 3))))
            {
       	        firmwareSupportedList.Sort(); 
       	        controlBoardVersion = firmwareSupportedList[firmwareSupportedList.Count - 1];
            }
        }
        UpdateInformationToProject(ATTRIBUTE_CONTROL_BOARD_VERSION, controlBoardVersion);
		string serialNumberText = GetSerialNumber(controlBoardValue[0], 30);
if(string.IsNullOrEmpty(serialNumberText))
{
serialNumberText = "";
}
//Update control board serial number
UpdateInformationToProject(ATTRIBUTE_CONTROL_BOARD_SERIAL_NUMBER, serialNumberText);
isInformationGot = true;
}
}
return isInformationGot;
}

/// <summary>
/// Uses the same read, version formatting and serial-number offset as the control board, but does
/// not check the version against the supported firmware list.
/// </summary>
private bool GetPowerBoardInformation(){
bool isInformationGot = false;
object[] powerBoardParameter = new object[] {OB_CANOPEN_OPEN_TERMINAL};
//Read parameters in non-consecutive mode
object[] retVal = protocolsManager.ExecuteCommunicationService(ReadObjectsActionID , powerBoardParameter);//itf
if (null != retVal && retVal.Length == 2 && retVal[0] is bool && retVal[1] is ReadObjectResult[])
{
ReadObjectResult[] powerBoardValue = (ReadObjectResult[]) retVal[1];
if (null != powerBoardValue && powerBoardValue.Length == 1)
		{
//Update power board version
string version = FormatVersionToString(powerBoardValue[0], 4);
if (string.IsNullOrEmpty(version))
{
version = "";
}
UpdateInformationToProject(ATTRIBUTE_POWER_BOARD_VERSION, version);
string serialNumberText = GetSerialNumber(powerBoardValue[0], 30);
if(string.IsNullOrEmpty(serialNumberText))
{
serialNumberText = "";
}
//Update power board serial number
UpdateInformationToProject(ATTRIBUTE_POWER_BOARD_SERIAL_NUMBER, serialNumberText);
isInformationGot = true;
}
}
return isInformationGot;
}

/// <summary>
/// Handles option slots 1, 2 and 3 through objects 138, 139 and 140. The board type is the first
/// two bytes, most significant first, stored in the matching O*ctType field. A non-zero type writes
/// type, version (offset 4) and serial number (offset 10); an empty value resets the slot to type 0
/// and empty strings. Returns true for any well-formed one-element response. Any exception, such as
/// a one-byte value, is caught and the method returns false.
/// </summary>
private bool GetOptionBoardInformation(ushort optionBoardIdentification){
bool isInformationGot = false;
object[] optionBoardParameter = new object[] {optionBoardIdentification};

try
{
		//Read parameters in non-consecutive mode
		object[] retVal = protocolsManager.ExecuteCommunicationService(ReadObjectsActionID , optionBoardParameter);//itf
		if (null != retVal && retVal.Length == 2 && retVal[0] is bool && retVal[1] is ReadObjectResult[])
		{
			ReadObjectResult[] optionBoardValue = (ReadObjectResult[]) retVal[1];
			if (null != optionBoardValue && optionBoardValue.Length == 1)
			{
				if (optionBoardValue[0].value != null && optionBoardValue[0].value.Length != 0)
				{
					//Getting OBType
					byte[] data = new byte[] { optionBoardValue[0].value[1],  optionBoardValue[0].value[0]};
					short obType = BitConverter.ToInt16(data, 0);
					// Any id other than 138 or 139 is stored as the slot 3 type.
					if(optionBoardIdentification == 138){this.O1ctType = obType;
					} else if(optionBoardIdentification == 139){this.O2ctType = obType;
					}else {this.O3ctType = obType;}

					// A zero type is stored in the field but writes nothing to the project, so the
					// slot's attributes keep their earlier values.
					if(0 != obType)
						{
						string version = FormatVersionToString(optionBoardValue[0], 4);

						if (string.IsNullOrEmpty(version))
						{
							version = "";
						}
						string serialNumberText = GetSerialNumber(optionBoardValue[0], 10);
						if(string.IsNullOrEmpty(serialNumberText))
						{
							serialNumberText = "";
						}
					if(optionBoardIdentification == 138){
							UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_O1CT, obType.ToString());
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_1_VERSION, version);
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_1_SERIAL_NUMBER, serialNumberText);
					} else if (optionBoardIdentification == 139){
							UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_O2CT, obType.ToString());
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_2_VERSION, version);
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_2_SERIAL_NUMBER, serialNumberText);
					}else if (optionBoardIdentification == 140){
							UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_O3CT, obType.ToString());
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_3_VERSION, version);
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_3_SERIAL_NUMBER, serialNumberText);
					}

					}
				}else {
					if(optionBoardIdentification == 138){
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_O1CT, 0);
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_1_VERSION, string.Empty);
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_1_SERIAL_NUMBER, string.Empty);
					}else if(optionBoardIdentification == 139){
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_O2CT, 0);
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_2_VERSION, string.Empty);
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_2_SERIAL_NUMBER, string.Empty);
					} else if(optionBoardIdentification == 140){
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_O3CT, 0);
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_3_VERSION, string.Empty);
						UpdateInformationToProject(ATTRIBUTE_OPTION_BOARD_3_SERIAL_NUMBER, string.Empty);
					}
				}
			}
			isInformationGot = true;
		}
} catch (Exception) {
}
return isInformationGot;
}

/// <summary>
/// Needs more than index + 2 bytes; otherwise it returns an empty string and leaves
/// ethernetCardVersionForRstp unchanged. The byte at the index is split into nibbles: 0x1A gives
/// "V1.AIEXX" for the project and the decimal "1.10" for RSTP.
/// </summary>
private string FormatFirmwareVersionToString(ReadObjectResult results, int productVersionIndex)
{
string version = "";
if (results.value != null && results.value.Length > productVersionIndex + 2)
{
byte firmwareVersion = results.value[productVersionIndex];
byte majorVersion = (byte)(((byte)(firmwareVersion >> 4)) & 0x0F);
byte minorVersion = (byte)(firmwareVersion & 0x0F);
ethernetCardVersionForRstp = majorVersion.ToString() + "." + minorVersion.ToString();
version = "V" + majorVersion.ToString("X") + "." + minorVersion.ToString("X") + "IEXX";
}
return version;
}

/// <summary>
/// Builds V&lt;major&gt;.&lt;minor&gt;IE&lt;app major&gt;&lt;app minor&gt; from the bytes at index
/// and index + 1, writing each nibble as one hex digit; 0x23 and 0x0B give "V2.3IE0B". Needs more
/// than index + 2 bytes, otherwise it returns an empty string.
/// </summary>
private string FormatVersionToString(ReadObjectResult results, int productVersionIndex)
{
string version = "";
if (results.value != null && results.value.Length > productVersionIndex + 2)
{
byte productFirmwareVersion = (results.value[productVersionIndex]);
byte applicationFirmwareVersion = (results.value[productVersionIndex + 1]);
byte majorVersion = (byte)(((byte)(productFirmwareVersion >> 4)) & 0x0F);
byte minorVersion = (byte)(productFirmwareVersion & 0x0F);
byte appMajorVersion = (byte)(((byte)(applicationFirmwareVersion >> 4)) & 0x0F);
byte appMinorVersion = (byte)(applicationFirmwareVersion & 0x0F);
version = "V" + majorVersion.ToString("X") + "." + minorVersion.ToString("X") + "IE" + appMajorVersion.ToString("X") + appMinorVersion.ToString("X");
}
return version;
}

/// <summary>
/// Builds the address-parameter list from the option board types, reads it, then adds IP addresses
/// and protocol names and writes the whole map. Success only means that a two-element reply with a
/// boolean status arrived. A false status skips the parameter values, but the IP, protocol and
/// write steps still run.
/// </summary>
private bool GetCommunicationDetails()
{
//Get the parameter value according to option board Id
object[]  communicationParameters = GetOptionBoardAddressParametersToRead();
currentValues.Clear();

//Read parameters in non-consecutive mode
object[] retVal = protocolsManager.ExecuteCommunicationService(ReadParamsNonConsService, communicationParameters);
bool isSuccess=false;
if (null != retVal && retVal.Length == 2 && retVal[0] is bool)
{
if((bool)retVal[0]){
	ReadParamResult[] nonConsecutiveParameterValues = (ReadParamResult[])retVal[1];
	if(null != nonConsecutiveParameterValues)
	{
		//Update parameters' values in current map
		UpdateCurrentParamValues(nonConsecutiveParameterValues, communicationParameters);
	}
}
isSuccess =true;
}
// The order of these calls decides which value is kept when two of them target the same key,
// because each writer adds a key only if it is absent.
ReadIpAddress();
UpdateCommunicationProtocolInfo(ATTRIBUTE_OB1_FIELDBUS, O1ctType);
UpdateCommunicationProtocolInfo(ATTRIBUTE_OB2_FIELDBUS, O2ctType);
UpdateCommunicationProtocolInfo(ATTRIBUTE_OB3_FIELDBUS, O3ctType);
UpdateCommunicationDetailsToTopologyModel();
return isSuccess;
}

  /// <summary>
  /// Reads object 143 and, on READOBJ_SUCCESS, takes its first two bytes big-endian and casts them
  /// to short: {0x00, 0x01} gives 1 and {0xFF, 0xFF} gives -1. Any failure leaves 0. The method
  /// always returns true, so it never stops the sequence by itself.
  /// </summary>
  private bool GetCabinetIdentification()
  {
    short occtvalue = 0;
    //Get occt value for Modular Cabinet Echebox
    object[] mceName = new object[] { (ushort)143 };
    object[] retVal = protocolsManager.ExecuteCommunicationService(ReadObjectsActionID, mceName);
    if (null != retVal && retVal.Length == 2 && retVal[0] is bool && retVal[1] is ReadObjectResult[])
    {
      ReadObjectResult[] mceValue = (ReadObjectResult[])retVal[1];
      if (null != mceValue && mceValue.Length == 1)
      {
        ReadObjectResult readObjectResult = mceValue[0];
        if (readObjectResult.result == eReadWriteObj.READOBJ_SUCCESS)
        {
          byte[] data = readObjectResult.value;
          occtvalue = (short)ConvertToInt(new byte[] { data[0], data[1] });
        }
      }
    }
    UpdateMCEName(occtvalue, driveReference);
    UpdateInformationToProject(ATTRIBUTE_DRIVE_OCCT, occtvalue);
    return true;
  }

  /// <summary>
  /// Only an OCCT of 1 writes the temporary MCE name. A reference with neither of the two checked
  /// prefixes writes an empty name.
  /// </summary>
  private void UpdateMCEName(short occtValue, string m_driveReference)
  {
    string mceName = string.Empty;

    if (occtValue == 1)
    {

      var mceNameAttribute = parametersManager.GetElement("MDL#Topology|CFG#MCE_Temp|PRM#MCE_Identification|ATB#MCE_Name") as IAttribute;

      if (null != mceNameAttribute)
      {
        if (m_driveReference.StartsWith("ATV96"))
        {
          mceName = "MCE Compact Drive";
        }
        else if (m_driveReference.StartsWith("ATV98"))
        {
          mceName = "MCE Low harmonic drive";
        }
        mceNameAttribute.ChangeFrom(this, mceName, true);
      }
    }
  }

/// <summary>
/// Copies each map entry to the identification attribute of the same name; keys with no matching
/// attribute are skipped by UpdateInformationToProject.
/// </summary>
private void UpdateCommunicationDetailsToTopologyModel(){
//Update communication details to topology model
if(currentValues != null && currentValues.Count > 0)
{
foreach (KeyValuePair<string, string> communicationDetail in currentValues) 
{
UpdateInformationToProject(communicationDetail.Key, communicationDetail.Value);
}
}
}


/// <summary>
/// Always puts ADD_PARAMETER_ADD first, then at most one of ADCO or ADRC per board, with no
/// duplicates. A Powerlink board adds ADRC in slot 1 but nothing in slot 2. For example, slot 1
/// OB_CANOPEN_SUBD9 and slot 2 OB_PROFIBUS_DPV1 give {6001, 6051, 6601}.
/// </summary>
private object[] GetOptionBoardAddressParametersToRead(){
List<object> parametersToBeRead = new List<object>();

//Adding Drive Fieldbus address(AddParameter) to read list
parametersToBeRead.Add(ADD_PARAMETER_ADD);

//Determine whether Control interface canchannel or Relay channel should be added to read list depending on OB1 type
switch ((ushort)O1ctType)
{
case OB_CANOPEN_SUBD9:
case OB_CANOPEN_OPEN_TERMINAL:
case OB_CANOPEN_DAISY_CHAIN:
parametersToBeRead.Add(ADCO_PARAMETER_ADD);
break;
case OB_PROFIBUS_DPV1:
case OB_DEVICENET:
case OB_PROFIBUS_STRAIGHT_CONNECTOR:
parametersToBeRead.Add(ADRC_PARAMETER_ADD);
break;
case OB_POWERLINK:
parametersToBeRead.Add(ADRC_PARAMETER_ADD);
break;

}


switch ((ushort)O2ctType)
{
case OB_CANOPEN_SUBD9:
case OB_CANOPEN_OPEN_TERMINAL:
case OB_CANOPEN_DAISY_CHAIN:
// Contains compares the boxed ushort values by value, so a second CANopen board does not add ADCO
// a second time.
if(!parametersToBeRead.Contains(ADCO_PARAMETER_ADD))
{
	parametersToBeRead.Add(ADCO_PARAMETER_ADD);
}
break;
case OB_PROFIBUS_DPV1:
case OB_DEVICENET:
case OB_PROFIBUS_STRAIGHT_CONNECTOR:
if(!parametersToBeRead.Contains(ADRC_PARAMETER_ADD))
{
	parametersToBeRead.Add(ADRC_PARAMETER_ADD);
}
break;
}
return parametersToBeRead.ToArray();
}

  /// <summary>
  /// Reads objects 0x0301 and 0x0302 in one request, and both addresses take their four octets from
  /// byte 1 onward.
  /// </summary>
  private void ReadIpAddress()
  {
    //Get Embedded Sercos and Ethernet IP address
    object[] ipAddressObjectIds = new object[] { (ushort)0x0301, (ushort)0x0302 };

    object[] retVal = protocolsManager.ExecuteCommunicationService(ReadObjectsActionID, ipAddressObjectIds);
    if (null != retVal && retVal.Length == 2 && retVal[0] is bool && retVal[1] is ReadObjectResult[])
    {
      ReadObjectResult[] ipAddressvalue = (ReadObjectResult[])retVal[1];
      if (null != ipAddressvalue && ipAddressvalue.Length == 2)
      {
        string sercosIp = GetIp(ipAddressvalue[0], 1);
        string ethernetIp = GetIp(ipAddressvalue[1], 1);
        // Keys in currentValues are only ever added, never replaced. The first value stored for a
        // key is kept until the map is cleared at the start of the next communication read.
        if (!currentValues.ContainsKey(ATTRIBUTE_DRIVE_EMBEDDED_COMM_FIELDBUS_ADDRESS))
        {
          currentValues.Add(ATTRIBUTE_DRIVE_EMBEDDED_COMM_FIELDBUS_ADDRESS, sercosIp);
        }
        // The Ethernet address is offered to slot 1 for OB_ETHERNETIP_MODBUSTCP or OB_PROFINETV2,
        // and to slot 2 only for OB_ETHERNETIP_MODBUSTCP.
        if (O1ctType == OB_ETHERNETIP_MODBUSTCP && !currentValues.ContainsKey(ATTRIBUTE_OB1_FIELDBUS_ADDRESS))
        {
          currentValues.Add(ATTRIBUTE_OB1_FIELDBUS_ADDRESS, ethernetIp);
        }
        if (O2ctType == OB_ETHERNETIP_MODBUSTCP && !currentValues.ContainsKey(ATTRIBUTE_OB2_FIELDBUS_ADDRESS))
        {
          currentValues.Add(ATTRIBUTE_OB2_FIELDBUS_ADDRESS, ethernetIp);
        }
        if (O1ctType == OB_PROFINETV2 && !currentValues.ContainsKey(ATTRIBUTE_OB1_FIELDBUS_ADDRESS))
        {
          currentValues.Add(ATTRIBUTE_OB1_FIELDBUS_ADDRESS, ethernetIp);
        }
      }
    }
  }

private string GetIp(ReadObjectResult result, int ipAddressIndex)
{
string ipAddress = string.Empty;
if (result.value != null)
{
ushort firstPart = result.value[ipAddressIndex];
ushort secondPart = result.value[ipAddressIndex + 1];
ushort thirdPart = result.value[ipAddressIndex + 2];
ushort fourthPart = result.value[ipAddressIndex + 3];
ipAddress = firstPart.ToString() + "." + secondPart.ToString() + "." + thirdPart.ToString() + "." + fourthPart.ToString();
}
return ipAddress;
}

/// <summary>
/// Maps a board type to its localized protocol name under the given key. Type 0 and unlisted types
/// add nothing, so no fieldbus name is written for those slots. An OB_ETHERNETIP_MODBUSTCP board
/// gets the EthernetIp and ModbusTcp resource texts joined with "/".
/// </summary>
private void UpdateCommunicationProtocolInfo(string path, short optionBoardId)
{
if (optionBoardId != 0)
{
//based on the settings key must be added or updated to the current values
switch ((ushort)optionBoardId)
{
case OB_CANOPEN_SUBD9:
case OB_CANOPEN_DAISY_CHAIN:
case OB_CANOPEN_OPEN_TERMINAL:
if(!currentValues.ContainsKey(path))
{
	currentValues.Add(path, OpalSystemServices.Properties.Resources.CanOpen);
}
break;
case OB_DEVICENET:
if(!currentValues.ContainsKey(path))
{
	currentValues.Add(path, OpalSystemServices.Properties.Resources.DeviceNet);
}
break;
case OB_PROFIBUS_DPV1:
case OB_PROFIBUS_STRAIGHT_CONNECTOR:
if(!currentValues.ContainsKey(path))
{
	currentValues.Add(path, OpalSystemServices.Properties.Resources.Profibus);
}
break;
case OB_ETHERNETIP_MODBUSTCP:
	string ethernetName = string.Concat(OpalSystemServices.Properties.Resources.EthernetIp, "/" , OpalSystemServices.Properties.Resources.ModbusTcp);
if(!currentValues.ContainsKey(path))
{
	currentValues.Add(path, ethernetName);
}
break;
case OB_PROFINET:
if(!currentValues.ContainsKey(path))
{
	currentValues.Add(path, OpalSystemServices.Properties.Resources.Profinet);
}
break;
case OB_PROFINETV2:
if(!currentValues.ContainsKey(path))
{
	currentValues.Add(path, OpalSystemServices.Properties.Resources.ProfinetV2);
}
break;
case OB_POWERLINK:
	if(!currentValues.ContainsKey(path))
	{
		currentValues.Add(path, OpalSystemServices.Properties.Resources.Powerlink);
	}
break;
}
}
}

/// <summary>
/// Adds the fixed drive fieldbus name and the embedded fieldbus name, then matches each read value
/// to its address by position. This relies on the results coming back in request order. All values
/// are skipped when the result count differs from the request count.
/// </summary>
private void UpdateCurrentParamValues(ReadParamResult[] nonConsecutiveParameterValues, object[] parametersRead)
{

	//Add initial key value as Fixed for Drive Fieldbus
if(!currentValues.ContainsKey(ATTRIBUTE_DRIVE_FIELDBUS))
{
	currentValues.Add(ATTRIBUTE_DRIVE_FIELDBUS, OpalSystemServices.Properties.Resources.DriveCommunication);
}

//UpdateOption board fieldbus
if(!currentValues.ContainsKey(ATTRIBUTE_DRIVE_EMBEDDED_COMM_FIELDBUS))
{
	currentValues.Add(ATTRIBUTE_DRIVE_EMBEDDED_COMM_FIELDBUS, GetFieldBusName());
}

if(nonConsecutiveParameterValues != null && nonConsecutiveParameterValues.Length == parametersRead.Length )
{
	for(int i=0;i<parametersRead.Length;i++)
	{
		// The unboxing cast requires every value to be a boxed ushort. Any other boxed type
		// throws, which ends the update through the catch in UpdateTopologyData.
		ushort value = (ushort)nonConsecutiveParameterValues[i].value;
		switch ((ushort)parametersRead[i])
		{
		case ADD_PARAMETER_ADD:
			// A drive address of 0 is stored as "248"; any other value is stored in invariant
			// decimal form, so 3 gives "3".
			string address = value == 0 ? "248" : value.ToString(CultureInfo.InvariantCulture);
			if(!currentValues.ContainsKey(ATTRIBUTE_DRIVE_FIELDBUS_ADDRESS))
			{
				currentValues.Add(ATTRIBUTE_DRIVE_FIELDBUS_ADDRESS, address);
			}
			break;
		// One ADCO value serves both slots, so two CANopen boards receive the same address. ADRC
		// below works the same way, except that slot 2 does not accept a Powerlink board.
		case ADCO_PARAMETER_ADD:

			if(O1ctType == OB_CANOPEN_OPEN_TERMINAL || O1ctType == OB_CANOPEN_DAISY_CHAIN || O1ctType == OB_CANOPEN_SUBD9)
			{
				if(!currentValues.ContainsKey(ATTRIBUTE_OB1_FIELDBUS_ADDRESS))
				{
					currentValues.Add(ATTRIBUTE_OB1_FIELDBUS_ADDRESS, value.ToString(CultureInfo.InvariantCulture));
				}
			}

			if(O2ctType == OB_CANOPEN_OPEN_TERMINAL || O2ctType == OB_CANOPEN_DAISY_CHAIN || O2ctType == OB_CANOPEN_SUBD9)
			{
				if(!currentValues.ContainsKey(ATTRIBUTE_OB2_FIELDBUS_ADDRESS))
				{
					currentValues.Add(ATTRIBUTE_OB2_FIELDBUS_ADDRESS, value.ToString(CultureInfo.InvariantCulture));
				}
			}

			break;
		case ADRC_PARAMETER_ADD:
			if(O1ctType == OB_PROFIBUS_DPV1 || O1ctType == OB_DEVICENET || O1ctType == OB_PROFIBUS_STRAIGHT_CONNECTOR || O1ctType == OB_POWERLINK)
			{
				if (!currentValues.ContainsKey(ATTRIBUTE_OB1_FIELDBUS_ADDRESS))
				{
					currentValues.Add(ATTRIBUTE_OB1_FIELDBUS_ADDRESS, value.ToString(CultureInfo.InvariantCulture));
				}
			}
			if (O2ctType == OB_PROFIBUS_DPV1 || O2ctType == OB_DEVICENET || O2ctType == OB_PROFIBUS_STRAIGHT_CONNECTOR)
			{
				if (!currentValues.ContainsKey(ATTRIBUTE_OB2_FIELDBUS_ADDRESS))
				{
					currentValues.Add(ATTRIBUTE_OB2_FIELDBUS_ADDRESS, value.ToString(CultureInfo.InvariantCulture));
				}
			}
			break;
		}
	}
}

}

/// <summary>
/// Names the embedded fieldbus from the CurrentCommProtocol state. Each of the two protocol
/// identifiers selects ModbusTcp or EthernetIp alone; otherwise a Sercos-supported flag of YES,
/// written earlier in the same update by UpdateEthernetType, selects "Sercos III". When the state
/// attribute is missing or nothing matches, the combined EthernetIp/ModbusTcp name is returned.
/// </summary>
private string GetFieldBusName()
{
string ethernetType = string.Concat(OpalSystemServices.Properties.Resources.EthernetIp, "/" , OpalSystemServices.Properties.Resources.ModbusTcp);

IAttribute commProtocolCodeIsosAttribute =
                ((Service)this).kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATAPM).parameterManagerPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentCommProtocol");
if (null != commProtocolCodeIsosAttribute)
{
IAttribute sercosSupported =
                        systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#Sercos_Temp|PRM#Sercos_Identification|ATB#Sercos_SercosSupported");
string protocolType =
commProtocolCodeIsosAttribute.AsString();
if (string.Equals(protocolType, "59629a41-285f-11db-a98b-0800200c9a66", StringComparison.InvariantCultureIgnoreCase))
{
ethernetType = OpalSystemServices.Properties.Resources.ModbusTcp;
}
else if (string.Equals(protocolType, "6CD80F51-019D-4e60-AEAC-B10144943B4B", StringComparison.InvariantCultureIgnoreCase))
{
ethernetType = OpalSystemServices.Properties.Resources.EthernetIp;
}
else if (null != sercosSupported && sercosSupported.AsString() == "YES")
{
ethernetType = "Sercos III";
}
}
return ethernetType;
}

 /// <summary>
 /// Asks the SecureConnectManagerService whether IsCALSupportedInDrive holds and writes YES or NO.
 /// A null reply, which includes a missing kernel or services manager, counts as NO. The first
 /// reply element must be a boxed bool.
 /// </summary>
 private void UpdateCalSupportedStatus()
  {
    int index = 0;
    bool isCalSupported = false;
    object[] retVal = ((Service)this).kernel?.ServicesManager?.ExecuteInternalService(SecureConnectManagerServiceId, new object[] { IsCalSupportedInDrive });
    if (null != retVal)
    {
      isCalSupported = (bool)retVal[index];
    }
    if (isCalSupported){
      UpdateInformationToProject(CalSupportPath, "YES");
    }
    else{
      UpdateInformationToProject(CalSupportPath, "NO");
    }
  }

        /// <summary>
        /// Every identification attribute is written here, with this service as the ChangeFrom
        /// source. If identificationParamter is null or the attribute name does not exist on it,
        /// nothing is written and no error is raised.
        /// </summary>
        private void UpdateInformationToProject(string attributeName, object value)
        {
            if (null != identificationParamter)
            {
                var identificationAttribute = identificationParamter.GetAttribute(attributeName);
                if (null != identificationAttribute)
                {
                    identificationAttribute.ChangeFrom(this, value, true);
                }
            }
        }
    }
}
