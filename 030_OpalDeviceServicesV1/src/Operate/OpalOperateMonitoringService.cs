/*
 * Polls a drive's I/O state on each monitoring step and writes the decoded results into the device
 * parameter model. BeforeRun builds lookups from the one-byte identifiers found in device frames
 * to model parameters, drawing them from several parameter groups and splitting them into default,
 * High and Low tables; it also resolves the bus addresses of the active-level parameters.
 * DoOneStep then uploads the monitoring group through an update group, refreshes active levels and
 * the STO bits, and issues ReadObjects requests whose byte payloads are parsed into the
 * AssignedValues, Activated and AnalogValue attributes of RAM-configuration parameters. AfterRun
 * disconnects the update group and empties the lookups, so BeforeRun must run again before further
 * steps can resolve any frame entry.
 */
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using DriveTransportServices.DriveTransportTypes;
using OpalDeviceServicesV1.Common;
using Operate.MonitoringServices;
using PM = ParametersManager.Architecture;
using PV = ParametersManager.Valorizations;
using System.Collections.Generic;
using System;
using VM = OpalDeviceServicesV1.Common.OpalParameterEnums;
using System.Text;
using System.IO;
using System.Globalization;
namespace OpalDeviceServicesV1.Operate
{
    /// <summary>
    /// Overrides the base service's BeforeRun, DoOneStep and AfterRun hooks; every frame parser
    /// depends on the lookups BeforeRun fills, and with empty lookups each frame entry is passed
    /// over without touching the model.
    /// </summary>
    public class OpalOperateMonitoringService : OperateMonitoringService
    {
        /// <summary>
        /// Handed to ChangeWaitTime in the constructor; it is the only wait value this class sets.
        /// </summary>
        private const int MonitoringWaitTime = 1000;

        public const string MonitoringParametersActionId = "MonitoreParameters";
        /// <summary>
        /// Serialises use of updateGroup between UploadParameters and AfterRun, which both clear it
        /// and change its connection.
        /// </summary>
        private readonly object mutex;

        /// <summary>
        /// Maps model parameter ids to the one-byte identifiers that appear in status frames. High
        /// and Low ids share a number (L1H and L1L are both 30), so they stay apart only because
        /// BeforeRun files them into separate tables; putting both in one table would keep only the
        /// first one found.
        /// </summary>
        private IDictionary<string, int> IOMappingID = new Dictionary<string, int>();

        /// <summary>
        /// Default table, keyed by frame identifier. BeforeRun fills it from several groups, and
        /// the first group that claims an identifier keeps it, so the order of groups in BeforeRun
        /// decides which parameter wins.
        /// </summary>
        private IDictionary<int, OperateIO> operateIOMapping = new Dictionary<int, OperateIO>();
        /// <summary>
        /// Table searched for frames read with the Low LI type; fed from the Low and STO Low
        /// groups.
        /// </summary>
        private IDictionary<int, OperateIO> operateIOLowMapping = new Dictionary<int, OperateIO>();
        /// <summary>
        /// Table searched for frames read with the High LI type; fed from the High and STO High
        /// groups.
        /// </summary>
        private IDictionary<int, OperateIO> operateIOHighMapping = new Dictionary<int, OperateIO>();
        /// <summary>
        /// Keyed by the output parameter id carried in OperateIO.ID; each entry names a RAM
        /// parameter whose value sets the output's active level, plus the bus address and level
        /// that ReadIOActiveLevelParamAddress and ReadIOActiveLevelValues fill in.
        /// </summary>
        private IDictionary<string, IOActiveLevel> IOActiveLevelMap = new Dictionary<string, IOActiveLevel>();

        private readonly IProtocolsManagerPort protocolsManager;

        /// <summary>
        /// Every communication-service reply is checked as a two-element array: a bool status at
        /// StatusIndex and a result array at ResultIndex.
        /// </summary>
        private const ushort StatusIndex = 0;
        private const ushort ResultIndex = 1;
        private const ushort ObjectResLength = 2;
        /// <summary>
        /// A single-object or single-parameter read must return exactly one result item; any other
        /// count is ignored.
        /// </summary>
        private const ushort ObjectReadObjectResLength = 1;
        private const string ReadObjectsActionID = "ReadObjects";
        private const string ReadParamsNonConsService = "ReadParamsNonCons";

        private const string RAM_CONFIGURATION_NAME = "RAM";
        private const string LIStatus_High = "High";
        private const string LIStatus_Low = "Low";
        private const string LIStatus_Default = "Default";

        /// <summary>
        /// Frames from these two objects go to UpdateDOStatusInModel, which applies the
        /// active-level map; all other discrete frames go to UpdateDIORelayInModel.
        /// </summary>
        private const short OID_DOStatus = 0x0231;
        private const short OID_RelayStatus = 0x0241;

        IDeviceBrick systemDeviceBrick;
        private PM.IParametersManagerPort devicePm;
        private readonly PV.Model.IModel deviceModel;
        private PV.Configurations.IConfiguration ramConfiguration;

        private UpdateGroup updateGroup;
        /// <summary>
        /// Set true at the end of BeforeRun and again when an update step reports NeedReConnect;
        /// UploadParameters connects once and clears it.
        /// </summary>
        private bool needConnection;

        private IDeviceBrick currentDevice;
        private PV.Groups.IGroup currentMonitoringGroup;
        /// <summary>
        /// Fetched in BeforeRun; while it is null UpdateSTOAParameters changes nothing.
        /// </summary>
        private PV.Configurations.IConfiguration safetyIoConfig;

        /// <summary>
        /// Called once from the constructor; Dictionary.Add throws on a repeated key, so calling it
        /// again on the same instance would throw. Keys must equal the parameter ids that reach
        /// UpdateDOStatusInModel through OperateIO.ID, or the active level is never applied.
        /// </summary>
        private void PopulateIOActiveLevelDict()
        {
            // Each entry pairs an output id with the RAM parameter id whose bus value gives that
            // output's active level, e.g. R1 is governed by R1S.
            IOActiveLevelMap.Add("R1", new IOActiveLevel("R1S", true));
            IOActiveLevelMap.Add("R2", new IOActiveLevel("R2S", true));
            IOActiveLevelMap.Add("R3", new IOActiveLevel("R3S", true));
            IOActiveLevelMap.Add("R4", new IOActiveLevel("R4S", true));
            IOActiveLevelMap.Add("R5", new IOActiveLevel("R5S", true));
            IOActiveLevelMap.Add("R6", new IOActiveLevel("R6S", true));

            IOActiveLevelMap.Add("DO1", new IOActiveLevel("DO1S", true));
            IOActiveLevelMap.Add("DO2", new IOActiveLevel("DO2S", true));
            IOActiveLevelMap.Add("DO11", new IOActiveLevel("D11S", true));
            IOActiveLevelMap.Add("DO12", new IOActiveLevel("D12S", true));


        }

