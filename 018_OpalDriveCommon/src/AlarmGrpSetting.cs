/*
 * Serializable holder for one boolean cell value at a row and column, with a row filter string.
 */
using System;

namespace OpalDriveCommon
{
    [Serializable]
    public class AlarmGrpSetting
    {
        public int Rowno { get; set; }
        public int Columnno { get; set; }
        public bool ValofCell { get; set; }
        public string RowFilter { get; set; }
    }
}
