/*
 * Manages password protection and transfer rights for a drive in two places: on the device,
 * through the root device's protocol services, and offline, in the parameter model's CODA, CODB,
 * CODC, ULR and DLR attributes. Many public operations first call IsConnected, which reads the
 * Synchronized state from the system extra data, and choose the online or offline path from its
 * answer. The password travels as six bytes split into three 16-bit words, encoded and decoded by
 * ProtectionUtilities. Writing transfer rights to a locked drive unlocks it with the password read
 * from the drive, writes, copies the read-back values into the model and relocks.
 */
namespace CommonDtmShared.Protection
{
	using System;
	using System.Collections.Generic;
	using System.Security;
	using ParametersManager.Architecture;
	using ParametersManager.Valorizations.Attributes;
	using ParametersManager.Valorizations.Attributes.Enum;
	using CommonDtmShared.Common;
	using CommonDtmShared.DeviceConfigurationCountersImpl;
	using ParametersManager.Services;
	using DriveTransportServices.DriveTransportTypes;

	public class ProtectionManager
    {
		protected const string SynchronizedAttributeEnumYesId = "YES";
		/// <summary>
		/// IsConnected compares the string value at this path with SynchronizedAttributeEnumYesId,
		/// and only an exact "YES" counts as connected.
		/// </summary>
		protected const string SynchronizedAttributeParametersManagerPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

		//Read Transfet Rights Entry in Use Case
		private const string LoadFromDevice = "SoMove::Device::LoadValuesFromDevice";
		/// <summary>
		/// ReadTransferRights(string) reads rights from the drive only for a use-case id that ends,
		/// case-insensitively, with LoadFromDevice or with this value.
		/// </summary>
		private const string LoadfromDeviceFromHomepage = "SoMoveLite:\\LoadFromDeviceCreateProjectAction";

		//Read Transfet Rights Services
		private const string ReadParamsNonConsService = "ReadParamsNonCons";
		/// <summary>
		/// Service names passed to ExecuteCommunicationService: a non-consecutive parameter read
		/// and write, and the object read used by ReadConfigurationInfo.
		/// </summary>
		private const string WriteParamsNonConsService = "WriteParamsNonCons";
		private const string ReadObjectsActionID = "ReadObjects";

		/// <summary>
		/// Parameter address that WriteCMIParameter writes with value 2, after an online password
		/// removal and after an online transfer-right write.
		/// </summary>
		private const ushort CMI_PARM_ADD = 8504;


		private readonly IParametersManagerPort _parameterManager;
		private RENLAVO.SysDev.Architecture.IDeviceBrick _deviceBrick;

		private readonly RENLAVO.SysDev.Architecture.DeviceBrick _systemBrick = null;
		/// <summary>
		/// Public and mutable, so a caller can redirect WriteTransferRightsOnline, which writes ULR
		/// here and DLR to DlrParameterAddress, each cast to ushort.
		/// </summary>
		public UInt32 UlrParameterAddress = 8119;
		public UInt32 DlrParameterAddress = 8118;

		private const string ExtraDataPMFullId = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
		private const string DataSourceDataSetPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDataSet.Value";
		private const string DataSourceDevicePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDevice.Value";
		/// <summary>
		/// These stay null when the extra-data brick or the parameter manager is missing, or when
		/// an attribute is not of the cast type, because the constructor uses as-casts.
		/// </summary>
		private readonly IAttribute _synchronizedAttribute;
		private readonly UInt16Attribute _parameterCODAAttribute;
		private readonly UInt16Attribute _parameterCODBAttribute;
		private readonly UInt16Attribute _parameterCODCAttribute;
		private readonly Int16EnumAttribute _parameterDlrAttribute;
		private readonly Int16EnumAttribute _parameterUlrAttribute;
		private readonly UInt16Attribute _parameterUlrAddressAttribute;
		private readonly UInt16Attribute _parameterDlrAddressAttribute;
		private readonly ParametersManagerBrick _extraPMBrick;

		#region DataSourceValues
		/// <summary>
		/// Values written to the data-source attributes: 1 for an unprotected drive and 2 for a
		/// locked one. The dataset and device pairs use the same numbers.
		/// </summary>
		private const UInt16 DataSet = 1;
		private const UInt16 DataSetLocked = 2;
		private const UInt16 DEVICE = 1;
		private const UInt16 DEVICELocked = 2;
		#endregion