        /// <summary>
        /// Takes its parameters manager and protocols manager from the owning device, but frame
        /// reads go through the parent device's protocols manager instead.
        /// </summary>
        public OpalOperateMonitoringService(IDeviceBrick serviceOwner)
            : base(serviceOwner)
        {
            currentDevice = serviceOwner;
            systemDeviceBrick = currentDevice.ParentDevice;
            devicePm = currentDevice.ParametersManager;
            protocolsManager = currentDevice.ProtocolsManager;
            needConnection = false;

            // Sets the base loop's wait between steps from the constant above.
            ChangeWaitTime(MonitoringWaitTime);
            if (devicePm != null)
            {
                // Left null when the device has no parameters manager; every later method reads
                // deviceModel without a null check.
                deviceModel = devicePm.GetModel("DeviceParameters");
            }
            // Fixed identifier table; the numbers are the values expected in the first byte of
            // each frame entry, and duplicates across High/Low pairs are intended to land in
            // different tables.
            IOMappingID.Add("AI1A", 0);
            IOMappingID.Add("AI2A", 1);
            IOMappingID.Add("AI3A", 2);
            IOMappingID.Add("AI4A", 3);
            IOMappingID.Add("AI5A", 4);
            IOMappingID.Add("AO1", 15);
            IOMappingID.Add("AO2", 16);
            IOMappingID.Add("L1H", 30);
            IOMappingID.Add("L2H", 31);
            IOMappingID.Add("L3H", 32);
            IOMappingID.Add("L4H", 33);
            IOMappingID.Add("L5H", 34);
            IOMappingID.Add("L6H", 35);
            IOMappingID.Add("L7H", 36);
            IOMappingID.Add("L8H", 37);
            IOMappingID.Add("L1L", 30);
            IOMappingID.Add("L2L", 31);
            IOMappingID.Add("L3L", 32);
            IOMappingID.Add("L4L", 33);
            IOMappingID.Add("L5L", 34);
            IOMappingID.Add("L6L", 35);
            IOMappingID.Add("L7L", 36);
            IOMappingID.Add("L8L", 37);
            IOMappingID.Add("L11H", 40);
            IOMappingID.Add("L12H", 41);
            IOMappingID.Add("L13H", 42);
            IOMappingID.Add("L14H", 43);
            IOMappingID.Add("L15H", 44);
            IOMappingID.Add("L16H", 45);
            IOMappingID.Add("L11L", 40);
            IOMappingID.Add("L12L", 41);
            IOMappingID.Add("L13L", 42);
            IOMappingID.Add("L14L", 43);
            IOMappingID.Add("L15L", 44);
            IOMappingID.Add("L16L", 45);
            IOMappingID.Add("DO11", 50);
            IOMappingID.Add("DO12", 51);
            IOMappingID.Add("R1", 70);
            IOMappingID.Add("R2", 71);
            IOMappingID.Add("R3", 72);
            IOMappingID.Add("R4", 73);
            IOMappingID.Add("R5", 74);
            IOMappingID.Add("R6", 75);


            IOMappingID.Add("DO1", 20);
            IOMappingID.Add("DO2", 21);
            IOMappingID.Add("PI7A", 62);
            IOMappingID.Add("PI8A", 63);
            IOMappingID.Add("PIA", 64);
            IOMappingID.Add("PTOE", 80);
            IOMappingID.Add("PTO", 81);

            // Both active-level entries and the lock object are set up before any hook can run.
            PopulateIOActiveLevelDict();
            mutex = new object();
        }

        /// <summary>
        /// Rebuilds the identifier tables from the model's groups, then resolves active-level
        /// addresses. Each group is scanned the same way: a parameter is kept only if its id is in
        /// IOMappingID and its identifier is not yet taken in the target table. Returns true in
        /// every path.
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            PV.Groups.IGroup inputOutputGroup = deviceModel.GetGroup("OperateIOLIRelayParameters");

            //OperateIOLIRelayParameters holds LI, Relay params.
            if (inputOutputGroup != null)
            {
                var parameters = inputOutputGroup.GetParameters();
                // A parameter whose id is absent from IOMappingID is ignored, so adding a new I/O
                // needs both a table entry and membership in one of these groups.
                foreach (var parameter in parameters)
                {
                    if (IOMappingID.ContainsKey((parameter).Id))
                    {
                        if (!operateIOMapping.ContainsKey(IOMappingID[(parameter).Id]))
                        {
                            operateIOMapping.Add(IOMappingID[(parameter).Id], new OperateIO((parameter).Id, parameter.Path));
                        }
                    }
                }
            }
            // Drive DO objects can be inside either OperateIODriveDOParameters GRP or OperateIORelayBoardParameters GRP
            PV.Groups.IGroup driveDOInputGroup = deviceModel.GetGroup("OperateIODriveDOParameters");
            // Drive DO objects may also appear in the relay board group later; whichever group is
            // scanned first here keeps the identifier.
            if (driveDOInputGroup != null)
            {
                var driveDOParameters = driveDOInputGroup.GetParameters();
                foreach (PV.Parameters.IParameter driveDOParameter in driveDOParameters)
                {
                    if (IOMappingID.ContainsKey((driveDOParameter).Id))
                    {
                        if (!operateIOMapping.ContainsKey(IOMappingID[(driveDOParameter).Id]))
                        {
                            operateIOMapping.Add(IOMappingID[(driveDOParameter).Id], new OperateIO((driveDOParameter).Id, driveDOParameter.Path));
                        }
                    }
                }
            }
            // Low parameters go to the Low table only, so an L1L in this group never competes with
            // L1H for identifier 30.
            PV.Groups.IGroup inputLowOutputGroup = deviceModel.GetGroup("OperateIOLowParameters");

            //OperateIOLowParameters holds Low params in LIStatusLow Parameters.
            if (inputLowOutputGroup != null)
            {
                var parameters = inputLowOutputGroup.GetParameters();
                foreach (var parameter in parameters)
                {
                    if (IOMappingID.ContainsKey((parameter).Id))
                    {
                        if (!operateIOLowMapping.ContainsKey(IOMappingID[(parameter).Id]))
                        {
                            operateIOLowMapping.Add(IOMappingID[(parameter).Id], new OperateIO((parameter).Id, parameter.Path));
                        }
                    }
                }
            }

            // High parameters go to the High table; together with the Low table this lets one
            // frame identifier resolve to two different parameters depending on which object was
            // read.
            PV.Groups.IGroup inputHighOutputGroup = deviceModel.GetGroup("OperateIOLIHighParameters");

            //OperateIOLIHighParameters holds High params in LIStatusHigh Parameters.
            if (inputHighOutputGroup != null)
            {
                var parameters = inputHighOutputGroup.GetParameters();
                foreach (var parameter in parameters)
                {
                    if (IOMappingID.ContainsKey((parameter).Id))
                    {
                        if (!operateIOHighMapping.ContainsKey(IOMappingID[(parameter).Id]))
                        {
                            operateIOHighMapping.Add(IOMappingID[(parameter).Id], new OperateIO((parameter).Id, parameter.Path));
                        }
                    }
                }
            }

