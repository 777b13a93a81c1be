// Stand-in for the GUI library's data objects: a cell of the parameter grid and the change of a cell's value.
using System;
using ParametersManager.Valorizations.Attributes;

namespace GUILibraryInterfaces.DataObjects.ExtPSGridGrouplingModel
{
    /// <summary>
    /// A cell of a grid row: the column it is in, the text shown and the text edited. A cell made with its edit attribute
    /// follows that attribute's value until RemoveEditAttributeValueChnageSubscription.
    /// </summary>
    public partial class CellElement
    {
        private readonly IAttribute editAttribute;

        public CellElement(string columnId, string displayedValue, IAttribute editAttribute)
        {
            ColumnId = columnId;
            DisplayedValue = EditModeValue = displayedValue;
            this.editAttribute = editAttribute;
            if (editAttribute != null) editAttribute.ValueChanged += EditAttributeValueChanged;
        }

        public string ColumnId { get; private set; }

        public string DisplayedValue { get; set; }

        public string EditModeValue { get; set; }

        public bool HideRow { get; set; }

        public bool ReadOnly { get; set; }

        public void RemoveEditAttributeValueChnageSubscription()
        {
            if (editAttribute != null) editAttribute.ValueChanged -= EditAttributeValueChanged;
        }

        private void EditAttributeValueChanged(object sender, IAttribute attribute)
        {
            DisplayedValue = EditModeValue = attribute.AsDisplayedValue();
        }
    }
}

namespace GUILibraryInterfaces.DataObjects.Common
{
    /// <summary>A cell's new value: row, column, the text shown and edited, and whether the value is valid.</summary>
    public partial class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(string rowId, string columnId, string displayedValue, string editModeValue, bool isValid)
        {
            RowId = rowId;
            ColumnId = columnId;
            DisplayedValue = displayedValue;
            EditModeValue = editModeValue;
            IsValid = isValid;
        }

        public string RowId { get; private set; }
        public string ColumnId { get; private set; }
        public string DisplayedValue { get; private set; }
        public string EditModeValue { get; private set; }
        public bool IsValid { get; private set; }
    }
}
