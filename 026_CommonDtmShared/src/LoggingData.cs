/*
 * Serializable container for a logged DataTable, its start and stop date strings and a validity
 * flag; it has no logic.
 */
using System.Data;

namespace CommonDtmShared
{
    [System.Serializable]
    public class LoggingData
    {
        public bool IsValidLogData { get; set; }
        public string LoggingStartDate { get; set; }
        public string LoggingStopDate { get; set; }
        public DataTable LogData { get; set; }
    }
}