            // STO High entries share the High table with the group above, so a clash on identifier
            // is resolved in favour of the earlier group.
            PV.Groups.IGroup inputSTOHighOutputGroup = deviceModel.GetGroup("OperateIOStdOptionLIHighParameters");

            //OperateIOStdOptionLIHighParameters holds High STO params in LIStatusHigh Parameters.
            if (inputSTOHighOutputGroup != null)
            {
                var parameters = inputSTOHighOutputGroup.GetParameters();
                foreach (var parameter in parameters)
                {
                    if (IOMappingID.ContainsKey((parameter).Id))
                    {
                        if (!operateIOHighMapping.ContainsKey(IOMappingID[(parameter).Id]))
                        {
                            operateIOHighMapping.Add(IOMappingID[(parameter).Id], new OperateIO((parameter).Id, parameter.Path));
                        }
                    }
                }
            }

            // STO Low entries are merged into the Low table under the same first-wins rule.
            PV.Groups.IGroup inputSTOLowOutputGroup = deviceModel.GetGroup("OperateIOStdOptionLILowParameters");

            //OperateIOStdOptionLILowParameters holds Low STO params in LIStatusLow Parameters.
            if (inputSTOLowOutputGroup != null)
            {
                var parameters = inputSTOLowOutputGroup.GetParameters();
                foreach (var parameter in parameters)
                {
                    if (IOMappingID.ContainsKey((parameter).Id))
                    {
                        if (!operateIOLowMapping.ContainsKey(IOMappingID[(parameter).Id]))
                        {
                            operateIOLowMapping.Add(IOMappingID[(parameter).Id], new OperateIO((parameter).Id, parameter.Path));
                        }
                    }
                }
            }

            // Analog entries go to the default table, which UpdateAnalogIOInModel searches
            // directly.
            PV.Groups.IGroup analogOutputGroup = deviceModel.GetGroup("OperateIOAnalogParameters");

            //OperateIOAnalogParameters holds AI, AO params in ANAStatus Commands.
            if (analogOutputGroup != null)
            {
                var parameters = analogOutputGroup.GetParameters();
                foreach (var parameter in parameters)
                {
                    if (IOMappingID.ContainsKey((parameter).Id))
                    {
                        if (!operateIOMapping.ContainsKey(IOMappingID[(parameter).Id]))
                        {
                            operateIOMapping.Add(IOMappingID[(parameter).Id], new OperateIO((parameter).Id, parameter.Path));
                        }
                    }
                }
            }

            // Option board objects can be in the below GRPs
            // All STO board objects can be inside OperateIOStdOptionBoardParameters GRP
            // AI Board objects can be inside either OperateIOStdOptionBoardParameters GRP or OperateIOAnalogParameters GRP
            PV.Groups.IGroup stdOptionBoardGroup = deviceModel.GetGroup("OperateIOStdOptionBoardParameters");
            // An AI option-board object already added from the analog group is skipped here
            // because its identifier is already taken.
            if (stdOptionBoardGroup != null)
            {
                var stdOptionBoardParameters = stdOptionBoardGroup.GetParameters();
                foreach (PV.Parameters.IParameter stdOptionBoardParameter in stdOptionBoardParameters)
                {
                    if (IOMappingID.ContainsKey((stdOptionBoardParameter).Id))
                    {
                        if (!operateIOMapping.ContainsKey(IOMappingID[(stdOptionBoardParameter).Id]))
                        {
                            operateIOMapping.Add(IOMappingID[(stdOptionBoardParameter).Id], new OperateIO((stdOptionBoardParameter).Id, stdOptionBoardParameter.Path));
                        }
                    }
                }
            }

            // Drive DO objects can be inside either  OperateIORelayBoardParameters GRP
            PV.Groups.IGroup relayOutputBoardGroup = deviceModel.GetGroup("OperateIORelayBoardParameters");
            // Scanned last, so it only supplies identifiers no earlier group claimed.
            if (relayOutputBoardGroup != null)
            {
                var relayOutputBoardParameters = relayOutputBoardGroup.GetParameters();
                foreach (PV.Parameters.IParameter parameter in relayOutputBoardParameters)
                {
                    if (IOMappingID.ContainsKey((parameter).Id))
                    {
                        if (!operateIOMapping.ContainsKey(IOMappingID[(parameter).Id]))
                        {
                            operateIOMapping.Add(IOMappingID[(parameter).Id], new OperateIO((parameter).Id, parameter.Path));
                        }
                    }
                }
            }
            // Needed by UpdateSTOAParameters; a model without this configuration leaves the STO
            // parameters untouched.
            safetyIoConfig = deviceModel.GetConfiguration("SafetyIO");
            // Must follow table building and run before DoOneStep, because ReadIOActiveLevelValues
            // reads only entries whose address was resolved here.
            ReadIOActiveLevelParamAddress();
            // Forces the first UploadParameters call to connect the update group.
            needConnection = true;

            return true;
        }

