/*
 * Supplies the inherited DPAC module validator with a fixed list of two panel IDs to treat as
 * blacklisted. All other validation behaviour comes from the base class.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using CommonDtmServices.DPACServices;

namespace OpalDeviceServicesV1.DPacServices
{
	public class DpacServiceValidator : DpacModuleValidaterService
	{
		private List<string> blackListedPanelIDs = new List<string>()
		{
			"ProtocolsDriveProfilesAdvancedPanel",
			"SntpAdvancedPanel",
		};
		#region Constructor
		public DpacServiceValidator(IArchitectureElement serviceOwner)
			: base(serviceOwner)
		{
		}
		#endregion

		protected override List<string> BlackListedPanelIDs
		{
			get { return blackListedPanelIDs; }
		}
	}
}