		private readonly IAttribute _dataSourceDatatSet;
		private readonly IAttribute _dataSourceDevice;

		/// <summary>
		/// Joins the manager to a device: the password, transfer-right and CGTY attributes of its parameters,
		/// the root device through which the drive is reached, and the system extra data (Synchronized state and
		/// data source).
		/// </summary>
		public ProtectionManager(RENLAVO.SysDev.Architecture.DeviceBrick deviceBrick)
		{
			_deviceBrick = deviceBrick;
			// All drive communication below goes through this root device's ProtocolManager or
			// ProtocolsManager. The as-cast leaves it null when the root is not a DeviceBrick.
			_systemBrick = deviceBrick.GetRootDevice() as RENLAVO.SysDev.Architecture.DeviceBrick;
			_parameterManager = deviceBrick.ParametersManager;
			if (_parameterManager != null)
			{
				_parameterCODAAttribute = _parameterManager.GetAttribute(ProtectionUtilities.CODAPath) as UInt16Attribute;
				_parameterCODBAttribute = _parameterManager.GetAttribute(ProtectionUtilities.CODBPath) as UInt16Attribute;
				_parameterCODCAttribute = _parameterManager.GetAttribute(ProtectionUtilities.CODCPath) as UInt16Attribute;
				_parameterUlrAttribute = _parameterManager.GetAttribute(ProtectionUtilities.UlrPath) as Int16EnumAttribute;
				_parameterDlrAttribute = _parameterManager.GetAttribute(ProtectionUtilities.DlrPath) as Int16EnumAttribute;
				_parameterUlrAddressAttribute = _parameterManager.GetAttribute(ProtectionUtilities.UlrPathAdress) as UInt16Attribute;
				_parameterDlrAddressAttribute = _parameterManager.GetAttribute(ProtectionUtilities.DlrPathAdress) as UInt16Attribute;
			}

			var kernel = deviceBrick.Kernel;
			// With no kernel, the null-conditional leaves _extraPMBrick null, so the Synchronized
			// and data-source attributes stay null and IsConnected returns false.
			_extraPMBrick = kernel?.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + ExtraDataPMFullId);
			if (_extraPMBrick != null && _extraPMBrick.parameterManagerPort != null)
			{
				_synchronizedAttribute = _extraPMBrick.parameterManagerPort.GetAttribute(SynchronizedAttributeParametersManagerPath);
				_dataSourceDatatSet = _extraPMBrick.parameterManagerPort.GetAttribute(DataSourceDataSetPath);
				_dataSourceDevice = _extraPMBrick.parameterManagerPort.GetAttribute(DataSourceDevicePath);
			}
		}

		public Boolean IsConnected()
		{
			var isConnected = false;
			if (_synchronizedAttribute != null)
			{
				isConnected = _synchronizedAttribute.AsString().Equals(SynchronizedAttributeEnumYesId);
			}

			return isConnected;
		}

		/// <summary>
		/// Write the password directly in the Parameter manager and in the sotfware Memory
		/// </summary>
		/// <param name="newPassword"></param>
		/// <returns></returns>
		public Boolean WritePassword(String newPassword, String currentPassword)
		{
			Boolean result = false;
			// IsValidPassword checks the current password when one is given and the new one
			// otherwise. So setting a first password with an empty current one validates the new
			// password, which passes while no password is present yet.
			string checkPasswordPassword = (!String.IsNullOrEmpty(currentPassword)) ? currentPassword : newPassword;
			// Example: a new "1234" with a matching current password passes, a new password of
			// seven characters fails, and a new "0" passes with no check at all.
			if ((IsValidPassword( checkPasswordPassword) && (newPassword == null || newPassword.Length <= 6)) || newPassword== "0")
			{
				if (IsConnected())
				{
					result = WritePasswordOnLine(newPassword, currentPassword);
				}
				// A failed online write leaves result false and, while connected, skips the
				// offline write. When not connected, the offline write alone decides the result.
				// IsConnected is evaluated twice here, so a change between the two calls changes
				// the path.
				result = (result || !IsConnected()) && WritePasswordOffline(newPassword);
			}
		  

			return result;
		}