        /// <summary>
        /// Disconnects the update group under the lock, then empties the three identifier tables so
        /// later frames resolve nothing until BeforeRun rebuilds them. IOActiveLevelMap is kept.
        /// Returns an empty array.
        /// </summary>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            lock (mutex)
            {
                updateGroup.ClearAllParams();
                updateGroup.Disconnect();
            }
            operateIOMapping.Clear();
            operateIOHighMapping.Clear();
            operateIOLowMapping.Clear();
            return new object[] {};
        }

        /// <summary>
        /// One monitoring pass. Active levels are refreshed before the DO and relay reads so
        /// UpdateDOStatusInModel applies the current level. The discrete input object is read
        /// twice, once with the High type and once with the Low type, so each read resolves its
        /// identifiers in a different table.
        /// </summary>
        protected override void DoOneStep()
        {
            UploadParameters();
            ReadIOActiveLevelValues();
            ReadSafetyIOStatus();
            ReadDIORelayStatus(0x0221, "CSL", LIStatus_High);
            ReadDIORelayStatus(0x0229, "CSL", LIStatus_Low);
            // Analog status is parsed with CSA codes, and without the pulse flag each entry's
            // value is read as two bytes.
            ReadAnalogIOStatus(0x201, "CSA");

            // do status or relay status
            ReadDIORelayStatus(OID_RelayStatus, "PSL", LIStatus_Default);
            ReadDIORelayStatus(OID_DOStatus, "PSL", LIStatus_Default);
            ReadAnalogIOStatus(0x211, "PSA");

            // real time values
            ReadAnalogIOStatus(0x251, "CSA", true);

            // analog output current value 
            ReadAnalogIOStatus(0x261, "PSA", true);

        }

        /// <summary>
        /// Creates the update group on first use, otherwise clears it, then feeds it the monitoring
        /// group's parameters. The same enumerator is passed to Fill on each pass after the outer
        /// MoveNext has positioned it, so how many parameters one pass covers depends on how far
        /// Fill advances it.
        /// </summary>
        private void UploadParameters()
        {
            lock (mutex)
            {
                if (updateGroup == null)
                {
                    updateGroup = new UpdateReadGroup(protocolsManager, currentDevice);
                }
                else
                {
                    updateGroup.ClearAllParams();                   
                }

                // A null parameter list (group not found) skips the whole upload but still leaves
                // the group created and cleared.
                IEnumerator<PV.Parameters.IParameter> enumerator = GetUploadParameters()?.GetEnumerator();

                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        updateGroup.ClearAllParams();
                        updateGroup.Fill(enumerator);

                        // Connects at most once per request; after that the flag stays false until
                        // an update step asks for reconnection.
                        if (needConnection)
                        {
                            updateGroup.Connect();
                            needConnection = false;
                        }

                        RefreshResult result = updateGroup.PerformOnUpdateStep();
                        // Only raises the flag; the reconnect happens on the next pass of this
                        // loop or on the next step.
                        if (result == RefreshResult.NeedReConnect)
                        {
                            needConnection = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one object through the parent device's ReadObjects service and hands its byte
        /// payload to the matching parser. Nothing is read while the protocols manager is missing
        /// or in timeout, and any reply that is not a successful two-element answer holding exactly
        /// one object result is dropped without changing the model.
        /// </summary>
        private void ReadDIORelayStatus(short objectId, string enumerationCode, string typeOfLI)
        {
            object[] result = null;

            if (systemDeviceBrick.ProtocolsManager != null && !systemDeviceBrick.ProtocolsManager.IsInTimeout())
            {
                result = systemDeviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, new object[] { objectId });
            }

            // Order matters: the length check runs before the status cast, so a short reply never
            // reaches the indexer.
            if ((result != null) && (result.Length == ObjectResLength) && ((bool)result[StatusIndex]))
            {
                ReadObjectResult[] objectResults = (ReadObjectResult[])result[ResultIndex];
                if ((objectResults != null) && (objectResults.Length == ObjectReadObjectResLength))
                {
                    var value = objectResults[0].value;
                    if (value != null)
                    {
                        // Only the two output-status objects need active-level handling; the
                        // discrete input objects go to the plain parser with their High or Low
                        // type.
                        if (objectId == OID_DOStatus || objectId == OID_RelayStatus)
                        {
                            UpdateDOStatusInModel(objectId, value, enumerationCode, typeOfLI);
                        }
                        else
                        {
                            UpdateDIORelayInModel(value, enumerationCode, typeOfLI);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Same request and reply checks as ReadDIORelayStatus, but wrapped so that any exception
        /// during the read or parse is swallowed; attributes already changed before the failure
        /// keep their new values and the rest wait for the next step.
        /// </summary>
        private void ReadAnalogIOStatus(short objectId, string enumerationCode, bool isPulseIO = false)
        {
            try
            {
                object[] result = null;

                if (systemDeviceBrick.ProtocolsManager != null && !systemDeviceBrick.ProtocolsManager.IsInTimeout())
                {
                    result = systemDeviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, new object[] { objectId });
                }

                if ((result != null) && (result.Length == ObjectResLength) && ((bool)result[StatusIndex]))
                {
                    ReadObjectResult[] objectResults = (ReadObjectResult[])result[ResultIndex];
                    if ((objectResults != null) && (objectResults.Length == ObjectReadObjectResLength))
                    {
                        var value = objectResults[0].value;
                        if (value != null)
                        {
                            UpdateAnalogIOInModel(value, enumerationCode, isPulseIO);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the passed StringBuilder value.
        /// </summary>
        /// <param name="value">The StringBuilder value to be cleared.</param>
        public static void Clear(StringBuilder value)
        {
            // Length is reset first because StringBuilder rejects a capacity below its current
            // length.
            value.Length = 0;
            value.Capacity = 0;
        }

        /// <summary>
        /// Parses a discrete status frame: a count byte, then per entry an identifier, a value
        /// count N, N two-byte codes and an enable byte. For bytes {1, 30, 2, 0x00, 0x05, 0x00,
        /// 0x07, 1} the single entry has identifier 30, codes 5 and 7 and enable 1; the codes'
        /// display texts become AssignedValues and the enable byte becomes Activated, inverted for
        /// the Low type.
        /// </summary>
        private void UpdateDIORelayInModel(byte[] dIOBytes, string enumerationCode, string typeOfLi)
        {

            int iterator = 0;
            int numOfIOs = 0;
            int numOfValues = 0;
            int valueOffset = 0;
            int value = 0;
            string rawValue = string.Empty;
            string li_DisplayedValue = string.Empty;
            StringBuilder displayedValues = new StringBuilder();

            OperateIO associatedParam = null;

            iterator++; // 1 as numberOfSignals are of 1 byte

            numOfIOs = dIOBytes[0];

            for (int i = 0; i < numOfIOs; i++)
            {
                // The identifier is looked up in the High, Low or default table according to the
                // LI type of this read.
                associatedParam = GetAssociatedParameterBasedOnLiType(dIOBytes[iterator], typeOfLi);
                // The entry ends after its identifier, count, codes (2 bytes each) and enable
                // byte; an entry with no parameter is passed over to there.
                int entryEnd = iterator + 3 + (2 * dIOBytes[iterator + 1]);

                if ((associatedParam != null) && (!string.IsNullOrEmpty(associatedParam.ID)))
                {
                    // Parameters are resolved by id in the RAM configuration each time; an id with
                    // no RAM parameter is passed over to entryEnd.
                    PV.Parameters.IParameter parameter = deviceModel.GetConfiguration(RAM_CONFIGURATION_NAME).GetParameter(associatedParam.ID);
                    if (parameter != null)
                    {
                        PV.Attributes.Enum.IEnumerableAttribute enumerableAttributeValue = parameter.GetAttribute("Value") as PV.Attributes.Enum.IEnumerableAttribute;
                        PV.Attributes.IAttribute assignedValuesAttribute = parameter.GetAttribute("AssignedValues");
                        PV.Attributes.IAttribute isActivatedAttribute = parameter.GetAttribute("Activated");

                        // Steps to the count byte, reads it and moves onto the first code.
                        iterator++; //only 1 byte
                        numOfValues = dIOBytes[iterator]; // only 1 byte
                        iterator++;

                        for (int j = 0; j < numOfValues; j++)
                        {
                            // Codes are big-endian on the wire; swapping the two bytes before
                            // BitConverter yields the value on a little-endian host, so 0x01, 0x2C
                            // gives 300.
                            value = BitConverter.ToInt16(new byte[] { dIOBytes[iterator + valueOffset + 1], dIOBytes[iterator + valueOffset] }, 0);
                            // The numeric code is cast to the enum matching this read and its
                            // ToString text is used as the raw value; an enumeration code other
                            // than CSL or PSL keeps the previous raw value.
                            if (enumerationCode == "CSL")
                            {
                                rawValue = GetCSLCode(value).ToString();
                            }
                            else if (enumerationCode == "PSL")
                            {
                                rawValue = GetPSLCode(value).ToString();
                            }

                            if (enumerableAttributeValue != null)
                            {
                                // Without an enumerable Value attribute the display text stays
                                // whatever the previous code produced.
                                li_DisplayedValue = enumerableAttributeValue.GetDisplayedValueFromCode(rawValue);
                            }

                            // With several codes each one is followed by " | ", including the
                            // last, so codes 5 and 7 give "A(5) | B(7) | " where A and B are their
                            // display texts.
                            if (numOfValues > 1)
                            {
                                displayedValues.Append(li_DisplayedValue + "(" + rawValue + ")" + " | ");
                            }
                            else
                            {
                                displayedValues.Append(li_DisplayedValue + "(" + rawValue + ")");
                            }
                            valueOffset += 2;
                        }
                        valueOffset = 0;

                        if (assignedValuesAttribute != null)
                        {
                            // The builder itself is handed over, and Clear runs right after, so
                            // the attribute must take what it needs during this call.
                            assignedValuesAttribute.ChangeFrom(this, displayedValues);
                        }

                        Clear(displayedValues);
                        // Skips past all N codes, leaving the index on the enable byte.
                        iterator = iterator + (2 * numOfValues);
                        // Any non-zero enable byte counts as true.
                        bool isEnable = Convert.ToBoolean(dIOBytes[iterator]);

                        // Low-type reads report the inverse state, so enable 1 on a Low read sets
                        // Activated to false.
                        if (typeOfLi == LIStatus_Low)
                        {
                            isEnable = !isEnable;
                        }

                        if (isActivatedAttribute != null)
                        {
                            isActivatedAttribute.ChangeFrom(this, isEnable);
                        }

                        iterator++; //only 1 byte

                    }
                }
                // Resetting to the precomputed end keeps the walk aligned whether or not the entry
                // was parsed.
                iterator = entryEnd;
            }
        }

        /// <summary>
        /// Parses an analog status frame: a count byte, then per entry an identifier, a code count
        /// N, N two-byte codes, then a value block of a big-endian value (two bytes, or four when
        /// isPulseIO), a sign flag, a scale position, a description length and that many
        /// description characters. Codes become AssignedValues and the scaled value plus
        /// description becomes AnalogValue.
        /// </summary>
        private void UpdateAnalogIOInModel(byte[] analogBytes, string enumerationCode, bool isPulseIO = false)
        {
            int iterator = 0;
            int numOfIOs = 0;
            int numOfValues = 0;
            int valueOffset = 0;
            int value = 0;
            string rawValue = string.Empty;
            string displayedValue = string.Empty;
            string analogValue = string.Empty;
            StringBuilder displayedValues = new StringBuilder();
            StringBuilder description_as_bytes = new StringBuilder();
            OperateIO associatedParam = null;

            iterator++; // 1 as numberOfSignals are of 1 byte

            numOfIOs = analogBytes[0];

            for (int i = 0; i < numOfIOs; i++)
            {
                // Analog identifiers are looked up only in the default table.
                operateIOMapping.TryGetValue(analogBytes[iterator], out associatedParam);

                if ((associatedParam != null) && (!string.IsNullOrEmpty(associatedParam.ID)))
                {
                    PV.Parameters.IParameter parameter = deviceModel.GetConfiguration(RAM_CONFIGURATION_NAME).GetParameter(associatedParam.ID);
                    PV.Attributes.Enum.IEnumerableAttribute enumerableAttributeValue = parameter.GetAttribute("Value") as PV.Attributes.Enum.IEnumerableAttribute;
                    PV.Attributes.IAttribute assignedValuesAttribute = parameter.GetAttribute("AssignedValues");
                    PV.Attributes.IAttribute AnaValue = parameter.GetAttribute("AnalogValue");

                    iterator++; // only 1 byte
                    numOfValues = analogBytes[iterator]; // only 1 byte
                    iterator++;

                    // For PTO the display comes from the model's current Value attribute instead
                    // of the frame's codes, though the codes are still skipped below.
                    if (associatedParam.ID.Equals("PTO"))
                    {
                        PV.Attributes.IAttribute valueAttribute = parameter.GetAttribute("Value");

                        if ((valueAttribute != null) && (enumerableAttributeValue != null))
                        {
                            rawValue = valueAttribute.AsString();
                            displayedValue = enumerableAttributeValue.GetDisplayedValueFromCode(rawValue);
                            displayedValues.Append(displayedValue + "(" + rawValue + ")");
                        }
                    }
                    else
                    {
                        // Codes are decoded with the same big-endian swap and " | " joining as in
                        // the discrete parser, using CSA or PSA enums.
                        for (int j = 0; j < numOfValues; j++)
                        {
                            value = BitConverter.ToInt16(new byte[] { analogBytes[iterator + valueOffset + 1], analogBytes[iterator + valueOffset] }, 0);

                            if (enumerationCode == "CSA")
                            {
                                rawValue = GetCSACode(value).ToString();
                            }
                            else if (enumerationCode == "PSA")
                            {
                                rawValue = GetPSACode(value).ToString();
                            }

                            if (enumerableAttributeValue != null)
                            {
                                displayedValue = enumerableAttributeValue.GetDisplayedValueFromCode(rawValue);
                            }

                            if (numOfValues > 1)
                            {
                                displayedValues.Append(displayedValue + "(" + rawValue + ")" + " | ");
                            }
                            else
                            {
                                displayedValues.Append(displayedValue + "(" + rawValue + ")");
                            }
                            valueOffset += 2;
                        }
                    }
                    valueOffset = 0;
                   
                    if (assignedValuesAttribute != null)
                    {
                        assignedValuesAttribute.ChangeFrom(this, displayedValues);
                    }

                    Clear(displayedValues);
                    // Skips past the N codes to the start of the value block.
                    iterator = iterator + (2 * numOfValues);

                    if (AnaValue != null)
                    {
                        double analogValues;
                        byte position;
                        if (isPulseIO)
                        {
                            // Each guard stops parsing the rest of the frame, not just this entry,
                            // when too few bytes remain.
                            if (analogBytes.Length - iterator < 4) break;
                            // The four wire bytes are reversed into BitConverter, so 0x00, 0x00,
                            // 0x01, 0x00 reads as 256 on a little-endian host.
                            uint uValue = BitConverter.ToUInt32(new byte[] { analogBytes[iterator + 3], analogBytes[iterator + 2], analogBytes[iterator + 1], analogBytes[iterator] }, 0);
                            iterator = iterator + 4; // 4Bytes value

                            // A non-zero sign byte means the raw value is to be read as two's
                            // complement.
                            bool isPulseValueNegative = Convert.ToBoolean(analogBytes[iterator]);
                            iterator = iterator + 1; // position info only 1 byte

                            position = analogBytes[iterator];
                            if (isPulseValueNegative)
                            {
                                // The unchecked cast reinterprets the bits, so 0xFFFFFFF6 becomes
                                // -10.
                                int iValue = (int)uValue;
                                analogValues = ConvertToDouble(iValue, position);
                            }
                            else
                            {
                                analogValues = ConvertToDouble(uValue, position);
                            }
                        }
                        else
                        {
                            // Two-byte values use the same big-endian swap as the codes.
                            ushort uValue = BitConverter.ToUInt16(new byte[] { analogBytes[iterator + 1], analogBytes[iterator] }, 0);
                            iterator = iterator + 2; // 2Bytes value

                            bool isValueNegative = Convert.ToBoolean(analogBytes[iterator]);
                            iterator = iterator + 1; // position info only 1 byte

                            position = analogBytes[iterator];
                            if (isValueNegative)
                            {
                                // Reinterprets the bits, so 0xFFF6 becomes -10; with position 1
                                // that gives -1.
                                short iValue = (short)uValue;
                                analogValues = ConvertToDouble(iValue, position);
                            }
                            else
                            {
                                analogValues = ConvertToDouble(uValue, position);
                            }
                        }
                        // Moves past the position byte to the description length.
                        iterator = iterator + 1; // unit info only 1 byte

                        byte descriptionLength;
                        if (analogBytes.Length - iterator < 1) break;
                        descriptionLength = analogBytes[iterator];
                        iterator = iterator + 1;

                        if (analogBytes.Length - iterator < descriptionLength) break;
                        for (int k = 0; k < descriptionLength; k++)
                        {
                            // Each description byte is taken as one character by its numeric
                            // value.
                            char description = Convert.ToChar(analogBytes[iterator + k]);
                            description_as_bytes.Append(description);
                        }
                        // PTO carries no analog text, so its AnalogValue is set to an empty
                        // string.
                        if (associatedParam.ID == "PTO")
                        {
                            analogValue = string.Empty;
                        }
                        else
                        {
                            // Invariant culture keeps the decimal point as "." whatever the host
                            // locale, so 1234 with position 2 and description text T gives
                            // "12.34T".
                            analogValue = analogValues.ToString(CultureInfo.InvariantCulture) + description_as_bytes;
                        }
                        Clear(description_as_bytes);
                        
                        AnaValue.ChangeFrom(this, analogValue);

                        // Leaves the index on the next entry's identifier byte.
                        iterator = iterator + descriptionLength;
                    }
                }
                else
                {
                    // An entry with no parameter is passed over: identifier, count and codes.
                    iterator = iterator + 2 + (2 * analogBytes[iterator + 1]);
                }
            }
        }
            
         /// <summary>
         /// Copies the PTO Value text into PTOE Value only when the two texts differ, so an
         /// unchanged value raises no change.
         /// </summary>
         private void UpdatePTOPTOEParameterValues()
        {
            PV.Attributes.IAttribute ptoEditedValue = deviceModel.GetConfiguration(RAM_CONFIGURATION_NAME).GetParameter("PTOE").GetAttribute("Value");
            PV.Attributes.IAttribute ptoValue = deviceModel.GetConfiguration(RAM_CONFIGURATION_NAME).GetParameter("PTO").GetAttribute("Value");

            if (ptoEditedValue != null && ptoValue != null && !ptoValue.AsString().Equals(ptoEditedValue.AsString()))
            {
                ptoEditedValue.ChangeFrom(this, ptoValue.AsString());
            }
        }

        /// <summary>
        /// Same frame layout and walk as UpdateDIORelayInModel, but codes are always decoded as PSL
        /// and the enable byte is compared with the output's active level instead of being inverted
        /// by LI type.
        /// </summary>
        private void UpdateDOStatusInModel(short objectId, byte[] dIOBytes, string enumerationCode, string typeOfLi)
        {
            int iterator = 0;
            int numOfIOs = 0;
            int numOfValues = 0;
            int valueOffset = 0;
            int value = 0;
            string rawValue = string.Empty;
            string li_DisplayedValue = string.Empty;
            StringBuilder displayedValues = new StringBuilder();

            OperateIO associatedParam = null;

            iterator++; // 1 as numberOfSignals are of 1 byte

            numOfIOs = dIOBytes[0];

            for (int i = 0; i < numOfIOs; i++)
            {
                associatedParam = GetAssociatedParameterBasedOnLiType(dIOBytes[iterator], typeOfLi);
                // The entry ends after its identifier, count, codes (2 bytes each) and enable
                // byte; an entry with no parameter is passed over to there.
                int entryEnd = iterator + 3 + (2 * dIOBytes[iterator + 1]);

                if ((associatedParam != null) && (!string.IsNullOrEmpty(associatedParam.ID)))
                {
                    PV.Parameters.IParameter parameter = deviceModel.GetConfiguration(RAM_CONFIGURATION_NAME).GetParameter(associatedParam.ID);
                    if (parameter != null)
                    {
                        PV.Attributes.Enum.IEnumerableAttribute enumerableAttributeValue = parameter.GetAttribute("Value") as PV.Attributes.Enum.IEnumerableAttribute;
                        PV.Attributes.IAttribute assignedValuesAttribute = parameter.GetAttribute("AssignedValues");
                        PV.Attributes.IAttribute isActivatedAttribute = parameter.GetAttribute("Activated");

                        iterator++; //only 1 byte
                        numOfValues = dIOBytes[iterator]; // only 1 byte
                        iterator++;

                        for (int j = 0; j < numOfValues; j++)
                        {
                            value = BitConverter.ToInt16(new byte[] { dIOBytes[iterator + valueOffset + 1], dIOBytes[iterator + valueOffset] }, 0);
                            // The enumerationCode argument is not consulted here; both output
                            // objects use PSL codes.
                            rawValue = GetPSLCode(value).ToString();

                            if (enumerableAttributeValue != null)
                            {
                                li_DisplayedValue = enumerableAttributeValue.GetDisplayedValueFromCode(rawValue);
                            }

                            if (numOfValues > 1)
                            {
                                displayedValues.Append(li_DisplayedValue + "(" + rawValue + ")" + " | ");
                            }
                            else
                            {
                                displayedValues.Append(li_DisplayedValue + "(" + rawValue + ")");
                            }
                            valueOffset += 2;
                        }
                        valueOffset = 0;

                        if (assignedValuesAttribute != null)
                        {
                            assignedValuesAttribute.ChangeFrom(this, displayedValues);
                        }

                        Clear(displayedValues);
                        iterator = iterator + (2 * numOfValues);
                        bool isEnable = Convert.ToBoolean(dIOBytes[iterator]);

                        // Outputs absent from the active-level map report the raw enable byte.
                        if (IOActiveLevelMap.ContainsKey(associatedParam.ID))
                        {
                            // Activated is true when the enable byte equals the active level: with
                            // level true, enable 1 gives true; with level false, enable 1 gives
                            // false and enable 0 gives true.
                            isEnable = IOActiveLevelMap[associatedParam.ID].ActiveLevel == isEnable;
                        }

                        if (isActivatedAttribute != null)
                        {
                            isActivatedAttribute.ChangeFrom(this, isEnable);
                        }

                        iterator++; //only 1 byte

                    }
                }
                iterator = entryEnd;
            }
        }

        #region ParameterValues

        /// <summary>
        /// Plain casts; a code with no matching enum member still converts, and its ToString is
        /// then the number itself.
        /// </summary>
        private VM.CSL_PARAMETER_VALUES GetCSLCode(int cslCode)
        {
            return ((VM.CSL_PARAMETER_VALUES)cslCode);
        }

        private VM.PSL_PARAMETER_VALUES GetPSLCode(int pslCode)
        {
            return ((VM.PSL_PARAMETER_VALUES)pslCode);
        }

        private VM.CSA_PARAMETER_VALUES GetCSACode(int csaCode)
        {
            return ((VM.CSA_PARAMETER_VALUES)csaCode);
        }

        private VM.PSA_PARAMETER_VALUES GetPSACode(int psaCode)
        {
            return ((VM.PSA_PARAMETER_VALUES)psaCode);
        }

        /// <summary>
        /// Scales by the decimal position byte: 1 divides by 10, 2 by 100, 3 by 1000, and any other
        /// value leaves it unscaled. For example 1234 with position 3 gives 1.234.
        /// </summary>
        private double ConvertToDouble(int value, byte position)
        {
            double result;

            switch (position)
            {
                case 0x01:
                    result = value / 10.0;
                    break;

                case 0x02:
                    result = value / 100.0;
                    break;

                case 0x03:
                    result = value / 1000.0;
                    break;

                default:
                    result = value;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Unsigned four-byte overload used for non-negative pulse values; same position rules, so
        /// 1500 with position 1 gives 150.
        /// </summary>
        private double ConvertToDouble(uint value, byte position)
        {
            double result;
            switch (position)
            {
                case 0x01:
                    result = value / 10.0;
                    break;

                case 0x02:
                    result = value / 100.0;
                    break;

                case 0x03:
                    result = value / 1000.0;

                    break;

                default:
                    result = value;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Unsigned two-byte overload used for non-negative analog values; same position rules, so
        /// 65535 with position 2 gives 655.35.
        /// </summary>
        private double ConvertToDouble(ushort value, byte position)
        {
            double result;

            switch (position)
            {
                case 0x01:
                    result = value / 10.0;
                    break;

                case 0x02:
                    result = value / 100.0;
                    break;

                case 0x03:
                    result = value / 1000.0;
                    break;

                default:

                    result = value;
                    break;
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Picks the identifier table for the LI type; an unknown type string or an absent
        /// identifier returns null, which makes the caller pass over the entry.
        /// </summary>
        private OperateIO GetAssociatedParameterBasedOnLiType(byte byteValue, string typeOfLi)
        {
            OperateIO associatedParam = null;
            switch (typeOfLi)
            {
                case LIStatus_Low:
                    operateIOLowMapping.TryGetValue(byteValue, out associatedParam);
                    break;
                case LIStatus_High:
                    operateIOHighMapping.TryGetValue(byteValue, out associatedParam);
                    break;
                case LIStatus_Default:
                    operateIOMapping.TryGetValue(byteValue, out associatedParam);
                    break;
            }

            return associatedParam;
        }

        /// <summary>
        /// Supplies the parameters UploadParameters feeds to the update group, or null when the
        /// monitoring group is not in the model.
        /// </summary>
        protected override IList<PV.Parameters.IParameter> GetUploadParameters()
        {
            // The group is fetched by its full element path on every call and stored in
            // currentMonitoringGroup.
            currentMonitoringGroup = devicePm.GetElement("MDL#DeviceParameters|GRP#OperateMonitoringCurrentParameters") as PV.Groups.IGroup;

            if (currentMonitoringGroup != null)
            {
                IList<PV.Parameters.IParameter> parameters = currentMonitoringGroup.GetParameters();
                // Returns a new list holding the group's parameters, sized to their count.
                List<PV.Parameters.IParameter> paramsList = new List<PV.Parameters.IParameter>(parameters.Count);
                paramsList.AddRange(parameters);
                return paramsList;
            }
            return null;
        }

        /// <summary>
        /// Reads the STOF parameter's bus address from its mbAddress attribute, reads that value
        /// over the bus and passes it to UpdateSTOAParameters. A missing parameter, attribute or
        /// Value attribute, or a failed read, leaves the STO parameters unchanged.
        /// </summary>
        private void ReadSafetyIOStatus()
        {
            PV.Parameters.IParameter stoParameter = deviceModel.GetConfiguration(RAM_CONFIGURATION_NAME).GetParameter("STOF");
            if (stoParameter != null)
            {
                var mbAddressAttribute = stoParameter.GetAttribute("mbAddress");
                if (mbAddressAttribute != null)
                {
                    string paramAddress = mbAddressAttribute.AsString();
                    uint value = 0;
                    // Convert.ToInt16 parses the address text as a decimal number.
                    if (ReadParameter(Convert.ToInt16(paramAddress), out value) && (stoParameter.GetAttribute("Value") != null))
                    {
                        UpdateSTOAParameters(value);
                    }
                }
            }
        }

        /// <summary>
        /// The bus read only decides whether a value is returned; the returned text is the model's
        /// Value attribute, not the number read, and an empty string means a step failed.
        /// </summary>
        private string ReadPulseIOStatus(string paramId)
        {
            PV.Parameters.IParameter stoParameter = deviceModel.GetConfiguration(RAM_CONFIGURATION_NAME).GetParameter(paramId);
            string paramValue = string.Empty;
            if (stoParameter != null)
            {
                var mbAddressAttribute = stoParameter.GetAttribute("mbAddress");
                if (mbAddressAttribute != null)
                {
                    string paramAddress = mbAddressAttribute.AsString();
                    uint value = 0;
                    if (ReadParameter(Convert.ToInt16(paramAddress), out value))
                    {
                        var valueAttr = stoParameter.GetAttribute("Value");
                        if (valueAttr != null)
                        {
                            paramValue = valueAttr.AsString();
                        }
                    }
                }
            }
            return paramValue;
        }

        /// <summary>
        /// compares the bits in stof param read and displays enable/disable in STOA or STOB GRP
        /// </summary>
        /// <param name="stofValue"></param>
        private void UpdateSTOAParameters(uint stofValue)
        {

            // Bit 0 of the STOF value drives STOA's Activated and bit 1 drives STOB's.
            ushort stoAIndex = 0;
            ushort stoBIndex = 1;
            // BitConverter.GetBytes gives the bytes in host order, and BitArray numbers bits from
            // the low bit of the first byte, so on a little-endian host stofValue 2 sets STOA
            // false and STOB true.
            System.Collections.BitArray bitArray = new System.Collections.BitArray(BitConverter.GetBytes(stofValue));
            if (safetyIoConfig != null)
            {
                PV.Parameters.IParameter stoAParameter = safetyIoConfig.GetParameter("STOA");

                if (stoAParameter != null)
                {
                    PV.Attributes.IAttribute isActivatedAttribute = stoAParameter.GetAttribute("Activated");
                    PV.Attributes.IAttribute assignedValuesAttribute = stoAParameter.GetAttribute("AssignedValues");
                    PV.Attributes.IAttribute valueAttribute = stoAParameter.GetAttribute("Value");

                    if (assignedValuesAttribute != null && valueAttribute != null)
                    {
                        // AssignedValues mirrors the parameter's own Value text; only Activated
                        // depends on the bits read.
                        assignedValuesAttribute.ChangeFrom(this, valueAttribute.AsString(), true);
                    }

                    if (isActivatedAttribute != null)
                    {
                        isActivatedAttribute.ChangeFrom(this, bitArray[stoAIndex], true);
                    }
                }

                PV.Parameters.IParameter stoBParameter = safetyIoConfig.GetParameter("STOB");

                if (stoBParameter != null)
                {
                    PV.Attributes.IAttribute isActivatedAttribute = stoBParameter.GetAttribute("Activated");
                    PV.Attributes.IAttribute assignedValuesAttribute = stoBParameter.GetAttribute("AssignedValues");
                    PV.Attributes.IAttribute valueAttribute = stoBParameter.GetAttribute("Value");

                    if (assignedValuesAttribute != null && valueAttribute != null)
                    {
                        assignedValuesAttribute.ChangeFrom(this, valueAttribute.AsString(), true);
                    }

                    if (isActivatedAttribute != null)
                    {
                        isActivatedAttribute.ChangeFrom(this, bitArray[stoBIndex], true);
                    }
                }

            }
        }

        /// <summary>
        /// Reads one parameter through the non-consecutive read service. Returns false with value 0
        /// when the manager is missing, in timeout, or the reply is not a successful two-element
        /// answer with exactly one result.
        /// </summary>
        private bool ReadParameter(short paramAddress, out uint value)
        {
            value = 0;
            object[] result = null;

            if (systemDeviceBrick.ProtocolsManager != null && !systemDeviceBrick.ProtocolsManager.IsInTimeout())
            {
                result = systemDeviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadParamsNonConsService, new object[] { paramAddress });
            }

            if ((result != null) && (result.Length == ObjectResLength) && ((bool)result[StatusIndex]))
            {
                ReadParamResult[] objectResults = (ReadParamResult[])result[ResultIndex];
                if ((objectResults != null) && (objectResults.Length == ObjectReadObjectResLength))
                {
                    // The result's own read status is not checked here; the service-level status
                    // above is the only gate.
                    value = objectResults[0].value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves the bus address of every active-level parameter from the RAM configuration. An
        /// entry whose parameter or mbAddress is missing, or whose displayed address does not parse
        /// as a short, keeps its current Address.
        /// </summary>
        private void ReadIOActiveLevelParamAddress()
        {
            PV.Configurations.IConfiguration configuration = deviceModel.GetConfiguration(RAM_CONFIGURATION_NAME);

            if (configuration != null)
            {
                foreach (KeyValuePair<string, IOActiveLevel> item in IOActiveLevelMap)
                {
                    var parameter = configuration.GetParameter(item.Value.ID);
                    {
                        if (parameter != null)
                        {
                            PV.Attributes.IAttribute attribute = parameter.GetAttribute("mbAddress");

                            if (attribute != null)
                            {
                                short address = 0;

                                // The displayed value is parsed, so the attribute must show a
                                // plain decimal number within the short range.
                                if (short.TryParse(attribute.AsDisplayedValue(), out address))
                                {
                                    item.Value.Address = address;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads all resolved active-level parameters in one batched request and sets each entry's
        /// level to true when its value is 0. Returns true when a result array came back, even if
        /// some reads inside it failed.
        /// </summary>
        private bool ReadIOActiveLevelValues()
        {
            bool isPositioningTimesReadSuccessfully = false;
            List<short> addresses = new List<short>();

            foreach (KeyValuePair<string, IOActiveLevel> item in IOActiveLevelMap)
            {
                // Address 0 marks an unresolved entry, which is left out of the request and keeps
                // its previous level.
                if (item.Value.Address != 0)
                {
                    addresses.Add(item.Value.Address);
                }
            }

            ReadParamResult[] paramResults = ReadNonConsParameters(addresses);

            if (paramResults != null && paramResults.Length > 0)
            {
                int i = 0;

                // Results are matched by position: the same unmodified dictionary is enumerated in
                // the same order as when the address list was built, and i advances only for
                // entries that were included.
                foreach (KeyValuePair<string, IOActiveLevel> item in IOActiveLevelMap)
                {
                    if (item.Value.Address != 0)
                    {
                        if (paramResults[i].result == eReadWriteParam.RW_SUCCESS)
                        {
                            // Only successful reads change the level, so a failed read keeps the
                            // last known value; a read value of 0 gives true and any other value
                            // gives false.
                            item.Value.ActiveLevel = paramResults[i].value == 0;
                        }

                        i++;
                    }
                }

                isPositioningTimesReadSuccessfully = true;
            }

            addresses.Clear();
            return isPositioningTimesReadSuccessfully;
        }

        /// <summary>
        /// Reads the given addresses in batches of at most seven and returns one result slot per
        /// address in the same order, or null for an empty list.
        /// </summary>
        private ReadParamResult[] ReadNonConsParameters(List<short> addresses)
        {
            if (addresses.Count == 0) return null;

            object[] result = null;
            ReadParamResult[] paramResults = new ReadParamResult[addresses.Count];

            int index = 0;
            int destLenght = 0;

            do
            {
                int loopCount = 0;
                List<short> newAddresses = new List<short>();

                do
                {
                    // Fills one batch: with ten addresses the first pass takes indexes 0 to 6 and
                    // the second takes 7 to 9.
                    newAddresses.Add(addresses[index]);
                    index++;
                    loopCount++;
                } while (loopCount < 7 && index < addresses.Count);

                // The service takes its arguments as an object array, so each short is boxed.
                object[] input = Array.ConvertAll(newAddresses.ToArray(), (obj) => (object)obj);

                result = null;
                if (systemDeviceBrick.ProtocolsManager != null && !systemDeviceBrick.ProtocolsManager.IsInTimeout())
                {
                    result = systemDeviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadParamsNonConsService, input);
                }

                // Slots for a batch whose reply fails or has the wrong count are left as the array
                // created them, and later batches still go to their own positions.
                if ((result != null) && (result.Length == ObjectResLength) && ((bool)result[StatusIndex]))
                {
                    ReadParamResult[] objectResults = (ReadParamResult[])result[ResultIndex];

                    if ((objectResults != null) && (objectResults.Length == newAddresses.Count))
                    {
                        // destLenght is the index of the batch's first address, so the second
                        // batch of the example lands at slot 7.
                        Array.Copy(objectResults, 0, paramResults, destLenght, objectResults.Length);
                    }
                }

                // Set to the next batch's start before the loop checks for more addresses.
                destLenght = index;

            } while (index < addresses.Count);

            return paramResults;
        }
    }

}
