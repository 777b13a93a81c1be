using System;
using System.Collections.Generic;

namespace CommonDtmShared.Ethernet
{
    /// <summary>
    /// Class contains either Productive or Consumtive Rows
    /// </summary>
    [Serializable]
    public class RowData
    {
        /// <summary>
        /// Id of a parameter or Rwo
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// code of a Parameter or Rwo
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// LongLabel of a Parameter or Rwo
        /// </summary>
        public string LongLabel { get; set; }

        /// <summary>
        /// Address of a Parameter or Rwo
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Link parameter info of a Parameter or Rwo
        /// </summary>
        public string LinkedParameter { get; set; }

        /// <summary>
        /// Length of a Parameter or Rwo
        /// </summary>
        public string Length { get; set; }
    }

    /// <summary>
    /// Class to Serialize RAMParameter
    /// </summary>
    [Serializable]
    public class RAMParameters
    {
        /// <summary>
        /// Code of a Parameter
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Label of a Parameter
        /// </summary>
        public string Label { get; set; }
        
        /// <summary>
        /// Value of a Parameter
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Length of a Parameter
        /// </summary>
        public string DataLength { get; set; }
    }

    /// <summary>
    /// Class to Serialize ContextMenu Info
    /// </summary>
    [Serializable]
    public class ContextMenuInfo
    {
        /// <summary>
        /// Panel Name
        /// </summary>
        public string Panel { get; set; }

        /// <summary>
        /// CurrentRows
        /// </summary>
        public IList<string> RowData { get; set; }

        /// <summary>
        /// MenuItem
        /// </summary>
        public string MenuItem { get; set; }        

        /// <summary>
        /// Parameter
        /// </summary>
        public RAMParameters Parameter { get; set; }
    }

    /// <summary>
    /// The attribute stands before the doc comment, so the summary below may not be picked up as
    /// documentation.
    /// </summary>
    [Serializable]
    /// <summary>
    /// Class to Serialize DragDrop Info
    /// </summary>
    public class DragDropInfo
    {
        /// <summary>
        /// Panel Name
        /// </summary>
        public string Panel { get; set; }

        /// <summary>
        /// CurrentRowData
        /// </summary>
        public RowData RowData { get; set; }

        /// <summary>
        /// CurrentRowIndex
        /// </summary>
        public string RowIndex { get; set; }
    }
}