		private bool WritePasswordOnLine(string newPassword, string currentPassword)
		{
			bool result = false;
			object[] args = new Object[] { newPassword, currentPassword };

			// ConfigurePassword receives the new password and then the current one. The first
			// element of the returned array must be a bool, and it decides success.
			var val = _systemBrick.ProtocolManager.ExecuteCommunicationService("ConfigurePassword", args);
			if((bool)((object[])val)[0])
			{
				result = true;
			}

			if (result)
			{
				// Clearing the password on the drive also writes the CMI parameter, but that
				// write's result does not change the return value.
				if (String.IsNullOrEmpty(newPassword))
				{
					WriteCMIParameter();
				}

				// Marks the device configuration as saved after every successful online password
				// change.
				DeviceConfigStateCounterUtility.UpdateDeviceConfigCounters(_deviceBrick,
																		   DeviceConfigStateCounterUtility.StateOperation.Saved);
			}

			return result;
		}

		/// <summary>
		/// Write password in Parameter manager and in the software memory
		/// </summary>
		/// <param name="newPassword"></param>
		/// <returns></returns>
		public bool WritePasswordOffline(String newPassword)
		{
			var isPasswordWritten = false;
			// A null or empty password means removal, which zeros all three words.
			if (!String.IsNullOrEmpty(newPassword))
			{
				// The encoder pads to six characters, so its 6-byte result splits into three words
				// at offsets 0, 2 and 4, in BitConverter byte order.
				var encryptPasswd = ProtectionUtilities.GetEncrypetedPassword(newPassword);
				if (encryptPasswd != null)
				{
					//Convert the 6 caracter password to three coda codb code cc
					UInt16 code1 = BitConverter.ToUInt16(encryptPasswd, 0);
					// &= does not short-circuit, so CODB and CODC are still written when CODA
					// fails. The result is true only if all three writes succeeded.
					isPasswordWritten = _parameterCODAAttribute.ChangeFrom(this, code1);

					//Convert the 6 caracter password to three coda codb code cc
					UInt16 code2 = BitConverter.ToUInt16(encryptPasswd, 2);
					isPasswordWritten &= _parameterCODBAttribute.ChangeFrom(this, code2);

					//Convert the 6 caracter password to three coda codb code cc
					UInt16 code3 = BitConverter.ToUInt16(encryptPasswd, 4);
					isPasswordWritten &= _parameterCODCAttribute.ChangeFrom(this, code3);

					// The application settings change only after all three model writes succeed.
					// UpdateLockingStatus later reads CODA from these settings.
					if (isPasswordWritten)
					{
						//Updating Setting
						Properties.Settings.Default.CODA = code1;
						Properties.Settings.Default.CODB = code2;
						Properties.Settings.Default.CODC = code3;
					}
				}
			}
			else
			{
				isPasswordWritten = RemovePasswordOffline();
			}

			IsConnected();
			return isPasswordWritten;
		}

		/// <summary>
		/// Remove password, setup the CODA,CODB,CODC = 0 => not protected drive
		/// </summary>
		/// <returns></returns>
		private bool RemovePasswordOffline()
		{
			// The results of the three writes are ignored, and true is returned regardless.
			_parameterCODAAttribute.ChangeFrom(this, 0);
			_parameterCODBAttribute.ChangeFrom(this, 0);
			_parameterCODCAttribute.ChangeFrom(this, 0);

			// Updating Settings
			Properties.Settings.Default.CODA = 0;
			Properties.Settings.Default.CODB = 0;
			Properties.Settings.Default.CODC = 0;
			return true;
		}

		/// <summary>
		/// Updates the locking status.
		/// </summary>
        public void UpdateLockingStatus()
        {
			// The locking state comes from the CODA setting, not from the drive: any nonzero value
			// means locked.
			bool isDriveLocked = (CommonDtmShared.Properties.Settings.Default.CODA == 0) ? false : true;
			// Online, both data-source attributes are updated. Offline, only the dataset one is,
			// and only when it exists.
			if (IsConnected())
			{
				if (isDriveLocked)
				{
					_dataSourceDevice.ChangeFrom(this, DEVICELocked);
					_dataSourceDatatSet.ChangeFrom(this, DataSetLocked);
				}
				else
				{
					_dataSourceDevice.ChangeFrom(this, DEVICE);
					_dataSourceDatatSet.ChangeFrom(this, DataSet);
				}
			}
			else
			{
				if (_dataSourceDatatSet != null)
				{
					_dataSourceDatatSet.ChangeFrom(this, isDriveLocked ? DataSetLocked : DataSet);
				}
			}
            
        }

