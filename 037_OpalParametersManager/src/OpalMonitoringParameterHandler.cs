/*
 * Supplies the fixed names the monitoring base class works from: the monitoring groups, the
 * monitored settings parameters and the I/O groups. A null display-tab list means there is no
 * display-tab entry. Apart from the display-tab value, each property returns a list.
 */
using CommonDtmComponent;
using CommonDtmInterfaces;
using System.Collections.Generic;

namespace OpalParametersManager
{
    public class OpalMonitoringParameterHandler : DtmMonitoringParameterHandlerV2
    {
        /// <summary>
        /// The same list instance is returned on every read, so a change made by any caller
        /// persists. The group properties below build a fresh list on each read instead.
        /// </summary>
        private readonly List<string> _monitoredSettingsParameter = new List<string>()
            {
                "RPI", "R1", "R2", "R3", "R4", "R5", "R6", "AO1", "AO2", "DO1", "DO2", "DO11", "DO12", "PTO", "PTOE", "RLS"
            };

        public OpalMonitoringParameterHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
        }

        public override List<string> MonitoringParameterGroups
        {
            get
            {
                return new List<string> { "MonitoringParameterList", "OperateMonitoringSupportedParameters", "OperateFortisBoardIOSupportedParameters", "OperateOPALBoardIOSupportedParameters" };
            }
        }

        public override string MonitoringParametersForDisplayTab
        {
            get
            {
                // Null here means no display-tab monitoring parameters are supplied.
                return null;
            }
        }

        public override List<string> ListOfMonitoredSettingsParameters
        {
            get
            {
                return _monitoredSettingsParameter;
            }
        }

        public override List<string> ListOfIOGroups
        {
            get
            {
                return new List<string> { "OperateFortisBoardIOSupportedParameters", "OperateOPALBoardIOSupportedParameters", "OperateAllIOAnalogParameters" };
            }
        }
    }
}
