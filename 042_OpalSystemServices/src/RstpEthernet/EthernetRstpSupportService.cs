using System;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace OpalSystemServices.src.RstpEthernet
{
    /// <summary>
    /// Ethernet Rstp support service class.
    /// </summary>
    public class EthernetRstpSupportService : SynchronousService
    {
        /// <summary>
        /// The service id.
        /// </summary>
        public const string ServiceId = "EthernetRstpSupportService";
        private const string SupportRstpFunction = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#SupportRstpFunction|ATB#value";
        private readonly IDeviceBrick _currentDevice;
        private IAttribute _supportRstpAttrib;
        private const int RstpSupportVgp = 11; // Vgp >= 11
        private static readonly Version EthernetCardVersionSupportNewRstp = new Version(1, 15);
        private string _ethernetCardVersion;

        /// <summary>
        /// Initializes a new instance of <see cref="EthernetRstpSupportService"/>.
        /// </summary>
        /// <param name="serviceOwner"></param>
        public EthernetRstpSupportService(IServiceOwner serviceOwner)
            : base(ServiceId, serviceOwner)
        {
            // Null when the owner is not an IDeviceBrick; DoExecute then fails with a
            // NullReferenceException on the attribute lookup.
            _currentDevice = serviceOwner as IDeviceBrick;
        }

        /// <summary>
        /// Update the Ethernet card actual state.
        /// </summary>
        /// <returns>true if the update is done, otherwise false.</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool retValue = false;

            // First argument is version of Ethernet card.
            // Second argument is id string.
            if (arguments != null && arguments.Length == 2)
            {
                _ethernetCardVersion = arguments[0]?.ToString();
                string idString = arguments[1]?.ToString();

                _supportRstpAttrib = _currentDevice.ExtraDataParametersManager.GetAttribute(SupportRstpFunction);

                // Convert.ToInt32 throws on a non-numeric id, so the attribute is left unchanged
                // and the exception leaves the service. Both the id and the card version must
                // pass; for example id "11" with version "1.15" gives 2, and id "11" with version
                // "1.14" gives 1.
                if (!string.IsNullOrEmpty(idString) && Convert.ToInt32(idString) >= RstpSupportVgp && IsIpclVersionSupportsNewRstp())
                {
                    // 2 marks the new protocol as supported and 1 marks it as unsupported; both
                    // writes persist.
                    _supportRstpAttrib?.ChangeFrom(this, 2, true);
                }
                else
                {
                    _supportRstpAttrib?.ChangeFrom(this, 1, true);
                }

                // True means only that the argument count was right, not that the device supports
                // the protocol.
                retValue = true;
            }

            return new object[] { retValue };
        }

        private bool IsIpclVersionSupportsNewRstp()
        {
            bool retValue = false;

            // The version is "major.minor", each a number: "1.2" is below 1.15. A failed parse counts
            // as unsupported.
            if (_ethernetCardVersion != null && Version.TryParse(_ethernetCardVersion, out Version version) &&
                version >= EthernetCardVersionSupportNewRstp)
            {
                retValue = true;
            }

            return retValue;
        }
    }
}