        /// <summary>
        /// update the datasource
        /// </summary>
		public void UpdateDataSourceStatus()
		{
			if (IsConnected())
			{
				ProtectionOptions protectionOptions = new ProtectionOptions();
				// Asks the drive for its state. Any nonzero Psst counts as locked, including the
				// fallback 3 that GetObjectValue sets when the read fails.
				ReadConfigurationInfo(protectionOptions);

				{
					if (protectionOptions.Psst != 0)
					{
						_dataSourceDevice.ChangeFrom(this, DEVICELocked);
						_dataSourceDatatSet.ChangeFrom(this, DataSetLocked);
					}
					else
					{
						_dataSourceDevice.ChangeFrom(this, DEVICE);
						_dataSourceDatatSet.ChangeFrom(this, DataSet);
					}
				}
			}
			else
			{
				// Offline, a model CODA shown as "0" means no password. A missing CODA attribute
				// leaves the data source unchanged.
				if (_parameterCODAAttribute != null)
				{
					var passwordExists = string.Equals("0", _parameterCODAAttribute.AsString()) ? false : true;
					if (_dataSourceDatatSet != null)
					{
						_dataSourceDatatSet.ChangeFrom(this, passwordExists ? DataSetLocked : DataSet);
					}
				}
			}
		}
        /// <summary>
		/// Reads the password from pm
		/// </summary>
		/// <returns></returns>
		public string ReadPassword()
		{
			string password;
			// The online read is used whenever an active protocol exists, even when the
			// Synchronized state is not YES.
			if (IsConnected() || _systemBrick.ProtocolsManager.GetActiveProtocol() != null)
			{
				password = ReadPasswordOnline();
			}
			else
			{
				password = ReadPasswordOffline();
			}
			return password;
		}

		/// <summary>
		/// Reads the password offline.
		/// </summary>
		/// <returns></returns>
		private string ReadPasswordOffline()
		{
			// A missing attribute leaves its two bytes zero. The words are joined in CODA, CODB,
			// CODC order, each in the byte order AsBytes returns, and the six bytes are then
			// decoded together.
			byte[] inTwoBytePassword = new byte[6];
			byte[] code1 = new byte[2];
			byte[] code2 = new byte[2];
			byte[] code3 = new byte[2];

			if (_parameterCODAAttribute != null)
			{
				code1 = _parameterCODAAttribute.AsBytes();
			}

			if (_parameterCODBAttribute != null)
			{
				code2 = _parameterCODBAttribute.AsBytes();
			}

			if (_parameterCODCAttribute != null)
			{
				code3 = _parameterCODCAttribute.AsBytes();
			}

			inTwoBytePassword[0] = code1[0];
			inTwoBytePassword[1] = code1[1];
			inTwoBytePassword[2] = code2[0];
			inTwoBytePassword[3] = code2[1];
			inTwoBytePassword[4] = code3[0];
			inTwoBytePassword[5] = code3[1];

			return ProtectionUtilities.GetDecrypetedPassword(inTwoBytePassword);
		}

		/// <summary>
		/// read the password and check if the password is write or not
		/// </summary>
		/// <returns></returns>
		public Boolean IsValidPassword(String enteredPasswd)
		{
			// A password must be one to six characters long, so null or empty is never valid.
			if (string.IsNullOrEmpty(enteredPasswd) || (enteredPasswd.Length > 6))
			{
				return false;
			}

			// With no password present, any entered value of valid length is accepted.
			if (IsPasswordPresent())
			{
				var writePass = ReadPasswordOnline();
				// Both sides are compared at full length: an entered "12" becomes "120000" before
				// the comparison.
				var checkPassword = ProtectionUtilities.GetFullLengthPassword(enteredPasswd);

				// A non-empty online read decides on its own, and a mismatch falls through to
				// false without trying the model. Only an empty online read falls back to the
				// model's words.
				if (!String.IsNullOrEmpty(writePass))
				{

					if (writePass == checkPassword)
					{
						//Password matched
						return true;
					}
				}
				else
				{
					writePass = ReadPasswordOffline();

					if (!String.IsNullOrEmpty(writePass))
					{
						return (writePass == checkPassword);
					}

				}
			}
			else
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Check the presence of password
		/// </summary>
		/// <returns></returns>
		public Boolean IsPasswordPresent()
		{
			// The online read is tried first. Failing that, the model counts as protected only
			// when all three attributes exist and none of them is displayed as "0".
			if (ReadPasswordOnline() != "")
			{
				return true;
			}
			else if (_parameterCODAAttribute != null && _parameterCODBAttribute != null && _parameterCODCAttribute != null && (_parameterCODAAttribute.AsDisplayedValue() != "0" && _parameterCODBAttribute.AsDisplayedValue() != "0" && _parameterCODCAttribute.AsDisplayedValue() != "0"))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Read the password from Segmant No 2
		/// </summary>
		/// <returns></returns>
		public string ReadPasswordOnline()
		{
			// A protocol in timeout yields an empty result, which callers treat as no password.
			if (_systemBrick.ProtocolsManager.IsInTimeout() == true)
			{
				return string.Empty;
			}
			string result = string.Empty;
			byte[] inTwoBytePassword = new byte[6];
			// Reads the three password words from the drive at the same addresses as
			// ProtectionUtilities.CODAAdress, CODBAdress and CODCAdress.
			object[] arguments = new Object[3] { (ushort)8051, (ushort)8052, (ushort)8053 };

			var ret = _systemBrick.ProtocolsManager.ExecuteCommunicationService(ReadParamsNonConsService, arguments);
			// Any reply other than two elements starting with a bool, or a false status, yields an
			// empty string.
			if (ret != null && ret.Length == 2 && ret[0] is Boolean)
			{
				if ((bool)ret[0] == false)
				{
					return result;
				}

				ReadParamResult[] code = (ReadParamResult[])ret[1];
				if (code != null)
				{

					// A zero first word means the drive holds no password and leaves the result
					// empty. A zero second or third word leaves its two bytes zero in the buffer.
					ushort firstDataset = (ushort)code[0].value;
					if (firstDataset != 0)
					{
						byte[] encryptPasswd = BitConverter.GetBytes(firstDataset);
						inTwoBytePassword[0] = encryptPasswd[0];
						inTwoBytePassword[1] = encryptPasswd[1];

						ushort secondDataset = (ushort)code[1].value;
						if (secondDataset != 0)
						{
							encryptPasswd = BitConverter.GetBytes(secondDataset);
							inTwoBytePassword[2] = encryptPasswd[0];
							inTwoBytePassword[3] = encryptPasswd[1];
						}

						ushort thirdDataset = (ushort)code[2].value;
						if (thirdDataset != 0)
						{
							encryptPasswd = BitConverter.GetBytes(thirdDataset);
							inTwoBytePassword[4] = encryptPasswd[0];
							inTwoBytePassword[5] = encryptPasswd[1];
						}
						// All six bytes are decoded, so the result has six characters whenever the
						// first word is nonzero.
						result = ProtectionUtilities.GetDecrypetedPassword(inTwoBytePassword);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Example: 0x1234 gives 0x34 here and 0x12 from GetMostSignificantByte.
		/// </summary>
		private static byte GetLeastSignificantByte(UInt16 code)
		{
			byte leastSignByte = (byte)(code & 0x000000FF);
			return leastSignByte;
		}

		private static byte GetMostSignificantByte(UInt16 code)
		{
			byte mostSignByte = (byte)(((byte)(code >> 8)) & 0x000000FF);
			return mostSignByte;
		}

		/// <summary>
		/// Convert byte[] to int
		/// </summary>
		/// <param name="inTwoBytePassword"></param>
		/// <returns></returns>
		public int ConvertToInt(byte[] inTwoBytePassword)
		{
			// Reads the first two bytes big-endian, so { 0x01, 0x02 } gives 258. GetObjectValue
			// uses it to decode the drive's object fields.
			var firstByteAsInt = inTwoBytePassword[0];
			var secondByteAsInt = inTwoBytePassword[1];
			return (firstByteAsInt << 8) + secondByteAsInt;
		}

		#region Read/Write TransferRights

		/// <summary>
		/// To Read The transfer rights 
		/// </summary>
		/// <returns></returns>
		public ProtectionOptions ReadTransferRights()
		{
			ProtectionOptions protectionOptions;
			if (IsConnected())
			{
				protectionOptions = ReadTransferRightsOnline();
			}
			else
			{
				protectionOptions = ReadTransferRightsOffline();
			}
			return protectionOptions;
		}

		/// <summary>
		/// To read the transfert rights from device
		/// </summary>
		/// <returns></returns>
		public ProtectionOptions ReadTransferRights(string useCase)
		{
			ProtectionOptions transferRights = null;
			// Every other use case returns null, so callers must handle a missing result. useCase
			// must not be null, since EndsWith is called on it.
			if (useCase.EndsWith(LoadFromDevice, StringComparison.OrdinalIgnoreCase)
				|| useCase.EndsWith(LoadfromDeviceFromHomepage, StringComparison.OrdinalIgnoreCase))
			{
				transferRights = ReadTransferRightsOnline();
			}
			return transferRights;
		}

		/// <summary>
		/// Read the transfer rights online from the device
		/// </summary>
		/// <returns></returns>
		public ProtectionOptions ReadTransferRightsOnline()
		{
			ProtectionOptions protectionOptions = new ProtectionOptions();

			ReadConfigurationInfo(protectionOptions);

			return protectionOptions;
		}

		/// <summary>
		/// Read the transfer rights from the software
		/// </summary>
		/// <returns></returns>
		private ProtectionOptions ReadTransferRightsOffline()
		{
			// A missing attribute leaves Ulr or Dlr at 0, and Psst and Cgty always stay 0 on this
			// path.
			ProtectionOptions transferRights = new ProtectionOptions();
			if (_parameterDlrAttribute != null)
			{
				transferRights.Dlr = (short)_parameterDlrAttribute.AsObject();
			}
			if (_parameterUlrAttribute != null)
			{
				transferRights.Ulr = (short)_parameterUlrAttribute.AsObject();
			}
			return transferRights;
		}

		/// <summary>
		/// Check the transfer right if the values are equal or not
		/// </summary>
		/// <param name="transferRights"></param>
		/// <returns></returns>
		public bool WriteTransferRights(ProtectionOptions transferRights)
		{
			bool isParameterWrited;
			if (IsConnected())
			{
				String currentPassword = string.Empty;
				ProtectionOptions protectionOptions = new ProtectionOptions();
				ReadConfigurationInfo(protectionOptions);

				// On a locked drive (Psst 2, which is DriveState.ProtectedLocked), the password
				// read from the drive is used to unlock it first. An empty read skips both the
				// unlock and the relock.
				if (protectionOptions.Psst == 2) //Locked
				{
					currentPassword = ReadPasswordOnline();

					if (!string.IsNullOrEmpty(currentPassword))
					{
						//Un lock the Product First if the drive is locked
						LockUnlockDrive(currentPassword);
					}
				}

				// After a successful drive write, the rights are read back from the drive and the
				// model takes those values rather than the requested ones. A failed drive write
				// leaves the model untouched.
				isParameterWrited = WriteTransferRightsOnline(transferRights);

				if (isParameterWrited)
				{

					ProtectionOptions protectionRights = ReadTransferRightsOnline();

					isParameterWrited = WriteTransferRightsOffline(protectionRights);
				}
				// Relocks with the same password and the same call used to unlock. The results of
				// LockUnlockDrive are not checked.
				if (!string.IsNullOrEmpty(currentPassword))
				{
					//Lock the Product again
					LockUnlockDrive(currentPassword);
				}
			}
			else
			{
				isParameterWrited = WriteTransferRightsOffline(transferRights);
			}

			if (IsConnected())
			{
				// While still connected, the ParametersManagerServices service is asked to update
				// its signature flag. Its result does not affect the return value.
				if (_systemBrick != null && _systemBrick.SynchronousServiceExists("ParametersManagerServices"))
				{
					object[] args = new object[] { PMServicesType.DoSomethingElse, "UpdateSignatureFlag", true };
					_systemBrick.ExecuteSynchronousDeviceService("ParametersManagerServices", args);
				}
			}
			return isParameterWrited;
		}

		/// <summary>
		/// Write the transfer rights in the software
		/// </summary>
		/// <param name="transferRights"></param>
		/// <returns></returns>
		private bool WriteTransferRightsOffline(ProtectionOptions transferRights)
		{
			// A missing DLR attribute leaves false, and false &= anything stays false, so with
			// only ULR present the method reports failure even when the ULR write succeeded.
			var isParameterWrited = false;

			if (_parameterDlrAttribute != null)
			{
				isParameterWrited = _parameterDlrAttribute.ChangeFrom(this, transferRights.Dlr);
			}

			if (_parameterUlrAttribute != null)
			{
				isParameterWrited &= _parameterUlrAttribute.ChangeFrom(this, transferRights.Ulr);
			}
			return isParameterWrited;
		}

		private bool WriteCMIParameter()
		{
			bool isParameterWrited = false;
			Dictionary<ushort, WriteParamArgs> writeParamArguments = new Dictionary<ushort, WriteParamArgs>();
			// Sends one entry: the CMI address with type bit and value 2. Success is the bool
			// first element of a two-element reply.
			writeParamArguments.Add(CMI_PARM_ADD, new WriteParamArgs { type = eType.bit, value = 2 });

			var ret = _systemBrick.ProtocolsManager.ExecuteCommunicationService(WriteParamsNonConsService, new object[] { writeParamArguments });
			if (ret != null && ret.Length == 2 && ret[0] is Boolean)
			{
				isParameterWrited = (Boolean)ret[0];
			}
			return isParameterWrited;
		}

		/// <summary>
		/// Write the transfer rights on the device
		/// </summary>
		/// <param name="protectionOptions"></param>
		/// <returns></returns>
		private bool WriteTransferRightsOnline(ProtectionOptions protectionOptions)
		{
			var isParameterWrited = false;

			// Both rights go in a single request, ULR and DLR as sint16 values cast to uint.
			Dictionary<ushort, WriteParamArgs> writeParamArguments = new Dictionary<ushort, WriteParamArgs>();

			//ulr 0/1
			writeParamArguments.Add((ushort)UlrParameterAddress,
									new WriteParamArgs { type = eType.sint16, value = (uint)protectionOptions.Ulr });

			//dlr => 0/1/2/3
			writeParamArguments.Add((ushort)DlrParameterAddress,
									new WriteParamArgs { type = eType.sint16, value = (uint)protectionOptions.Dlr });

			var result = _systemBrick.ProtocolsManager.ExecuteCommunicationService(WriteParamsNonConsService, new object[] { writeParamArguments });
			if (result != null && result.Length == 2 && result[0] is Boolean)
			{
				isParameterWrited = (Boolean)result[0];
			}

			// On success the configuration is marked saved, and then the CMI write decides the
			// final result.
			if (isParameterWrited)
			{
				if (isParameterWrited)
				{
					DeviceConfigStateCounterUtility.UpdateDeviceConfigCounters(_deviceBrick,
																			   DeviceConfigStateCounterUtility.StateOperation.Saved);
				}
				//cmi = 2
				isParameterWrited = WriteCMIParameter();
			}

			return isParameterWrited;
		}
		#endregion

		#region Transfer Rights related accessory Functions

		/// <summary>
		/// Read the transfer rights values from the device
		/// </summary>
		/// <param name="protectionOptions"></param>
		public void ReadConfigurationInfo(ProtectionOptions protectionOptions)
		{
			try
			{
				// Each configuration read connects first and disconnects in finally, even when the
				// service call throws. WriteTransferRights therefore goes through several
				// connect/disconnect cycles.
				_systemBrick.ProtocolsManager.Connect(new object[0]);
				object[] arguments = new object[] { (ushort)129 };

				// Reads object 129 from the drive. Only a two-element reply holding a
				// ReadObjectResult array with exactly one entry is parsed; otherwise
				// protectionOptions keeps the values it came in with.
				var result = _systemBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, arguments);
				if (result != null && result.Length == 2 && result[0] is Boolean && result[1] is ReadObjectResult[])
				{
					ReadObjectResult[] values = (ReadObjectResult[])result[1];
					if (values != null && values.Length == 1)
					{
						GetObjectValue(values[0], protectionOptions);
					}
				}
			}
			finally
			{
				_systemBrick.ProtocolsManager.Disconnect(new object[0]);
			}
		}

		/// <summary>
		/// Update transfer rights. Connect drive and update the parameter manager
		/// </summary>
		public bool UpdateConfigurationIntoToModel(ProtectionOptions configurationInfo)
		{
			var isModelupdated = false;
			if (configurationInfo != null)
			{
				// Writes only Cgty, into the RAM CGTY attribute. A null argument returns false
				// without touching the model.
				isModelupdated = _parameterManager.GetAttribute("MDL#DeviceParameters|CFG#RAM|PRM#CGTY|ATB#Value").ChangeFrom(this, configurationInfo.Cgty);
			}
			return isModelupdated;
		}

		/// <summary>
		/// Parse the actionrequest to get the values of transferRight from device
		/// </summary>
		/// <param name="readObjectResult"></param>
		/// <param name="protectionOptions"></param>
		private void GetObjectValue(ReadObjectResult readObjectResult, ProtectionOptions protectionOptions)
		{
			// Parsing requires an OK result and at least 12 bytes. The fields are big-endian byte
			// pairs: Cgty at 4-5, Psst at 6-7, Ulr at 8-9 and Dlr at 10-11.
			if (readObjectResult.result == eReadWriteObj.OK && readObjectResult.value != null && readObjectResult.length >= 12)
			{
				var rawValue = readObjectResult.value;
				// Example: bytes 6 and 7 of { 0x00, 0x02 } give Psst 2.
				protectionOptions.Psst = (short)ConvertToInt(new byte[] { rawValue[6], rawValue[7] });
				protectionOptions.Ulr = (short)ConvertToInt(new byte[] { rawValue[8], rawValue[9] });
				protectionOptions.Dlr = (short)ConvertToInt(new byte[] { rawValue[10], rawValue[11] });
				protectionOptions.Cgty = (short)ConvertToInt(new byte[] { rawValue[4], rawValue[5] });
			}
			else
			{
				// On failure Psst becomes 3, which is DriveState.Unknown. Ulr 3 and Dlr 4 lie
				// outside the UlrValue and DlrValue members.
				protectionOptions.Psst = 3;//set to default
				protectionOptions.Dlr = 4;//set to default
				protectionOptions.Ulr = 3; //set to default
				protectionOptions.Cgty = 0; //set to default
			}
		}
		#endregion

		/// <summary>
		/// Write a password held as a SecureString in the Parameter manager and in the software memory
		/// </summary>
		public bool WritePasswordOffline(SecureString newPassword)
		{
			// A null SecureString becomes an empty string, which removes the password offline.
			return WritePasswordOffline(ProtectionUtilities.ToUnsecureString(newPassword));
		}

		/// <summary>
		/// Lock or unlock Drive with a password held as a SecureString
		/// </summary>
		public bool LockUnlockDrive(SecureString currentPassword)
		{
			// A null SecureString is passed on as an empty password.
			return LockUnlockDrive(ProtectionUtilities.ToUnsecureString(currentPassword));
		}

		#region XmlModel related functions
		/// <summary>
		/// Lock or unlock Drive
		/// </summary>
		/// <param name="currentPassword"></param>
		/// <returns></returns>
		public bool LockUnlockDrive(string currentPassword)
		{
			Object[] ret = null;
			bool isLockUnlock = false;
			object[] arguments = new object[] { currentPassword };

			// Online, the LockUnlock call goes straight through. Offline, a session is opened
			// first and closed afterwards, and a failed OpenSession leaves the result false.
			if (IsConnected())//onLine
			{
				ret = _systemBrick.ProtocolManager.ExecuteCommunicationService("LockUnlock", arguments);
			}
			else
			{
				Object[] retOpenSess = _systemBrick.ProtocolsManager.ExecuteCommunicationService("OpenSession", null);
				if (retOpenSess != null && (bool)retOpenSess[0])
				{
					ret = _systemBrick.ProtocolManager.ExecuteCommunicationService("LockUnlock", arguments);
					_systemBrick.ProtocolsManager.ExecuteCommunicationService("CloseSession", null);
				}
			}
			if (ret != null)
			{
				// The first element of the reply is taken as the success bool.
				isLockUnlock = (bool)ret[0];
			}

			return isLockUnlock;
		}
		#endregion
    }

}
